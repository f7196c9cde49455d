/*
 * Drives the pre-match screen for two teams, moving each from team choice (state 0) to tactic and
 * lineup editing (state 1) and then starting the match. On 'load' it loads both squads, orders
 * lineups automatically where needed, and draws names, flags and captains, plus the player markers
 * of any team already in state 1. The change and shirt buttons store the team in current_team,
 * which the lineup screen reads, and open the team selection, tactics or lineup screens. The
 * states, ready flags and auto-lineup flag are static, so they keep their values until a 'reset'
 * event.
 */
using UnityEngine;
using LitJson;
using GUIObject = BravinexGUI.GUIObject;

public class GUIControllerMatchPreview : BravinexGUIController
{
	public personalizer playerpers1;
	public personalizer playerpers2;
	public SceneManager scn;
	public FlagsManager flags;
	public SetStartTexture flag1;
	public SetStartTexture flag2;
	public BravinexGUI gui;
	public BravinexGUI gui_buttons;
	public BravinexGUI gui_popup;

	/// <summary>
	/// 0 while the team is being chosen, 1 once its tactic and lineup can be edited.
	/// </summary>
	static int state1;
	static int state2;
	/// <summary>
	/// Set by a second 'next'; checkState starts the match once the needed players are ready.
	/// </summary>
	static bool player1_ready;
	static bool player2_ready;

	public Texture [] controllers;
	private bool lineup_ok1 = true;
	private bool lineup_ok2 = true;
	/// <summary>
	/// Makes the automatic ordering of non-competition lineups run only once until 'reset' clears
	/// it.
	/// </summary>
	public static bool myAutoLineupDone;
	private bool matchStarting = false;

	public Texture2D injured;
	public Texture2D sanction;
	/// <summary>
	/// Team being edited on the tactics or lineup screens: 1 or 2, or 0 before any change or shirt
	/// button is pressed.
	/// </summary>
	public static int current_team = 0;
	private float time_change;
	public override void CustomStart()
	{
		
	}

	public override void CustomUpdate()
	{		
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if(gameobj == "load")
		{
			if(GlobalData.state == GameState.SpecialMatch){
				gui_buttons.FindElement("options").visible = false;
			}else{
				gui_buttons.FindElement("options").visible = true;
			}

			if(GlobalData.state == GameState.Friendly){
				gui_buttons.FindElement("difficulty_label").visible = true;
				// The multiplier shown is difficult_num + 1, so a value of 2 displays 'x3'.
				gui_buttons.FindElement("difficulty_label").setFullText(LocaleManager.getLiteral("difficulty")+": "+LocaleManager.getLiteral(GlobalData.Difficult.ToLower())+" (x"+(GlobalData.difficult_num+1)+")");
			}else{
				gui_buttons.FindElement("difficulty_label").visible = false;
			}

			// Star count from team level: 75 gives 25/10 + 1 = 3 and 50 gives 1, since integer
			// division drops the remainder.
			int stars = (GlobalData.team1.level-50)/10+1;
			gui.FindElement("team1_stars").array_num = stars;
			stars = (GlobalData.team2.level-50)/10+1;
			gui.FindElement("team2_stars").array_num = stars;

			// Competition matches load players for the current competition id; other modes pass 0.
			int competition = GlobalData.state == GameState.Competition ? GlobalData.currentcompetition.id : 0;
			GlobalData.team1.loadPlayers(GlobalData.database,competition);
			GlobalData.team2.loadPlayers(GlobalData.database,competition);

			Tactic.loadTactics();

			if(GlobalData.state == GameState.Competition) {
				// In a competition, a first starter with lineup 0 is treated as having no stored
				// lineup, so one is built from the tactic and saved.
				if(GlobalData.team1.players[0].lineup == 0){
					GlobalData.team1.orderPlayersTactic(GlobalData.database,GlobalData.currentcompetition.id,getTacticName(GlobalData.TacticTeam0));
					GlobalData.team1.saveLineup(GlobalData.database);
				}
				if(GlobalData.team2.players[0].lineup == 0){
					GlobalData.team2.orderPlayersTactic(GlobalData.database,GlobalData.currentcompetition.id,getTacticName(GlobalData.TacticTeam1));
					GlobalData.team2.saveLineup(GlobalData.database);
				}
			} else if(!myAutoLineupDone) {
				GlobalData.team1.orderPlayersTactic(GlobalData.database,-1,getTacticName(GlobalData.TacticTeam0));
				GlobalData.team2.orderPlayersTactic(GlobalData.database,-1,getTacticName(GlobalData.TacticTeam1));
				myAutoLineupDone = true;
			}

			lineup_ok1 = GlobalData.team1.checkPlayersCanPlay();
			lineup_ok2 = GlobalData.team2.checkPlayersCanPlay();

			Player captain = Player.loadCaptain(GlobalData.database, GlobalData.team1.id);
			playerpers1.setCaptainCustome(captain);
			captain = Player.loadCaptain(GlobalData.database, GlobalData.team2.id);
			playerpers2.setCaptainCustome(captain);

			gui.FindElement("team1_name").setText(GlobalData.team1.name);
			gui.FindElement("team2_name").setText(GlobalData.team2.name);

			// Team flags are stored as strings holding a numeric index into the flag manager.
			flag1.setNewTexture(flags.getFlag(int.Parse(GlobalData.team1.flag)));
			flag2.setNewTexture(flags.getFlag(int.Parse(GlobalData.team2.flag)));

			// A team already in state 1 has its markers redrawn with its current players, for
			// example after its lineup was edited.
			if(state1 == 1) {
				RespotionBoletes(GlobalData.TacticTeam0,1);
			}
			if(state2 == 1) {
				RespotionBoletes(GlobalData.TacticTeam1,2);
			}
		}else if(gameobj == "reset"){
			myAutoLineupDone = false;
			matchStarting = false;
			playerpers1.gameObject.SetActive(true);
			playerpers2.gameObject.SetActive(true);
			GlobalData.player2_active = false;
			state1 = 0;
			state2 = 0;
			setState0(1);
			setState0(2);
		}else{
			// Every other click is handled as player 1's, so the player argument is ignored and
			// only team 1 advances with 'next'.
			player = 1;
			if(element == "back"){
				goBack();
			}else if(element == "options"){
				scn.changeScreen(GameScreen.Options);
			}else if(element == "next"){
				if(player == 1) {
					// The first 'next' opens tactic and lineup editing; the second hides team 1's
					// buttons and marks it ready.
					if(state1 == 0) {
						state1 = 1;
						setState1(1);
					} else {
						gui_buttons.FindElement("change1").visible= false;
						gui_buttons.FindElement("shirt1").visible =false;
						gui_buttons.FindElement("change_label1").visible= false;
						gui_buttons.FindElement("shirt_label1").visible= false;
						player1_ready = true;
						checkState();
					}
				}
			}else if(element == "change1"){
				current_team = 1;
				// State 0 leads to team selection and state 1 to the tactics screen.
				if(state1 == 0) {
					scn.changeScreen(GameScreen.SelectContinent);
				} else {
					scn.changeScreen(GameScreen.Tactics);
				}
			}else if(element == "change2"){
				current_team = 2;
				if(state2 == 0) {
					scn.changeScreen(GameScreen.SelectContinent);
				} else {
					scn.changeScreen(GameScreen.Tactics);
				}
			}else if(element == "shirt1"){
				current_team = 1;
				// The shirt button does nothing in state 0 and opens the lineup screen in state 1.
				if(state1 == 0) {
					// res
				} else {
					scn.changeScreen(GameScreen.Lineup);
				}
			}else if(element == "shirt2"){
				current_team = 2;
				if(state2 == 0) {
					// res
				} else {
					scn.changeScreen(GameScreen.Lineup);
				}
			}
		}
	}

	void setPlayer2Active(){}
	
	/// <summary>
	/// Returns team nteam's panel to team choice: it hides the pitch and markers, resets labels and
	/// textures, and shows the change and shirt buttons according to the game mode.
	/// </summary>
	private void setState0(int nteam){
		gui.FindElement("field"+nteam).visible = false;
		
		for(int j=1;j <= 11; j++) {
			gui.FindElement("boleta_"+nteam+"_"+j).visible = false;
		}
		gui_buttons.FindElement("change_label"+nteam).setText("change_team");
		gui_buttons.FindElement("shirt_label"+nteam).setText("change_shirt");

		if(nteam == 2){
			// Team 2's shirt button is bound to player 2's X button when a second player is
			// active, and to player 1's otherwise.
			if(GlobalData.player2_active){
				gui_buttons.FindElement("shirt2").setTexture(2);
				gui_buttons.FindElement("shirt2").player_button = CustomInputManager.PlayerType.Player2;
				gui_buttons.FindElement("shirt2").joystick_button = CustomInputManager.ButtonType.ButtonX;
			}else{
				gui_buttons.FindElement("shirt2").setTexture(2);
				gui_buttons.FindElement("shirt2").player_button = CustomInputManager.PlayerType.Player1;
				gui_buttons.FindElement("shirt2").joystick_button = CustomInputManager.ButtonType.ButtonX;
			}
		}else{
			gui_buttons.FindElement("shirt1").setTexture(1);
			gui_buttons.FindElement("change1").setTexture(1);
		}

		if(GlobalData.state == GameState.OnlineChallenge){
			gui_buttons.FindElement("change"+nteam).visible = false;
			gui_buttons.FindElement("change_label"+nteam).visible = false;
			gui_buttons.FindElement("shirt_label"+nteam).visible = false;
			gui_buttons.FindElement("shirt"+nteam).visible = false;
		}else if(GlobalData.state == GameState.Friendly){
			if(nteam == 1){
				gui_buttons.FindElement("change"+nteam).visible = false;
				gui_buttons.FindElement("change_label"+nteam).visible = false;
			}else{
				gui_buttons.FindElement("change"+nteam).visible = true;
				gui_buttons.FindElement("change_label"+nteam).visible = true;
			}
			gui_buttons.FindElement("shirt_label"+nteam).visible = false;
			gui_buttons.FindElement("shirt"+nteam).visible = false;

		}else{
			gui_buttons.FindElement("change"+nteam).visible = false;
			gui_buttons.FindElement("change_label"+nteam).visible = false;
			gui_buttons.FindElement("shirt_label"+nteam).visible = false;
			gui_buttons.FindElement("shirt"+nteam).visible = false;
		}

		gui_buttons.Recalculate();
	}
	
	/// <summary>
	/// Switches team nteam to tactic and lineup editing: it relabels and shows both buttons, hides
	/// the captain model and ready marker, and draws the pitch with the current formation.
	/// </summary>
	private void setState1(int nteam) {
		gui_buttons.FindElement("change_label"+nteam).setText("change_tactic");
		gui_buttons.FindElement("shirt_label"+nteam).setText("change_lineup");
		gui_buttons.FindElement("shirt_label"+nteam).visible = true;
		gui_buttons.FindElement("shirt"+nteam).visible = true;
		gui_buttons.FindElement("change_label"+nteam).visible = true;
		gui_buttons.FindElement("change"+nteam).visible = true;
		gui_buttons.FindElement("shirt"+nteam).setTexture(2);
		gui_buttons.FindElement("change"+nteam).setTexture(2);
		if(nteam == 1){
			playerpers1.gameObject.SetActive(false);
		}else{
			playerpers2.gameObject.SetActive(false);
		}
		gui.FindElement("p"+nteam+"_ready").visible = false;
		gui.FindElement("field"+nteam).visible = true;
		for(int j=1;j <= 11; j++) {
			gui.FindElement("boleta_"+nteam+"_"+j).visible = true;
		}
		if(nteam == 1){
			RespotionBoletes(GlobalData.TacticTeam0,1);
		}else{
			RespotionBoletes(GlobalData.TacticTeam1,2);
		}

		time_change = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Starts the match at most once, when player 1 is ready and player 2 is either ready or
	/// inactive. matchStarting keeps repeated presses from switching screens again, and the level
	/// name is set before the control-help screen opens.
	/// </summary>
	private void checkState() {
		if(matchStarting) return;

		if(player1_ready){
			if(player2_ready || !GlobalData.player2_active) {
				matchStarting = true;
				MusicSingleton.pauseMusic();
				GUIControllerControlHelp.load_level = "full_nightStadiumLevel";
				scn.changeScreen(GameScreen.ControlHelp);
			}
		}
	}

	/// <summary>
	/// Returns the part after the first slash, so 'a/b' gives 'b'.
	/// </summary>
	private string getTacticName(string key){
		string [] s = key.Split("/".ToCharArray());
		return s[1];
	}
	
	/// <summary>
	/// Marker 'boleta_T_1' shows the goalkeeper, and markers 2 to 11 show players[0..9] at tactic
	/// coordinates scaled by 17 and 22, with 30 taken off y; the pair (10, 5) lands at (170, 80).
	/// </summary>
	private void RespotionBoletes(string key, int team) {
		int [,] coord = Tactic.tactic_coordinates[getTacticName(key)];
		for(int i=0; i < 10; i++) {
			GUIObject obj = gui.FindElement("boleta_"+team+"_"+(i+2));
			obj.offx = (int)(coord[i,0]*17.0f);
			obj.offy = (int)(coord[i,1]*22.0f) - 30;
			// An injury takes precedence over a sanction; otherwise the marker copies the
			// goalkeeper marker's texture.
			if(team == 1){
				obj.setText(GlobalData.team1.players[i].ShortenName());
				if(GlobalData.team1.players[i].injured > 0){
					obj.setTexture(injured);
				}else if(GlobalData.team1.players[i].sanction > 0){
					obj.setTexture(sanction);
				}else{
					obj.setTexture(gui.FindElement("boleta_"+team+"_1").tex);
				}
			}else{
				obj.setText(GlobalData.team2.players[i].ShortenName());
				if(GlobalData.team2.players[i].injured > 0){
					obj.setTexture(injured);
				}else if(GlobalData.team2.players[i].sanction > 0){
					obj.setTexture(sanction);
				}else{
					obj.setTexture(gui.FindElement("boleta_"+team+"_1").tex);
				}
			}
		}

		if(team == 1){
			gui.FindElement("boleta_"+team+"_1").setText(GlobalData.team1.goalkeeper.ShortenName());
		}else{
			gui.FindElement("boleta_"+team+"_1").setText(GlobalData.team2.goalkeeper.ShortenName());
		}

		gui.Recalculate();
	}

	public override void goBack() {
		scn.changeScreen(GameScreen.MainMenu);
	}
}
