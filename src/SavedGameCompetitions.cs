/*
 * Links a saved game to one competition with its phase and round; loadCompetition parses a query
 * row's string cells and attaches the Competition found by that id.
 */
using UnityEngine;
using System.Data;

public class SavedGameCompetitions {
	public int id_competition;
	public int fase;
	public int round;
	
	public Competition competition;
	
	public SavedGameCompetitions(int i, int f, int r) {
		this.id_competition = i;
		this.fase = f;
		this.round = r;
	}

	public static SavedGameCompetitions loadCompetition(SqliteDatabase database, DataRow r) {
		SavedGameCompetitions c = new SavedGameCompetitions(int.Parse(r["id_competition"]),int.Parse(r["fase"]),int.Parse(r["round"]));
		c.competition = Competition.getByPK(database,c.id_competition);
		return c;
	}
}
