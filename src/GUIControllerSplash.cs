/*
 * Runs the splash screen. Awake loads the locale and, only the first time, initializes and opens
 * the main SQLite database in GlobalData.database, which later screens then share. The load event
 * dresses four captain models from fixed ids. A touch release, a mouse release or the start icon
 * asks scn to load the mainmenu level, and the pressed flag stops repeated releases from
 * requesting it more than once.
 */
using UnityEngine;

public class GUIControllerSplash : BravinexGUIController {
    
	public TextureGen texgen;
	public personalizer playerpers1;
	public personalizer playerpers2;
	public personalizer playerpers3;
	public personalizer playerpers4;
	public SceneManager scn;
	public BravinexGUI gui_main;
	
	void Awake() {
		LocaleManager.loadCurrentLocale ();
		// The null check keeps a return to this scene from opening the database a second time.
		if (GlobalData.database == null) {
			mobileIntegration.inicializar (string.Empty, true);
			SqliteDatabase.initializeDB ("main");
			GlobalData.database = new SqliteDatabase ();
			GlobalData.database.Open ("main.bytes");
		}
	}

	public override void CustomStart ()
	{
	}
	
	bool pressed = false;
	
	public override void CustomUpdate() {		
		// Either the first touch ending or the left mouse button going up counts as a release.
		if((Input.touchCount>0 && Input.GetTouch(0).phase==TouchPhase.Ended) || Input.GetMouseButtonUp(0)){
			if(!pressed){
				pressed = true;
				scn.loadLevel("mainmenu", 0f, false);
			}
		}
	}
	
	public override void OnClickListener( string gameobj, string element, int index, int player) {
		if (gameobj == "load") {			
			Player p = Player.loadCaptain(GlobalData.database, 355);
			playerpers1.setCaptainCustome(p);
            
            p = Player.loadCaptain (GlobalData.database, 319);
            
			playerpers2.setCaptainCustome (p);
			p = Player.loadCaptain (GlobalData.database, 349);
			playerpers3.setCaptainCustome (p);
			p = Player.loadCaptain (GlobalData.database, 323);
			playerpers4.setCaptainCustome (p);
		} else if (element == "start_icon" && !pressed) {
			pressed = true;
			scn.loadLevel("mainmenu", 0f, false);
		}
	}
	
	public override void goBack (){
		Application.Quit ();
	}
}
