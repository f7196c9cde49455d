/*
 * Drives the menus from the splash through fresh Sessions, typing taps, clicks and waits and then
 * reading the screen dump, GlobalData, PlayerPrefs and live scene objects. Each test starts at the
 * splash, and most pass through the special-match screen, whose preview's back is the way to the
 * main menu. The checks cover what each screen shows and what a choice stores in GlobalData or
 * PlayerPrefs. They also cover which level the shell holds after a delayed load, and that the
 * shell ends when the main menu is left.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// From the splash to the main menu, through the special-match screen and the preview's back.
	static string ToMainMenu(Session game)
	{
		// There is no direct path from the splash: the tap opens the special match, and the
		// preview's back leads to the main menu.
		return game.Run("tap 480 320", "click special_match_buttons/select1", "click preview_buttons/back", "screen");
	}

	[Fact]
	public void StartUpCopiesTheDatabaseAndATapOpensTheSpecialMatch()
	{
		using (Session game = new Session())
		{
			// Before any input the start-up shows Loading and has already copied the database file
			// into the persistent data path.
			Assert.Contains("Label \"Loading\"", game.Run("screen"));
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "main.bytes")));
			string shown = game.Run("tap 480 320", "screen");
			Assert.StartsWith("level mainmenu", shown);
			Assert.Contains("special_match/team1_name [Label] \"Spain\"", shown);
			Assert.Contains("special_match/team2_name [Label] \"Argentina\"", shown);
			// The stars are an array of five entries with empty text.
			Assert.Contains("special_match/team1_stars [Array] \"\" x5", shown);
		}
	}

	[Fact]
	public void SpecialMatchSecondChoiceSwapsTheTeamsAndBackQuits()
	{
		using (Session game = new Session())
		{
			// Set to 10 beforehand, so the 3 read below shows that choosing a special match
			// overrides the stored duration and difficulty.
			GlobalData.DurationMinutes = 10;
			string shown = game.Run("tap 480 320", "click special_match_buttons/select2", "screen");
			Assert.Contains("preview/team1_name [Label] \"Argentina\"", shown);
			Assert.Contains("preview/team2_name [Label] \"Spain\"", shown);
			Assert.Equal(3, GlobalData.DurationMinutes);
			Assert.Equal(0, GlobalData.difficult_num);
			// Backing out of every screen and then out of the main menu ends the shell.
			game.Run("click preview_buttons/back", "click main_menu/friendly", "click preview_buttons/back", "click main_menu/back");
			Assert.True(game.Shell.Ended);
		}
	}

	[Fact]
	public void MainMenuOpensAFriendlyBetweenTheStoredTeams()
	{
		using (Session game = new Session())
		{
			Assert.Contains("main_menu/friendly [Button]", ToMainMenu(game));
			string shown = game.Run("click main_menu/friendly", "screen");
			Assert.Equal(GameState.Friendly, GlobalData.state);
			Assert.Contains("preview/team1_name [Label] \"Brazil\"", shown);
			Assert.Contains("preview/team2_name [Label] \"Italy\"", shown);
			// The friendly's preview shows Brazil against Italy and reports Easy difficulty at x1.
			Assert.Contains("preview_buttons/difficulty_label [Label] \"Difficulty: Easy (x1)\"", shown);
			Assert.Contains("saved_competitions/play0 [Button]", game.Run("click preview_buttons/back", "click main_menu/competitions", "screen"));
		}
	}

	[Fact]
	public void PreviewShowsTheLineupThenTeamOneReadyOpensControlHelp()
	{
		using (Session game = new Session())
		{
			string shown = game.Run("tap 480 320", "click special_match_buttons/select1", "click preview_buttons/next", "screen");
			// The line-up slots count from 1 with the goalkeeper first, so slot 1_2 holds
			// players[0].
			Assert.Contains("preview/boleta_1_1 [Label] \"" + GlobalData.team1.goalkeeper.ShortenName() + "\"", shown);
			Assert.Contains("preview/boleta_1_2 [Label] \"" + GlobalData.team1.players[0].ShortenName() + "\"", shown);
			Assert.Contains("preview_buttons/change_label1 [Label] \"Change tactic\"", shown);
			// change1 opens the tactics, shirt1 opens the line-up, and back from each returns to
			// the preview.
			Assert.Contains("tactics/tactic_button1", game.Run("click preview_buttons/change1", "screen"));
			Assert.Contains("lineup/player1 [Button]", game.Run("click tactics_buttons/back", "click preview_buttons/shirt1", "screen"));
			shown = game.Run("click lineup/back", "click preview_buttons/next", "screen");
			Assert.Contains("control_help/hint_text [Label]", shown);
		}
	}

	[Fact]
	public void TeamSelectionStoresThePickForTheSecondSide()
	{
		using (Session game = new Session())
		{
			ToMainMenu(game);
			// change2 picks the second side; after Europe the team list starts on Italy, the
			// current second team.
			string shown = game.Run("click main_menu/friendly", "click preview_buttons/change2", "click select_continent/button_europa", "screen");
			Assert.Contains("select_team/country_name [Label] \"Italy\"", shown);
			shown = game.Run("click select_team/butright", "wait 1", "screen");
			// 22 is the length of `country_name [Label] "`, so this reads the name up to its
			// closing quote.
			string picked = shown.Substring(shown.IndexOf("country_name [Label] \"") + 22).Split('"')[0];
			Assert.NotEqual("Italy", picked);
			// Next while the row still coasts: the captain nearest the centre, the one named, kicks.
			game.Run("click select_team/next");
			List<Transform> row = GameObject.Find("player_container").transform.Cast<Transform>().ToList();
			Transform centre = row.OrderBy(c => Mathf.Abs(c.position.x)).First();
			Assert.Equal(800, centre.GetComponent<Animator>().GetInteger("state"));
			shown = game.Run("wait 2", "screen");
			Assert.Contains("preview/team2_name [Label] \"" + picked + "\"", shown);
			Assert.Equal(GlobalData.team2.id, PlayerPrefs.GetInt("friendly_team2"));
			Assert.Equal("newTactics/" + GlobalData.team2.tactic, GlobalData.TacticTeam1);
		}
	}

	[Fact]
	public void TacticChoiceIsKeptForTeamOne()
	{
		using (Session game = new Session())
		{
			game.Run("tap 480 320", "click special_match_buttons/select1", "click preview_buttons/next", "click preview_buttons/change1");
			// Buttons count from 1 and the stored index from 0, so tactic_button5 is stored as
			// TacticSelected 4, with the name 442.
			game.Run("click tactics/tactic_button5", "click tactics_buttons/next");
			Assert.Equal("newTactics/442", GlobalData.TacticTeam0);
			Assert.Equal("442", PlayerPrefs.GetString("last_tactic"));
			Assert.Equal(4, PlayerPrefs.GetInt("TacticSelected"));
		}
	}

	[Fact]
	public void LineupSwapIsKeptByNextAndUndoneByBack()
	{
		using (Session game = new Session())
		{
			game.Run("tap 480 320", "click special_match_buttons/select1", "click preview_buttons/next", "click preview_buttons/shirt1");
			// lineup/player2 and subs2 show index 1 of the starters and substitutes, so these are
			// the two that the clicks swap.
			Player starter = GlobalData.team1.players[1];
			Player substitute = GlobalData.team1.substitutes[1];
			game.Run("click lineup/player2", "click lineup/subs2", "wait 0.3", "click lineup/confirmchange");
			Assert.Same(substitute, GlobalData.team1.players[1]);
			Assert.Same(starter, GlobalData.team1.substitutes[1]);
			game.Run("click lineup/back");
			Assert.Same(starter, GlobalData.team1.players[1]);
			game.Run("click preview_buttons/shirt1", "click lineup/player2", "click lineup/subs2", "wait 0.3", "click lineup/confirmchange", "click lineup/next");
			Assert.Same(substitute, GlobalData.team1.players[1]);
		}
	}

	[Fact]
	public void OptionsBarsCycleAndNextSavesThem()
	{
		using (Session game = new Session())
		{
			ToMainMenu(game);
			game.Run("click main_menu/friendly", "click preview_buttons/options");
			// From the friendly's Easy, prev gives Hard. Next moves the duration to 10 minutes and
			// the control to its next setting.
			string shown = game.Run("click GUISelectBarDifficulty/bar_prev", "click GUISelectBarDuration/bar_next", "click GUISelectBarControl/bar_next", "screen");
			Assert.Contains("GUISelectBarDifficulty/bar_label [Label] \"Hard\"", shown);
			Assert.Contains("GUISelectBarDuration/bar_label [Label] \"10 minutes\"", shown);
			// The options are written to PlayerPrefs and GlobalData on next: Hard is stored as 2,
			// 10 minutes as 2, and the control as 1, read as KIDS.
			game.Run("click options/next");
			Assert.Equal(2, PlayerPrefs.GetInt("DifficultyLevel"));
			Assert.Equal(2, PlayerPrefs.GetInt("Duration"));
			Assert.Equal(1, PlayerPrefs.GetInt("Control"));
			Assert.Equal("HARD", GlobalData.Difficult);
			Assert.Equal("KIDS", GlobalData.Control);
		}
	}

	[Fact]
	public void CreditsScrollAndBackGoesToTheMainMenu()
	{
		using (Session game = new Session())
		{
			ToMainMenu(game);
			game.Run("click main_menu/credits");
			BravinexGUI credits = GameObject.Find("credits").GetComponent<BravinexGUI>();
			float start = credits.offy;
			game.Run("wait 1");
			// The credits' vertical offset changes within a second, with no input.
			Assert.NotEqual(start, credits.offy);
			Assert.Contains("main_menu/credits [Button]", game.Run("click credits/back", "screen"));
		}
	}

	[Fact]
	public void ControlHelpAsksForTheStadiumASecondLater()
	{
		using (Session game = new Session())
		{
			string shown = game.Run("tap 480 320", "click special_match_buttons/select1", "click preview_buttons/next", "click preview_buttons/next", "screen");
			// The hint holds at least ten characters with no quote mark.
			Assert.Matches("control_help/hint_text \\[Label\\] \"[^\"]{10,}\"", shown);
			// The level is still the menu right after the control help opens, and it becomes the
			// stadium within 1.2 seconds.
			Assert.Equal("mainmenu", game.Shell.Level);
			game.Run("wait 1.2");
			Assert.Equal("full_nightStadiumLevel", game.Shell.Level);
		}
	}

	[Fact]
	public void InterstitialGoesThroughLoadingToTheScreenAskedFor()
	{
		using (Session game = new Session())
		{
			game.Run("tap 480 320");
			// Called without any button, this shows the credits screen, inside the mainmenu level,
			// after 0.1 seconds.
			GlobalData.goToInterstital(GameScreen.Credits, GameScreen.MainMenu, string.Empty);
			string shown = game.Run("wait 0.1", "screen");
			Assert.StartsWith("level mainmenu", shown);
			Assert.Contains("credits/back [Button]", shown);
		}
	}
}
