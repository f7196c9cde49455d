/*
 * Lets a player pick one of up to seven tactics and shows it as coloured markers on a pitch image.
 * On its first run the load event caches the pitch, the eleven markers and the tactics list and
 * labels the buttons. On every run it sets the title, gives the buttons to player 1 or 2 according
 * to GUIControllerMatchPreview.current_team, and preselects that team's current tactic. Focusing a
 * button shows its tactic on the pitch; confirming saves it into GlobalData.TacticTeam0 or
 * TacticTeam1 and returns to the match screen.
 */
using UnityEngine;

public class GUIControllerTactic : BravinexGUIController {
	private Tactic[] tactics;
	public SceneManager scn;
	public BravinexGUI gui;
	public BravinexGUI gui_title;
	public BravinexGUI gui_buttons;
	public Color color_tint_defense;
	public Color color_tint_medium;
	public Color color_tint_forward;
	public Color colorButtonSelected;
	
	/// <summary>
	/// Markers boleta1 to boleta11, matched by index to the rows of the tactic's coordinates.
	/// </summary>
	private BravinexGUI.GUIObject[] boletes;
	private BravinexGUI.GUIObjectData[] botons;
	/// <summary>
	/// Zero-based index into tactics; button tactic_buttonN stands for index N - 1.
	/// </summary>
	private int selected_tactic;
	private BravinexGUI.GUIObject map;
	/// <summary>
	/// Guards the one-time lookups so a later load reuses the cached objects.
	/// </summary>
	private bool init;
	
	public override void CustomStart(){
	}
	
	public override void OnFocusLost( string gameobj, string element)
	{
		// Resets the tint of the button losing focus; OnFocusGet tints the new one with
		// colorButtonSelected.
		if(element.StartsWith("tactic_button")){
			gui.FindElement(element).color_tint = Color.white;
		}
	}
	
	public override void OnFocusGet( string gameobj, string element)
	{
		if(element.StartsWith("tactic_button")){
			// For example, tactic_button3 gives index 2.
			selected_tactic = int.Parse(element.Substring("tactic_button".Length)) - 1;
			gui.FindElement(element).color_tint = colorButtonSelected;
			RespotionBoletes();
		}
	}
	
	public override void CustomUpdate()
	{
	}
	
	public override void OnClickListener( string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
			if(!init){
				// Starts from the index last saved for team 1; it is replaced below when the
				// team's tactic path names a listed tactic.
				selected_tactic = PlayerPrefs.GetInt("TacticSelected", 0);
				map = gui.FindElement("field");
				boletes = new BravinexGUI.GUIObject[11];
				for(int i=0;i<11;i++){
					boletes[i] = gui.FindElement("boleta" + (i + 1).ToString());
				}
				tactics = Tactic.loadTactics();
				for(int i=0;i<tactics.Length;i++){
					// Only the first seven tactics are written onto buttons.
					if(i<7){
						Debug.Log("tactic " + i + " " + tactics[i].name);
						gui.FindElement("tactic_button" + (i + 1)).setText("t" + tactics[i].name);
					}
				}
				RespotionBoletes();
				init = true;
			}
			// The localized text has n replaced by the team number being edited.
			gui_title.FindElement("title").setFullText(LocaleManager.getLiteral("select_tactic_team_n", "n", string.Empty + GUIControllerMatchPreview.current_team));
			gui_buttons.FindElement("help").setFullText(LocaleManager.getLiteral("select_tactic_team_n", "n", string.Empty + GUIControllerMatchPreview.current_team));
			string tactic_path = string.Empty;
			if(GUIControllerMatchPreview.current_team == 1){
				tactic_path = GlobalData.TacticTeam0;
				gui_buttons.FindElement("next").setTexture(1);
				gui_buttons.FindElement("back").setTexture(1);
				gui_buttons.FindElement("next").player_button = CustomInputManager.PlayerType.Player1;
				gui_buttons.FindElement("back").player_button = CustomInputManager.PlayerType.Player1;
				tactic_path = GlobalData.TacticTeam0;
			}else if(GUIControllerMatchPreview.current_team == 2){
				gui_buttons.FindElement("next").setTexture(2);
				gui_buttons.FindElement("back").setTexture(2);
				gui_buttons.FindElement("next").player_button = CustomInputManager.PlayerType.Player2;
				gui_buttons.FindElement("back").player_button = CustomInputManager.PlayerType.Player2;
				tactic_path = GlobalData.TacticTeam1;
			}
			// Paths have the form newTactics/<name>, so parts[1] is the name; this needs a path
			// containing a slash.
			string[] parts = tactic_path.Split("/".ToCharArray());
			for(int i=0;i<tactics.Length;i++){
				// The matching tactic becomes the default and focused button. If nothing matches,
				// the earlier selection stays.
				if(i<7 && tactics[i].name == parts[1]){
					gui.default_button_selected = "tactic_button" + (i + 1);
					gui.selectDefaultButton();
					selected_tactic = i;
					RespotionBoletes();
				}
			}
		}else if(element == "tactic_button"){
			// The generic tactic_button element passes the index directly and confirms at once: it
			// counts a tactic-change mission, saves and leaves.
			selected_tactic = index;
			RespotionBoletes();
			Missions.addMission(Missions.cambiar_tactica, 1);
			saveTactic();
			goBack();
		}else if(element.StartsWith("tactic_button")){
			// A numbered button only selects and shows its tactic; next confirms it.
			int num = int.Parse(element.Substring("tactic_button".Length));
			gui.default_button_selected = "tactic_button" + num;
			gui.selectDefaultButton();
			selected_tactic = num - 1;
			RespotionBoletes();
		}else if(element == "back"){
			goBack();
		}else if(element == "next"){
			Missions.addMission(Missions.cambiar_tactica, 1);
			saveTactic();
			goBack();
		}
	}
	
	/// <summary>
	/// Team 1's choice is also persisted: its name as last_tactic, which the team screen reads for
	/// friendlies, and its index as TacticSelected for the next load. Team 2's choice goes only
	/// into GlobalData.
	/// </summary>
	private void saveTactic(){
		if(GUIControllerMatchPreview.current_team == 1){
			Debug.Log("save=" + tactics[selected_tactic].name);
			GlobalData.TacticTeam0 = "newTactics/" + tactics[selected_tactic].name;
			PlayerPrefs.SetString("last_tactic", tactics[selected_tactic].name);
			PlayerPrefs.SetInt("TacticSelected", selected_tactic);
			PlayerPrefs.Save();
		}else if(GUIControllerMatchPreview.current_team == 2){
			GlobalData.TacticTeam1 = "newTactics/" + tactics[selected_tactic].name;
		}
		// Cleared for either team, just as the team screen clears it after a pick.
		GUIControllerMatchPreview.myAutoLineupDone = false;
	}
	
	public override void goBack(){
		scn.changeScreen(GameScreen.MatchPreview);
	}
	
	/// <summary>
	/// Grid coordinates are scaled to the pitch by dividing x by 21 and y by 22. For example, (7,
	/// 11) on a 210 by 220 map gives offsets 70 and 110, truncated to int. Markers are tinted by
	/// the matching entry of the comma-separated role list.
	/// </summary>
	private void RespotionBoletes(){
		string tactic_name = tactics[selected_tactic].name;
		int[,] coords = Tactic.tactic_coordinates[tactic_name];
		string positions = (string)Tactic.tactic_positions[tactic_name];
		string[] pos = positions.Split(",".ToCharArray());
		for(int i=0;i<10;i++){
			float px = coords[i, 0] / 21f * map.width;
			float py = coords[i, 1] / 22f * map.height;
			boletes[i].offx = (int)px;
			boletes[i].offy = (int)py;
			// A role other than D, M or F leaves the marker's previous tint.
			if(pos[i] == "D"){
				boletes[i].color_tint = color_tint_defense;
			}else if(pos[i] == "M"){
				boletes[i].color_tint = color_tint_medium;
			}else if(pos[i] == "F"){
				boletes[i].color_tint = color_tint_forward;
			}
		}
		gui.Recalculate();
	}
}
