/*
 * Plays the finals celebration scene. It pauses the music, opens the main database if none is
 * open, and loads the user's team with its players and flag. Each model in the team array is
 * dressed with the player at the same position. Models whose Animator is in the celebration state
 * get a random celebration type. Both "next" and "back" resume the music and leave for the main
 * menu through the interstitial.
 */
using UnityEngine;

public class  GUIControllerFinalsResults: BravinexGUIController {


	personalizer auxPersonalizerScript;
	
	public FlagsManager flags;
	public TextureGen texgen;
	public BravinexGUI escena;
	
	public GameObject [] team= new GameObject[12];
	
	public override void CustomStart(){ 

		MusicSingleton.pauseMusic();

		if( GlobalData.database == null){
			SqliteDatabase.initializeDB("main");
			GlobalData.database = new SqliteDatabase();
			GlobalData.database.Open("main.bytes");
		}


		// Friendly mode always shows team 355; otherwise the saved competition's user team is
		// shown.
		Team teamData = Team.loadTeam(GlobalData.database, GlobalData.state==GameState.Friendly?355:GlobalData.currentcompetition.user_team);
		teamData.loadAllPlayers(GlobalData.database);

		escena.FindElement("flag").tex = (Texture2D)flags.getFlag(int.Parse(teamData.flag));

		int cont_p =0;
		// The i-th model takes players[i], so the team needs at least as many loaded players as
		// there are models.
		foreach (GameObject equipo in team){
			
			Animator anim = equipo.GetComponent<Animator>();
			auxPersonalizerScript = equipo.GetComponent<personalizer>();
			auxPersonalizerScript.setPlayerCustome(texgen, teamData.players[cont_p], teamData,false);

			if(anim.GetInteger("state")==AnimationController.CELEBRATION){
				
				// The integer Random.Range excludes its upper bound, so the type is 0 or 1.
				anim.SetInteger("celebrationType", UnityEngine.Random.Range(0, 2));
			}
			
			cont_p++;
		}

		
	}
	
	public override void CustomUpdate(){ }
	
	public override void OnClickListener(string gameobj, string element, int index, int player) {
		
		if( gameobj == "load"){ return; }

		if( element == "next" ){

			goBack();
			return;
		}

		if( element == "back"){
			
			goBack();
			
			return;
		}
	}
	
	public override void goBack(){

		MusicSingleton.playMusic();
		GlobalData.goToInterstital(GameScreen.MainMenu, GameScreen.MainMenu, "");

	}
	
		public override void OnFocusGet(string gameobj, string element){ }
		
		public override void OnFocusLost(string gameobj, string element){ }
	
	
}
