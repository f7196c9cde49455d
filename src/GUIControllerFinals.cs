/*
 * The knockout stage of a competition (GameScreen.Finals), where GlobalData.EndMatch and
 * GUIControllerCompetitionLeagues (fase above 1) send the user. It lists the ties of the current
 * round with their results; next plays the user's tie or simulates the matchday, as the
 * competition screen does. Once the competition has ended, next loads the scene EndMatch left in
 * GlobalData.exit_scene when it is the champion's ("youwinLevel"), and goes to the main menu
 * otherwise.
 */
using UnityEngine;

public class GUIControllerFinals : BravinexGUIController {

	public SceneManager scn;
	public FlagsManager flags;
	public BravinexGUI gui;
	public Color color_selected;

	/// <summary>
	/// Filled on the "load" event, and ties holds one row per match shown, so a two-legged tie
	/// appears as two consecutive rows.
	/// </summary>
	private Competition competition;
	private DataTable ties;

	/// <summary>
	/// next_match is the user's earliest unplayed fixture from the current matchday on, and
	/// next_data is the earliest unplayed fixture of any team in the saved game, in any
	/// competition.
	/// </summary>
	private Match next_match;
	private Match next_data;

	/// <summary>
	/// Read by next to choose between leaving the competition and playing on.
	/// </summary>
	private bool finished;

	public override void CustomStart()
	{
	}

	public override void CustomUpdate()
	{
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if (gameobj == "load") {

			competition = Competition.getByPK(GlobalData.database, GlobalData.currentcompetition.id_competition, GlobalData.currentcompetition.id);

			// The current round: the last one drawn, with its first legs when its ties have two
			DataTable dt_last = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and id_competition=" + competition.id + " order by round desc limit 1;");
			// With no matches drawn yet, the stored round of the competition is used instead.
			int round = dt_last.Rows.Count > 0 ? int.Parse(dt_last.Rows[0]["round"]) : competition.round;
			// When ties have two legs, the first leg sits one round earlier, so a last round of 5
			// lists rounds 4 and 5.
			int first_round = competition.esEliminatoriIdaYVuelta() ? round - 1 : round;

			// Sorting by eliminatoria and then round keeps both legs of a tie next to each other.
			ties = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and id_competition=" + competition.id + " and round>=" + first_round + " order by eliminatoria, round;");

			BravinexGUI.GUIObject tt1 = gui.FindElement("team_games1");
			BravinexGUI.GUIObject tt2 = gui.FindElement("team_games2");
			BravinexGUI.GUIObject tg1 = gui.FindElement("team_goals1");
			BravinexGUI.GUIObject tg2 = gui.FindElement("team_goals2");

			// The lists are emptied first so that a repeated load does not append the ties twice.
			tt1.array_data.Clear();
			tt2.array_data.Clear();
			tg1.array_data.Clear();
			tg2.array_data.Clear();

			for (int w = 0; w < ties.Rows.Count; w++) {
				int idt1 = int.Parse(ties.Rows[w]["id_team_1"]);
				int idt2 = int.Parse(ties.Rows[w]["id_team_2"]);

				// A team id of 0, a slot not yet decided, is shown through Team.loadTeam0.
				Team t1 = idt1 > 0 ? Team.loadTeam(GlobalData.database, idt1) : Team.loadTeam0();
				Team t2 = idt2 > 0 ? Team.loadTeam(GlobalData.database, idt2) : Team.loadTeam0();

				// The user's team is tinted with color_selected on whichever side it plays.
				tt1.array_data.Add(getObjectData(t1.name, flags.getFlag(int.Parse(t1.flag)), t1.id == GlobalData.currentcompetition.user_team));
				tt2.array_data.Add(getObjectData(t2.name, flags.getFlag(int.Parse(t2.flag)), t2.id == GlobalData.currentcompetition.user_team));

				// played is compared as the text "1", and unplayed matches show "-" for both
				// goals.
				if (ties.Rows[w]["played"] == "1") {
					tg1.array_data.Add(getObjectData(ties.Rows[w]["goals_1"], null));
					tg2.array_data.Add(getObjectData(ties.Rows[w]["goals_2"], null));
				} else {
					tg1.array_data.Add(getObjectData("-", null));
					tg2.array_data.Add(getObjectData("-", null));
				}
			}

			gui.FindElement("results").setText(LocaleManager.getLiteral("round_n", "n", ("" + round)));

			next_data = null;
			next_match = null;

			DataTable dt_nd = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and data>=" + GlobalData.currentcompetition.data + " and played=0 order by data asc limit 1;");

			if (dt_nd.Rows.Count > 0) {
				next_data = Match.loadMatch(dt_nd.Rows[0]);
			}

			// The user may be home or away, so both are queried and the earlier matchday wins,
			// with home kept on equal data; home at 12 and away at 10 picks the away fixture.
			DataTable dt = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and data>=" + GlobalData.currentcompetition.data + " and played=0 and id_team_1=" + GlobalData.currentcompetition.user_team + " order by data asc limit 1;");
			DataTable dt2 = GlobalData.database.ExecuteQuery("select * from matches where id_saved_game=" + GlobalData.currentcompetition.id + " and data>=" + GlobalData.currentcompetition.data + " and played=0 and id_team_2=" + GlobalData.currentcompetition.user_team + " order by data asc limit 1;");
			dt_nd = dt;
			if (dt2.Rows.Count > 0) {
				if (dt.Rows.Count == 0) {
					dt_nd = dt2;
				} else if (int.Parse(dt.Rows[0]["data"]) > int.Parse(dt2.Rows[0]["data"])) {
					dt_nd = dt2;
				}
			}

			if (dt_nd.Rows.Count > 0) {
				next_match = Match.loadMatch(dt_nd.Rows[0]);
			}

			// The competitions are reloaded before hasFinished so it sees the rows written by the
			// last EndMatch.
			GlobalData.currentcompetition.loadCompetitions(GlobalData.database);
			finished = GlobalData.currentcompetition.hasFinished();

			gui.Recalculate();
			return;
		}

		if (element == "back") {
			goBack();
			return;
		}

		if (element == "next") {

			if (finished) {
				if (GlobalData.exit_scene == "youwinLevel") {
					scn.loadLevel(GlobalData.exit_scene, 0, false);
				} else {
					scn.changeScreen(GameScreen.MainMenu);
				}
			} else if (next_match == null || (next_data != null && next_data.data < next_match.data) || next_match.id_team_1 == 0 || next_match.id_team_2 == 0) {
				// The matchday is simulated instead of opening the preview when the user has no
				// fixture left, another fixture comes first, or the user's fixture still has a
				// team id of 0.
				playNextRound();
			} else {

				// next_data cannot come after next_match here, so both share this matchday, which
				// is saved before the match starts.
				GlobalData.currentcompetition.data = next_data.data;
				GlobalData.currentcompetition.update(GlobalData.database);

				next_match.team1 = Team.loadTeam(GlobalData.database, next_match.id_team_1);
				next_match.team2 = Team.loadTeam(GlobalData.database, next_match.id_team_2);

				// GlobalData.team1 is always the user's team, and local_team records whether it
				// plays at home (1) or away (2).
				if (next_match.id_team_1 == GlobalData.currentcompetition.user_team) {
					GlobalData.local_team = 1;
					GlobalData.team1 = next_match.team1;
					GlobalData.team2 = next_match.team2;
				} else {
					GlobalData.local_team = 2;
					GlobalData.team1 = next_match.team2;
					GlobalData.team2 = next_match.team1;

					// The first-leg goal pair is swapped along with the teams when the user plays
					// away.
					int aux2 = GlobalData.goals_1_ida;
					GlobalData.goals_1_ida = GlobalData.goals_2_ida;
					GlobalData.goals_2_ida = aux2;
				}

				// The user's side uses the last saved tactic, "343" by default, and the rival uses
				// its own team tactic.
				string lastTactic = PlayerPrefs.GetString("last_tactic", "343");

				GlobalData.TacticTeam0 = "newTactics/" + lastTactic;
				GlobalData.TacticTeam1 = "newTactics/" + GlobalData.team2.tactic;

				GlobalData.setDifficult(GlobalData.currentcompetition.dificulty);
				GlobalData.setDuration(GlobalData.currentcompetition.match_time);
				scn.changeScreen(GameScreen.MatchPreview);
			}
		}
	}

	private void playNextRound()
	{
		// The matchday moves to the earliest unplayed fixture before EndMatch processes that
		// matchday, and it stays where it is when there is none.
		if (next_data != null) {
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

	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex)
	{
		return getObjectData(text, tex, false);
	}

	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex, bool selected)
	{
		BravinexGUI.GUIObjectData res = new BravinexGUI.GUIObjectData(true);
		res.text = text;
		res.setTextLocale();
		if (tex != null) {
			res.tex = (Texture2D)tex;
		}
		// Only the user's rows get the tint, and other rows keep the default colour of
		// GUIObjectData.
		if (selected)
			res.color_tint = color_selected;
		return res;
	}
}
