/*
 * One row of saved_competition_items linked to a saved game and a player, with static helpers that
 * load matching rows into arrays, parsing every cell from string.
 */
using UnityEngine;
using System.Data;

public class SavedCompetitionItem {
	public int id;
	public int type;
	public int subtype;
	public int item_id;
	public int id_saved_competition;
	public int id_player;
	
	public SavedCompetitionItem() {
	}
	
	public static SavedCompetitionItem load(DataRow r) {
		SavedCompetitionItem sci = new SavedCompetitionItem();
		sci.id=int.Parse(r["id"]);
		sci.type=int.Parse(r["type"]);
		sci.subtype=int.Parse(r["subtype"]);
		sci.item_id=int.Parse(r["item_id"]);
		sci.id_saved_competition=int.Parse(r["id_saved_competition"]);
		sci.id_player=int.Parse(r["id_player"]);
		return sci;
	}
	
	/// <summary>
	/// Uses insert or replace with the given id, except that an id of 0 is sent as NULL rather than
	/// 0.
	/// </summary>
	public void save(SqliteDatabase database) {
		database.ExecuteNonQuery("insert or replace into saved_competition_items(id,type,subtype,item_id,id_saved_competition,id_player) values("+(id==0?"NULL":string.Empty+id)+","+type+","+subtype+","+item_id+","+id_saved_competition+","+id_player+");");
	}
	
	/// <summary>
	/// Returns every item of one player in one saved game in database order; no rows give an empty
	/// array.
	/// </summary>
	public static SavedCompetitionItem[] getPlayerItems(SqliteDatabase database, int id_player, int id_saved_competition) {
		DataTable dt = database.ExecuteQuery("select * from saved_competition_items where id_player="+id_player+" and id_saved_competition="+id_saved_competition+";");
		SavedCompetitionItem[] items = new SavedCompetitionItem[dt.Rows.Count];
		int i = 0;

		foreach (DataRow r in dt.Rows) {
			items[i] = SavedCompetitionItem.load(r);
			i++;
		}
		return items;
	}
	
	/// <summary>
	/// Returns only type 4 rows of the saved game, for any player, ordered by item_id;
	/// getTeamSubItems adds a subtype filter.
	/// </summary>
	public static SavedCompetitionItem[] getTeamItems(SqliteDatabase database, int id_saved_competition) {
		DataTable dt = database.ExecuteQuery("select * from saved_competition_items where type=4 and id_saved_competition="+id_saved_competition+" order by item_id asc;");
		SavedCompetitionItem[] items = new SavedCompetitionItem[dt.Rows.Count];
		int i = 0;

		foreach (DataRow r in dt.Rows) {
			items[i] = SavedCompetitionItem.load(r);
			i++;
		}
		return items;
	}
	
	public static SavedCompetitionItem[] getTeamSubItems(SqliteDatabase database, int id_saved_competition, int subtype) {
		DataTable dt = database.ExecuteQuery("select * from saved_competition_items where type=4 and subtype="+subtype+" and id_saved_competition="+id_saved_competition+" order by item_id asc;");
		SavedCompetitionItem[] items = new SavedCompetitionItem[dt.Rows.Count];
		int i = 0;

		foreach (DataRow r in dt.Rows) {
			items[i] = SavedCompetitionItem.load(r);
			i++;
		}
		return items;
	}
	
	/// <summary>
	/// Deletes one player's rows in one saved game that match both type and subtype.
	/// </summary>
	public static void deleteSubitemsPlayer(SqliteDatabase database,int id_player, int id_saved_competition, int type, int subtype) {
		database.ExecuteNonQuery("delete from saved_competition_items where id_player="+id_player+" and id_saved_competition="+id_saved_competition+" AND type="+type+" AND subtype="+subtype+";");
	}
	
}
