using UnityEngine;

/// <summary>
/// Achievement missions. Each mission counts its progress in PlayerPrefs ("MISSION_&lt;id&gt;_COUNT")
/// and, on reaching its goal, is marked done ("MISSION_&lt;id&gt;_DONE" = 1), queued in
/// GlobalData.pending_missions through GlobalData.showPopupMission and announced with the
/// mission-complete sound. A finished mission counts no further.
/// </summary>
public class Missions {

	/// <summary>
	/// One mission: its id, the amount it asks for and how far it has got.
	/// </summary>
	public class Mission {
		public string id;
		public int goal;
		public int progress;

		public Mission(string _id, int _goal, int _progress) {
			id = _id;
			goal = _goal;
			progress = _progress;
		}
	}

	public const string sancion = "sancion";				// a player of the team is suspended
	public const string end_match_count = "end_match_count";	// the match credits run out
	public const string competition_1 = "competition_1";		// 250 points in a competition
	public const string competition_2 = "competition_2";		// 1000 points
	public const string competition_3 = "competition_3";		// 2500 points
	public const string cambiar_tactica = "cambiar_tactica";	// change the tactic

	private static int getGoal(string id) {
		switch (id) {
			case cambiar_tactica:
				return 3;
			default:
				return 1;
		}
	}

	private static bool isCompleted(string id) {
		return PlayerPrefs.GetInt("MISSION_" + id + "_DONE", 0) == 1;
	}

	public static void addMission(string id, int amount) {
		addMission(id, amount, false);
	}

	/// <summary>
	/// Adds amount to the mission's progress; with set_progress the progress becomes amount
	/// instead (kept only when higher).
	/// </summary>
	public static void addMission(string id, int amount, bool set_progress) {
		if (isCompleted(id)) {
			return;
		}

		int goal = getGoal(id);
		int progress = PlayerPrefs.GetInt("MISSION_" + id + "_COUNT", 0);

		if (set_progress) {
			progress = Mathf.Max(progress, amount);
		} else {
			progress += amount;
		}

		progress = Mathf.Clamp(progress, 0, goal);
		PlayerPrefs.SetInt("MISSION_" + id + "_COUNT", progress);

		if (progress >= goal) {
			PlayerPrefs.SetInt("MISSION_" + id + "_DONE", 1);
			GlobalData.showPopupMission(new Mission(id, goal, progress));
			MusicSingleton.playMissionComplete();
		}

		PlayerPrefs.Save();
	}
}
