/*
 * Opens the database at startup, runs one fixed update on the teams table and fetches pending
 * update statements. Update then runs one statement per frame and shows the progress as a
 * percentage in the loading label. OnGUI shows the logo for 3 seconds, fades it out over 2
 * seconds, and then moves to state 2, where only the label is drawn.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	public Texture uplay;

	private int state=0;

	private float time = 0;

	private Rect rect;

	private Rect rectuplay;
	private Rect rectgalaxy;

	public GUIStyle gui;

	private string loading_label = string.Empty;

	private string[] updates;
	private bool hay_updates = false;
	private int current_update;

	void Start () {
		LocaleManager.loadCurrentLocale();
		SqliteDatabase.initializeDB("main");

		GlobalData.database = new SqliteDatabase ();
		GlobalData.database.Open("main.bytes"); 
		GlobalData.database.ExecuteNonQuery ("update teams set icon=30 where id=359");

		// A null result means there is nothing to apply.
		updates = GlobalData.database.checkUpdates ();

		if(updates != null)
		{
			hay_updates = true;
			current_update = 0;
		}

		float aw = Screen.width;
		float ah = Screen.height;
		
		float final_width_uplay = aw;
		// The logo fills the screen width and keeps its aspect ratio; it is centred vertically.
		float final_height_uplay = final_width_uplay * uplay.height / uplay.width;
		float ypos = (ah-final_height_uplay)/2;
		
		rectuplay = new Rect((aw - final_width_uplay) / 2, ypos, final_width_uplay, final_height_uplay);
		
		time = Time.realtimeSinceStartup;
		state = 0;

		// Font size scales with screen width; at 1280 px, 1280*24/800 = 38.4, which rounds to 38.
		gui.fontSize = (int)Mathf.Round(aw*24/800);

		loading_label = LocaleManager.getLiteral ("Loading");
	}

	void Update()
	{
		if(hay_updates)
		{
			if(current_update < updates.Length)
			{
				GlobalData.database.ExecuteNonQuery(updates[current_update]);
				current_update++;

				// Integer division; with 4 statements, after the second one this gives 2*100/4 =
				// 50.
				int percentage = current_update*100 / updates.Length;
				loading_label = LocaleManager.getLiteral ("Loading") + " " + percentage + "%";
			}
			else
			{
				hay_updates = false;
			}
		}
	}

	void OnGUI () {

		GUI.depth = 100;

		float elapsed_time=0;

		float delay1 = 3;
		float delay2 = 2;


		if (state == 0)
		{
				elapsed_time = Time.realtimeSinceStartup - time;
			
			if (elapsed_time >= delay2 + delay1)
			{
				state = 2;
				time = Time.realtimeSinceStartup;
			}
			else if ( elapsed_time > delay1 )
			{
				elapsed_time -= delay1;
				Color c = (Color.white );
				// Alpha drops from 1 to 0 over delay2; at 4 s elapsed, (2-1)/2 = 0.5.
				c.a = (delay2-elapsed_time)/delay2;
				GUI.color = c;
			}

			//Company Logo
			GUI.DrawTexture(rectuplay,uplay);
		}

		else if(state >0)
		{
		}
		GUI.Label(rectuplay, loading_label, gui);
	}
}
