using System;
using System.Collections.Generic;
using System.Text;

public class Match {
	
	public int id;
	int id_saved_game;
	public int id_competition;
	int group_number;
	int round;
	public int data;
	int eliminatoria;
	public int id_team_1;
	public int id_team_2;
	public int goals_1;
	public int goals_2;
	public int penalty_winner;
	public int played;
	
	public Team team1;
	public Team team2;
	
	//Partidos generados que aun no se han guardado
	static List<Match> partidos = new List<Match>();
	
	public Match() {
		
	}
	
	public static Match loadMatch(DataRow r) {
		Match m = new Match();
		m.id = int.Parse(r["id"]);
		m.id_saved_game = int.Parse(r["id_saved_game"]);
		m.id_competition = int.Parse(r["id_competition"]);
		m.group_number = int.Parse(r["group_number"]);
		m.round = int.Parse(r["round"]);
		m.data = int.Parse(r["data"]);
		m.eliminatoria = int.Parse(r["eliminatoria"]);
		m.id_team_1 = int.Parse(r["id_team_1"]);
		m.id_team_2 = int.Parse(r["id_team_2"]);
		m.goals_1 = int.Parse(r["goals_1"]);
		m.goals_2 = int.Parse(r["goals_2"]);
		m.penalty_winner = int.Parse(r["penalty_winner"]);
		m.played = int.Parse(r["played"]);
		return m;
	}
	
	public static void startPartidosGeneration() {
		partidos.Clear();
	}
	
	//data es la jornada de la partida guardada. Los calendarios de liga llegan con data 0:
	//su jornada es la round.
	public static void generarPartido(int id_team_1, int id_team_2, int round, int group_number, int id_saved_game, int id_competition, bool isSubleague, int data, int eliminatoria = 0) {
		Match m = new Match();
		m.id_team_1 = id_team_1;
		m.id_team_2 = id_team_2;
		m.round = round;
		m.group_number = group_number;
		m.id_saved_game = id_saved_game;
		m.id_competition = id_competition;
		m.data = (data>0) ? data : round;
		m.eliminatoria = eliminatoria;
		partidos.Add(m);
	}
	
	public static void insertarPartidos(SqliteDatabase database) {
		if (partidos.Count==0) {
			return;
		}
		StringBuilder query = new StringBuilder("insert into matches (id_saved_game,id_competition,group_number,round,data,eliminatoria,id_team_1,id_team_2) values ");
		for(int i=0;i<partidos.Count;i++) {
			Match m = partidos[i];
			if (i>0) {
				query.Append(",");
			}
			query.Append("("+m.id_saved_game+","+m.id_competition+","+m.group_number+","+m.round+","+m.data+","+m.eliminatoria+","+m.id_team_1+","+m.id_team_2+")");
		}
		query.Append(";");
		database.ExecuteNonQuery(query.ToString());
		partidos.Clear();
	}
	
	public void update(SqliteDatabase database) {
		database.ExecuteNonQuery("update matches set goals_1="+goals_1+",goals_2="+goals_2+",penalty_winner="+penalty_winner+",played="+played+" where id="+id+";");
	}
	
	//Simula y guarda el partido. Con un equipo 0 (descanso) queda 0-0 y penalty_winner da el
	//partido al otro equipo.
	//En las eliminatorias un empate (en el global si es a ida y vuelta) se decide a penaltis.
	public void playRandomMatch(SqliteDatabase database) {
		System.Random r = new System.Random(id*7919+id_saved_game*131+1);
		goals_1 = 0;
		goals_2 = 0;
		penalty_winner = 0;
		
		if (id_team_1==0 || id_team_2==0) {
			if (id_team_1!=0) {
				penalty_winner = 1;
			} else if (id_team_2!=0) {
				penalty_winner = 2;
			}
		} else {
			int nivel1 = getNivel(database,id_team_1);
			int nivel2 = getNivel(database,id_team_2);
			
			//Goles esperados segun la diferencia de nivel, con algo de ventaja para el local
			double media1 = 1.45+(nivel1-nivel2)*0.04;
			double media2 = 1.15+(nivel2-nivel1)*0.04;
			goals_1 = goles(r,Math.Max(0.2,media1));
			goals_2 = goles(r,Math.Max(0.2,media2));
			
			Competition c = Competition.getByPK(database,id_competition,id_saved_game);
			if (c!=null && c.fase>1 && c.fase!=100) {
				int global1 = goals_1;
				int global2 = goals_2;
				bool decide = true;
				if (c.esEliminatoriIdaYVuelta()) {
					Match ida = getPartidoIda(database);
					if (ida!=null) {
						global1 += ida.goals_2;
						global2 += ida.goals_1;
					} else {
						decide = false;
					}
				}
				if (decide && global1==global2) {
					penalty_winner = (r.Next(100)<50+(nivel1-nivel2)/2) ? 1 : 2;
				}
			}
		}
		played = 1;
		update(database);
	}
	
	//Cada equipo tiene 1 entre 8 de perder a un jugador sano de 1 a 3 jornadas
	public void randomInjures(SqliteDatabase database) {
		System.Random r = new System.Random(id*7919+id_saved_game*131+2);
		int[] equipos = new int[] {id_team_1, id_team_2};
		foreach(int id_team in equipos) {
			if (id_team==0 || r.Next(8)!=0) {
				continue;
			}
			DataTable dt = database.ExecuteQuery("select * from players_stats where id_saved_game="+id_saved_game+" and id_team="+id_team+" and injured=0 order by id;");
			if (dt.Rows.Count==0) {
				continue;
			}
			int id_player = int.Parse(dt.Rows[r.Next(dt.Rows.Count)]["id"]);
			int jornadas = 1+r.Next(3);
			database.ExecuteNonQuery("update players_stats set injured="+jornadas+" where id="+id_player+" and id_saved_game="+id_saved_game+";");
		}
	}
	
	//Suma el resultado a la clasificacion del grupo de los dos equipos. Los descansos no cuentan.
	public void procesarResultadoPartido(SqliteDatabase database, int id_saved_game, int id_competition) {
		if (id_team_1==0 || id_team_2==0) {
			return;
		}
		actualizarClasificacion(database,id_saved_game,id_competition,id_team_1,goals_1,goals_2);
		actualizarClasificacion(database,id_saved_game,id_competition,id_team_2,goals_2,goals_1);
	}
	
	void actualizarClasificacion(SqliteDatabase database, int id_saved_game, int id_competition, int id_team, int favour, int against) {
		int won = favour>against ? 1 : 0;
		int draw = favour==against ? 1 : 0;
		int lost = favour<against ? 1 : 0;
		int points = won*3+draw;
		database.ExecuteNonQuery("update league_groups set points=points+"+points+",goals_favour=goals_favour+"+favour+",goals_against=goals_against+"+against+",played_games=played_games+1,won_games=won_games+"+won+",draw_games=draw_games+"+draw+",losed_games=losed_games+"+lost+" where id_saved_game="+id_saved_game+" and id_competition="+id_competition+" and id_team="+id_team+";");
	}
	
	//Solo el partido del usuario en una eliminatoria que acaba en empate (en el global si es a
	//ida y vuelta) va a penaltis. Los goles llegan como los ve el usuario: los suyos y los del rival.
	public bool irAPenaltis(SqliteDatabase database, int user_team, int fase, int away_home_cup, int user_goals, int rival_goals) {
		if (fase<=1 || fase==100) {
			return false;
		}
		if (id_team_1==0 || id_team_2==0) {
			return false;
		}
		if (id_team_1!=user_team && id_team_2!=user_team) {
			return false;
		}
		int goles_usuario = user_goals;
		int goles_rival = rival_goals;
		if (away_home_cup==1 && fase<50) {
			Match ida = getPartidoIda(database);
			if (ida==null) {
				return false;
			}
			if (ida.id_team_1==user_team) {
				goles_usuario += ida.goals_1;
				goles_rival += ida.goals_2;
			} else {
				goles_usuario += ida.goals_2;
				goles_rival += ida.goals_1;
			}
		}
		return goles_usuario==goles_rival;
	}
	
	//Ganador del partido: mas goles, y en empate el de los penaltis (1 o 2). 0 si no hay.
	public int getGanador() {
		return ganador(goals_1, goals_2);
	}
	
	//Ganador de la eliminatoria sumando la ida a este partido de vuelta
	public int getGanadorEliminatoria(SqliteDatabase database) {
		Match ida = getPartidoIda(database);
		if (ida==null) {
			return getGanador();
		}
		return ganador(goals_1+ida.goals_2, goals_2+ida.goals_1);
	}
	
	int ganador(int goles1, int goles2) {
		if (goles1>goles2) {
			return id_team_1;
		}
		if (goles2>goles1) {
			return id_team_2;
		}
		if (penalty_winner==1) {
			return id_team_1;
		}
		if (penalty_winner==2) {
			return id_team_2;
		}
		return 0;
	}
	
	//El partido de ida de esta vuelta: misma eliminatoria, equipos cambiados y la round anterior.
	//null si este partido no es una vuelta.
	Match getPartidoIda(SqliteDatabase database) {
		DataTable dt = database.ExecuteQuery("select * from matches where id_saved_game="+id_saved_game+" and id_competition="+id_competition+" and eliminatoria="+eliminatoria+" and round="+(round-1)+" and id_team_1="+id_team_2+" and id_team_2="+id_team_1+" and played=1 limit 1;");
		if (dt.Rows.Count==0) {
			return null;
		}
		return loadMatch(dt.Rows[0]);
	}
	
	static int getNivel(SqliteDatabase database, int id_team) {
		DataTable dt = database.ExecuteQuery("select ia from teams where id="+id_team+";");
		if (dt.Rows.Count==0) {
			return 70;
		}
		return int.Parse(dt.Rows[0]["ia"]);
	}
	
	//Goles de una distribucion de Poisson con esa media
	static int goles(System.Random r, double media) {
		double limite = Math.Exp(-media);
		double p = r.NextDouble();
		int n = 0;
		while (p>limite) {
			n++;
			p *= r.NextDouble();
		}
		return n;
	}
}
