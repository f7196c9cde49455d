/*
 * Runs the match options screen, where three selector bars cycle difficulty (three values), match
 * length (three values) and control scheme (two values). On "load" the choices are read from
 * PlayerPrefs into private fields, shown through FillGUIFromState, and the bar tint is set. Arrow
 * clicks change the fields and redraw the labels. "next" saves the choices with SaveState and then
 * either builds a new competition from them or returns through goBack, whose destination depends
 * on GlobalData.state.
 */
using UnityEngine;

public class GUIControllerOptions : BravinexGUIController
{
	public SceneManager scn;
	
	public BravinexGUI guiDifficulty;
	public BravinexGUI guiLength;
	public BravinexGUI guiControl;
	public BravinexGUI gui;
	
	private BravinexGUI.GUIObject labelDifficulty;
	private BravinexGUI.GUIObject labelLength;
	private BravinexGUI.GUIObject labelControl;
	
	private int diff_level;
	private int duration_level;
	private int control_select;
	
	private BravinexGUI.GUIObject barDifficulty;
	private BravinexGUI.GUIObject barLength;
	private BravinexGUI.GUIObject barControl;
	
	public Color selected_bar_color;
	
	private int selected_bar;
	private int selected_bar_max = 1;
	private bool submited;
	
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
	{}
	
	/// <summary>
	/// A selected_bar of 0 tints only the difficulty bar; any other value tints the length and
	/// control bars together.
	/// </summary>
	void selectBar()
	{
		if (selected_bar == 0)
		{
			barDifficulty.color_tint = selected_bar_color;
			barLength.color_tint = Color.white;
			barControl.color_tint = Color.white;
		}
		else
		{
			barDifficulty.color_tint = Color.white;
			barLength.color_tint = selected_bar_color;
			barControl.color_tint = selected_bar_color;
		}
		
	}
	
	public override void OnClickListener(string gameobj, string element, int index, int player) 
	{
		// carga inicial de pantalla
		if (gameobj == "load")
		{
			submited = false;
			// Element lookups are cached on the first load only; later loads reuse them.
			if (labelDifficulty == null && labelLength == null && labelControl == null)
			{
				labelDifficulty = guiDifficulty.FindElement("bar_label");
				labelLength = guiLength.FindElement("bar_label");
				labelControl = guiControl.FindElement("bar_label");
				barDifficulty = guiDifficulty.FindElement("bar");
				barLength = guiLength.FindElement("bar");
				barControl = guiControl.FindElement("bar");
			}
			
			// Defaults when nothing is saved: difficulty 0 (easy), duration 1 (5 minutes) and
			// control 0 (normal).
			diff_level = PlayerPrefs.GetInt("DifficultyLevel", 0);
			duration_level = PlayerPrefs.GetInt("Duration", 1);
			control_select = PlayerPrefs.GetInt("Control", 0);
			
			FillGUIFromState();
			
			// Gestión de los iconos
			if(GlobalData.state == GameState.CompetitionCreation)
			{
				// Competition id 17 shows the finals icon instead of the road icon. Outside
				// competition creation both icons are hidden.
				if(GlobalData.currentcompetition.id_competition == 17)
				{
					gui.FindElement("icon_road").visible = false;
					gui.FindElement("icon_finals").visible = true;
				}
				else
				{
					gui.FindElement("icon_road").visible = true;
					gui.FindElement("icon_finals").visible = false;
				}
			}
			else
			{
				gui.FindElement("icon_road").visible = false;
				gui.FindElement("icon_finals").visible = false;
			}
			gui.FindElement("btn_recover").visible = false;
			
			// seleccionamos de nuevo la barra
			selectBar();
		}
		else
		{
			if(element == "back")
			{
				// recogemos los datos del boto back
				goBack();
			}
			if(element == "next")
			{
				// recogemos los datos del boto next
				if (submited)
				{
					return;
				}
				
				submited = true;
				
				// The choices are saved before branching, so both routes keep them.
				SaveState();
				
				// si el state es online debemos continuar a la siguiente pantalla ! :D
				if(GlobalData.state == GameState.CompetitionCreation)
				{
					GlobalData.currentcompetition.dificulty = diff_level;
					GlobalData.currentcompetition.match_time = duration_level;
					GlobalData.currentcompetition.control = control_select;
					
					// The new competition takes the chosen settings and starts at season 0. It is
					// built, saved and the competition list reloaded before the screen switches to
					// the group view.
					GlobalData.currentcompetition.season = 0;
					
					// aqui inicializariamos la competicion!!!!
					GlobalData.currentcompetition.createYear(GlobalData.database, false, null);
					GlobalData.currentcompetition.save(GlobalData.database);
					// cargamos las competiciones de nuevo para que me digan mi estado actual
					GlobalData.currentcompetition.loadCompetitions(GlobalData.database);
					
					GlobalData.state = GameState.Competition;
					scn.changeScreen(GameScreen.CompetitionGroups) ;
					GlobalData.dump();
				}
				else
				{
					goBack();
				}
			}
			else if(element == "bar_next")		// clicado a la siguiente barra
			{
				if(gameobj == "GUISelectBarDifficulty")
				{
					// Wraps forward, so 2 steps to 0.
					diff_level++;
					if (diff_level >= 3)
					{
						diff_level = 0;
					}
				}
				else if(gameobj == "GUISelectBarDuration")
				{
					duration_level++;
					if (duration_level >= 3)
					{
						duration_level = 0;
					}
				}
				else if(gameobj == "GUISelectBarControl")
				{
					// Control has two values, so 1 steps back to 0.
					control_select++;
					if(control_select > 1)
						control_select = 0;
				}
 
				FillGUIFromState();
			}
			else if(element == "bar_prev")		// clicado a la anterior barra
			{
				if(gameobj == "GUISelectBarDifficulty")
				{
					// Wraps backward, so 0 steps to 2.
					diff_level--;
					if (diff_level < 0)
					{
						diff_level = 2;
					}
				}
				else if(gameobj == "GUISelectBarDuration")
				{
					duration_level--;
					if (duration_level < 0)
					{
						duration_level = 2;
					}
				}
				else if(gameobj == "GUISelectBarControl")
				{
					// With only two control values, one step in either direction gives the same
					// result, so this behaves like bar_next.
					control_select++;
					if(control_select > 1)
						control_select = 0;
				}

				FillGUIFromState();
			}
		}
		
	}
	
	/// <summary>
	/// Maps each field to its label. A value outside the known range leaves that label showing its
	/// previous text.
	/// </summary>
	private void FillGUIFromState()
	{
		// difficulty label
		if (diff_level == 0)
		{
			labelDifficulty.setText("easy");
		}
		else if(diff_level == 1)
		{
			labelDifficulty.setText("medium");
		}
		else if(diff_level == 2)
		{
			labelDifficulty.setText("hard");
		}
		
		// length of the game label
		if(duration_level == 0)
		{
			// Indices 0, 1 and 2 map to 3, 5 and 10 minutes, passed as the num placeholder of the
			// num_minutes literal.
			labelLength.setFullText(LocaleManager.getLiteral("num_minutes", "num", "3"));
		}
		else if(duration_level == 1)
		{
			labelLength.setFullText(LocaleManager.getLiteral("num_minutes", "num", "5"));
		}
		else if(duration_level == 2)
		{
			labelLength.setFullText(LocaleManager.getLiteral("num_minutes", "num", "10"));
		}
		
		// control
		if(control_select == 1)
		{
			labelControl.setText("kid_control");
		}
		else if(control_select == 0)
		{
			labelControl.setText("normal_control");
		}
	}
	
	private void SaveState()
	{
		PlayerPrefs.SetInt("DifficultyLevel", diff_level);
		PlayerPrefs.SetInt("Duration", duration_level);
		PlayerPrefs.SetInt("Control", control_select);

		// Flushes the preferences to storage, then pushes the same values into GlobalData for the
		// match.
		PlayerPrefs.Save();
		GlobalData.setDifficult(diff_level);
		GlobalData.setDuration(duration_level);
		GlobalData.setControl(control_select);
	}
	
	public override void goBack() 
	{
		// Friendly2 and Editor share the leagues destination with Competition. Any unlisted state
		// falls back to the match preview.
		if(GlobalData.state == GameState.Friendly)
		{
			scn.changeScreen(GameScreen.MatchPreview);
		}
		else if(GlobalData.state == GameState.Competition)
		{
			scn.changeScreen(GameScreen.CompetitionLeagues);
		}
		else if(GlobalData.state == GameState.Friendly2)
		{
			// por ahora redireccionamos la supercopa a competiciones
			scn.changeScreen(GameScreen.CompetitionLeagues);
		}
		else if(GlobalData.state == GameState.Editor)
		{
			scn.changeScreen(GameScreen.CompetitionLeagues);
		}
		else if(GlobalData.state == GameState.CompetitionCreation)
		{
			scn.changeScreen(GameScreen.SelectTeam); // seleccion de servidor online
		}
		else
		{
			scn.changeScreen(GameScreen.MatchPreview);
		}
		
	}
}
