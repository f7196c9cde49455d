/*
 * Runs the in-match pause menu, which has three switchable panels: match statistics, a scrolling
 * list of goals, and career mission stars. MyStart caches the element lookups and has to run
 * before Reset, which uses them to fill every panel from GlobalData and CareerConfig. SetView
 * leaves exactly one panel active for any view other than NONE. The buttons either resume the
 * match or open a shared confirmation panel, where confirm_state decides between leaving and
 * restarting. Outcomes are reported through GlobalData flags such as pause_menu_continue,
 * pause_menu_cancel and closeGame, and CustomUpdate reloads the level once closeGame and
 * gameClosed are both set.
 */
using UnityEngine;

public class GUIControllerPause : BravinexGUIController 
{
	/// <summary>
	/// Panel selector. Passing NONE to SetView keeps the current panel.
	/// </summary>
	public enum VIEW
	{
		STATS,
		GOALS,
		STARS,
		NONE
	}
	public BravinexGUI pauseGUI;
	public BravinexGUI statsGUI;
	public BravinexGUI goalsGUI;
	public BravinexGUI starsGUI;
	public BravinexGUI confirmGUI;
	
	public BravinexGUI guiPrevNext;
	
	/// <summary>
	/// 1 means the confirmation panel asks to exit and 2 means it asks to restart. Confirm treats
	/// any value other than 1 as a restart.
	/// </summary>
	private int confirm_state;
	
	public GUIControllerGame parentController;
	public Texture2D texCheck;
	public Texture2D texFail;
	
	private Globals globals;
	private VIEW currentView;
	
	private BravinexGUI.GUIObject butStats;
	private BravinexGUI.GUIObject butGoals;
	private BravinexGUI.GUIObject butStars;
	
	private BravinexGUI.GUIObject restartButton;
	private BravinexGUI.GUIObject restartLabel;
	
	private BravinexGUI.GUIObject cancelLabel;
	private BravinexGUI.GUIObject cancelButton;
	private BravinexGUI.GUIObject resumLabel;
	
	#region Estadisticas properties
	
	BravinexGUI.GUIObject labelStatsNumGoalsL;
	BravinexGUI.GUIObject labelStatsNumGoalsV;
	BravinexGUI.GUIObject labelStatsNumShotsL;
	BravinexGUI.GUIObject labelStatsNumShotsV;
	BravinexGUI.GUIObject labelStatsNumPassesL;
	BravinexGUI.GUIObject labelStatsNumPassesV;
	BravinexGUI.GUIObject labelStatsNumFoulsL;
	BravinexGUI.GUIObject labelStatsNumFoulsV;
	BravinexGUI.GUIObject labelStatsNumYCL;
	BravinexGUI.GUIObject labelStatsNumYCV;
	BravinexGUI.GUIObject labelStatsNumRCL;
	BravinexGUI.GUIObject labelStatsNumRCV;
	BravinexGUI.GUIObject labelStatsNumPossL;
	BravinexGUI.GUIObject labelStatsNumPossV;
	BravinexGUI.GUIObject flagStatsLocal;
	BravinexGUI.GUIObject flagStatsVisitor;
	#endregion
	
	#region Goals properties
	
	BravinexGUI.GUIObject scrollBox;
	BravinexGUI.GUIObject arrayGoals;
	BravinexGUI.GUIObject arrayLocal;
	BravinexGUI.GUIObject arrayVisitor;
	BravinexGUI.GUIObject flagGoalLocal;
	BravinexGUI.GUIObject flagGoalVisitor;
	#endregion
	
	#region Estrellas propertyes
	
	BravinexGUI.GUIObject labelMission1;
	BravinexGUI.GUIObject labelMission2;
	BravinexGUI.GUIObject labelMission3;
	BravinexGUI.GUIObject texMission1;
	BravinexGUI.GUIObject texMission2;
	BravinexGUI.GUIObject texMission3;
	#endregion
	
	public void MyStart()
	{
		butStats = pauseGUI.FindElement("butstats");
		butGoals = pauseGUI.FindElement("butgoals");
		butStars = pauseGUI.FindElement("butstars");
		
		globals = GameObject.Find("Globals").GetComponent<Globals>();
		
		restartButton = guiPrevNext.FindElement("restart");
		restartLabel = guiPrevNext.FindElement("restart_label");
		cancelLabel = guiPrevNext.FindElement("back_label");
		cancelButton = guiPrevNext.FindElement("back");
		resumLabel = guiPrevNext.FindElement("next_label");
		
		#region Estadisticas properties
		labelStatsNumGoalsL = statsGUI.FindElement("labelNumGoalLocal");
		labelStatsNumGoalsV = statsGUI.FindElement("labelNumGoalVisitor");
		labelStatsNumShotsL = statsGUI.FindElement("labelNumShotsLocal");
		labelStatsNumShotsV = statsGUI.FindElement("labelNumShotsVisitor");
		labelStatsNumPassesL = statsGUI.FindElement("labelNumPassesLocal");
		labelStatsNumPassesV = statsGUI.FindElement("labelNumPassesVisitor");
		labelStatsNumFoulsL = statsGUI.FindElement("labelNumFoulsLocal");
		labelStatsNumFoulsV = statsGUI.FindElement("labelNumFoulsVisitor");
		labelStatsNumYCL = statsGUI.FindElement("labelNumYCLocal");
		labelStatsNumYCV = statsGUI.FindElement("labelNumYCVisitor");
		labelStatsNumRCL = statsGUI.FindElement("labelNumRCLocal");
		labelStatsNumRCV = statsGUI.FindElement("labelNumRCVisitor");
		labelStatsNumPossL = statsGUI.FindElement("labelNumPossLocal");
		labelStatsNumPossV = statsGUI.FindElement("labelNumPossVisitor");
		flagStatsLocal = statsGUI.FindElement("flagLocal");
		flagStatsVisitor = statsGUI.FindElement("flagVisitor");
		// The flag textures are cleared here and filled by Reset from the parent controller.
		flagStatsLocal.tex = null;
		flagStatsVisitor.tex = null;
		#endregion
		
		#region Goals properties
				
		arrayGoals = goalsGUI.FindElement("arrayGoals");
		arrayLocal = goalsGUI.FindElement("arrayLocalName");
		arrayVisitor = goalsGUI.FindElement("arrayVisitorName");
		scrollBox = goalsGUI.FindElement("scroll");
		flagGoalLocal = goalsGUI.FindElement("flagLocal");
		flagGoalVisitor = goalsGUI.FindElement("flagVisitor");
		flagGoalLocal.tex = null;
		flagGoalVisitor.tex = null;
		
		#endregion
		
		#region estrellas

		labelMission1 = starsGUI.FindElement("misison1");
		labelMission2 = starsGUI.FindElement("misison2");
		labelMission3 = starsGUI.FindElement("misison3");
		texMission1 = starsGUI.FindElement("spriteCompleted1");
		texMission2 = starsGUI.FindElement("spriteCompleted2");
		texMission3 = starsGUI.FindElement("spriteCompleted3");
		
		#endregion
		
		// Outside career, the stars button is removed and the two remaining buttons are placed on
		// either side of centre. A width of 100 gives offsets 60 and -60, which leaves a 10-unit
		// gap on each side.
		if(GlobalData.state != GameState.Career)
		{
			butStars.visible = false;
			butStars.enabled = false;
			
			butGoals.offx = Mathf.FloorToInt(butGoals.width/2+10);
			butStats.offx = Mathf.FloorToInt(-(butStats.width/2+10));
			
			pauseGUI.Recalculate();
		}
		
		// por si hemos de empezar en algun apartado especifico comenzamos 
		// en estadisticas
		SetView(VIEW.STATS);
	}
	
	public void Reset()
	{
		// para que cuente los goles
		GlobalData.checkCareerSuccess(false);
		
		// All three panels are switched on while they are filled. The SetView call at the end
		// leaves only one of them active.
		statsGUI.gameObject.SetActive(true);
		goalsGUI.gameObject.SetActive(true);
		starsGUI.gameObject.SetActive(true);
		// The confirmation panel starts hidden each time the menu is filled.
		confirmGUI.gameObject.SetActive(false);
		
		// the restart button is only available on career
		// REMEMBER : this is the PAUSE MENU
		// not end game
		if(GlobalData.state != GameState.Career)
		{
			restartLabel.visible = false;
			restartButton.visible = false;
			restartButton.enabled = false;
		}
		else
		{
			restartLabel.visible = true;
			restartButton.visible = true;
			restartButton.enabled = true;
		}
		
		// hide back button when we lost on career
		if(GlobalData.endGameState)
		{
			// Once the game has ended, the back button disappears and the resume label reads
			// "continue", so next becomes the way out.
			cancelLabel.visible = false;
			cancelButton.visible = false;
			cancelButton.enabled = false;
			resumLabel.setText("continue");
		}
		
		#region Stats

		// Possession shares default to 50/50 when the total is zero or either value is negative.
		// Otherwise each share is rounded to a whole percent, so 30 and 90 give 25% and 75%.
		float globalPoss = GlobalData.team1.possession + GlobalData.team2.possession;
		
		float team1percent = 50f;
		float team2percent = 50f;
		
		if(globalPoss > 0f && GlobalData.team1.possession >= 0 && GlobalData.team2.possession >= 0)
		{
			team1percent = Mathf.Round(GlobalData.team1.possession*100/globalPoss);
			team2percent = Mathf.Round(GlobalData.team2.possession*100/globalPoss);
		}
		
		labelStatsNumGoalsL.setFullText(GlobalData.team1.goals.ToString());
		labelStatsNumGoalsV.setFullText(GlobalData.team2.goals.ToString());
		// Shots show on-target over total, for example "3/7".
		labelStatsNumShotsL.setFullText(GlobalData.team1.gateShots + "/" + GlobalData.team1.totalShots);
		labelStatsNumShotsV.setFullText(GlobalData.team2.gateShots + "/" + GlobalData.team2.totalShots);
		labelStatsNumPassesL.setFullText(GlobalData.team1.successfullPasses.ToString());
		labelStatsNumPassesV.setFullText(GlobalData.team2.successfullPasses.ToString());
		labelStatsNumFoulsL.setFullText(GlobalData.team1.faults.ToString());
		labelStatsNumFoulsV.setFullText(GlobalData.team2.faults.ToString());	
		labelStatsNumYCL.setFullText(GlobalData.team1.yellowCards.ToString());
		labelStatsNumYCV.setFullText(GlobalData.team2.yellowCards.ToString());
		labelStatsNumRCL.setFullText(GlobalData.team1.redCards.ToString());
		labelStatsNumRCV.setFullText(GlobalData.team2.redCards.ToString());
		labelStatsNumPossL.setFullText(team1percent.ToString() + "%");
		labelStatsNumPossV.setFullText(team2percent.ToString() + "%");
		flagStatsLocal.tex = parentController.GetLocalFlag();
		flagStatsVisitor.tex = parentController.GetVisitorFlag();
		
		statsGUI.Recalculate();
		 
		#endregion
		
		#region Goals1
		int i;
		// Running goal counts per side, indexed by the scoring team (0 for local, 1 for visitor).
		// stats_goals_teams may therefore only hold 0 or 1; any other value throws
		// IndexOutOfRangeException.
		int[] contadores = new int[2];
		contadores[0] = contadores[1] = 0;
		
		// The lists are cleared before refilling so that reopening the menu does not duplicate
		// rows.
		arrayGoals.array_data.Clear();
		arrayLocal.array_data.Clear();
		arrayVisitor.array_data.Clear();

		// each bucle !
		for (i = 0; i < GlobalData.stats_goals_minutes.Length; i++)
		{
			// Each goal appends one row to all three lists, which keeps row i aligned across the
			// score, local scorer and visitor scorer columns. The score column shows the running
			// score after that goal, so goals by teams 0, 1, 0 read 1-0, 1-1, 2-1.
			contadores[GlobalData.stats_goals_teams[i]]++;
			
			BravinexGUI.GUIObjectData datagoles = new BravinexGUI.GUIObjectData(true);
			datagoles.text = contadores[0] + "-" + contadores[1];
			datagoles.color_tint = Color.white;
			
			BravinexGUI.GUIObjectData datagolesLocal = new BravinexGUI.GUIObjectData(true);
			datagolesLocal.color_tint = Color.white;
			
			BravinexGUI.GUIObjectData datagolesVisitor = new BravinexGUI.GUIObjectData(true);
			datagolesVisitor.color_tint = Color.white;
			
			string texto;
			string own_goal_text;
			if(GlobalData.stats_goals_teams[i] == 0)
			{
				// A negative player value marks an own goal. The name comes from the opposing
				// team's players at the negated index, so -3 credits team2 player 3 with a goal
				// for the local side.
				if(GlobalData.stats_goals_player[i] >= 0)
				{
					texto = GlobalData.team1.players[GlobalData.stats_goals_player[i]].name;
					own_goal_text = string.Empty;
				}
				else
				{
					own_goal_text = " (" + LocaleManager.getLiteral("own_goal") + ")";
					texto = GlobalData.team2.players[-GlobalData.stats_goals_player[i]].name;
				}
				
				// The stored time is divided by 60 for the minute mark; an integer value of 754
				// shows as 12'.
				datagolesLocal.text = Player.ShortenName(texto) + own_goal_text + " (" + GlobalData.stats_goals_minutes[i]/60 + "')";
				// The other column gets an empty entry so its row still lines up.
				datagolesVisitor.text = string.Empty;
			}
			else
			{
				if(GlobalData.stats_goals_player[i] >= 0)
				{
					texto = GlobalData.team2.players[GlobalData.stats_goals_player[i]].name;
					own_goal_text = string.Empty;
				}
				else
				{
					own_goal_text = " (" + LocaleManager.getLiteral("own_goal") + ")";
					texto = GlobalData.team1.players[-GlobalData.stats_goals_player[i]].name;
				}
				
				datagolesVisitor.text = Player.ShortenName(texto) + own_goal_text + " (" + GlobalData.stats_goals_minutes[i]/60 + "')";
				datagolesLocal.text = string.Empty;
			}
			
			arrayLocal.array_data.Add(datagolesLocal);
			arrayVisitor.array_data.Add(datagolesVisitor);
			arrayGoals.array_data.Add( datagoles );
		}
		
		flagGoalLocal.tex = parentController.GetLocalFlag();
		flagGoalVisitor.tex = parentController.GetVisitorFlag();
		// The scroll height grows by 34 per goal plus a 20 margin, so 3 goals give 122.
		scrollBox.scrollbox_height = Mathf.FloorToInt(((GlobalData.stats_goals_minutes.Length*34)+20));
		#endregion
		
		#region Misiones
		
		int c1;
		
		// Each mission shows the check or the fail texture according to CheckMission. The out
		// counts are not used here.
		if (GlobalData.CheckMission(CareerConfig.career_success_condition, CareerConfig.x_success_condition, CareerConfig.id_player_success_condition, out c1))
		{
			texMission1.tex = texCheck;
		}
		else
		{
			texMission1.tex = texFail;
		}
		
		int c2;
		if (GlobalData.CheckMission(CareerConfig.star2_condition, CareerConfig.x_star2_condition, CareerConfig.id_star2_success_condition, out c2))
		{
			texMission2.tex = texCheck;
		}
		else
		{
			texMission2.tex = texFail;
		}
		int c3;
		if (GlobalData.CheckMission(CareerConfig.star3_condition, CareerConfig.x_star3_condition, CareerConfig.id_star3_success_condition, out c3 ))
		{
			texMission3.tex = texCheck;
		}
		else
		{
			texMission3.tex = texFail;
		}
		
		// cargamos los nombres (si se puede :))
		string name1 = string.Empty;
		string name2 = string.Empty;
		string name3 = string.Empty;
		
		// Names are looked up among team1's starters and then its substitutes. A later match
		// overwrites an earlier one, and an id found in neither list leaves that name empty.
		foreach (Player p in GlobalData.team1.players)
		{
			if (p.id == CareerConfig.id_player_success_condition)
			{
				name1 = p.name;
			}
			if (p.id == CareerConfig.id_star2_success_condition)
			{
				name2 = p.name;
			}
			if (p.id == CareerConfig.id_star3_success_condition)
			{
				name3 = p.name;
			}
		}
		
		foreach (Player p in GlobalData.team1.substitutes)
		{
			if (p.id == CareerConfig.id_player_success_condition)
			{
				name1 = p.name;
			}
			if (p.id == CareerConfig.id_star2_success_condition)
			{
				name2 = p.name;
			}
			if (p.id == CareerConfig.id_star3_success_condition)
			{
				name3 = p.name;
			}
		}
		
		// The condition value's string form is the literal key, and x and name are substituted
		// into its template.
		string target = LocaleManager.getLiteral(CareerConfig.career_success_condition.ToString(),"x",CareerConfig.x_success_condition.ToString(), "name", name1);
		labelMission1.setText(target);
		
		target = LocaleManager.getLiteral(CareerConfig.star2_condition.ToString(),"x",CareerConfig.x_star2_condition.ToString(), "name", name2);
		labelMission2.setText(target);
		
		target = LocaleManager.getLiteral(CareerConfig.star3_condition.ToString(),"x",CareerConfig.x_star3_condition.ToString(), "name", name3);
		labelMission3.setText(target);

		#endregion

		// The default selection resets to the stats button, while career opens on the stars panel.
		pauseGUI.default_button_selected = "butstats";
		
		if(GlobalData.state == GameState.Career)
		{
			SetView(VIEW.STARS);
		}
		else
		{
			SetView(VIEW.STATS);
		}
	}
	
	public void SetView(VIEW newView = VIEW.NONE)
	{
		// NONE leaves currentView unchanged, so a bare SetView() just shows the current panel
		// again.
		if(newView != VIEW.NONE)
			currentView = newView;
		
		// Everything is hidden first so that only one panel is active afterwards. A currentView of
		// NONE leaves all three hidden.
		statsGUI.gameObject.SetActive(false);
		goalsGUI.gameObject.SetActive(false);
		starsGUI.gameObject.SetActive(false);
		
		switch(currentView)
		{
			
		case VIEW.STATS:
			statsGUI.gameObject.SetActive(true);
			statsGUI.Recalculate();
			break;
		case VIEW.GOALS:
			goalsGUI.gameObject.SetActive(true);
			goalsGUI.Recalculate();
			break;
		case VIEW.STARS:
			starsGUI.gameObject.SetActive(true);
			starsGUI.Recalculate();
			break;
		}
	}

	public override void CustomStart( ) 
	{
		
	}
	
	public override void CustomUpdate() 
	{
		// Runs every frame, but resets stamina and reloads only when both flags are set.
		if(GlobalData.closeGame && GlobalData.gameClosed)
        {
        	
			// reset player stamina from Players
	        for(int i = 0; i < GlobalData.team1.players.Length; i++)
		    {
				// set stamina for player based on attribute "strength"
				Player p = GlobalData.team1.players[i];
				// Stamina scales with strength: 99 gives exactly the initial value (297/297) and 0
				// gives two thirds of it. The multiplication happens before the division. Only
				// team1's starting players are reset.
				p.stamina = CareerConfig.initial_state_stamina*(198+p.strength)/297;
			}
			
			
        	// The current level is stored as the target before the loading scene opens, so the
        	// same level starts again.
        	GlobalData.sceneToLoad = Application.loadedLevelName;
        	Application.LoadLevel("loading");
        }
	}
	
	public override void OnClickListener(string gameobj, string element, int index, int player) 
	{
		// carga inicial de pantalla
		if (gameobj == "load")
		{}
		else
		{
			// boton cerrar view
			if (element == "back")
			{
				// After the game has ended, back leaves at once without asking for confirmation.
				if(GlobalData.endGameState)
				{
					// use same mechanism as "next" but used for career : back to competition_menu_career
					GlobalData.pause_menu_cancel = true;
				}
				else
				{
					// back button behavior, but on confirm panel !
					
					if(confirmGUI.gameObject.activeSelf)
					{
						// A second back while the confirmation is open only closes it and restores
						// the navigation bar.
						confirmGUI.gameObject.SetActive(false);
						guiPrevNext.gameObject.SetActive(true);
						return;
					}
					
					// abrir panel de confirmacion
					confirm_state = 1; // exit game state
					// The shared confirmation panel is retitled for exiting, and guiPrevNext stays
					// hidden while it is open.
					confirmGUI.FindElement("pastilla_text").setText("exit_game_confirm");
					confirmGUI.gameObject.SetActive(true);
					
					// hide back button
					guiPrevNext.gameObject.SetActive(false);	
				}
				
			}
			// boton cancelar confirmacion
			else if (element == "cancel")
			{
				confirmGUI.gameObject.SetActive(false);
				guiPrevNext.gameObject.SetActive(true);
				
			}
			// boton confirmar confirmacion
			else if (element == "confirm")
			{
				// Only state 1 leaves the match. Any other state sets closeGame, which
				// CustomUpdate acts on.
				if(confirm_state == 1)
				{
					GlobalData.pause_menu_cancel = true;
				}
				else
				{
					// reset the game! not the level
					GlobalData.closeGame = true;
				}
			}
			// clickado al boton de continuar el juego
			else if (element == "next")
			{
				resumeGame();
			}
			// clicado al boton de estadisticas
			else if (element == "butstats")
			{
				SetView(VIEW.STATS);
			}
			// clicado al boton de goleadores
			else if (element == "butgoals")
			{
				SetView(VIEW.GOALS);
			}
			// clicado al boton de estrellas
			else if (element == "butstars")
			{
				SetView(VIEW.STARS);
			}
			else if (element == "restart")
			{
				
				// After the game has ended, restart skips the confirmation and goes straight to
				// the reload path.
				if(GlobalData.endGameState)
				{
					// act as exit game
					GlobalData.closeGame = true;
				}
				else
				{
				
					// aparece el mensaje de confirmacion y su caso en consecuencia!
					confirm_state = 2; // reset game state
					confirmGUI.FindElement("pastilla_text").setText("restart_level_confirm");
					confirmGUI.gameObject.SetActive(true);
					// hide back button
					guiPrevNext.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public override void OnFocusGet(string gameobj, string element)
	{
		// Giving focus to a tab button switches the panel without needing a click.
		if (element == "butstats")
		{
			SetView(VIEW.STATS);
		}
		else if (element == "butgoals")
		{
			SetView(VIEW.GOALS);
		}
		else if (element == "butstars")
		{
			SetView(VIEW.STARS);
		}
	}

	public override void OnFocusLost(string gameobj, string element)
	{
	}
	
	public override void goBack() 
	{
		// Mirrors the back button: an ended game leaves, otherwise the menu resumes.
		if(GlobalData.endGameState)
		{
			GlobalData.pause_menu_cancel = true;
		}
		else
		{
			resumeGame();
		}
	}
	
	private void resumeGame()
	{
		// cancel if confirm popup is active to resume
		if(confirmGUI.gameObject.activeSelf)
		{
			// An open confirmation is closed first, so a second resume is needed to leave the
			// menu.
			confirmGUI.gameObject.SetActive(false);
			guiPrevNext.gameObject.SetActive(true);
			return;
		}
		
		// Signals the resume through GlobalData, hides this menu and shows the parent's pause
		// button again.
		GlobalData.pause_menu_continue = true;
		this.gameObject.SetActive(false);
		parentController.SetPauseButtonVisible(true);
	}
	
}
