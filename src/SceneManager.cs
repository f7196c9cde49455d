/*
 * Runs the menu flow: the first time it runs with no open database it opens the database and fills
 * the global match, team, tactic and settings data, then shows the default screen. Screen changes
 * and level loads are scheduled by storing a real-time start and delay. Update starts a transition
 * texture once that delay has passed, and OnGUI sweeps the texture across the screen. When the
 * sweep reaches the right point, processChangeScreen either loads the scheduled level or activates
 * the matching screen and hides the rest.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	public BravinexGUI[] screens;
	private GameScreen current_screen;
	[HideInInspector]
	public GameScreen last_screen;

	/// <summary>
	/// Delay in seconds after time_start; time_start is in real time, and 0 means nothing is
	/// pending.
	/// </summary>
	private float delay;
	private float time_start;
	public Texture transition;
    private Rect rect;
    private float time_init;
    private bool transition_active;
	/// <summary>
	/// Set when a transition starts and cleared by processChangeScreen, so each transition switches
	/// only once.
	/// </summary>
	private bool should_change_screen;
    /// <summary>
    /// Chooses whether processChangeScreen loads the level or switches screens.
    /// </summary>
    private bool loading_level;
	private float width, height;

	private string level = string.Empty;

	private bool showLoading = false;

	void Awake()
	{
		LocaleManager.loadCurrentLocale();
		// Setup runs only while the global database is null.
		if(GlobalData.database == null)
		{
			SqliteDatabase.initializeDB("main");
			GlobalData.database = new SqliteDatabase();
			GlobalData.database.Open("main.bytes"); 

			GlobalData.LoadPowerNum();

			int team1_id = 355;
			int team2_id = 315;
			
			GlobalData.team1 = Team.loadTeam(GlobalData.database,team1_id);
			GlobalData.team2 = Team.loadTeam(GlobalData.database,team2_id);

			GlobalData.goals_1_ida = -1;
			GlobalData.goals_2_ida = -1;
			
			// Uses tactic "433" when no tactic has been saved.
			string tact = PlayerPrefs.GetString("last_tactic" , "433");
			GlobalData.TacticTeam0 = "newTactics/" + tact;
			GlobalData.TacticTeam1 = "newTactics/" + GlobalData.team2.tactic;

			// LOAD CONFIGURACION
			int diff = PlayerPrefs.GetInt("DifficultyLevel" , 0);
			int duracion = PlayerPrefs.GetInt("Duration" , 1);
			int control = PlayerPrefs.GetInt("Control" , 0);
			
			GlobalData.setDifficult(diff);
			GlobalData.setDuration(duracion);
			GlobalData.setControl(control);

			
			GlobalData.team1_special_match = 355;
			GlobalData.team2_special_match = 315;
			GlobalData.coins_award_special_match = 0;
			
			GlobalData.state = GameState.SpecialMatch;
			GlobalData.local_team = 1;
		}
	}

	void Start()
	{
		MusicSingleton.playMusic();

		transition_active = false;
		should_change_screen = false;
		loading_level = false;
		// With loading_level false, this shows the default screen at once, with no transition.
		current_screen = GlobalData.default_screen;
		processChangeScreen ();
	}

	void Update()
	{
		if(time_start>0)
		{
		// Uses the same real-time clock as loadLevel and changeScreen.
		if(Time.realtimeSinceStartup >= time_start + delay)
			{
				width = Screen.width;
				height = Screen.height;
				
				// Reset so the transition starts only once.
				time_start = 0;
				// A square the size of the screen width, centred vertically and just off the left
				// edge; for an 800x480 screen this is (-800, -160, 800, 800).
				rect = new Rect(-width, (height-width)/2, width, width);
				time_init = Time.time;
				transition_active = true;
				should_change_screen = true;
			}
		}
	}

	void OnGUI()
	{
		if(transition_active)
		{
			GUI.depth =0;
			GUI.DrawTexture(rect, transition);
			// Moves 2*width pixels per second: at width 800 the left edge passes 0 after 0.5 s and
			// passes 800 after 1 s.
			rect.x += Time.deltaTime * width*2;
			
			if(rect.x > width)
			{
				transition_active = false;
			}

			// For these levels the load waits until the sweep has left the screen, and the loading
			// overlay is shown once the texture covers it.
			if (level.Contains("StadiumLevel") || level.Contains("glory"))
			{
				if(should_change_screen && rect.x>width)
				{
					processChangeScreen();
				}

				if(rect.x>0 && showLoading && !GUIControllerLoading.GetInstance().gameObject.activeSelf)
				{	GUIControllerLoading.GetInstance().gameObject.SetActive(true);
				}
			}
			else if(should_change_screen && rect.x>0)
			{
				processChangeScreen();
			}
		}
	}

	void processChangeScreen()
	{
		// Cleared first so later OnGUI calls in the same sweep do not switch again.
		should_change_screen = false;
		if(loading_level)
		{
			time_start = 0;
			mobileIntegration.trackPageView(level);
			Application.LoadLevel(level);
		}
		else
		{
			// Each screen whose type matches is activated and every other screen is deactivated.
			for(int i=0; i< screens.Length; i++)
			{
				if(screens[i].screen_type == current_screen)
				{
					screens[i].gameObject.SetActive(true);

					// MatchPreview is sent "reset" before "load" unless the user arrives from one
					// of these five screens.
					if(current_screen == GameScreen.MatchPreview && last_screen != GameScreen.SelectTeam
					   && last_screen != GameScreen.Options
					   && last_screen != GameScreen.Tactics
					   && last_screen != GameScreen.Lineup
					   && last_screen != GameScreen.SelectContinent)
					{
						screens[i].gui_controller.OnClickListener("reset", string.Empty, 0,0);
					}
					screens[i].gui_controller.OnClickListener("load", string.Empty, 0,0);
				}
				else
				{
						screens[i].gameObject.SetActive(false);
				}
			}

			mobileIntegration.trackPageView(current_screen.ToString());
		}

	}

	/// <summary>
	/// Schedules a level load after del seconds of real time.
	/// </summary>
	public void loadLevel(string lev, float del, bool show_loading)
	{
		time_start = Time.realtimeSinceStartup;
		delay = del;
		level = lev;

		loading_level = true;

		showLoading = show_loading;
	}


    /// <summary>
    /// Does nothing when the screen is already shown; otherwise records the previous screen
    /// globally and switches with no delay.
    /// </summary>
    public void changeScreen(GameScreen screen)
    {
    	if (current_screen == screen)
		return;

		GlobalData.lastScreen = current_screen;

        changeScreen( screen, 0 , false );
    }

	/// <summary>
	/// current_screen changes now, but the screens are swapped only when the transition reaches
	/// processChangeScreen.
	/// </summary>
	public void changeScreen(GameScreen screen, float del, bool show_loading)
	{
		time_start = Time.realtimeSinceStartup;
		delay = del;
		last_screen = current_screen;
		current_screen = screen;

		loading_level = false;
	}

	/// <summary>
	/// Switches at once, with no transition.
	/// </summary>
	public void changeScreenInmediate (GameScreen screen)
	{
		last_screen = current_screen;
		current_screen = screen;

		loading_level = false;

		processChangeScreen ();
	}

	/// <summary>
	/// Plays the transition without changing the screen, so the current screen is activated again
	/// and sent "load".
	/// </summary>
	public void showCortinilla()
	{
		time_start = Time.realtimeSinceStartup;
		delay = 0;

		loading_level = false;
	}
}
