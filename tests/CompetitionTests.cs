// Competitions played through the levels as the start builds them: the saved slots, a new World
// Cup or continental league, its matchdays, the knockouts and the champion, the next season. The
// user's match ends as the stadium ends it: GlobalData.EndMatch with the user's goals first. Then
// the rules these rest on, through the classes as EndMatch and SavedCompetition call them.
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The helpers read GlobalData.database and GlobalData.currentcompetition each time they are
/// called, so they hold only inside a test after its Session has started and, for User, after a
/// competition exists.
/// </summary>
public class CompetitionTests
{
	static SqliteDatabase Db { get { return GlobalData.database; } }
	/// <summary>
	/// This is read anew on each call, so it follows whichever save GlobalData.currentcompetition
	/// holds at that moment, including the one NewSave sets.
	/// </summary>
	static int User { get { return GlobalData.currentcompetition.user_team; } }

	/// <summary>
	/// The argument starts with the table name and the raw SQL is built by concatenation, so
	/// Rows("matches where data=1") runs "select * from matches where data=1;".
	/// </summary>
	static List<DataRow> Rows(string where) => Db.ExecuteQuery("select * from " + where + ";").Rows;
	/// <summary>
	/// The column comes back as a string and int.Parse turns it into a number; a column that is not
	/// a whole number throws here.
	/// </summary>
	static int Int(DataRow row, string column) => int.Parse(row[column]);
	/// <summary>
	/// The name is wrapped in double quotes because the screen dumps show label text that way, e.g.
	/// [Label] "World Cup".
	/// </summary>
	static string Name(int team) => "\"" + Team.loadTeam(Db, team).name + "\"";
	/// <summary>
	/// The [0] index makes this throw when the save has no row for that competition, instead of
	/// returning null.
	/// </summary>
	static DataRow Stage(int competition) => Rows("saved_games_competitions where id_competition=" + competition)[0];
	/// <summary>
	/// The parentheses keep the OR inside the caller's condition; without them "data=1 and
	/// id_team_1=U or id_team_2=U" would also match the user's fixtures on other days.
	/// </summary>
	static DataRow UsersMatch(string where) => Rows("matches where " + where + " and (id_team_1=" + User + " or id_team_2=" + User + ")")[0];

	// Splash, saved competitions, a new one of the type the commands pick, the first team offered
	// and the default options: its groups.
	static string NewCompetition(Session game, params string[] type)
	{
		game.Run("tap 480 320", "click special_match_buttons/select1", "click preview_buttons/back", "click main_menu/competitions", "click saved_competitions/play0");
		game.Run(type);
		return game.Run("click select_team/next", "wait 3", "click options/next", "screen");
	}

	// The end of a match, penalty_winner as the stadium (0) or the shoot-out left it.
	static void EndMatch(int mine, int theirs, int penalty_winner = 0)
	{
		// All three values must be set before GlobalData.EndMatch runs, because EndMatch reads
		// them from GlobalData and not from its arguments.
		GlobalData.penalty_winner = penalty_winner; GlobalData.goals_1 = mine; GlobalData.goals_2 = theirs;
		GlobalData.EndMatch();
	}

	// The user's fixture from the competition or knockout screen: preview, match, result, next.
	static string Play(Session game, string screen, int mine, int theirs)
	{
		// The preview must name the user's team as team1, and the matchday test shows this still
		// holds when the stored fixture has the user away.
		Assert.Contains("preview/team1_name [Label] " + Name(User), game.Run("click " + screen + "/next", "screen"));
		EndMatch(mine, theirs);
		// The cancel click closes the confirm popup that comes up after the wait; the result
		// screen is then checked for the user's goals, which this helper puts first.
		Assert.Contains("match_result/team1_goals [Label] \"" + mine + "\"", game.Run("wait 1", "click GUIPopupConfirm/cancel", "screen"));
		return game.Run("click match_result_next/next", "screen");
	}

	static void PlayGroups(Session game, int days)
	{
		// Each matchday is won 3-0, so after three days in a four-team group the user is sure to
		// finish first.
		game.Run("click groups_title/next");
		for (int day = 1; day <= days; day++)
		{
			// The assertion checks that the round-results screen comes after every matchday before
			// its next button is clicked.
			Assert.Contains("round_results/next [Button]", Play(game, "competition", 3, 0));
			game.Run("click round_results/next");
		}
	}

	[Fact]
	public void SavedSlotsShowTheirCompetitionContinueAndDeleteOnlyOnConfirm()
	{
		using Session game = new Session();
		NewCompetition(game, "click competition_type/wcbut");
		int save = GlobalData.currentcompetition.id;
		string shown = game.Run("click groups_title/back", "click main_menu/competitions", "screen");
		// Slot 0 holds the new save with the user's team, and slots 1 and 2 still read "Empty
		// slot".
		Assert.Contains("saved_competitions/bandera1 [Box] \"\"\n  0 " + Name(User) + "\n  1 \"Empty slot\"\n  2 \"Empty slot\"", shown);
		Assert.Contains("saved_competitions/partida_text1 [Label] \"World Cup\"", shown);
		Assert.Contains("saved_competitions/partida_text2 [Label] \"Create competition\"", shown);
		// A delete button appears only on a used slot, so slot 1 must not have one.
		Assert.DoesNotContain("saved_competitions/delete1", shown);
		shown = game.Run("click saved_competitions/delete0", "screen");
		Assert.Contains("saved_competitions_popup/confirm [Button]", shown);
		// While the confirm popup is open, the navigation back button is hidden, so the popup has
		// to be answered first.
		Assert.DoesNotContain("saved_competitions_nav/back", shown);
		Assert.Contains("  0 " + Name(User), game.Run("click saved_competitions_popup/cancel", "screen"));

		// As after a restart or a friendly: play continues it, as a competition.
		GlobalData.state = GameState.SpecialMatch;
		Assert.Contains("competition/results [Label] \"Round 1\"", game.Run("click saved_competitions/play0", "screen"));
		Assert.Equal(GameState.Competition, GlobalData.state);
		Assert.Equal(save, GlobalData.currentcompetition.id);

		shown = game.Run("click competition/back", "click main_menu/competitions", "click saved_competitions/delete0", "click saved_competitions_popup/confirm", "screen");
		Assert.Contains("  0 \"Empty slot\"", shown);
		// A confirmed delete must remove every row keyed to the save in each of these five tables,
		// not only the slot row.
		foreach (string rows in new[] { "saved_games where id", "saved_games_competitions where id_saved_game", "matches where id_saved_game", "league_groups where id_saved_game", "players_stats where id_saved_game" })
			Assert.Empty(Rows(rows + "=" + save));
		Assert.Contains("main_menu/competitions [Button]", game.Run("click saved_competitions_nav/back", "screen"));
	}

	[Fact]
	public void NewWorldCupShowsItsGroupsThenItsTableAndTheUsersFirstFixture()
	{
		using Session game = new Session();
		string shown = NewCompetition(game, "click competition_type/wcbut");
		Assert.Contains("groups_title/title [Label] \"World Cup\"", shown);
		Assert.Contains("groups_icons/world_cup [Box]", shown);
		Assert.Contains("group4/grup1 [Label] \"Group D\"", shown);
		Assert.Contains(Name(User), shown);
		// 16 distinct teams means four groups of four.
		Assert.Equal(16, Rows("league_groups").Select(r => r["id_team"]).Distinct().Count());
		// Each group of four has 4·3/2 = 6 pairs, one leg each, so 4 × 6 = 24 group fixtures
		// spread over rounds 1 to 3.
		Assert.Equal(24, Rows("matches where data=round and round<=3").Count);
		Assert.NotEmpty(Rows("players_stats where id_team=" + User));

		shown = game.Run("click groups_title/next", "screen");
		// group_number counts from zero, so "ABCD"[n] turns 0 into A and 3 into D.
		Assert.Contains("competition/grup1 [Label] \"Group " + "ABCD"[Int(Rows("league_groups where id_team=" + User)[0], "group_number")] + "\"", shown);
		Assert.Contains("competition/results [Label] \"Round 1\"", shown);
		Assert.Contains("competition/trophy_winners [Array] \"\" x2", shown);
		// The name is searched only in the text after competition/team_games2, so the opponent
		// must be listed there.
		Assert.Contains(Name(Int(UsersMatch("data=1"), "id_team_2")), shown.Substring(shown.IndexOf("competition/team_games2")));
	}

	[Fact]
	public void MatchdaySavesTheUsersResultSimulatesTheRestAndMovesOn()
	{
		using Session game = new Session();
		NewCompetition(game, "click competition_type/wcbut");
		game.Run("click groups_title/next");
		// The user's first player gets two matches of injury, and the next player gets one match
		// of suspension and two yellow cards; after one matchday the first should have 1 left and
		// the second should be cleared to 0 0.
		int hurt = Int(Rows("players_stats where id_team=" + User + " order by id")[0], "id");
		Db.ExecuteNonQuery("update players_stats set injured=2 where id=" + hurt + ";");
		Db.ExecuteNonQuery("update players_stats set sanction=1,yellow_cards=2 where id=" + (hurt + 1) + ";");
		// The user away: the result is kept from the home side's view, with no shoot-out.
		Db.ExecuteNonQuery("update matches set id_team_1=id_team_2,id_team_2=" + User + " where data=1 and id_team_1=" + User + ";");

		string shown = Play(game, "competition", 2, 0);
		DataRow mine = UsersMatch("data=1");
		// The user scored 2 while away, so the row reads home 0, away 2, with penalty_winner 0
		// because there was no shoot-out.
		Assert.Equal("0-2 0", mine["goals_1"] + "-" + mine["goals_2"] + " " + mine["penalty_winner"]);
		Assert.Empty(Rows("matches where data=1 and played=0"));
		// All 16 group teams have one game counted, so the other fixtures of the day were
		// simulated as well.
		Assert.Equal(16, Rows("league_groups where played_games=1").Count);
		DataRow standing = Rows("league_groups where id_team=" + User)[0];
		// A 2-0 win gives 3 points, 1 win, 2 goals for and 0 against.
		Assert.Equal("3 1 2 0", standing["points"] + " " + standing["won_games"] + " " + standing["goals_favour"] + " " + standing["goals_against"]);
		Assert.Equal("1", Rows("players_stats where id=" + hurt)[0]["injured"]);
		DataRow served = Rows("players_stats where id=" + (hurt + 1))[0];
		Assert.Equal("0 0", served["sanction"] + " " + served["yellow_cards"]);
		Assert.Equal(2, GlobalData.currentcompetition.data);
		// Competition 17 is the World Cup that wcbut creates, and both the save and its stage row
		// move on to matchday 2.
		Assert.Equal("2", Stage(17)["round"]);

		// The round's results, two groups a page, the user's page first.
		int page = Int(standing, "group_number") / 2;
		Assert.Contains("round_results_group1/results [Label] \"Group " + "AC"[page] + "\"", shown);
		Assert.Contains("round_results_group2/results [Label] \"Group " + "BD"[page] + "\"", shown);
		shown = game.Run("click round_results/" + (page == 0 ? "next_group" : "prev_group"), "screen");
		Assert.Contains("round_results_group1/results [Label] \"Group " + "CA"[page] + "\"", shown);
		shown = game.Run("click round_results/next", "screen");
		Assert.Contains("competition/results [Label] \"Round 2\"", shown);
		// The first row of the table shows 3 points, which is the leader after one win.
		Assert.Contains("competition/pts_team1 [Label] \"\"\n  0 \"3\"", shown);
	}

	// The keeper and a starter injured after the first match, swapped for fit substitutes in the
	// lineup: the preview shows the fit one, and the next match starts with the keeper chosen.
	[Fact]
	public void LineupSwapsForTheInjuredShowInThePreviewAndLastToTheNextMatch()
	{
		using Session game = new Session();
		NewCompetition(game, "click competition_type/wcbut");
		game.Run("click groups_title/next", "click competition/next");
		// The first listed player and the goalkeeper of the user's team are saved before the match
		// and injured straight after it, so the injury applies to the next fixture.
		int starter = GlobalData.team1.players[0].id, keeper = GlobalData.team1.goalkeeper.id;
		EndMatch(1, 0);
		Db.ExecuteNonQuery("update players_stats set injured=3 where id in (" + starter + "," + keeper + ");");
		game.Run("wait 1", "click GUIPopupConfirm/cancel", "click match_result_next/next", "click round_results/next", "click competition/next", "click preview_buttons/next");
		Team team = GlobalData.team1;
		GUIControllerMatchPreview preview = UnityEngine.GameObject.Find("preview").GetComponent<GUIControllerMatchPreview>();
		// With both players injured, the preview shows the injured texture on that lineup element,
		// and it must be gone once the swaps are made.
		Assert.Same(preview.injured, preview.gui.FindElement("boleta_1_2").tex);
		// The lineup buttons count from 1, hence +1. If no player matches, FindIndex gives -1 and
		// the click goes to subs0.
		int fit = System.Array.FindIndex(team.substitutes, p => p.rol != "G" && p.canPlay()) + 1, spare = System.Array.FindIndex(team.substitutes, p => p.rol == "G") + 1;
		// Slot 11 is swapped with the spare keeper; the later check that the goalkeeper changed
		// relies on that slot holding the keeper.
		game.Run("click preview_buttons/shirt1", "click lineup/player11", "click lineup/subs" + spare, "wait 0.3", "click lineup/confirmchange");
		game.Run("click lineup/player1", "click lineup/subs" + fit, "wait 0.3", "click lineup/confirmchange", "click lineup/next");
		Assert.NotSame(preview.injured, preview.gui.FindElement("boleta_1_2").tex);
		int chosen = team.goalkeeper.id;
		Assert.NotEqual(keeper, chosen);

		EndMatch(1, 0);
		game.Run("wait 1", "click GUIPopupConfirm/cancel", "click match_result_next/next", "click round_results/next", "click competition/next");
		// The keeper chosen in the lineup must still be in goal one match later and must not be
		// reset to the injured one.
		Assert.Equal(chosen, GlobalData.team1.goalkeeper.id);
	}

	// Group winner, a drawn quarter-final won on penalties, the semi-final and the final: the
	// champion's scene, whose next goes to the main menu.
	[Fact]
	public void WorldCupKnockoutsThroughAShootOutToTheChampionsScene()
	{
		using Session game = new Session();
		NewCompetition(game, "click competition_type/wcbut");
		PlayGroups(game, 3);
		string shown = game.Run("screen");
		Assert.Contains("finals/results [Label] \"Round 4\"", shown);
		Assert.Contains(Name(User), shown);
		// The group stage ends in four quarter-final ties, all stored in round 4, on day 4, in
		// group 0 and still unplayed.
		Assert.Equal(4, Rows("matches where round=4 and data=4 and group_number=0 and played=0").Count);

		Assert.Contains("preview/team1_name", game.Run("click finals/next", "screen"));
		EndMatch(1, 1);
		game.Run("wait 0.5");
		// A 1-1 draw in the user's knockout tie loads the shoot-out level instead of saving the
		// result.
		Assert.Equal("PenaltiesLevel", game.Shell.Level);
		DataRow tie = UsersMatch("round=4");
		Assert.Equal("0", tie["played"]);
		// While the shoot-out is pending, the user's tie stays unplayed and every round-4 tie with
		// a lower eliminatoria number has already been played.
		Assert.Empty(Rows("matches where round=4 and played=0 and eliminatoria<" + tie["eliminatoria"]));
		EndMatch(1, 1, 1);
		shown = game.Run("wait 1", "click GUIPopupConfirm/cancel", "click match_result_next/next", "screen");
		// EndMatch's penalty_winner counts from the user's side, but the stored value counts from
		// the fixture's home side: 1 when the user is home, 2 when away.
		Assert.Equal(Int(tie, "id_team_1") == User ? "1" : "2", UsersMatch("round=4")["penalty_winner"]);
		Assert.Contains("finals/results [Label] \"Round 5\"", shown);
		Assert.Equal(2, Rows("matches where round=5").Count);

		Assert.Contains("finals/results [Label] \"Round 6\"", Play(game, "finals", 2, 0));
		// The stage's fase is 50 after the semi-final and 100 after the final.
		Assert.Equal("50", Stage(17)["fase"]);
		shown = Play(game, "finals", 1, 0);
		Assert.Equal("100", Stage(17)["fase"]);
		Assert.Equal("youwinLevel", GlobalData.exit_scene);
		Assert.Contains("finals/team_goals1 [Label] \"\"\n  0 \"" + UsersMatch("round=6")["goals_1"] + "\"", shown);
		shown = game.Run("click finals/next", "wait 0.5", "screen");
		// The champion's flag texture is looked up in FlagsManager.flags_names by the team's
		// stored flag index.
		Assert.Contains("youwin/flag [Box] \"\" tex=" + FlagsManager.flags_names[int.Parse(Team.loadTeam(Db, User).flag)], shown);
		Assert.Contains("youwin/next [Button]", shown);
		Assert.Equal("youwinLevel", game.Shell.Level);
		Assert.Contains("main_menu/competitions [Button]", game.Run("click youwin/next", "wait 1", "screen"));
	}

	[Fact]
	public void KnockedOutUserWatchesTheOtherTiesSimulatedThenGoesToTheMainMenu()
	{
		using Session game = new Session();
		NewCompetition(game, "click competition_type/wcbut");
		PlayGroups(game, 3);
		// The user loses the quarter-final 0-2, but the screen still moves on to round 5 for the
		// other ties.
		Assert.Contains("finals/results [Label] \"Round 5\"", Play(game, "finals", 0, 2));
		Assert.Contains("finals/results [Label] \"Round 6\"", game.Run("click finals/next", "screen"));
		string shown = game.Run("click finals/next", "screen");
		Assert.Contains("finals/results [Label] \"Round 6\"", shown);
		// None of the shown scores is the "-" placeholder, so every remaining tie was simulated.
		Assert.DoesNotContain("\"-\"", shown);
		Assert.Equal("100", Stage(17)["fase"]);
		// A knocked-out user leaves to competition_menu instead of youwinLevel.
		Assert.Equal("competition_menu", GlobalData.exit_scene);
		Assert.Contains("main_menu/competitions [Button]", game.Run("click finals/next", "screen"));
	}

	// A continental league won by the user; the next season is the World Cup of the classified
	// teams of the five leagues.
	[Fact]
	public void LeagueChampionThenTheNextSeasonIsTheWorldCupOfTheClassified()
	{
		using Session game = new Session();
		string shown = NewCompetition(game, "click competition_type/roadbut", "click select_continent/button_europa");
		Assert.Contains("groups_title/title [Label] \"Europe\"", shown);
		Assert.Contains("groups_icons/road_to_glory [Box]", shown);
		// There is a row at index 5, so this one group has at least six teams, and group2 is
		// absent.
		Assert.Contains("  5 \"", shown);
		Assert.DoesNotContain("group2/", shown);
		// Nine matchdays through PlayGroups plus the tenth through Play make ten. With two legs,
		// six teams play (6 − 1) × 2 = 10. The last day is played on its own so that its results
		// screen can be checked.
		PlayGroups(game, 9);
		shown = Play(game, "competition", 4, 0);
		Assert.Contains("round_results_group1/team_goals2 [Label] \"\"\n  0 \"", shown);
		Assert.Equal("100", Stage(18)["fase"]);
		Assert.Equal("youwinLevel", GlobalData.exit_scene);
		// The order used here is points, then goal difference, then goals for; the top four are
		// the classified teams.
		List<int> classified = Rows("league_groups order by points desc,(goals_favour-goals_against) desc, goals_favour desc limit 4").Select(r => Int(r, "id_team")).ToList();
		Assert.Equal(User, classified[0]);

		shown = game.Run("click round_results/next", "screen");
		Assert.Contains("groups_icons/world_cup [Box]", shown);
		Assert.Contains("group4/grup1 [Label] \"Group D\"", shown);
		DataRow saved = Rows("saved_games")[0];
		// The save moves to competition 17, season 2, matchday 1, and competition 18's group rows
		// are removed.
		Assert.Equal("17 2 1", saved["id_competition"] + " " + saved["season"] + " " + saved["data"]);
		Assert.Empty(Rows("league_groups where id_competition=18"));
		List<int> teams = Rows("league_groups where id_competition=17").Select(r => Int(r, "id_team")).ToList();
		Assert.Equal(16, teams.Distinct().Count());
		Assert.Equal(16, teams.Count);
		// Assert.Subset checks that the four classified European teams are all among the 16 World
		// Cup teams.
		Assert.Subset(new HashSet<int>(teams), new HashSet<int>(classified));
		foreach (DataRow league in Rows("competitions where parent_competition=17 and id!=18"))
			Assert.Equal(Int(league, "number_classified_teams"), teams.Count(t => Rows("competition_teams where id_competition=" + league["id"] + " and id_team=" + t).Count > 0));
		Assert.All(teams, t => Assert.NotEmpty(Rows("players_stats where id_team=" + t)));
		// The new World Cup again has 24 unplayed group fixtures.
		Assert.Equal(24, Rows("matches where id_competition=17 and played=0").Count);
		Assert.Contains("competition/results [Label] \"Round 1\"", game.Run("click groups_title/next", "screen"));
	}

	// ---- The rules ----

	// Saved game 1 of the competition as the options screen creates it, and the user's side.
	static SavedCompetition NewSave(Session game, int competition, int user)
	{
		game.Run("wait 0.2");
		// The save is numbered 1 and starts on matchday 1.
		SavedCompetition save = new SavedCompetition { id = 1, id_competition = competition, name = "c", user_team = user, data = 1 };
		save.createYear(Db, false, null);
		save.save(Db);
		save.loadCompetitions(Db);
		GlobalData.currentcompetition = save;
		GlobalData.state = GameState.Competition;
		// With user 0, the save's user_team stays 0, while GlobalData.team1 is still loaded from
		// team 355 because the match screens need one.
		GlobalData.team1 = Team.loadTeam(Db, user == 0 ? 355 : user);
		GlobalData.team1.loadPlayers(Db, 1);
		return save;
	}

	/// <summary>
	/// This counts only fixtures with that home and away order inside the given group.
	/// </summary>
	static int Fixtures(int home, int away, int group) => Rows("matches where id_team_1=" + home + " and id_team_2=" + away + " and group_number=" + group).Count;

	[Theory]
	[InlineData(17, 1)]
	[InlineData(18, 2)]
	public void GroupFixturesMeetEachPairOncePerLegAndEachTeamOnceAMatchday(int competition, int legs)
	{
		using Session game = new Session();
		NewSave(game, competition, 355);
		foreach (IGrouping<int, int> group in Rows("league_groups").GroupBy(r => Int(r, "group_number"), r => Int(r, "id_team")))
			foreach (int a in group)
			{
				foreach (int b in group.Where(b => b != a))
					Assert.Equal(1, legs == 2 ? Fixtures(a, b, group.Key) : Fixtures(a, b, group.Key) + Fixtures(b, a, group.Key));
				// A team plays once on every matchday, and the number of days is (teams − 1) ×
				// legs: 3 for a one-leg group of four.
				for (int round = 1; round <= (group.Count() - 1) * legs; round++)
					Assert.Single(Rows("matches where round=" + round + " and data=round and (id_team_1=" + a + " or id_team_2=" + a + ")"));
			}
	}

	[Theory]
	[InlineData(3, 1, "3 1 0 0", "0 0 0 1")]
	[InlineData(2, 2, "1 0 1 0", "1 0 1 0")]
	public void ResultCountsForBothTeamsOfTheGroup(int goals1, int goals2, string home, string away)
	{
		using Session game = new Session();
		NewSave(game, 18, 355);
		Match match = Match.loadMatch(Rows("matches order by id limit 1")[0]);
		match.goals_1 = goals1; match.goals_2 = goals2;
		match.procesarResultadoPartido(Db, 1, 18);
		foreach (int[] side in new[] { new[] { match.id_team_1, goals1, goals2 }, new[] { match.id_team_2, goals2, goals1 } })
		{
			DataRow r = Rows("league_groups where id_team=" + side[0])[0];
			Assert.Equal(side[0] == match.id_team_1 ? home : away, r["points"] + " " + r["won_games"] + " " + r["draw_games"] + " " + r["losed_games"]);
			// Goals for and against are swapped between the two sides, and each side has played
			// one game.
			Assert.Equal(side[1] + " " + side[2] + " 1", r["goals_favour"] + " " + r["goals_against"] + " " + r["played_games"]);
		}
	}

	[Fact]
	public void KnockoutDrawGoesToTheShootOutOnlyForTheUsersTie()
	{
		using Session game = new Session();
		game.Run("wait 0.2");
		Match.startPartidosGeneration();
		Match.generarPartido(355, 315, 4, 0, 1, 17, true, 4, 0);
		Match.generarPartido(319, 349, 4, 0, 1, 17, true, 4, 1);
		Match.generarPartido(315, 355, 5, 0, 1, 17, true, 6, 0);
		Match.insertarPartidos(Db);
		// Tie 0's first leg, 355 at home to 315, is recorded as a 2-1 win for 355.
		Db.ExecuteNonQuery("update matches set goals_1=2,goals_2=1,played=1 where round=4 and eliminatoria=0;");
		List<Match> m = Rows("matches order by id").Select(Match.loadMatch).ToList();
		Assert.True(m[0].irAPenaltis(Db, 355, 2, 0, 1, 1));
		Assert.False(m[0].irAPenaltis(Db, 355, 2, 0, 2, 1));
		// A drawn tie between two other teams never goes to a shoot-out.
		Assert.False(m[1].irAPenaltis(Db, 355, 2, 0, 1, 1));
		// Two legs: a first leg never; the second on aggregate (2-1 first, then 0-1, not 1-1).
		Assert.False(m[0].irAPenaltis(Db, 355, 2, 1, 1, 1));
		// Reading 355's goals first, 0-1 levels the aggregate at 2-2, so it returns true; 1-1
		// leaves 355 ahead 3-2, so it returns false.
		Assert.True(m[2].irAPenaltis(Db, 355, 2, 1, 0, 1));
		Assert.False(m[2].irAPenaltis(Db, 355, 2, 1, 1, 1));
	}

	// Group winners meet the runners-up of the paired group (A-B, C-D); a two-legged tie goes on
	// after its second leg only, its winner the better on aggregate (else on penalties).
	[Fact]
	public void GroupsPairIntoTiesAndTwoLeggedTiesGoOnAggregate()
	{
		using Session game = new Session();
		SavedCompetition save = NewSave(game, 17, 0);
		// away_home_cup=1 makes the knockout ties two-legged.
		Db.ExecuteNonQuery("update competitions set away_home_cup=1 where id=17;");
		Db.ExecuteNonQuery("update matches set played=1 where data<3;");
		// Matchdays 1 and 2 are marked played and only one matchday-3 fixture is kept, so one
		// EndMatch finishes the group stage.
		Db.ExecuteNonQuery("delete from matches where data=3 and id!=(select min(id) from matches where data=3);");
		Db.ExecuteNonQuery("update saved_games_competitions set round=3;");
		List<List<DataRow>> groups = Enumerable.Range(0, 4).Select(g => Rows("league_groups where group_number=" + g)).ToList();
		foreach (List<DataRow> rows in groups)
			for (int p = 0; p < 4; p++)
				Db.ExecuteNonQuery("update league_groups set points=" + (30 - 10 * p) + " where id_team=" + rows[p]["id_team"] + ";");
		save.data = 3;
		EndMatch(0, 0);
		for (int e = 0; e < 4; e++)
		{
			// The runner-up comes from the paired group: e = 0 takes group 1, e = 1 takes group 0,
			// e = 2 takes group 3, e = 3 takes group 2.
			int winner = Int(groups[e][0], "id_team"), runner = Int(groups[e / 2 * 2 + 1 - e % 2][1], "id_team");
			Assert.Single(Rows("matches where round=4 and data=4 and group_number=0 and eliminatoria=" + e + " and id_team_1=" + winner + " and id_team_2=" + runner));
			// The second leg reverses home and away and is played on day 6.
			Assert.Single(Rows("matches where round=5 and data=6 and group_number=0 and eliminatoria=" + e + " and id_team_1=" + runner + " and id_team_2=" + winner));
		}

		EndMatch(0, 0);
		// After the first legs no later round exists yet; the next ties are drawn only after the
		// second legs.
		Assert.Empty(Rows("matches where round>5"));
		save.data = 6;
		EndMatch(0, 0);
		List<int> winners = new List<int>();
		for (int e = 0; e < 4; e++)
		{
			DataRow first = Rows("matches where round=4 and eliminatoria=" + e)[0], second = Rows("matches where round=5 and eliminatoria=" + e)[0];
			// The first leg's home team scores goals_1 in that leg and goals_2 in the second leg,
			// where it plays away.
			int home = Int(first, "goals_1") + Int(second, "goals_2"), away = Int(first, "goals_2") + Int(second, "goals_1");
			// On a level aggregate, penalty_winner 2 in the second leg means its away side won,
			// which is the first leg's home team.
			winners.Add(Int(first, (home != away ? home > away : second["penalty_winner"] == "2") ? "id_team_1" : "id_team_2"));
		}
		Assert.Equal("3", Stage(17)["fase"]);
		// The winners of ties 0 and 1 meet, and so do the winners of ties 2 and 3. The second pair
		// is checked in its round-7 leg, with winners[3] at home.
		Assert.Single(Rows("matches where round=6 and data=7 and id_team_1=" + winners[0] + " and id_team_2=" + winners[1]));
		Assert.Single(Rows("matches where round=7 and data=9 and id_team_1=" + winners[3] + " and id_team_2=" + winners[2]));
	}
}
