/*
 * Drives the saved-game slot screen. On "load" it reads saved_games and fills up to three slots
 * with the competition name, the user team's name and its flag. Empty slots are shown as "create
 * competition". Choosing a slot either resumes that competition or starts a new one with the next
 * free id. Deleting goes through a confirmation popup, and a successful delete reruns the "load"
 * path to refresh the slots.
 */
using UnityEngine;

public class GUIControllerCreateCompetition : BravinexGUIController {


	public SceneManager scn;
	public BravinexGUI gui;
	public BravinexGUI gui_popup;
	public BravinexGUI gui_prev_next;
	public Texture2D empty_texture;
	public FlagsManager flags;

	BravinexGUI.GUIObject delete_menu;
	BravinexGUI.GUIObject delete_label;
	

	DataTable saved_games;
	SavedCompetition[] competitions;
	Competition[] competition_type;
	Team[] teams;

	int maxid;
	/// <summary>
	/// Three slots. Element names follow partida_text1..3 and partida1..3 for display and focus,
	/// and delete0..2 and play0..2 for actions.
	/// </summary>
	int maxsaved_comp = 3;

	/// <summary>
	/// Blocks a second delete or jump after the first one. Only the "load" path resets it.
	/// </summary>
	bool submited = false;
	int compToDelete = -1;

	string focus = "";

	public override void CustomStart()
	{
	}
	
	public override void CustomUpdate()
	{

	}
	
	
	
	public override void OnFocusGet(string gameobj, string element)
	{
		focus = element;
	}
	

	
	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if (gameobj == "load") {
			submited = false;
			
			gui_popup.enabled = false;
			gui_prev_next.enabled = true;
			
			saved_games = GlobalData.database.ExecuteQuery("select * from saved_games;");

			competitions = new SavedCompetition[maxsaved_comp];
			competition_type = new Competition[maxsaved_comp];
			teams = new Team[maxsaved_comp];

			BravinexGUI.GUIObject bandera = gui.FindElement("bandera1");

		for(int i=0; i < maxsaved_comp; i++){

			BravinexGUI.GUIObject partida = gui.FindElement("partida_text" + (i+1));

			if( i < saved_games.Rows.Count){
				competitions[i] = SavedCompetition.loadCompetition(saved_games.Rows[i]);
				
				// maxid is the highest id among the rows shown; a new competition takes maxid + 1.
				if( competitions[i].id > maxid) maxid =  competitions[i].id;
				
				DataTable dt2 = GlobalData.database.ExecuteQuery("select * from competitions where id = " + competitions[i].id_competition + ";");
				competition_type[i] = Competition.loadCompetition(dt2[0]);
				dt2 = GlobalData.database.ExecuteQuery("select * from teams where id = " + competitions[i].user_team + ";");
				teams[i] = Team.loadTeam(dt2[0]);

				gui.FindElement("delete"+i).visible = true;
				// When no flag asset is found, the slot keeps whatever texture it had.
				if( flags.getFlag(int.Parse(teams[i].flag)) != null){
					bandera.array_data[i].tex = (Texture2D)flags.getFlag(int.Parse(teams[i].flag));
				}

				bandera.array_data[i].text = teams[i].name;
			bandera.array_data[i].setTextLocale();


				partida.setText(competition_type[i].name);
			}else{
				gui.FindElement("delete"+i).visible = false;
				bandera.array_data[i].tex = empty_texture;
				bandera.array_data[i].text = "empty_slot";
				bandera.array_data[i].setTextLocale();
				partida.setText("create_competition");
			}
		}

			gui.Recalculate();

			return;
		}
			
		// While the popup is open, every click is consumed here and only confirm and cancel act.
		if( gui_popup.enabled){

			if (element == "confirm"){

				// A confirm with no pending slot (-1) does nothing.
				if(compToDelete == -1) return;

					deleteCompetition(compToDelete);
					compToDelete = -1;

			}else if (element == "cancel"){
				gui_popup.enabled = false;
				gui_prev_next.enabled = true;
				compToDelete = -1;
			}
			return;
		}

			
		if (element == "back") {
			goBack();
			
			return;
		}


		if( element.StartsWith("play")){
			// The slot number follows the prefix, so "play2" resumes or creates slot 2.
			jumpCompetition(int.Parse(element.Substring("play".Length)));
			return;
		}

		if( element.StartsWith("delete")){
			
			gui_popup.enabled = true;
			gui_prev_next.enabled = false;
			
			compToDelete = int.Parse(element.Substring("delete".Length));

			return;
		}

		if (element == "next") {

			// Keyboard or pad "next" acts on the focused slot, mapping partida1..3 to indices
			// 0..2. With no slot focused it is ignored.
			if( focus == "partida1") index = 0;
			else if( focus == "partida2") index = 1;
			else if( focus == "partida3") index = 2;
			else return;

			jumpCompetition(index);
			return;

		}

	}

	private void deleteCompetition(int index){

		if( submited) return;

			submited = true;

				if (index < saved_games.Rows.Count) {
					
					competitions[index].delete(GlobalData.database);
					
					// Rerunning "load" rebuilds the slots, closes the popup and clears submited,
					// so another action becomes possible.
					OnClickListener("load","",0,0);
			}

			
	}


	private void jumpCompetition(int index){

		if( submited) return;

		submited = true;

					// An index past the existing rows means an empty slot. A new SavedCompetition
					// starts on day 1 with id maxid + 1 and opens competition type selection.
					if (index < saved_games.Rows.Count) {
			
						GlobalData.currentcompetition = competitions[index];
						GlobalData.state = GameState.Competition;

						scn.changeScreen(GameScreen.CompetitionLeagues);
					}else{

						GlobalData.currentcompetition = new SavedCompetition();
						GlobalData.currentcompetition.data = 1;
			GlobalData.currentcompetition.id = maxid+1;

			GlobalData.state = GameState.CompetitionCreation;

			scn.changeScreen(GameScreen.CompetitionType);
		}
		
	}
	
	public override void goBack(){
		scn.changeScreen(GameScreen.MainMenu);
	}
	
	
}
