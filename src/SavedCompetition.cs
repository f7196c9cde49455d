/*
 * Represents one saved career game and drives its season setup. It reads and writes its own
 * saved_games row, loads the competitions linked to it, and on createYear registers a competition,
 * shuffles teams into groups, schedules a round-robin and writes group rows and matches. Match
 * creation is staged: createGroups opens it with Match.startPartidosGeneration, createGames queues
 * fixtures through Match.generarPartido, and Match.insertarPartidos writes them before
 * teams_insert is flushed and emptied. The phase and round helpers read the competitions array,
 * which loadCompetitions fills. Several methods use the shared GlobalData database, difficulty and
 * last match result instead of parameters.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;

public class SavedCompetition  {
	
	public int id;
	public int id_competition;
	public string name;
	public int user_team;
	public int data;
	public int dificulty;
	public int control;
	public int match_time;
	public int season;
	public long points;
	public SavedGameCompetitions[] competitions;
	public string record_id = string.Empty;
	
	/// <summary>
	/// Accumulates a SELECT ... UNION SELECT chain of group-table rows across all groups of one
	/// createGroups call; insertarEquipos consumes it and createGroups then empties it.
	/// </summary>
	string teams_insert = string.Empty;
	public SavedCompetition() {
		
	}
	
	/// <summary>
	/// True only when every loaded competition is at phase 100; an empty array also gives true, and
	/// a null array throws in foreach, so loadCompetitions must have run.
	/// </summary>
	public bool hasFinished() {
		bool finished = true;
		foreach(SavedGameCompetitions s in competitions) {
			if (s.fase!=100) {
				finished = false;
			}
		}	
		return finished;
	}
	
	/// <summary>
	/// Looks only at the first two loaded competitions; one whose parent_competition is above 0
	/// counts, so a third entry is never checked.
	/// </summary>
	public bool hasNationalLeague() {
		if(competitions.Length == 0) {
			return false;
		}
		
		if (competitions[0].competition.parent_competition>0) {
			return true;
		}
		if (competitions.Length>1 && competitions[1].competition.parent_competition>0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Mirror of hasNationalLeague: true when either of the first two entries has
	/// parent_competition 0.
	/// </summary>
	public bool hasInternationalLeague() {
		if(competitions.Length == 0) {
			return false;
		}
		if (competitions[0].competition.parent_competition==0) {
			return true;
		}
		if (competitions.Length>1 && competitions[1].competition.parent_competition==0) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Returns the first of the first two entries with parent_competition 0, or null when none
	/// matches or the array is empty.
	/// </summary>
	public SavedGameCompetitions getInternationalLeague() {
		if(competitions.Length == 0) {
			return null;
		}
		if (competitions[0].competition.parent_competition==0) {
			return competitions[0];
		}
		if (competitions.Length>1 && competitions[1].competition.parent_competition==0) {
			return competitions[1];
		}
		return null;
	}
	
	/// <summary>
	/// Gives 1 for an entry with no parent competition and 0 otherwise; the index is not
	/// range-checked, so it must be below competitions.Length.
	/// </summary>
	public int getCompetitionTypeIndex(int id_competition_index) {
		if (competitions[id_competition_index].competition.parent_competition==0) {
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Searches the first two entries only; an absent id and a competition with a parent both give
	/// 0, so the result alone cannot tell them apart.
	/// </summary>
	public int getCompetitionType(int id_competition) {
		if(competitions.Length == 0) {
			return 0;
		}
		if (competitions[0].id_competition==id_competition) {
			return getCompetitionTypeIndex(0);
		} else
		if (competitions.Length>1 && competitions[1].id_competition==id_competition) {
			return getCompetitionTypeIndex(1);
		}
		return 0;
	}
	
	/// <summary>
	/// Takes the larger round of the first two entries, e.g. rounds 3 and 7 give 7.
	/// </summary>
	public int getCurrentRound() {
		if(competitions.Length == 0) {
			return 0;
		}
		if (competitions.Length==1) {
			return competitions[0].round;
		}
		return Mathf.Max(competitions[0].round,competitions[1].round);
	}
	
	/// <summary>
	/// Replaces competitions with one entry per saved_games_competitions row of this game, each
	/// loading its Competition; zero rows give an empty array, which the helpers above treat as no
	/// league.
	/// </summary>
	public void loadCompetitions(SqliteDatabase database) {
		
		DataTable dt = database.ExecuteQuery("select * from saved_games_competitions where id_saved_game="+this.id+";");
		competitions = new SavedGameCompetitions[dt.Rows.Count];
		int i = 0;
		foreach(DataRow r in dt.Rows) {
			competitions[i] = SavedGameCompetitions.loadCompetition(database,r);
			i++;
		}
	}

	/// <summary>
	/// Removes this game's rows from six tables, including saved_games itself; each statement is
	/// executed separately with no transaction around them.
	/// </summary>
	public void delete(SqliteDatabase database)
	{
		database.ExecuteNonQuery("delete from saved_games where id = " + this.id + ";");
		database.ExecuteNonQuery("delete from players_stats where id_saved_game = "+this.id + ";");
		database.ExecuteNonQuery("delete from league_groups where id_saved_game = "+this.id + ";");
		database.ExecuteNonQuery("delete from matches where id_saved_game = "+this.id + ";");
		database.ExecuteNonQuery("delete from saved_games_competitions where id_saved_game = "+this.id + ";");
		database.ExecuteNonQuery("delete from saved_competition_items where id_saved_competition = "+this.id + ";");
	}

        /// <summary>
        /// Clears only groups, matches and competition links so createYear can rebuild them;
        /// saved_games, players_stats and saved_competition_items stay.
        /// </summary>
        public void cleanNextSeason(SqliteDatabase database)
        {
            database.ExecuteNonQuery("delete from league_groups where id_saved_game = "+this.id + ";");
            database.ExecuteNonQuery("delete from matches where id_saved_game = "+this.id + ";");
            database.ExecuteNonQuery("delete from saved_games_competitions where id_saved_game = "+this.id + ";");
        }

        /// <summary>
        /// Doubles single quotes and turns double quotes into two single quotes, so it's becomes
        /// it''s inside a quoted SQL literal; null passes through and concatenates as an empty
        /// string.
        /// </summary>
        private static string escapeText(string s)
        {
            if (s == null) {
                return null;
            }
            return s.Replace("'", "''").Replace("\"", "''");
        }

        /// <summary>
        /// Writes every field with insert or replace keyed by id, so a repeated call overwrites the
        /// row; afterwards Player.createCompetitionStats runs for the main competition.
        /// </summary>
        public void save(SqliteDatabase database)
	{
		database.ExecuteNonQuery("insert or replace into saved_games(id,id_competition,name,user_team,data,dificulty,match_time,control,points,season,record_id) values("+id +  "," + id_competition +",'" + escapeText(name)  + "',"+user_team+ "," + data +"," + dificulty + "," + match_time+ "," + control + "," + points + "," + season + ",'" + escapeText(record_id) + "');");
                Player.createCompetitionStats(database, id, id_competition, true);
        }
	
	/// <summary>
	/// Rewrites every column of the row with this id; if no such row exists nothing is written,
	/// unlike save.
	/// </summary>
	public void update(SqliteDatabase database)
	{
		database.ExecuteNonQuery("update saved_games set id_competition=" + id_competition + ",name='" + escapeText(name)  + "',user_team="+user_team+ ",data=" + data + ",dificulty=" + dificulty + ",match_time=" + match_time + ",control=" + control + ",points=" + points + ",season=" + season + ",record_id='" + escapeText(record_id) + "' where id=" + id + ";");
	}

	/// <summary>
	/// Builds an instance from a saved_games row whose cells are strings, parsing the numeric
	/// columns; competitions stays null until loadCompetitions is called.
	/// </summary>
	public static SavedCompetition loadCompetition(DataRow r )
	{
		SavedCompetition c = new SavedCompetition();
		c.id = int.Parse(r["id"]);
		c.id_competition = int.Parse(r["id_competition"]);
		c.name = r["name"];
		c.user_team = int.Parse(r["user_team"]);
		c.data = int.Parse(r["data"]);
		c.dificulty = int.Parse(r["dificulty"]);
		c.match_time = int.Parse(r["match_time"]);
		c.control= int.Parse(r["control"]);
        c.points= long.Parse(r["points"]);
        c.season= int.Parse(r["season"]);
        c.record_id= r["record_id"];
        
		return c;
	}
	
	/// <summary>
	/// Loads the configured competition, and a missing row throws on Rows[0]. With a subleague
	/// requested and a parent present, the parent is created as a subleague instead, only if its
	/// row exists. season grows by one in memory only, so update or save must follow to keep it.
	/// </summary>
	public void createYear(SqliteDatabase database, bool createSubleague, int[] classifieds) {
		//Primero buscamos la competicion
		DataTable dt = database.ExecuteQuery("select * from competitions where id="+id_competition+";");
		Competition c = Competition.loadCompetition(dt.Rows[0]);
		if (createSubleague && c.parent_competition>0) {
			dt = database.ExecuteQuery("select * from competitions where id="+c.parent_competition+";");
			dt = database.ExecuteQuery("select * from competitions where id="+c.parent_competition+";");
			if (dt.Rows.Count>0) {
				c = Competition.loadCompetition(dt.Rows[0]);
				createOneCompetition(database,c,true,classifieds);
			}
			
		} else {
			createOneCompetition(database,c,createSubleague,classifieds);	
		}

		season++;
	}
	
	
	/// <summary>
	/// Registers the competition for this game at phase 1, round 1, then builds its groups and
	/// fixtures.
	/// </summary>
	public void createOneCompetition(SqliteDatabase database, Competition competition, bool isSubleague, int[] classifieds) {
		//Ahora guardamos esta competicion en la liga
		database.ExecuteNonQuery("insert or replace into saved_games_competitions (id_saved_game,id_competition,fase,round) values ("+id+","+competition.id+",1,1);");
		
		createGroups(database, competition, isSubleague, classifieds);
	}
	
	/// <summary>
	/// Starts from all teams of the competition. For a subleague with classifieds, slots are
	/// overwritten in order by classifieds and then by the top teams of each child competition, so
	/// the list keeps the competition's team count.
	/// </summary>
	public void createGroups(SqliteDatabase database, Competition competition, bool isSubleague, int[] classifieds) {
		//Cojemos los equipos pertinentes
		Match.startPartidosGeneration();
		DataTable dt = database.ExecuteQuery("select id_team from competition_teams where id_competition="+competition.id+";");
		int[] id_equipos = new int[dt.Rows.Count];
		for(int i=0;i<dt.Rows.Count;i++) {
			id_equipos[i] = int.Parse(dt.Rows[i]["id_team"]);
		}

		// classifieds must fit in id_equipos, since this loop writes without a bounds check.
		if (isSubleague && classifieds!=null) {
			int z=0;
			
			for(int i = 0; i<classifieds.Length;i++) {
				id_equipos[z]=classifieds[i];
				z++;
			}
			
			//Buscamos todas las subligas de esta competicion
			DataTable sub_competitions = database.ExecuteQuery("select * from competitions where id!="+id_competition+" and parent_competition="+competition.id+";");
			foreach (DataRow r in sub_competitions.Rows) {
				int num_clasificados = int.Parse(r["number_classified_teams"]);
				// A stats row set is created for each child competition whose teams feed the
				// qualification.
				Player.createCompetitionStats(database, this.id, int.Parse(r["id"]), false);
				
				dt = database.ExecuteQuery("select id_team from competition_teams where id_competition="+r["id"]+";");
				System.Random r1 = new System.Random();
				//Tenemos que ordenar los equipos que estan en esa liga para saber quien quedó mejor clasificado
				List<Team> ts = new List<Team>();
				for(int i=0;i<dt.Rows.Count;i++) {
					Team t = Team.loadTeam(GlobalData.database,int.Parse(dt.Rows[i]["id_team"]));
					// Adds a random offset from -15 to 14, since System.Random.Next excludes its
					// upper bound, so the ranking varies between runs; the changed level is not
					// written back here.
					t.level += r1.Next(-15,15);
					ts.Add(t);
				}
				//Buscamos el equipo con mayor nivel
				ts.Sort(SortByLevel);
				
				//Metemos el numero de equipos que van a quedar clasificados
				for(int i=0;i<num_clasificados;i++) {
					// Qualifiers past the end of the list are skipped while z still advances; ts
					// must hold at least num_clasificados teams or ts[i] throws.
					if (z<id_equipos.Length) {
						id_equipos[z]=ts[i].id;
					}			
					z++;
				}
			}
			// id_competition is overwritten with a fixed id and the competition reloaded from it,
			// so the groups and matches below belong to it and the new id stays here for later
			// save or update.
			id_competition = 17;
			//Primero buscamos la competicion
			DataTable dt2 = database.ExecuteQuery("select * from competitions where id="+id_competition+";");
			competition = Competition.loadCompetition(dt2.Rows[0]);
			
		}
		
		//Reordenamos los equipos
		int aux,n,m,x; 
		// Shuffles with length*2 swaps of two independently chosen positions, e.g. 8 teams get 16
		// swaps; when n equals m that step changes nothing.
		System.Random rn=new System.Random();    
		for(x=0;x<id_equipos.Length*2;x++) {
			n=rn.Next(id_equipos.Length);
 			m=rn.Next(id_equipos.Length);
 			aux=id_equipos[m];
 			id_equipos[m]=id_equipos[n];
 			id_equipos[n]=aux;
		}

		
		// league_groups must be nonzero or the integer division throws. Division truncates: 18
		// teams in 4 groups give 4 per group, and the last 2 shuffled teams get no group.
		int n_grupos = competition.league_groups;
		int equipos_por_grupo = (int)Mathf.Floor(id_equipos.Length/n_grupos);

		for(int i = 0; i<n_grupos;i++) {
			
			int[] aux_id_equipos = new int[equipos_por_grupo];
			for(x=0;x<equipos_por_grupo;x++) {
				aux_id_equipos[x] = id_equipos[i*equipos_por_grupo+x];
				// Only the first row of the chain carries column aliases; INSERT ... SELECT maps
				// values to the listed columns by position, so later rows need none.
				if (this.teams_insert.Length<1) {
					teams_insert += " select " + this.id + " as id_saved_game," +competition.id + " as id_competition,"+i+" as group_number,"+aux_id_equipos[x]+" as id_team,0 as points, 0 as goals_favour, 0 as goles_against, 0 as played_games, 0 as won_games,0 as draw_games,0 as losed_games ";
				} else {
					teams_insert += " union select " + this.id + ","+competition.id + ","+i+","+aux_id_equipos[x]+",0,0,0,0,0,0,0 ";	
				}
			}
			int num_equipos = equipos_por_grupo;
			// An odd group is padded with team id 0 so the round-robin can pair everyone; e.g. 5
			// teams become 6 slots, and the id 0 slot is scheduled like any other team.
			if ((num_equipos) % 2==1) {
				num_equipos++;
			}
			int[] ids_equipos = new  int[num_equipos];
			for(x=0;x<num_equipos;x++) {
				if (x<aux_id_equipos.Length) {
					ids_equipos[x]=aux_id_equipos[x];
				} else {
					ids_equipos[x]=0;
				}
			}	
			this.createGames(ids_equipos,i,competition,isSubleague);
		}
		// Order matters: queued matches are written first, then group rows, then the buffer and
		// the match queue are reset for the next call.
		Match.insertarPartidos(database);
		this.insertarEquipos(database);
		teams_insert = string.Empty;
		Match.startPartidosGeneration();
	}
	
	
	/// <summary>
	/// Sorts by level descending; equal levels compare as 0, and List.Sort is not stable, so their
	/// order is not fixed.
	/// </summary>
	private int SortByLevel(Team t1, Team t2) {
		if (t1.level!=t2.level) {
			return t2.level.CompareTo(t1.level);
		}
		return 0;
	}
	
	/// <summary>
	/// Generates one group's fixtures through Match.generarPartido. Two teams get a single tie in
	/// round 1, plus round 2 with sides swapped when away_home_league is 1; larger even groups use
	/// a rotating round-robin.
	/// </summary>
	public void createGames(int[] id_equipos, int n_grupo, Competition co,bool isSubleague) {
		int num_equipos = id_equipos.Length;
		//Y ahora generamos los calendarios
		int xx = 0;
		if (num_equipos==2) {
			for(int i=1;i<=1;i++) {
				for(int j=0;j<1;j++) {
					Match.generarPartido(id_equipos[j],id_equipos[i],1,n_grupo, this.id, co.id, isSubleague, 0);
					if(co.away_home_league==1) {
						Match.generarPartido(id_equipos[i],id_equipos[j],2,n_grupo, this.id, co.id, isSubleague, 0);
					}
				}
			}
		} else {
			//Aqui tenemos que mirar que equipos participan para generar los partidos por JORNADA
			int[] fila1 = new int[num_equipos];
			int[] fila2 = new int[num_equipos];
			// matriz_partidos[home, away] holds the round of that fixture, indexed by 1-based team
			// position minus one; 0 means no match.
			int[,] matriz_partidos = new int[num_equipos,num_equipos];
			int[] ids_equipo = new int[num_equipos];
			for( xx=0;xx<num_equipos;xx++) {
				ids_equipo[xx]=xx+1;
			}
			for( xx=0;xx<num_equipos;xx++) {
				for(int yy=0;yy<num_equipos;yy++) {
					matriz_partidos[yy,xx]=0;	
				}	
			}
			// fila1 and fila2 are the two rows of the circle method; for 4 teams fila1 starts as
			// [1,2] and fila2 as [4,3].
			for(xx=0; xx<num_equipos / 2; ++xx)
				{
			        fila1[xx] = ids_equipo[xx];
				}	
			xx = num_equipos / 2 - 1;
			fila2[xx] = ids_equipo[num_equipos/ 2];

			for(; xx > 0; --xx )
			{
				fila2[xx- 1] = fila2[xx] + 1;
			}		
			int guarda3 = fila1[1];
			// Each of the n-1 passes keeps fila1[0] fixed, rotates everyone else one step through
			// both rows, then pairs fila1[xx] with fila2[xx]. For 4 teams pass 1 pairs 1-3 and
			// 4-2, pass 2 pairs 1-2 and 3-4, and pass 3 pairs 1-4 and 2-3, so each pair meets
			// once.
			for(int h = 0; h < num_equipos - 1;)
			{
				++h;	
				int guarda1 = fila1[num_equipos/ 2 - 1];
				int guarda2 = fila2[0];
			
				for(xx = num_equipos / 2 - 1; xx > 0; --xx )
				{
					fila1[xx] = fila1[xx - 1];
				}
				
				fila1[1] = guarda2;
				for(xx = 0; xx >= 0 && xx < num_equipos/2-1; ++xx )
				{
					fila2[xx] = fila2[xx + 1];
				}	
				fila2[num_equipos / 2 - 1] = guarda1;	
				for(xx = 0; xx < num_equipos/2; ++xx )
				{		
					// Pass h is the first-leg round and h+(n-1) the return round; the host of
					// round h alternates with the parity of h, e.g. with 4 teams pass 1 has team 3
					// hosting team 1 in round 1 and team 1 hosting in round 4.
					if(h % 2 == 0)
			        {
			            matriz_partidos[fila1[xx]-1,fila2[xx]-1] = h;
						matriz_partidos[fila2[xx]-1,fila1[xx]-1] = h + (num_equipos -1);
			        }
					else
			        {
			            matriz_partidos[fila1[xx]-1,fila2[xx]-1] = h + (num_equipos -1);
						matriz_partidos[fila2[xx]-1,fila1[xx]-1] = h;
			        }
				}
			}
			// Creates every first-leg fixture, rounds up to n-1, and the return fixtures only for
			// away_home_league 1; ids_equipo[xx]-1 equals xx, so positions map straight to
			// id_equipos.
			for(xx = 0; xx < num_equipos; xx ++ ) {
				for(int o = 0; o < num_equipos; o ++ ) {
					int jornada = matriz_partidos[xx,o];
					int equipo = id_equipos[ids_equipo[xx]-1];
					int rival = id_equipos[ids_equipo[o]-1];	
					if (jornada>0) {
						if (jornada <= ( num_equipos -1 ) || co.away_home_league==1) {
							Match.generarPartido(equipo,rival,jornada,n_grupo,this.id,co.id,isSubleague,0);
						}
					} 					
				}
			}
		}		
	}
	
	/// <summary>
	/// Sends one INSERT ... SELECT built from teams_insert, which must be non-empty for the
	/// statement to be complete.
	/// </summary>
	private void insertarEquipos(SqliteDatabase database){
		database.ExecuteNonQuery("INSERT INTO league_groups (id_saved_game,id_competition,group_number,id_team,points,goals_favour,goals_against,played_games,won_games,draw_games,losed_games) "+teams_insert+";");
	}
	
	/// <summary>
	/// Returns the largest data value among this game's matches; with no matches Rows[0] throws.
	/// </summary>
	public int getmaxDate(SqliteDatabase database) {
		DataTable dt = database.ExecuteQuery("select * from matches where id_saved_game="+this.id+" order by data desc limit 1;");
		
		return int.Parse(dt.Rows[0]["data"]);
	}
	
	/// <summary>
	/// Acts only for a non-null match: stores a new CashFlow in GlobalData.matchCash and credits
	/// the user team through Team.earnMatchResult using goals, cards and averages from GlobalData.
	/// Difficulty text EASY, MEDIUM and HARD maps to 0, 1 and 2; any other value stays 0.
	/// </summary>
	public void nextRound(Match match) {
		if (match!=null) {
			GlobalData.matchCash = new CashFlow(this.user_team,this.id,match.id);
			int level = 0;
			if (GlobalData.Difficult.Equals("EASY")) {
				level = 0;
			} else if (GlobalData.Difficult.Equals("MEDIUM")) {
				level = 1;
			} else if (GlobalData.Difficult.Equals("HARD")) {
				level = 2;
			}
			Team.earnMatchResult(GlobalData.database,user_team,GlobalData.goals_1,GlobalData.goals_2,GlobalData.team1.yellowCards,GlobalData.team1.redCards, this.id, level, GlobalData.team1.average, GlobalData.team2.average,true);
		}
	}
	
	/// <summary>
	/// Adds and persists the points, then calls Missions.addMission for each threshold the total
	/// reaches; e.g. 1200 triggers the 250 and 1000 missions, and each later call above a threshold
	/// calls it again.
	/// </summary>
	public void addPoints(long num){
		points = points+num;
		
		update(GlobalData.database);
		
		if(points >= 250){
			Missions.addMission(Missions.competition_1,1);
		}
		if(points >= 1000){
			Missions.addMission(Missions.competition_2,1);
		}
		if(points >= 2500){
			Missions.addMission(Missions.competition_3,1);
		}
	}
	
	/// <summary>
	/// Single-group competitions return an empty string. Otherwise phase 100 means finished, and
	/// the winner of the highest-round match decides between the won and eliminated texts; any
	/// other phase gives the eliminated text.
	/// </summary>
	public string getEndPosition(Competition comp) {
		string endposition = string.Empty;
		
		if (comp.league_groups==1) {
		}
		else {
			if (comp.fase==100) {
				DataTable dt = GlobalData.database.ExecuteQuery("select * from matches where id_competition="+comp.id+" and id_saved_game="+this.id+" order by round desc;");
				Match m = Match.loadMatch(dt.Rows[0]);
				int winner = m.getGanador();
				if(this.user_team==winner){
					endposition = LocaleManager.getLiteral("has_ganado_la","competition",LocaleManager.getLiteral(comp.name));
				} else {
					endposition = LocaleManager.getLiteral("te_han_eliminado_de","competition",LocaleManager.getLiteral(comp.name));
				}
			} else {
				endposition = LocaleManager.getLiteral("te_han_eliminado_de","competition",LocaleManager.getLiteral(comp.name));
			}
		}
		return endposition;
	}
	
	/// <summary>
	/// Returns the winner of this game's highest-round match in the competition; at least one match
	/// row must exist.
	/// </summary>
	public int getWinnersChampions(Competition comp) {
		//Buscamos el ultimo partido
		DataTable dt = GlobalData.database.ExecuteQuery("select * from matches where id_competition="+comp.id+" and id_saved_game="+this.id+" order by round desc;");
		Match m = Match.loadMatch(dt.Rows[0]);
		return m.getGanador();
	}
	
	
	//1 es campeón, 2 subcampeón y tercero
	public int[] getWinnersLeague(Competition comp, int num_winners) {
		// Ranks rows by points, goal difference, goals scored, then higher team id, across all
		// groups of the competition; if fewer than num_winners rows exist, the remaining slots
		// stay 0.
		DataTable dt = GlobalData.database.ExecuteQuery("select * from league_groups where id_saved_game="+this.id+" and id_competition="+comp.id+" order by points desc,(goals_favour-goals_against) desc, goals_favour desc, id_team desc limit "+num_winners+";");
		int[] winners = new int[num_winners];
		int pos = 0;
		foreach(DataRow r in dt.Rows) {
			winners[pos]=int.Parse(r["id_team"]);
			pos++;
		}
		return winners;
	}
}
