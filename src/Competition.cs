public class Competition {
	
	public int id;
	public string name;
	public int parent_competition;
	public int league_groups;
	public int number_classified_teams;
	public int away_home_league;
	public int away_home_cup;
	
	//Estado de la competicion en la partida guardada (saved_games_competitions)
	//fase: 1 liga/grupos, 2..49 eliminatorias, 50 final, 100 terminada
	public int fase = 1;
	public int round = 1;
	
	int id_saved_game;
	//Ultima round con partidos generados: la ultima vuelta de la eliminatoria en curso
	int max_round;
	
	public Competition() {
		
	}
	
	public static Competition loadCompetition(DataRow r) {
		Competition c = new Competition();
		c.id = int.Parse(r["id"]);
		c.name = r["name"];
		c.parent_competition = int.Parse(r["parent_competition"]);
		c.league_groups = int.Parse(r["league_groups"]);
		c.number_classified_teams = int.Parse(r["number_classified_teams"]);
		c.away_home_league = int.Parse(r["away_home_league"]);
		c.away_home_cup = int.Parse(r["away_home_cup"]);
		return c;
	}
	
	public static Competition getByPK(SqliteDatabase database, int id_competition) {
		DataTable dt = database.ExecuteQuery("select * from competitions where id="+id_competition+";");
		if (dt.Rows.Count==0) {
			return null;
		}
		return loadCompetition(dt.Rows[0]);
	}
	
	public static Competition getByPK(SqliteDatabase database, int id_competition, int id_saved_game) {
		Competition c = getByPK(database,id_competition);
		if (c==null) {
			return null;
		}
		c.id_saved_game = id_saved_game;
		
		DataTable dt = database.ExecuteQuery("select * from saved_games_competitions where id_saved_game="+id_saved_game+" and id_competition="+id_competition+";");
		if (dt.Rows.Count>0) {
			c.fase = int.Parse(dt.Rows[0]["fase"]);
			c.round = int.Parse(dt.Rows[0]["round"]);
		}
		
		dt = database.ExecuteQuery("select * from matches where id_saved_game="+id_saved_game+" and id_competition="+id_competition+" order by round desc limit 1;");
		if (dt.Rows.Count>0) {
			c.max_round = int.Parse(dt.Rows[0]["round"]);
		}
		return c;
	}
	
	//Las eliminatorias (no la final) son a ida y vuelta si away_home_cup es 1
	public bool esEliminatoriIdaYVuelta() {
		return fase>1 && fase<50 && away_home_cup==1;
	}
	
	//Indica si al llegar a esta round la eliminatoria en curso ya esta completa.
	//En la liga nunca; a partido unico siempre; a ida y vuelta solo despues de la vuelta,
	//que es el partido con la round mas alta de la competicion.
	public bool pasarDeRonda(int round) {
		if (fase<=1 || fase==100) {
			return false;
		}
		if (!esEliminatoriIdaYVuelta()) {
			return true;
		}
		return round>max_round;
	}
	
	public void update(SqliteDatabase database) {
		database.ExecuteNonQuery("update saved_games_competitions set fase="+fase+",round="+round+" where id_saved_game="+id_saved_game+" and id_competition="+id+";");
	}
}
