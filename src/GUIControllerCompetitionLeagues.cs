/*
 * Shows one league group at a time: its standings table, the current round's fixtures and results,
 * and one page dot per group. It also decides what the "next" button does. The "load" event
 * queries standings and round matches for every group and caches the teams. It finds both the
 * earliest unplayed match in the saved game and the user's own earliest unplayed match, then shows
 * the user's group. If the competition's fase is past 1, control goes straight to the finals
 * screen. "next" either plays the user's match or advances the calendar without it.
 */
using UnityEngine;

public class GUIControllerCompetitionLeagues : BravinexGUIController {


	public SceneManager scn;
	public FlagsManager flags;
	public BravinexGUI gui;
	public Color color_selected;

	private Competition competition;

	/// <summary>
	/// standings and gamesdat hold one query result per group: sorted table rows, and the current
	/// round's matches.
	/// </summary>
	private DataTable[] standings;
	private DataTable[] gamesdat;
	/// <summary>
	/// teams[g, p] is the team at standings position p in group g. teamsgames[g, 2*m] and
	/// teamsgames[g, 2*m+1] are the two sides of match m in group g.
	/// </summary>
	private Team[,] teams;
	private Team[,] teamsgames;

	private Competition competition_type;

	private BravinexGUI.GUIObject league_teams;
	private BravinexGUI.GUIObject boletes;

	/// <summary>
	/// next_match is the user's earliest unplayed match. next_data is the earliest unplayed match
	/// of any team in this saved game.
	/// </summary>
	private Match next_match;
	private Match next_data;

	private bool finished;

	private int currentGroup;

	private string[] grnames = new string[] { "A", "B", "C", "D", "E", "F", "G", "H" };
	
	public override void CustomStart()
	{
	}
	
	public override void CustomUpdate()
	{

	}	

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if (gameobj == "load") {

			league_teams = gui.FindElement("names_team1");

			competition = Competition.getByPK(GlobalData.database, GlobalData.currentcompetition.id_competition, GlobalData.currentcompetition.id);


			if( competition.fase > 1){
				scn.changeScreenInmediate(GameScreen.Finals);
				return;
			}

		
			standings = new DataTable[(competition.league_groups)];
			gamesdat = new DataTable[(competition.league_groups)];

			for(int i = 0; i < competition.league_groups; i++){
				// Ranks by points, then goal difference, then goals scored.
				standings[i] = GlobalData.database.ExecuteQuery("select * from league_groups where group_number=" + i + " and id_saved_game=" + GlobalData.currentcompetition.id + " and id_competition=" + competition.id + " order by points desc, (goals_favour-goals_against) desc, goals_favour desc;");
			}

			// The second dimension comes from group 0's row count.
			teams = new Team[competition.league_groups,standings[0].Rows.Count];

			int roundsg = standings[0].Rows.Count;

			// An odd team count is rounded up to an even number of match slots. For example, 5
			// teams give 6 slots, which is three matches of two sides.
			if( standings[0].Rows.Count % 2 == 1)	roundsg++;

			teamsgames = new Team[competition.league_groups,roundsg];



			boletes = gui.FindElement("boletes");
			boletes.array_data.Clear();


			for(int i=0; i < competition.league_groups;i++){
				for(int w=0; w < standings[i].Rows.Count; w++){
					teams[i,w] = Team.loadTeam(GlobalData.database, int.Parse(standings[i].Rows[w]["id_team"]));
					
					// currentGroup ends up as the group holding the user's team. If no group holds
					// it, the previous value stays.
					if( teams[i,w].id == GlobalData.currentcompetition.user_team) 
						currentGroup = i;
				}

				if(competition.fase == 1){
					gamesdat[i] = GlobalData.database.ExecuteQuery("select * from matches where group_number=" + i + " and id_saved_game=" + GlobalData.currentcompetition.id + " and round="+competition.round+ " and id_competition=" + competition.id+";");
					for( int w = 0; w < gamesdat[i].Rows.Count; w++){
						
						int idt1 = int.Parse(gamesdat[i].Rows[w]["id_team_1"]);
						int idt2 = int.Parse(gamesdat[i].Rows[w]["id_team_2"]);
						
						// A team id of 0 stands for an empty side. Team.loadTeam0 provides a
						// placeholder so the name and flag lookups below still work.
						if( idt1 > 0)
							teamsgames[i,w*2] = Team.loadTeam(GlobalData.database, idt1);
						else
							teamsgames[i,w*2] = Team.loadTeam0();
						if( idt2 > 0)
							teamsgames[i,w*2+1] = Team.loadTeam(GlobalData.database, idt2);
						else
							teamsgames[i,w*2+1] = Team.loadTeam0();
						
					}

				}
				
				// Adds one indicator dot per group. selectGroup later switches the dot textures.
				BravinexGUI.GUIObjectData newData = new BravinexGUI.GUIObjectData(true);
				boletes.array_data.Add(newData);
			}


			// Shifts the dot row left 20 units for each group after the first. For example, four
			// groups give offx -60.
			boletes.offx = -20 * (competition.league_groups-1);
			boletes.array_cols = competition.league_groups;

			next_data = null;

			DataTable dt_nd = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and data>=" + GlobalData.currentcompetition.data + " and played=0 order by data asc limit 1;");

			if( dt_nd.Rows.Count > 0){
				next_data = Match.loadMatch(dt_nd.Rows[0]);
			}

			// The user can be either side, so the home query and the away query each return at
			// most one row. The earlier date wins, and on equal dates the home match is kept.
			DataTable dt = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and data>=" + GlobalData.currentcompetition.data + " and played=0 and id_team_1="+GlobalData.currentcompetition.user_team+" order by data asc limit 1;");
			DataTable dt2 = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and data>=" + GlobalData.currentcompetition.data + " and played=0 and id_team_2="+GlobalData.currentcompetition.user_team+" order by data asc limit 1;");
			dt_nd = dt;
			if( dt2.Rows.Count > 0){
				if ( dt.Rows.Count == 0){
					dt_nd = dt2;
				}else if ( int.Parse(dt.Rows[0]["data"]) > int.Parse(dt2.Rows[0]["data"]) ){	dt_nd = dt2; }
			}

			if( dt_nd.Rows.Count > 0){
				next_match = Match.loadMatch(dt_nd.Rows[0]);
				
				// competition_type follows the competition of the user's next match, or the
				// current one when the user has no match left.
				competition_type = Competition.getByPK(GlobalData.database, next_match.id_competition, GlobalData.currentcompetition.id);
			}else{
				competition_type = Competition.getByPK(GlobalData.database, GlobalData.currentcompetition.id_competition, GlobalData.currentcompetition.id);
			}

			GlobalData.currentcompetition.loadCompetitions(GlobalData.database);
			
			if( GlobalData.currentcompetition.hasFinished()){
				finished = true;
			}else{
				finished = false;
			}

			selectGroup(currentGroup);

			return;
		}

		if (element == "back") {
			goBack();
			return;
				}

		if (element == "next") {
			
			// When another match comes before the user's, the round is simulated without the user.
			// With no user match, simulation continues until the competition has finished, after
			// which the button does nothing. A match with an empty side (id 0) is also simulated
			// rather than played.
			if( next_data != null && next_match != null && next_data.data < next_match.data){
				playNextRound();
			}else if ( next_match == null){
				if( finished){
				}else{
					playNextRound();
				}		
			}else if( next_match.id_team_1 == 0 || next_match.id_team_2 == 0){
				
				playNextRound();
				
			}else{
				
				// Moves the saved calendar to the earliest pending match date and persists it
				// before leaving for the match preview.
				GlobalData.currentcompetition.data = next_data.data;
				GlobalData.currentcompetition.update(GlobalData.database);
				
				next_match.team1 = Team.loadTeam(GlobalData.database, next_match.id_team_1);
				next_match.team2 = Team.loadTeam(GlobalData.database, next_match.id_team_2);
				
				// GlobalData.team1 is always the user's team, and local_team records whether the
				// user is home (1) or away (2). When away, the first-leg goals are swapped as
				// well, so they follow the same side order.
				if( next_match.id_team_1 == GlobalData.currentcompetition.user_team){
					GlobalData.local_team = 1;
					GlobalData.team1 = next_match.team1;
					GlobalData.team2 = next_match.team2;
				}else{
					GlobalData.local_team = 2;
					GlobalData.team1 = next_match.team2;
					GlobalData.team2 = next_match.team1;

					int aux2 = GlobalData.goals_1_ida;
					GlobalData.goals_1_ida = GlobalData.goals_2_ida;
					GlobalData.goals_2_ida = aux2;


				}
				
				// The user's tactic comes from PlayerPrefs and defaults to "343". The opponent,
				// always in GlobalData.team2 here, uses its own stored tactic.
				string lastTactic  = PlayerPrefs.GetString("last_tactic", "343");
				
				GlobalData.TacticTeam0 = "newTactics/"+lastTactic;
				GlobalData.TacticTeam1 =  "newTactics/" + GlobalData.team2.tactic;;
				
				GlobalData.setDifficult(GlobalData.currentcompetition.dificulty);
				GlobalData.setDuration(GlobalData.currentcompetition.match_time);
				scn.changeScreen (GameScreen.MatchPreview);
			}
			
		}

		if( element == "prev_group" ){
			selectGroup(currentGroup-1);
		}

		if( element == "next_group" ){
			selectGroup(currentGroup+1);
		}
	}

	/// <summary>
	/// Advances and saves the calendar when any pending match exists, reloads the competitions,
	/// then hands over to GlobalData.EndMatch.
	/// </summary>
	private void playNextRound(){
		print("playNextRound");
		if( next_data != null){
			GlobalData.currentcompetition.data = next_data.data;
			GlobalData.currentcompetition.update(GlobalData.database);
			GlobalData.currentcompetition.loadCompetitions(GlobalData.database);
		}
		GlobalData.EndMatch();
	}
	
	public override void goBack()
	{

		scn.changeScreen(GameScreen.MainMenu);
	}

	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex){
		return getObjectData(text, tex, false);
	}
	
	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex, bool selected){
		BravinexGUI.GUIObjectData res = new BravinexGUI.GUIObjectData (true);
		res.text = text;
		res.setTextLocale();
		if( tex != null){
			res.tex = (Texture2D)tex;
		}
		if( selected)
			res.color_tint = color_selected;
		return res;
	}

	/// <summary>
	/// Out-of-range indices are ignored, so the prev and next arrows do nothing at either end. The
	/// call rebuilds the name and stat columns, title, arrows, dots and round fixtures for group i,
	/// and only then records i as currentGroup.
	/// </summary>
	private void selectGroup(int i){

		if( i < 0 || i >= competition.league_groups) return;

		league_teams.array_data.Clear();

		BravinexGUI.GUIObject pp = gui.FindElement("pp_team1");
		BravinexGUI.GUIObject pe = gui.FindElement("pe_team1");
		BravinexGUI.GUIObject pg = gui.FindElement("pg_team1");
		BravinexGUI.GUIObject pj = gui.FindElement("pj_team1");
		BravinexGUI.GUIObject pts = gui.FindElement("pts_team1");
		BravinexGUI.GUIObject trophy_qualificats = gui.FindElement("trophy_winners");

		// Qualifier markers per group use integer division. For example, 16 classified teams over
		// 8 groups gives 2, and 10 over 4 gives 2.
		trophy_qualificats.array_num = competition.number_classified_teams/competition.league_groups;

		pp.array_data.Clear();
		pe.array_data.Clear();
		pg.array_data.Clear();
		pj.array_data.Clear();
		pts.array_data.Clear();

		for( int w = 0; w < standings[i].Rows.Count; w++){
			bool p_selected = teams[i,w].id == GlobalData.currentcompetition.user_team;

			league_teams.array_data.Add(getObjectData(teams[i,w].name, flags.getFlag(int.Parse(teams[i,w].flag)), p_selected));
			
			pts.array_data.Add(getObjectData(standings[i].Rows[w]["points"], null, p_selected));
			pj.array_data.Add(getObjectData(standings[i].Rows[w]["played_games"], null, p_selected));
			pg.array_data.Add(getObjectData(standings[i].Rows[w]["won_games"], null, p_selected));
			pe.array_data.Add(getObjectData(standings[i].Rows[w]["draw_games"], null, p_selected));
			pp.array_data.Add(getObjectData(standings[i].Rows[w]["losed_games"], null, p_selected));
			
		}

		pp.offy = 50;
		pe.offy = 50;
		pg.offy = 50;
		pj.offy = 50;
		pts.offy = 50;
		league_teams.offy = 90;

		BravinexGUI.GUIObject tgrupnames = gui.FindElement("grup1");

		// Groups of more than four teams use title texture 2, with the title raised to -61.
		// Exactly five rows also push the columns down 10 more (60 and 100 instead of 50 and 90).
		if(standings[i].Rows.Count > 4){
			tgrupnames.setTexture(2);
			if( standings[i].Rows.Count == 5){
				pp.offy = 60;
				pe.offy = 60;
				pg.offy = 60;
				pj.offy = 60;
				pts.offy = 60;
				league_teams.offy = 100;
			}
			tgrupnames.offy = -61;

		}else{
			tgrupnames.offy = -21;
			tgrupnames.setTexture(1);
		}

		tgrupnames.setText(LocaleManager.getLiteral("group_n", "n", grnames[i]));

		BravinexGUI.GUIObject bt_next = gui.FindElement("next_group");
		BravinexGUI.GUIObject bt_prev = gui.FindElement("prev_group");

		if( i == 0) bt_prev.enabled = false;
		else bt_prev.enabled = true;

		if( i < competition.league_groups - 1) bt_next.enabled = true;
		else bt_next.enabled = false;
		
		// The dot of the shown group uses the pressed texture and every other dot uses the normal
		// one.
		for( int w = 0; w < competition.league_groups; w++){
			
			if(w == i) boletes.array_data[w].tex = boletes.tex_pressed;
			else	boletes.array_data[w].tex = boletes.tex;
			
		}

		BravinexGUI.GUIObject results = gui.FindElement("results");
		results.setText(LocaleManager.getLiteral("round_n", "n", ("" + competition.round))); 
		
		BravinexGUI.GUIObject tt1 = gui.FindElement("team_games1");
		BravinexGUI.GUIObject tt2 = gui.FindElement("team_games2");
		BravinexGUI.GUIObject tg1 = gui.FindElement("team_goals1");
		BravinexGUI.GUIObject tg2 = gui.FindElement("team_goals2");
		
		tt1.array_data.Clear();
		tt2.array_data.Clear();
		tg1.array_data.Clear();
		tg2.array_data.Clear();
		
		// gamesdat is only filled in fase 1, so fixtures are listed only then; otherwise the four
		// fixture columns stay empty.
		if( competition.fase == 1){

			for( int w = 0; w < gamesdat[i].Rows.Count; w++){

				bool p_selected1 = teamsgames[i,w*2].id == GlobalData.currentcompetition.user_team;
				bool p_selected2 = teamsgames[i,w*2+1].id == GlobalData.currentcompetition.user_team;
				
				tt1.array_data.Add(getObjectData(teamsgames[i,w*2].name, flags.getFlag(int.Parse(teamsgames[i,w*2].flag)), p_selected1));
				tt2.array_data.Add(getObjectData(teamsgames[i,w*2+1].name, flags.getFlag(int.Parse(teamsgames[i,w*2+1].flag)), p_selected2));
				
				// Goals are shown only when the stored played value is exactly "1"; otherwise both
				// sides show "-".
				if( gamesdat[i].Rows[w]["played"] == "1" ){
					tg1.array_data.Add(getObjectData(gamesdat[i].Rows[w]["goals_1"], null));
					tg2.array_data.Add(getObjectData(gamesdat[i].Rows[w]["goals_2"], null));
				}else{
					tg1.array_data.Add(getObjectData("-", null));
					tg2.array_data.Add(getObjectData("-", null));
				}

			}
			
			
		}

		gui.Recalculate();

		currentGroup = i;

	}

	
}
