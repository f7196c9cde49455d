/*
 * One team's ranking row built from a JSON-decoded dictionary; id must be an integer in string
 * form, and parseJSON leaves isPlayerControlled false.
 */
using System.Collections.Generic;


public class RankingData
{
	public int idTeam;
	public string players;
	public string points;
	public bool isPlayerControlled;
	
	public RankingData ()
	{
	}
	
	public static RankingData parseJSON(Dictionary<string,object> item) {
		RankingData r = new RankingData();
		r.idTeam = int.Parse((string)item["id"]);
		r.players = (string)item["players"];
		r.points = (string)item["points"];
		return r;
	}
}
