using UnityEngine;

public class GUIControllerLeagueResults : BravinexGUIController 
{

	#region public vars

	public SceneManager scn;
	public FlagsManager flags;

	public BravinexGUI gui_main;
	public BravinexGUI gui_group1;
	public BravinexGUI gui_group2;

	public Color color_selected;

	#endregion

	#region private vars

	private string[] grnames = {"A", "B", "C", "D", "E", "F", "G", "H" };

	private Competition competition;
	private DataTable[] gamesdat;
	private Team[,] teamsgames;
	
	private Competition competition_type;

	private Match next_match;
	private Match next_data;
	private bool finished;
	private int currentGroup;
	private int max_pag;

	private bool next_season_done;

	#endregion


	#region APIs

	// Use this for initialization
	public override void CustomStart()
	{
		
	}
	
	// Update is called once per frame
	public override void CustomUpdate()
	{
		
	}
	
	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if(gameobj == "load")
		{
			next_season_done = false;

			competition = Competition.getByPK(GlobalData.database, 
			                                  GlobalData.currentcompetition.id_competition,
			                                  GlobalData.currentcompetition.id);
		
			gamesdat = new DataTable[competition.league_groups];
		
			// Extraemos los datos de todos los grupos de una vez
			for(int i = 0; i < competition.league_groups; i++)
			{
				gamesdat[i] = GlobalData.database.ExecuteQuery( "select * from matches where" +
				                                               " group_number=" + i  +
				                                               " and id_saved_game=" + GlobalData.currentcompetition.id +
				                                               " and round=" + (competition.round-1) +
				                                               " and id_competition=" + competition.id + ";"
				                                               );
			}
		
			// Creamos una matriz para cada grupo con los datos de cada equipo
			teamsgames = new Team[competition.league_groups, gamesdat[0].Rows.Count * 2];
			max_pag = (competition.league_groups + 1) / 2;
			for(int j = 0; j < competition.league_groups; j++)
			{
				for(int i = 0; i < gamesdat[j].Rows.Count; i++)
				{
					// Equipos de cada match
					int idteam1 = int.Parse(gamesdat[j].Rows[i]["id_team_1"]);
					int idteam2 = int.Parse(gamesdat[j].Rows[i]["id_team_2"]);
				
					if(idteam1 > 0)
					{ teamsgames[j, i*2] = Team.loadTeam(GlobalData.database, idteam1); }
					else { teamsgames[j, i*2] = Team.loadTeam0(); }
				
					if(idteam2 > 0)
					{ teamsgames[j, i*2+1] = Team.loadTeam(GlobalData.database, idteam2); }
					else { teamsgames[j, i*2+1] = Team.loadTeam0(); }
				
					// Si estamos en el grupo que contiene a nuestro equipo, elegimos su página en las variables
					if(idteam1 == GlobalData.currentcompetition.user_team || idteam2 == GlobalData.currentcompetition.user_team)
					{
						currentGroup = j / 2;
					}
				
				}
			}

			
			selectGroup(currentGroup);
		}
		else if(element == "back")
		{
			goBack();
		}
		else if(element == "next")
		{
			// Si es la final, pasamos al menu de fin de temporada (suponemos que es lo que quiere el usuario)
			if(competition.fase == 100)
			{
				// Pasamos a la siguiente temporada
				if(!next_season_done)
				{
					next_season_done = true;
					// Cogemos la posición de nuestro equipo en la liga
					int[] resultados = GlobalData.currentcompetition.getWinnersLeague(competition, competition.number_classified_teams);
					// borramos los mensajes del inbox que esten marcados para borrar en la siguiente temporada
					GlobalData.currentcompetition.cleanNextSeason(GlobalData.database);
					GlobalData.currentcompetition.data = 1;
					GlobalData.currentcompetition.createYear(GlobalData.database, true, resultados);
					GlobalData.currentcompetition.save(GlobalData.database);
					GlobalData.currentcompetition.loadCompetitions(GlobalData.database);
					scn.changeScreen(GameScreen.CompetitionGroups);
				}
			}
			else
			{
				scn.changeScreen(GameScreen.CompetitionLeagues);
			}
		}
		else if(element == "prev_group")
		{
			selectGroup(currentGroup - 1);
		}
		else if(element == "next_group")
		{
			selectGroup(currentGroup + 1);
		}
	}
	
	public override void goBack()
	{
		scn.changeScreen(GameScreen.CompetitionLeagues);
	}
	

	#endregion
	
	#region funciones de ayuda
	
	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex)
	{ return getObjectData(text, tex, false); }
	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex, bool selected)
	{
		BravinexGUI.GUIObjectData dat = new BravinexGUI.GUIObjectData(true);
		
		dat.text = text;
		if(tex != null)
		{ dat.tex = (Texture2D)tex; }
		
		if(selected)
		{ dat.color_tint = color_selected; }
		
		return dat;
	}


	private void selectGroup(int i)
	{
		// Si no esta dentro de los límites, no hacemos nada más
		if(i < 0 || i >= max_pag) return;

		// Ponemos los diferentes grupos en su panel
		setGroup(gui_group1, i*2);
		if(i*2+1 < competition.league_groups) setGroup(gui_group2, i*2+1);

		// Mostramos del botón para retroceder de página
		BravinexGUI.GUIObject prev = gui_main.FindElement("prev_group");
		BravinexGUI.GUIObject next = gui_main.FindElement("next_group");

		if(i == 0) prev.enabled = false;
		else prev.enabled = true;

		if(i < max_pag - 1) next.enabled = true;
		else next.enabled = false;

		currentGroup = i;
	}

	private void setGroup(BravinexGUI gui, int i)
	{
		// Fijamos el texto de la cabecera
		BravinexGUI.GUIObject titulo = gui.FindElement("results");
		titulo.setText(LocaleManager.getLiteral(LocaleManager.getLiteral("group_n", "n", grnames[i])));

		// Fijamos los datos del panel
		BravinexGUI.GUIObject panel_team1 = gui.FindElement("team_games1");
		BravinexGUI.GUIObject panel_team2 = gui.FindElement("team_games2");
		BravinexGUI.GUIObject panel_goal1 = gui.FindElement("team_goals1");
		BravinexGUI.GUIObject panel_goal2 = gui.FindElement("team_goals2");
		// Eliminamos los datos anteriores
		panel_team1.array_data.Clear();
		panel_team2.array_data.Clear();
		panel_goal1.array_data.Clear();
		panel_goal2.array_data.Clear();

		// Metemos los datos actualizados
		for(int j = 0; j < gamesdat[i].Rows.Count; j++)
		{
			bool selected1 = (teamsgames[i, j*2].id == GlobalData.currentcompetition.user_team);
			bool selected2 = (teamsgames[i, j*2+1].id == GlobalData.currentcompetition.user_team);
			
			panel_team1.array_data.Add(getObjectData(teamsgames[i, j*2].name, 
			                                         flags.getFlag(int.Parse( teamsgames[i,j*2].flag )),
			                                         selected1));
			
			panel_team2.array_data.Add(getObjectData(teamsgames[i, j*2+1].name, 
			                                         flags.getFlag(int.Parse( teamsgames[i,j*2+1].flag )),
			                                         selected2));
		
			// Guardamos solo el resultado si se ha jugado
			if(gamesdat[i].Rows[j]["played"] == "1")
			{
				panel_goal1.array_data.Add(getObjectData(gamesdat[i].Rows[j]["goals_1"], null));
				panel_goal2.array_data.Add(getObjectData(gamesdat[i].Rows[j]["goals_2"], null));
			}
			else
			{
				panel_goal1.array_data.Add(getObjectData("-", null));
				panel_goal2.array_data.Add(getObjectData("-", null));
			}
		}

		// Reajustamos los datos y pintamos en la gui
		gui.Recalculate();
	}
	
	#endregion

}
