/*
 * Holds a football team's database row, kit colours, match counters and squad, and loads that
 * squad from an SQLite database, either from the base players table or from a saved game's
 * players_stats rows. Saved-game loading splits players by stored lineup number into one
 * goalkeeper, up to ten starters and a bench. saveLineup writes those numbers back: 1 for the
 * keeper, then 2 upward for starters and bench, which matches the loader's rule that a lineup
 * above 11 means bench. orderPlayersTactic rebuilds the starting ten from a tactic's role list,
 * keeping the strongest player per role. Static helpers build teams from rows, build a fixed
 * default team and book post-match cash and points.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class Team {
public int id = 0; //id de la tabla de BBDD
public string name; //nombre del equipo
public string short_name; //nombre corto del equipo
public string siglas_name; //siglas del equipo
public string texture; //textura de la camiseta del equipo
public int skin;//no utilizado al no tener texturas de portero diferentes
public string flag;//bandera del pais
public int level;//nivel de dificultad de la IA (0= facil, 3= dificl
public string tactic; //tactica del equipo
public int x;//x en el mapa del continente
public int y;//y en el mapa del continente
public bool open;//si esta disponible para jugar online
/// <summary>
/// Match counters start at zero and no method of this class writes them.
/// </summary>
public int faults = 0;
public int goals = 0;
public int corners = 0;
public int redCards=0;
public int yellowCards=0;
public int totalShots=0;
public int gateShots=0;
public int outsides=0;
public int possession=0;
public int totalPasses=0;
public int successfullPasses=0;
//new data
   public int shirt_type; //1.Horizontal stripes 2.Vertical stripes 3 totalicolor
   /// <summary>
   /// Colours are hex RGB strings; convertColors left-pads short ones to six digits before
   /// similarTo compares col_base and col_base2.
   /// </summary>
   public string col_base;
   public string col_overlay;
   public string col_pants;
    public string col_dorsal;
    public int shirt_type2; //1.Horizontal stripes 2.Vertical stripes 3 totalicolor
    public string col_base2;
    public string col_overlay2;
    public string col_pants2;
    public string col_dorsal2;
    /// <summary>
    /// Read only by getDefaultPlayerTextureURL to pick the preview texture name.
    /// </summary>
    public int selected_shirt;
    
/// <summary>
/// After a saved-game load this holds the goalkeeper, starters and substitutes sorted by lineup;
/// loadAllPlayers instead fills it with the same objects as players.
/// </summary>
public Player[] all_players;
//nueva parte inicio jugadores
public Player[] players;//sin portero
public Player goalkeeper;
public Player[] substitutes;//numero variable de suplentes a partir del jugador 11
//nueva parte fin jugadores
public float average=99;


public int[] goals_minutes;
public int[] goals_players_ids;


public static int MIN_JUGADORES = 20;
public static int[] MIN_POSITIONS = {2,7,5,5};//portero,defensa,centrocampo,delantero;
/// <summary>
/// Same counts as MIN_POSITIONS, keyed by role letter.
/// </summary>
public static Dictionary<char,int> POSITIONS = new Dictionary<char, int>(){
{'G',2},
{'D',7},
{'M',5},
{'F',5}
};
/// <summary>
/// True when both teams share an id, or when t2's first kit base is close to either of our bases,
/// or our first base is close to t2's second; the two second kits are never compared with each
/// other.
/// </summary>
public bool similarTo(Team t2){
if(t2.id==id)	
		return true;
	
	if(similarColors(t2.col_base,col_base))
		return true;
	if(similarColors(t2.col_base,col_base2))
		return true;
	if(similarColors(t2.col_base2,col_base))
		return true;
	return false;
}

/// <summary>
/// Sums the absolute R, G and B differences; for example FFFFFF against F0F0F0 gives 15+15+15 = 45,
/// below 150, so the colours count as similar.
/// </summary>
bool similarColors(string c1, string c2){

	int[] col1 = convertColors(c1);
	int[] col2 = convertColors(c2);
	int dif = (Mathf.Abs(col1[0]-col2[0])+Mathf.Abs(col1[1]-col2[1])+Mathf.Abs(col1[2]-col2[2]));
	if(dif < 150)
		return true;
	return false;
}
/// <summary>
/// A null colour falls back to a fixed default. Left-padding makes "ff" become "0000ff", and only
/// the first six hex digits are read, two per channel.
/// </summary>
int[] convertColors(string c){
	if(c==null)
		c = "0000cc";
	int faltan = 6- c.Length;
	for(int i=0;i <faltan;i++){
		c = "0"+c;
	}
	int[] resultado = new int[3];
	resultado[0] = int.Parse(c.Substring(0,2),System.Globalization.NumberStyles.HexNumber);
	resultado[1] = int.Parse(c.Substring(2,2),System.Globalization.NumberStyles.HexNumber);
	resultado[2] = int.Parse(c.Substring(4,2),System.Globalization.NumberStyles.HexNumber);
	return resultado;
}

	public Team(int i,string n,string t,int  s,string f,int l,string tac,int cx,int cy,bool o,string n2,string n3){
		id = i;
		name = n;
		short_name = n2;
		siglas_name = n3;
		texture = t;
		skin = s;
		flag = f;
		level = l;
		tactic = tac;
		x = cx;
		y = cy;
		open = o;
	}

	public string getEscudoURL(){
		return "teams/"+flag;
	}

public string getDefaultPlayerTextureURL(){
		 return "teampreview_"+selected_shirt+"_"+id;
	
	}

/// <summary>
/// Doubles single quotes so values sit inside the quoted literals of getUpdate; null becomes an
/// empty string.
/// </summary>
static string escapeSql(string s){
	if(s==null)
		return string.Empty;
	return s.Replace("'","''");
}

/// <summary>
/// Builds one UPDATE statement for this row; open is written as 1 or 0, and numbers are quoted like
/// the text fields.
/// </summary>
public string getUpdate(){
	return "update teams set name = '"+escapeSql(name)+"', open = '"+(open?1:0)+"',tactic = '"+escapeSql(tactic)+"',ia = '"+level+"',shirt_type = '"+shirt_type+"',color_base = '"+escapeSql(col_base)
	+"', color_overlay = '"+escapeSql(col_overlay)+"',color_pants = '"+escapeSql(col_pants)
	+"', color_dorsal = '"+escapeSql(col_dorsal)+"',shirt_type2 = '"+shirt_type2+"',color_base2 = '"+escapeSql(col_base2)
	+"', color_overlay2 = '"+escapeSql(col_overlay2)+"',color_pants2 = '"+escapeSql(col_pants2)
	+"', color_dorsal2 = '"+escapeSql(col_dorsal2)+"' where id="+id+";";
}
/// <summary>
/// Default squad with no saved game: the ten lowest-id non-keepers start, the lowest-id keeper is
/// goalkeeper, and the rest of the first 100 players by id go to substitutes. all_players and
/// average are left untouched.
/// </summary>
public void loadPlayers(SqliteDatabase database){
	DataTable table  = database.ExecuteQuery("select * from players where id_team="+id+" and rol!='G' order by id asc limit 10;");
	players = new Player[table.Rows.Count];
	for(int i=0; i < table.Rows.Count; i++){
		players[i] = Player.loadPlayer(table.Rows[i]);

		}
		//suplentes: todos menos los 10 de campo cargados y el primer portero
		table  = database.ExecuteQuery("select * from players where id_team="+id+"  order by id asc limit 100;");
		List<Player> rest = new List<Player>();
		int outfield = 0, keepers = 0;
		for(int i=0; i < table.Rows.Count; i++){
		// Post-increments skip the first keeper and the first ten outfield rows. For rows G1, D1
		// to D12 in id order, only G1 is skipped among keepers and D11 and D12 become substitutes.
		if(table.Rows[i]["rol"]=="G" ? keepers++ > 0 : outfield++ >= 10)
			rest.Add(Player.loadPlayer(table.Rows[i]));
		}
		substitutes = rest.ToArray();
		//cargando portero
		table  = database.ExecuteQuery("select * from players where id_team="+id+" and rol='G'  order by id asc  limit 1;");
			if(table.Rows.Count>0){
			goalkeeper = Player.loadPlayer(table.Rows[0]);	
			}
		//portero cargado
	}



/// <summary>
/// Only the goalkeeper and starters are checked; substitutes may be unable to play.
/// </summary>
public bool checkPlayersCanPlay(){

	if(!goalkeeper.canPlay())
		return false;
		for(int i=0; i < players.Length; i++){
			if(!players[i].canPlay())
				return false;
		}
		return true;
}

/// <summary>
/// Same as the three-argument form without forcing, so an already-loaded squad is kept.
/// </summary>
public void loadPlayers(SqliteDatabase database,int savegame){
	loadPlayers(database,savegame,false);
	return;
}

//para cargar los jugadores de un nuevo savegame
public void loadPlayers(SqliteDatabase database,int savegame,bool force_reload){
	// An existing squad is kept unless force_reload is set; savegame 0 falls back to the default
	// squad by id.
	if(players!=null && !force_reload)
		return;
	int order = 1;
	if(savegame==0){
		loadPlayers(database);
		return;
		}
	Hashtable lineup_order = new Hashtable();
	// Rows come in lineup order. Lineup 11 or below marks the starting eleven, higher marks the
	// bench, and every id's lineup is kept in lineup_order for sorting keepers.
	DataTable table  = database.ExecuteQuery("select * from players_stats where id_team="+id+" and id_saved_game="+savegame+" order by lineup asc, id asc;");	
	// Seeding both lists with "0" keeps the IN (...) clauses below valid even when one group has
	// no ids.
	string ids11 ="0";
	string ids = "0";
	foreach(DataRow dr in table.Rows){
		
			if(int.Parse(dr["lineup"])>11){
				//si no es del once actual
				ids = ids+","+dr["id"];
				
			}else{
				ids11 = ids11+","+dr["id"];
			}
			lineup_order[dr["id"]] = int.Parse(dr["lineup"]);
		}

	//cargando portero
	DataRow[] substitutes_array =null;
	int substitute_keepers =0;
	table  = database.ExecuteQuery("select * from players where rol='G' and id in ("+ids11+","+ids+");");
	//el titular es el de menor lineup
	table.Rows = table.Rows.OrderBy(r => (int)lineup_order[r["id"]]).ToList();
		if(table.Rows.Count>0){
		goalkeeper = Player.loadPlayer(table.Rows[0]);	
		goalkeeper.loadStats(database,savegame,order);
		// order counts up across keeper, starters and bench and is passed to each loadStats call
		// in that sequence.
		order++;
		if(table.Rows.Count>1){
			substitutes_array = new DataRow[table.Rows.Count-1];
			substitute_keepers = table.Rows.Count-1;
			for(int i=1;i <table.Rows.Count;i++){
				
				substitutes_array[i-1] = table.Rows[i];
			}
		}
		}
	//coger los jugadores titulares
	table  = database.ExecuteQuery("select * from players where  rol!='G' and id in ( "+ids11+" ) limit 10;");
	players = new Player[table.Rows.Count];
	for(int i=0; i < table.Rows.Count; i++){
		players[i] = Player.loadPlayer(table.Rows[i]);
		players[i].loadStats(database,savegame,order);
		order++;
	}
	//jugadores titulares cargados
	
	//coger los jugadores suplentes y el portero 2
	table  = database.ExecuteQuery("select * from players where rol!='G' and id in ( "+ids+" ) limit 100;");
	// Bench layout: the extra keepers first, then the outfield bench players, so outfield rows are
	// written at offset substitute_keepers.
	substitutes = new Player[table.Rows.Count+substitute_keepers];
	if(substitutes_array!=null){
		for(int i=0;i <substitutes_array.Length;i++){
			substitutes[i] = Player.loadPlayer(substitutes_array[i]);
			substitutes[i].loadStats(database,savegame,order);
			order++;
		}
	}
	for(int i=0; i < table.Rows.Count; i++){
		substitutes[i+substitute_keepers] = Player.loadPlayer(table.Rows[i]);
		substitutes[i+substitute_keepers].loadStats(database,savegame,order);
		order++;
	}
	// Index 0 is the goalkeeper, 1..players.Length the starters, and the rest the substitutes.
	// With 10 starters and 7 substitutes the array has 18 slots and substitutes[0] lands at index
	// 11.
	all_players = new Player[players.Length+substitutes.Length+1];
	all_players[0] = goalkeeper;
	for(int i=1; i < all_players.Length;i++){

		if(i<= players.Length){

			all_players[i] = players[i-1];
		}
		else if(i> players.Length){
			
			all_players[i] = substitutes[i-(players.Length+1)];
		}
	}
	
	
	// Each array is re-sorted by its players' lineup values; Array.Sort is not stable, so players
	// with equal lineup may change order.
	IComparer myComparer = new Team.lineupSortComparer();
    Array.Sort(players, myComparer);
    Array.Sort(substitutes, myComparer);
    Array.Sort(all_players, myComparer);
	
	setGlobalStats();
}



/// <summary>
/// Ascending order by Player.lineup, returning 1, 0 or -1.
/// </summary>
public class lineupSortComparer : IComparer
{
  public lineupSortComparer(){
  }
  int IComparer.Compare(object x, object y )  {
    Player pl1 = (Player)x;
    Player pl2 = (Player)y;
    if(pl1.lineup>pl2.lineup)
		return 1;
	if(pl1.lineup ==pl2.lineup)
		return 0;
	return -1;
  }
}

/// <summary>
/// Only the starters are saved, and their sanction return values are summed; any positive total
/// calls Missions.addMission once with the sancion mission.
/// </summary>
public void savePlayersStats(SqliteDatabase db, int savegame,bool saveStats){
int sanction = 0;
	foreach(Player player  in players){
		sanction += player.saveStatsAfterMatch(db,savegame,saveStats);
	}
		if(sanction > 0){
			Missions.addMission(Missions.sancion,1,true);
		}
}

/// <summary>
/// Every player of the team goes into both arrays as the same objects, with no split for goalkeeper
/// or bench.
/// </summary>
public void loadAllPlayers(SqliteDatabase database){
	DataTable table  = database.ExecuteQuery("select * from players where id_team="+id+";");	
	players = new Player[table.Rows.Count];
	all_players = new Player[table.Rows.Count];
	Player player = null;
	for(int i=0; i < table.Rows.Count; i++){
		player = Player.loadPlayer(table.Rows[i]);
		players[i] = player;
		all_players[i] = player;
	}
}

public void loadAllPlayers(SqliteDatabase database,int savegame){
	DataTable table  = database.ExecuteQuery("select * from players_stats where id_team = "+id+" and id_saved_game="+savegame+" order by lineup asc, id asc;");	
	// Fewer than three stats rows is treated as a new team: players come from the base table and
	// stats load with order 0. setGlobalStats runs only in the other branch.
	if(table.Rows.Count<3){
		//recien creado el equipo
		loadAllPlayers(database);
		for(int i=0; i < players.Length; i++){
			players[i].loadStats(database,savegame,0);
			all_players[i].loadStats(database,savegame,0);
		}

	}else{
		all_players = new Player[table.Rows.Count];
		players = new  Player[table.Rows.Count];
		for(int i=0; i < table.Rows.Count;i++){
			// One query per stats row keeps the lineup order of the stats table; each player's
			// order is its position plus one.
			DataTable temp  = database.ExecuteQuery("select * from players where id = "+table.Rows[i]["id"]+" limit 1;");	
			players[i] = Player.loadPlayer(temp.Rows[0]);
			players[i].loadStats(database,savegame,i+1);
			all_players[i] = players[i];
		}
		setGlobalStats();
	}
}
	public void orderPlayersTactic(SqliteDatabase database,int savegame){
	
		orderPlayersTactic(database,savegame,string.Empty);
	}
	/// <summary>
	/// A non-empty forceTactic replaces the stored tactic before its role list is read.
	/// Tactic.tactic_positions must hold an entry for the tactic, and that entry must have at least
	/// ten comma-separated entries.
	/// </summary>
	public void orderPlayersTactic(SqliteDatabase database,int savegame,string forceTactic){
		if(forceTactic!=string.Empty)
			this.tactic = forceTactic;
		string table_lineup = (string)Tactic.tactic_positions[tactic];
		// Only the first ten entries are counted, giving how many D, M and F starter slots the
		// tactic has.
		string[] pl = table_lineup.Split(new Char[] {','});
		int D=0; //nº de defensas maximo
		int M=0; //nº de mediocs maxim
		int F=0;//n de delan maximo
		if(savegame>0)
			loadAllPlayers(database,savegame);
		else
			loadAllPlayers(database);
		//primero obtengo el nº de D , M y F que hay que poner
		for(int i = 0; i<10; i++){
			if(pl[i]=="D"){
				D++;
			}else if(pl[i]=="M"){
				M++;
			}else if(pl[i]=="F"){
				F++;
			}
		}
		//sacado el nº de D, M y F ahora ordeno los jugadores
		List<Player> defenders = new List<Player>();
		List<Player> medians = new List<Player>();
		List<Player> delanters= new List<Player>();
		List<Player> substitutes = new List<Player>();
		// Greedy per role: while a role has free slots a player is added. Once it is full, the
		// newcomer replaces the weakest current pick whose lineupValue is below its own. With four
		// D slots holding values 60, 70, 80 and 90, a 65 replaces the 60, which goes to
		// substitutes. Goalkeepers and other roles always go to substitutes.
		foreach(Player p in all_players){
			Player worst = null;
			if(p.rol=="D"){
				if(defenders.Count<D){
					defenders.Add(p);
				} else{
					//mirar de reemplazar al de menor valor
					foreach(Player def in defenders){
						if(def.lineupValue(p.rol)<p.lineupValue(p.rol)){
							//lo reemplazo de alguna manera
							if(worst==null){
								worst = def;
							}else if(worst.lineupValue(p.rol) > def.lineupValue(p.rol)){
								worst = def;
							}
						}
					}
					if(worst!=null){
						substitutes.Add(worst);
						defenders.Remove(worst);
						defenders.Add(p);
					}else{
						//el equipo ya llena de buenos defensas, le toca al cupo de cambios
						substitutes.Add(p);
					}
				}
			}else if(p.rol=="M"){
				if(medians.Count<M){
					medians.Add(p);
				} else{
					foreach(Player med in medians){
						if(med.lineupValue(p.rol)<p.lineupValue(p.rol)){
							//lo reemplazo de alguna manera
							if(worst==null){
								worst = med;
							}else if(worst.lineupValue(p.rol) > med.lineupValue(p.rol)){
								worst = med;
							}
						}
					}
					if(worst!=null){
						substitutes.Add(worst);
						medians.Remove(worst);
						medians.Add(p);
					}else{
						//el equipo ya llena de buenos medios, le toca al cupo de cambios
						substitutes.Add(p);
					}
				}
			}else if(p.rol=="F"){
				if(delanters.Count<F){
					delanters.Add(p);
				} else{
					foreach(Player del in delanters){
						if(del.lineupValue(p.rol)<p.lineupValue(p.rol)){
							//lo reemplazo de alguna manera
							if(worst==null){
								worst = del;
							}else if(worst.lineupValue(p.rol) > del.lineupValue(p.rol)){
								worst = del;
							}
						}
					}
					if(worst!=null){
						substitutes.Add(worst);
						delanters.Remove(worst);
						delanters.Add(p);
					}else{
						//el equipo ya llena de buenos delanteros, le toca al cupo de cambios
						substitutes.Add(p);
					}
				}
			}else{
				substitutes.Add(p);
			}

		}//ordenados los jugadores
		//asignamos los jugadores al equipo. Solo los que no sean el guardameta
		
		this.players = new Player[10];
		// Each slot takes the next remaining player of its role. If that role has run out, it
		// takes the first non-keeper substitute, and the slot stays null if none is left.
		for(int i=0; i < 10;i++){
			if(pl[i]=="D" && defenders.Count>0){
				this.players[i] = defenders[0];
				defenders.RemoveAt(0);
			}else if(pl[i]=="M" && medians.Count>0){
				this.players[i] = medians[0];
				medians.RemoveAt(0);
			}else if(pl[i]=="F" && delanters.Count>0){
				this.players[i] = delanters[0];
				delanters.RemoveAt(0);
			}
			if(this.players[i] == null)
			for(int j=0; j < substitutes.Count;j++){
				if(substitutes[j].rol!="G"){
					this.players[i] = substitutes[j];
					substitutes.RemoveAt(j);
					break;
				}
			}
		}//equipo formado
		//buscamos al guardameta y lo sacamos de los substitutes
		int gk = -1;
		// The goalkeeper field is not reassigned here; only its matching entry, the last match by
		// id, is removed from the bench.
		for(int i=0; i < substitutes.Count;i++){
			if(substitutes[i].id==this.goalkeeper.id){
				gk = i;
			}
		}
		if(gk!=-1){
			substitutes.RemoveAt(gk);
		}
		this.substitutes = new Player[substitutes.Count];
		for(int i=0; i < substitutes.Count;i++){
			if(i<substitutes.Count)
				this.substitutes[i] = substitutes[i];
		}

}

/// <summary>
/// A default team with a placeholder name and flag.
/// </summary>
public static Team loadTeam0(){
	Team t = loadTeam();
	t.name = "-";
	t.flag = "61";
	return t;

}
/// <summary>
/// A missing row returns the default team only for id 0; any other id gives null.
/// </summary>
public static Team loadTeam(SqliteDatabase db,int id){
	DataTable table  = db.ExecuteQuery("select * from teams where id="+id+";");
			if(table.Rows.Count>0){
			return loadTeam(table.Rows[0]);
			
				}
	else if(id==0)
		return loadTeam();
	return null;
}

/// <summary>
/// Names longer than ten localized characters are cut and get a dot, so "Internacional" becomes
/// "Internacio.".
/// </summary>
static string GetShortenName(string _name){
	string localized = LocaleManager.getLiteral(_name);
	if (localized.Length > 10)
		return localized.Substring(0,10) + ".";
	
	return localized;
}

/// <summary>
/// The first three localized characters, upper-cased, so "Brasil" gives "BRA"; shorter names are
/// simply upper-cased.
/// </summary>
static string GetSiglas(string _name){
	
	string localized = LocaleManager.getLiteral(_name);
	if (localized.Length > 3)
		return localized.Substring(0,3).ToUpper();
	
	return localized.ToUpper();
}

/// <summary>
/// The icon column fills both texture and flag. skin, x and y are zero, and open is false only for
/// the text "0".
/// </summary>
public static Team loadTeam(DataRow r){
	return new Team(int.Parse(r["id"].ToString()),r["name"].ToString(),r["icon"].ToString(),0,r["icon"].ToString(),int.Parse(r["ia"].ToString()),r["tactic"].ToString(),0,0,(r["open"].ToString()=="0")?false:true,GetShortenName(r["name"].ToString()), GetSiglas(r["name"].ToString()))
	{
		shirt_type= int.Parse(r["shirt_type"].ToString()),
		col_base= r["color_base"].ToString(),
		col_overlay= r["color_overlay"].ToString(),
		col_pants=r["color_pants"].ToString(),
		col_dorsal=r["color_dorsal"].ToString(),
		shirt_type2= int.Parse(r["shirt_type2"].ToString()),
		col_base2= r["color_base2"].ToString(),
		col_overlay2= r["color_overlay2"].ToString(),
		col_pants2=r["color_pants2"].ToString(),
		col_dorsal2=r["color_dorsal2"].ToString()	
	};
}
/// <summary>
/// A fallback team with ten default starters and a default goalkeeper, built with id 0 and then
/// given id 100; substitutes stay null.
/// </summary>
public static Team loadTeam(){
	Team t = new Team(0,"No team",string.Empty,0,string.Empty,1,"343",0,0,false,"No team","NO");
	t.id =100;
	t.flag = "24";
	t.shirt_type=1;t.col_base="FFFFFF";t.col_overlay="aaaaaa";t.col_pants="aaaaaa";t.col_dorsal="000000";
	t.shirt_type2=2;t.col_base2="000000";t.col_overlay2="666666";t.col_pants2="666666";t.col_dorsal2="ffffff";
	t.players = new Player[10];
	t.goalkeeper =Player.loadPlayerDefault();
	for(int i=0; i <10;i++){
		t.players[i] = Player.loadPlayerDefault();
	}
	return t;
	}
/// <summary>
/// Books the match into GlobalData.matchCash: 30 for a win, 15 for a draw, 5 per goal of winning
/// margin, and minus 5 per yellow and minus 10 per red. The id parameter is not read.
/// </summary>
public static void earnMatchResult(SqliteDatabase db, int id, int goals1, int goals2, int yellow, int red, int id_comp, int dificulty, float media1, float media2,bool isCompetition = true){
	int cash = 0;
		if(goals1>goals2){
			cash+=30;
		}else if(goals1==goals2){
			cash+=15;
		}
		GlobalData.matchCash.addMovement(cash,"entrance");
		int goal_points = Mathf.Max(0,Mathf.Max(0,goals1-goals2)*5);
		GlobalData.matchCash.addMovement(goal_points,"goals");
		GlobalData.matchCash.addMovement(yellow*-5,"yellow");
		GlobalData.matchCash.addMovement(red*-10,"red");
		// Scored goals weigh more at higher difficulty and against a stronger opponent. With
		// difficulty 1 and averages 80 against 90, rateA = 2*110/100 = 2.2 and rateB = 3*90/100 =
		// 2.7, so a 2-1 win with no cards gives (4.4-2.7)*50 = 85 points.
		float rateA =(dificulty+1)*(media2-media1+100)/100;
		float rateB =(4-dificulty)*(media1-media2+100)/100;
		int points = (int)Mathf.Max(0,(rateA*goals1-rateB*goals2)*50-yellow*5-red*10);
		// The gold movement is matchCash.total() taken before the points movement is added. Points
		// are then added to the current competition unless isCompetition is false.
		GlobalData.matchCash.addMovement(GlobalData.matchCash.total(),"gold");
		GlobalData.matchCash.addMovement(points,"points");
		if(isCompetition)
			GlobalData.currentcompetition.addPoints(points);
	
}

public string ShortenName(){
		return short_name;
}

/// <summary>
/// The mean of the starters' Average(); the goalkeeper and substitutes are excluded. An empty
/// players array gives 0/0 = NaN in float.
/// </summary>
public void setGlobalStats(){
	if(players == null)
		return;
	
	average = 0;
	foreach(Player pl in players){
		average += pl.Average();
	}
	average/= players.Length;
}
/// <summary>
/// A plain method, not an override of ToString; it lists only the basic identity and map fields.
/// </summary>
public string toString(){
				  string res = string.Empty;
				 res += "id: "+id+"\n";
				 res += "name: "+name+"\n";
				 res += "texture: "+texture+"\n";
				 res += "skin: "+skin+"\n";
				 res += "flag: "+flag+"\n";
				 res += "level: "+level+"\n";
				 res += "tactic: "+tactic+"\n";
				 res += "x: "+x+"\n";
				 res += "y: "+y+"\n";
				 res += "open: "+open+"\n";

				 return res;
			 }

	/// <summary>
	/// Does nothing outside a competition. Lineup values are set in memory and in players_stats for
	/// the saved game currentcompetition.id: the keeper gets 1, ten starters get 2 to 11, and
	/// substitutes get 12 upward.
	/// </summary>
	public void saveLineup(SqliteDatabase db){
		if(GlobalData.currentcompetition==null || GlobalData.currentcompetition.id_competition==0)
			return;
		if(goalkeeper!=null){
			goalkeeper.lineup = 1;
			db.ExecuteQuery("update players_stats set lineup=1 where id="+goalkeeper.id+" and id_saved_game="+GlobalData.currentcompetition.id+";");
		}
		int lineupV = 2;
		foreach(Player p11 in players){
			p11.lineup = lineupV;
			db.ExecuteQuery("update players_stats set lineup="+lineupV+" where id="+p11.id+" and id_saved_game="+GlobalData.currentcompetition.id+";");
			lineupV++;
		}
		foreach(Player p in substitutes){
			p.lineup = lineupV;
			db.ExecuteQuery("update players_stats set lineup="+lineupV+" where id="+p.id+" and id_saved_game="+GlobalData.currentcompetition.id+";");
			lineupV++;
		}

	}
}
