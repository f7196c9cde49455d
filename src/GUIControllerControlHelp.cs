/*
 * Runs a short loading screen. The "load" event shows a random hint and shows an interstitial ad
 * unless GlobalData.video_viewed is set, then clears that flag. CustomUpdate loads the level named
 * in the static load_level once more than one second of real time has passed.
 */
using UnityEngine;



public class GUIControllerControlHelp : BravinexGUIController {

	
	public SceneManager scn;
	public BravinexGUI gui;
	public static string load_level;

	private float time_load;
	private bool load;

	private string[] hint_keys = new string[]{
		"loading_hint_1",
		"loading_hint_11",
		"loading_hint_12",
		"loading_hint_13",
		"loading_hint_14",
		"loading_hint_15",
		"loading_hint_16",
		"loading_hint_17" };
	
	public override void CustomStart()
	{
	}
	
	public override void OnFocusLost(string gameobj, string element)
	{

	}
	
	public override void OnFocusGet(string gameobj, string element)
	{
		
	}

	public override void CustomUpdate()
	{
		
		// realtimeSinceStartup is unaffected by Time.timeScale. Clearing load first means
		// LoadLevel is requested once per "load" event.
		if ( load && (Time.realtimeSinceStartup - time_load > 1f)){
			load = false;
			Application.LoadLevel(load_level);
		}
		
	}
	

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if (element == "awake") {
			
		}else if (gameobj == "load") {
			// The integer Random.Range excludes its upper bound, so any of the eight keys can be
			// picked.
			gui.FindElement("hint_text").setText(hint_keys[Random.Range(0,hint_keys.Length)]);

			if ( ! GlobalData.video_viewed){
				mobileIntegration.showInterstitial();
			}

			GlobalData.video_viewed = false;

			time_load = Time.realtimeSinceStartup;
			load = true;
			
			return;
		}


		
	}
	
	public override void goBack(){
		
	}
	
	
}
