/*
 * Lets the user swap starters and the goalkeeper with substitutes before a match, then keep or
 * discard the changes. On the 'load' event it builds its widgets. Starter rows 2–11 are cloned
 * once from the row-1 template, substitute rows are rebuilt from 'subs1' on every load, and the
 * team's arrays are copied as backups. Clicking a starter and then a substitute fills two preview
 * slots, and 'confirmchange' swaps the two players in place before resetSelection clears the
 * selection. 'back' restores the backups, 'next' saves the lineup, and both return to the match
 * preview.
 */
using UnityEngine;
using System.Collections.Generic;
using GUIObject = BravinexGUI.GUIObject;
using GUIObjectData = BravinexGUI.GUIObjectData;
using GUIObjectType = BravinexGUI.GUIObjectType;

public class GUIControllerLineup : BravinexGUIController {

	public SceneManager scn;
	public BravinexGUI gui;
	public Color colorButtonSelected;
	/// <summary>
	/// Tints for a player's points widget by role: forwards and unknown roles use color_del,
	/// midfielders color_med, defenders color_def and goalkeepers color_por.
	/// </summary>
	public Color color_del,color_med,color_def,color_por;

	/// <summary>
	/// The 11 on-pitch player buttons in display order; indices 0–9 hold outfield starters and
	/// index 10 holds the goalkeeper.
	/// </summary>
	private GUIObject[] boletes;
	private Tactic[] tactics;

	/// <summary>
	/// A negative value hides the changes-available counter and its label on load; zero or more
	/// shows them.
	/// </summary>
	public static int max_changes = -1;
	private GUIObject selected_player_field;
	private GUIObject selected_player_button;
	/// <summary>
	/// Set after the first load so the starter widgets are cloned only once, since nothing later
	/// removes them.
	/// </summary>
	private bool init = false;
	/// <summary>
	/// Tactic name taken from the team's tactic string, used to look up pitch coordinates.
	/// </summary>
	private string key;
	private Team team;

	/// <summary>
	/// 1-based starter slot being edited, where 11 means the goalkeeper and 0 means none.
	/// </summary>
	private int first_selected = 0;
	/// <summary>
	/// 0-based index into team.substitutes; 0 is both the reset value and the first substitute.
	/// </summary>
	private int second_selected = 0;

	/// <summary>
	/// Copies of the team's arrays and goalkeeper taken on load, which 'back' restores to undo
	/// swaps.
	/// </summary>
	private Player[] titulares_backup;
	private Player[] suplentes_backup;
	private Player goalkeeper_backup;

	/// <summary>
	/// Time of the last starter selection, cancel or confirm, used to ignore a confirm that follows
	/// within 0.2 seconds.
	/// </summary>
	private float time_last;

	public override void CustomStart(){
	}

	public override void OnFocusLost(string gameobj, string element)
	{
		
	}

	public override void OnFocusGet(string gameobj, string element)
	{
	}

	public override void CustomUpdate(){
	}

	public override void OnClickListener(string gameobj, string element, int index, int player){
		if(gameobj == "load") {
			if(!init){

				// Locate 'selectplayer_button' so the clones are inserted just before it in the
				// scene list; if it is missing, i ends at Count and the clones are appended.
				int i=0;
				while(gui.scene_objects.Count > i && gui.scene_objects[i].name != "selectplayer_button") {
					i++;
				}

				selected_player_field = gui.FindElement("selectplayer_field");
				selected_player_button = gui.FindElement("selectplayer_button");

				GUIObject player1_ob = gui.FindElement("player1");
				GUIObject barrabg1 = gui.FindElement("playerbarrabg1");
				GUIObject barra1 = gui.FindElement("playerbarra1");
				GUIObject pts1 = gui.FindElement("playerpts1");	
				GUIObject playernum1 = gui.FindElement("playernum1");	
					
				// Each starter k gets five widgets cloned from row 1, renamed with k and parented
				// within its own row, so lookups such as 'playerbarra'+k resolve; each clone gets
				// a fresh array_data list.
				for(int k=2;k<=11;k++){
					GUIObject obi = player1_ob.clone();
					obi.name = "player"+k;
					obi.array_data = new List<GUIObjectData>();
					gui.scene_objects.Insert(i,obi);
					i++;
					obi = barrabg1.clone();
					obi.parent = "player"+k;
					obi.name = "playerbarrabg"+k;
					obi.array_data = new List<GUIObjectData>();
					gui.scene_objects.Insert(i,obi);
					i++;
					obi = barra1.clone();
					obi.parent = "playerbarrabg"+k;
					obi.name = "playerbarra"+k;
					obi.array_data = new List<GUIObjectData>();
					gui.scene_objects.Insert(i,obi);
					i++;
					obi = pts1.clone();
					obi.parent = "player"+k;
					obi.name = "playerpts"+k;
					obi.array_data = new List<GUIObjectData>();
					gui.scene_objects.Insert(i,obi);
					i++;
					obi = playernum1.clone();
					obi.parent = "playerbarrabg"+k;
					obi.name = "playernum"+k;
					obi.array_data = new List<GUIObjectData>();
					gui.scene_objects.Insert(i,obi);
					i++;
				}
				tactics = Tactic.loadTactics();
				init = true;
			}

			if(max_changes < 0){
				gui.FindElement("changes_available").visible = false;
				gui.FindElement("changes_available_label").visible = false;
			}else{
				gui.FindElement("changes_available").visible = true;
				gui.FindElement("changes_available_label").visible = true;
			}

			// current_team is set by the match preview's change and shirt buttons; 2 selects the
			// second team and any other value selects the first.
			key = GlobalData.TacticTeam0;
			team = GlobalData.team1;
			if (GUIControllerMatchPreview.current_team == 2) {
				key = GlobalData.TacticTeam1;
				team = GlobalData.team2;
			}
			// Keep only the segment after the first slash, so 'a/b' gives 'b'; the tactic string
			// needs at least one slash.
			string [] s = key.Split("/".ToCharArray());
			key = s[1];

			// Drop everything after 'subsnum1', which removes substitute rows cloned by a previous
			// load so they are not duplicated; nothing is removed if 'subsnum1' is last or
			// missing.
			int z2 = 0;
			while(gui.scene_objects.Count > z2 && gui.scene_objects[z2].name != "subsnum1") {
				z2++;
			}
			if(z2 < gui.scene_objects.Count-1) {
				gui.scene_objects.RemoveRange(z2+1,gui.scene_objects.Count-z2-1);
			}

			GUIObject subs1 = gui.FindElement("subs1");
			GUIObject subsbarrabg1 = gui.FindElement("subsbarrabg1");
			GUIObject subsbarra1 = gui.FindElement("subsbarra1");
			GUIObject subspts1 = gui.FindElement("subspts1");		
			GUIObject subsnum1 = gui.FindElement("subsnum1");	

			setPlayerDataSubs(team.substitutes[0],subs1,subsbarrabg1,subsbarra1,subspts1,subsnum1,false);

			// Copy element by element into new arrays, because later swaps write into team.players
			// and team.substitutes in place and would otherwise change the backups too.
			titulares_backup = new Player[team.players.Length];
			suplentes_backup = new Player[team.substitutes.Length];
			goalkeeper_backup = team.goalkeeper;

			for(int k=0; k < team.players.Length; k++) {
				titulares_backup[k] = team.players[k];
			}

			suplentes_backup[0] = team.substitutes[0];
			// Substitute row k+1 sits 77 units below the previous one; with 5 substitutes the
			// offsets are 77, 154, 231 and 308, and the scroll box height set below is 385.
			for(int k=1; k < team.substitutes.Length;k++){
				suplentes_backup[k] = team.substitutes[k];
				GUIObject obi = subs1.clone();
				obi.name = "subs"+(k+1);
				obi.offy = 77*k;
				obi.array_data = new List<GUIObjectData>();
				gui.scene_objects.Add(obi);
				GUIObject obic = subsbarrabg1.clone();
				obic.parent = "subs"+(k+1);
				obic.name = "subsbarrabg"+(k+1);
				obic.array_data = new List<GUIObjectData>();
				gui.scene_objects.Add(obic);
				GUIObject obipts = subspts1.clone();
				obipts.parent = "subs"+(k+1);
				obipts.name = "subspts"+(k+1);
				obipts.array_data = new List<GUIObjectData>();
				gui.scene_objects.Add(obipts);
				GUIObject obib = subsbarra1.clone();
				obib.parent = "subsbarrabg"+(k+1);
				obib.name = "subsbarra"+(k+1);
				obib.array_data = new List<GUIObjectData>();
				gui.scene_objects.Add(obib);
				GUIObject obin= subsnum1.clone();
				obin.parent = "subsbarrabg"+(k+1);
				obin.name = "subsnum"+(k+1);
				obin.array_data = new List<GUIObjectData>();
				gui.scene_objects.Add(obin);

				setPlayerDataSubs(team.substitutes[k],obi,obic,obib,obipts,obin,false);
			}

			gui.FindElement("canvis_scroll").scrollbox_height = 77 * team.substitutes.Length;
			gui.FindElement("confirmchange").visible = false;
			gui.FindElement("cancelchange").visible = false;

			boletes = new GUIObject[11];

			// boletes[k-1] holds 'player'+k, so the goalkeeper button 'player11' lands at index
			// 10.
			for(int k=1;k<=11;k++) {
				GUIObject bole = gui.FindElement("player"+k);
				boletes[k-1] = bole;
			}
				
			RespotionBoletes();
		}else if(element == "back"){
			// Reassign the untouched copies, discarding every swap made on this screen.
			team.players = titulares_backup;
			team.substitutes = suplentes_backup;
			team.goalkeeper = goalkeeper_backup;

			resetSelection();
			goBack();
		}else if(element == "next"){
			team.saveLineup(GlobalData.database);
			resetSelection();
			goBack();
		}else if(element.StartsWith("player")){
			// Widget names run from 'player1' to 'player11'; 11 is the goalkeeper, and other ids
			// index team.players from 1.
			int id = int.Parse(element.Substring("player".Length));
			Player p = team.goalkeeper;
			if(id != 11){
				p = team.players[id-1];
			}

			setPlayerDataFull(p ,"firstselected",string.Empty,true);

			gui.FindElement("cancelchange").visible = true;
			gui.FindElement("confirmchange").visible = true;
			first_selected = id;
			// While a starter is selected, only that starter stays enabled, and a substitute is
			// enabled only if its canPlay() returns true.
			for(int k = 1; k <= 11; k++){
				if(k != id){
					setPlayerDataActive("player",string.Empty+k,false);
				}else{
					setPlayerDataActive("player",string.Empty+k,true);
				}
			}
			for(int k = 0; k < team.substitutes.Length; k++){
				setPlayerDataActive("subs",string.Empty+(k+1),team.substitutes[k].canPlay());
			}
			// With no substitute chosen yet, the second preview shows substitutes[0], which is
			// what a confirm with second_selected 0 would swap in.
			if(second_selected == 0){
				setPlayerDataFull(team.substitutes[0],"secondselected",string.Empty,true);
			}
			time_last = Time.realtimeSinceStartup;
		}else if(element.StartsWith("subs")){
			// Convert the 1-based widget number to an index into team.substitutes.
			int id = int.Parse(element.Substring("subs".Length))-1;
			setPlayerDataFull(team.substitutes[id] ,"secondselected",string.Empty,true);
			second_selected = id;
		}else if(element == "cancelchange"){
			if(first_selected > 0){
				resetSelection();
			}
			time_last = Time.realtimeSinceStartup;
		}else if(element == "confirmchange"){
			// Ignore a confirm that arrives within 0.2 seconds of the last starter selection,
			// cancel or confirm.
			if(Time.realtimeSinceStartup - time_last < 0.2f) return;

			// Swap through a temporary so each player ends up in the other's slot; the goalkeeper
			// is a separate field, not part of team.players.
			if(first_selected == 11){
				Player temp = team.goalkeeper;
				team.goalkeeper = team.substitutes[second_selected];
				team.substitutes[second_selected] = temp;

				setPlayerDataFull(team.goalkeeper, "player",string.Empty+first_selected, true);
				setPlayerDataFull(team.substitutes[second_selected] ,"subs",string.Empty+(second_selected+1),true);
			}else{
				Player temp = team.players[first_selected-1];
				team.players[first_selected-1] = team.substitutes[second_selected];
				team.substitutes[second_selected] = temp;

				setPlayerDataFull(team.players[first_selected-1], "player",string.Empty+first_selected,true);
				setPlayerDataFull(team.substitutes[second_selected] ,"subs",string.Empty+(second_selected+1),true);
			}
			resetSelection();
			time_last = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Clears both preview slots and returns every widget to the idle state: starters enabled,
	/// substitutes disabled, confirm and cancel hidden. first_selected restores the chosen
	/// starter's button type and default focus before being set to 0, so that assignment must stay
	/// last.
	/// </summary>
	private void resetSelection(){
		setPlayerDataNone(gui.FindElement("firstselected"),gui.FindElement("firstselectedbarrabg"),gui.FindElement("firstselectedbarra"),gui.FindElement("firstselectedpts"),gui.FindElement("firstselectednum"));
		setPlayerDataNone(gui.FindElement("secondselected"),gui.FindElement("secondselectedbarrabg"),gui.FindElement("secondselectedbarra"),gui.FindElement("secondselectedpts"),gui.FindElement("secondselectednum"));

		gui.FindElement("cancelchange").visible = false;
		gui.FindElement("confirmchange").visible = false;
		second_selected = 0;
		for(int k = 1; k <= 11; k++){
			setPlayerDataActive("player",string.Empty+k,true);
			if(k == first_selected){
				gui.FindElement("player"+k).type = GUIObjectType.Button;
			}
		}
		for(int k = 0; k < team.substitutes.Length; k++){
			setPlayerDataActive("subs",string.Empty+(k+1),false);
		}
		gui.default_button_selected = "player"+first_selected;
		gui.selectDefaultButton();
		first_selected = 0;
	}

	public override void goBack() {
		scn.changeScreen(GameScreen.MatchPreview);
	}

	/// <summary>
	/// Places the 10 outfield buttons from the tactic's coordinate table and fills every button
	/// with player data. A pair (11, 11) maps to 11/22*600-80 = 220 and 11/22*700-50 = 300, while
	/// the goalkeeper has a fixed position.
	/// </summary>
	private void RespotionBoletes() {
		int[,] coord = Tactic.tactic_coordinates[key];
		for(int i=0; i < 10; i++) {
			float posx = coord[i,0]/22.0f*600.0f-80.0f;
			float posy = coord[i,1]/22.0f*700.0f-50.0f;
			boletes[i].offx = (int)posx;
			boletes[i].offy = (int)posy;
			boletes[i].setFullText(team.players[i].dorsal + " " + team.players[i].ShortenName());
			// Coordinate rows and team.players both count from 0, while the widget names count
			// from 1.
			setPlayerData(team.players[i],i,i+1);
		}

		boletes[10].offx = 109;
		boletes[10].offy = 407;

		setPlayerData(team.goalkeeper,10,11);
		boletes[ 10 ].setFullText(team.goalkeeper.dorsal + " " + team.goalkeeper.ShortenName());
		gui.Recalculate();
	}

	/// <summary>
	/// Fills one row of five widgets with a player's name, stamina bar, average and role colours,
	/// then enables or disables the row. The same routine serves pitch buttons, substitute rows and
	/// the two preview slots, which it tells apart by the row name's prefix.
	/// </summary>
	private void setPlayerDataSubs(Player p, GUIObject subs, GUIObject subsbarrabg, GUIObject subsbarra, GUIObject subspts, GUIObject subsnum,bool active){
		// The width factor is the bar's own percentHeight, or 1.2 on pitch buttons, scaled by
		// stamina out of 99; a factor of 1.2 with stamina 66 gives 0.8.
		float def = subsbarra.percentHeight;
		if(subs.name.StartsWith("player")){
			def = 1.2f;
		}
		subs.setFullText(p.dorsal + " " + p.ShortenName());
		subsbarra.percentWidth = def * (0.0f+p.stamina) / 99.0f;
		subsbarra.recalculate(subsbarrabg.getRect());
		subsnum.setFullText(""+p.average);
		subsnum.text_color = GuiStaticFunctions.getColorBarra(p.average);

		// Preview slots hide both status markers first so that a marker left by the previous
		// player does not stay visible.
		if(subs.name.StartsWith("first")){
			gui.FindElement("firstselectedred").visible = false;
			gui.FindElement("firstselectedinjured").visible = false;
		}else if(subs.name.StartsWith("second")){
			gui.FindElement("secondselectedred").visible = false;
			gui.FindElement("secondselectedinjured").visible = false;
		}

		// Players who cannot play get a red tint, and in a preview slot the two markers are then
		// shown according to the injured and sanction counts.
		if(p.canPlay()) {
			if(p.rol == "G") {
				subspts.color_tint = color_por;
			} else if(p.rol == "D") {
				subspts.color_tint = color_def;
			} else if(p.rol == "M") {
				subspts.color_tint = color_med;
			} else if(p.rol == "F") {
				subspts.color_tint = color_del;
			} else {
				subspts.color_tint = color_del;
			}
		} else {
			subspts.color_tint = Color.red;
			if(subs.name.StartsWith("first")){
				if(p.injured > 0){
					gui.FindElement("firstselectedred").visible = true;
				}
				if(p.sanction > 0){
					gui.FindElement("firstselectedinjured").visible = true;
				}
			}else if(subs.name.StartsWith("second")){
				if(p.injured > 0){
					gui.FindElement("secondselectedred").visible = true;
				}
				if(p.sanction > 0){
					gui.FindElement("secondselectedinjured").visible = true;
				}
			}
		}

		// Pitch buttons get no role label; other rows show POR, DEF, MED or DEL, or a blank for an
		// unknown role.
		if(!subs.name.StartsWith("player")){
			if(p.rol == "G") {
				subsbarrabg.setText("POR");
			} else if(p.rol == "D") {
				subsbarrabg.setText("DEF");
			} else if(p.rol == "M") {
				subsbarrabg.setText("MED");
			} else if(p.rol == "F") {
				subsbarrabg.setText("DEL");
			} else {
				subsbarrabg.setText("");
			}
		}

		subsbarra.color_tint = GuiStaticFunctions.getColorBarra(p.stamina);

		subs.enabled = active;
		subsbarra.enabled = active;
		subsbarrabg.enabled = active;
		subspts.enabled = active;
		subsnum.enabled = active;
	}

	/// <summary>
	/// Empties a row and disables it; resetSelection uses it for the two preview slots.
	/// </summary>
	private void setPlayerDataNone(GUIObject subs, GUIObject subsbarrabg, GUIObject subsbarra, GUIObject subspts, GUIObject subsnum){
		subs.setFullText("");
		subsbarra.percentWidth = subsbarra.percentHeight;
		subsbarra.recalculate(subsbarrabg.getRect());
		subsbarra.setFullText("");
		subsnum.setText("");
		subsbarrabg.setText("");
		subsbarra.color_tint = Color.white;
		subspts.color_tint = Color.white;

		subs.enabled = false;
		subsbarra.enabled = false;
		subsbarrabg.enabled = false;
		subspts.enabled = false;
		subsnum.enabled = false;


		if(subs.name.StartsWith("first")){
			gui.FindElement("firstselectedred").visible = false;
			gui.FindElement("firstselectedinjured").visible = false;
		}else if(subs.name.StartsWith("second")){
			gui.FindElement("secondselectedred").visible = false;
			gui.FindElement("secondselectedinjured").visible = false;
		}
	}

	/// <summary>
	/// index addresses boletes (0-based) and id addresses the widget names (1-based), so callers
	/// pass id = index + 1.
	/// </summary>
	private void setPlayerData(Player p, int index, int id) {
		setPlayerDataSubs(p,boletes[index], gui.FindElement("playerbarrabg"+id), gui.FindElement("playerbarra"+id), gui.FindElement("playerpts"+id), gui.FindElement("playernum"+id), true);
	}

	/// <summary>
	/// Builds the five widget names from a base and a suffix: 'subs' with '3' gives 'subs3',
	/// 'subsbarrabg3', 'subsbarra3', 'subspts3' and 'subsnum3', and an empty suffix addresses a
	/// preview slot.
	/// </summary>
	private void setPlayerDataFull(Player p,string basename, string sufix,bool active) {
		setPlayerDataSubs(p, gui.FindElement(basename+sufix), gui.FindElement(basename+"barrabg"+sufix), gui.FindElement(basename+"barra"+sufix), gui.FindElement(basename+"pts"+sufix), gui.FindElement(basename+"num"+sufix),active);
	}

	/// <summary>
	/// Enables or disables a row's five widgets without changing what they show.
	/// </summary>
	private void setPlayerDataActive(string basename, string sufix, bool active){
		gui.FindElement(basename+sufix).enabled = active;
		gui.FindElement(basename+"barra"+sufix).enabled = active;
		gui.FindElement(basename+"barrabg"+sufix).enabled = active;
		gui.FindElement(basename+"pts"+sufix).enabled = active;
		gui.FindElement(basename+"num"+sufix).enabled = active;
	}

}
