// The match: the stadium level as the start builds it, reached through the menus and played with
// typed taps and keys, the match shortened by the code's own GlobalData.TestMode (90 minutes in 1).
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MatchTests
{
	// The centres of the shot and pass buttons that Globals draws and reads the touches on.
	const string Shoot = "tap 871 498";
	const string Pass = "tap 755 568";

	// From the splash through the preview (the special match, or the main menu's friendly) to the
	// stadium, whose intro is on.
	static string ToStadium(Session game, bool friendly = false)
	{
		// Set before the first command, so the stadium that the last step of this helper loads
		// already plays the shortened match. The timed waits in the tests below assume this.
		GlobalData.TestMode = true;
		// The centre tap leaves the splash, and select1 takes the special match's first choice.
		// The HUD test below shows that this choice puts SPA at home against ARG.
		game.Run("tap 480 320", "click special_match_buttons/select1");
		if (friendly)
		{
			// A friendly is reached by going back from the special match's preview to the main
			// menu and opening its friendly, which brings up a preview again.
			game.Run("click preview_buttons/back", "click main_menu/friendly");
		}
		// The first next goes to the line-up and the second to the control help. The control help
		// asks for the stadium about a second later, and "wait 2" covers that load before the
		// screen dump is taken.
		return game.Run("click preview_buttons/next", "click preview_buttons/next", "wait 2", "screen");
	}

	// The text that `screen` shows for an element.
	static string Text(string screen, string element)
	{
		// The dump writes an element as its path, a bracketed type, then its quoted text. For
		// example, `special_match/team1_name [Label] "Spain"` gives Spain. Only the first match of
		// the name is read.
		int at = screen.IndexOf(element + " [");
		Assert.True(at >= 0, element + " is not shown");
		at = screen.IndexOf('"', at) + 1;
		return screen.Substring(at, screen.IndexOf('"', at) - at);
	}

	[Fact]
	public void IntroEndsByItselfAndTheHudShowsTheRunningMatch()
	{
		using (Session game = new Session())
		{
			string shown = ToStadium(game);
			Assert.StartsWith("level full_nightStadiumLevel", shown);
			// While the intro runs, the clock label is still empty.
			Assert.Equal("", Text(shown, "GameGUI/label_time"));
			Assert.True(GlobalData.introScene);
			shown = game.Run("wait 28", "screen");
			Assert.False(GlobalData.introScene);
			Assert.Equal("SPA", Text(shown, "GameGUI/label_team_local"));
			Assert.Equal("ARG", Text(shown, "GameGUI/label_team_visitor"));
			Assert.Equal("0-0", Text(shown, "GameGUI/label_score"));
			// At kick-off the HUD's player box names the team's tenth player, players[9], the one
			// the power shot below also uses.
			Assert.Equal(GlobalData.team1.players[9].name, Text(shown, "GameGUI/playerbg"));
			Assert.Contains("GameGUI/playerBarOverlay [Box]", shown);
			BravinexGUI hud = GameObject.Find("GameGUI").GetComponent<BravinexGUI>();
			Assert.InRange(hud.FindElement("playerBarOverlay").percentWidth, 0.9f, 1f);
			string time = Text(shown, "GameGUI/label_time");
			// Both labels are zero-padded minutes:seconds strings of equal length, so ordinal
			// order is time order. For example, "12:40" compares above "12:13".
			Assert.True(string.CompareOrdinal(Text(game.Run("wait 1", "screen"), "GameGUI/label_time"), time) > 0);
		}
	}

	[Fact]
	public void PassAndShotScoreThenTheReplayAndThePowerShot()
	{
		using (Session game = new Session())
		{
			ToStadium(game);
			int speed = GlobalData.team1.players[9].speed;
			// The centre tap starts play without waiting out the intro. The pass then hands
			// control to a teammate, whose name the player box shows in place of the forward's.
			string shown = game.Run("tap 480 320", Pass, "screen");
			string receiver = Text(shown, "GameGUI/playerbg");
			Assert.NotEqual(GlobalData.team1.players[9].name, receiver);
			shown = game.Run(Shoot, "wait 1", "screen");
			Assert.Equal("1-0", Text(shown, "GameGUI/label_score"));
			Globals globals = GameObject.Find("Globals").GetComponent<Globals>();
			// Three seconds after the goal the replay is running, and its screenshot button is
			// shown.
			Assert.Contains("GameGUI/screenshot_but", game.Run("wait 3", "screen"));
			Assert.True(globals.replayState);
			shown = game.Run("wait 20", "screen");
			Assert.False(globals.replayState);
			// After the replay the goal banner names the scorer, the pass receiver, at minute 0'
			// of the shortened clock.
			Assert.Equal(receiver + " 0'", Text(shown, "GameGUI/goalname"));
			Assert.Empty(GameObject.Find("GameGUI").GetComponent<GUIControllerGame>().GetPopupQueue());
			Assert.Equal("1-0", Text(shown, "GameGUI/goalmarcador"));

			// After the kick-off the forward has the ball and a full power bar: one shot power.
			Assert.Equal("5", Text(game.Run("wait 1", "screen"), "GameGUI/powerbtn"));
			game.Run("click GameGUI/powerbtn");
			// Spending a power lowers the count from the 5 the button showed to 4, and marks the
			// forward's power-up as active.
			Assert.Equal(4, GlobalData.nPowersAttack);
			Assert.True(GlobalData.team1.players[9].powerup_active);
			shown = game.Run("wait 4", "screen");
			Assert.Equal("2-0", Text(shown, "GameGUI/label_score"));
			Assert.Equal(1f, Time.timeScale);
			// The stats sent to the engine leave the player's own speed as it was.
			Assert.Equal(speed, GlobalData.team1.players[9].speed);
		}
	}

	[Fact]
	public void PauseShowsTheStatisticsResumesAndQuitsToTheMainMenu()
	{
		using (Session game = new Session())
		{
			ToStadium(game);
			// After the goal, the tap at 100 100 comes before play goes on, as in the result test.
			// Escape then pauses, so the statistics count the single shot and goal.
			string shown = game.Run("tap 480 320", Shoot, "wait 4", "tap 100 100", "wait 4", "key Escape", "screen");
			Assert.True(GlobalData.pauseState);
			Assert.Equal("1", Text(shown, "pause_stats/labelNumGoalLocal"));
			Assert.Equal("1/1", Text(shown, "pause_stats/labelNumShotsLocal"));
			Assert.Equal("100%", Text(shown, "pause_stats/labelNumPossLocal"));
			// While paused, the clock label does not move in two seconds.
			Assert.Equal(Text(shown, "GameGUI/label_time"), Text(game.Run("wait 2", "screen"), "GameGUI/label_time"));
			shown = game.Run("click pause_buttons/next", "screen");
			Assert.False(GlobalData.pauseState);
			Assert.DoesNotContain("pause_stats/", shown);
			Assert.Contains("GameGUI/pause_but", shown);
			game.Run("click GameGUI/pause_but");
			Assert.True(GlobalData.pauseState);
			// Back in the pause asks for confirmation before leaving, and confirm returns to the
			// main menu.
			shown = game.Run("click pause_buttons/back", "screen");
			Assert.Equal("Do you want to leave the match?", Text(shown, "pause_confirm/pastilla_text"));
			shown = game.Run("click pause_confirm/confirm", "screen");
			Assert.StartsWith("level mainmenu", shown);
			Assert.Contains("main_menu/friendly [Button]", shown);
		}
	}

	[Fact]
	public void HalfTimeAndFinalWhistleShowThePauseAndContinueEndsTheFriendly()
	{
		using (Session game = new Session())
		{
			ToStadium(game, true);
			Assert.Equal(GameState.Friendly, GlobalData.state);
			// With the intro skipped, 31 seconds reach half-time. The pause opens at 45:00 and
			// still offers back.
			string shown = game.Run("tap 480 320", "wait 31", "screen");
			Assert.Equal("45:00", Text(shown, "GameGUI/label_time"));
			Assert.Contains("pause_buttons/back [Button]", shown);
			shown = game.Run("click pause_buttons/next", "wait 1", "screen");
			Assert.StartsWith("46:", Text(shown, "GameGUI/label_time"));
			Assert.False(GlobalData.pauseState);
			// At 90:00 the pause offers only Continue: back is gone, so the finished match cannot
			// be left through the confirm.
			shown = game.Run("wait 33", "screen");
			Assert.Equal("90:00", Text(shown, "GameGUI/label_time"));
			Assert.Equal("Continue", Text(shown, "pause_buttons/next_label"));
			Assert.DoesNotContain("pause_buttons/back [Button]", shown);
			// Continue ends the friendly on the main menu with a confirm popup, and the next scene
			// is set to the main menu.
			shown = game.Run("click pause_buttons/next", "screen");
			Assert.StartsWith("level mainmenu", shown);
			Assert.Contains("GUIPopupConfirm/cancel [Button]", shown);
			Assert.Equal(GameScreen.MainMenu, GlobalData.nextScene);
		}
	}

	[Fact]
	public void ResultShowsScoreWinnerPrizeAndSharesThenGoesToTheMainMenu()
	{
		using (Session game = new Session())
		{
			ToStadium(game);
			// Set before the match, so the result screen shows this prize.
			GlobalData.coins_award_special_match = 150;
			// The whole special match: a goal, the first half, the half-time resume, the second
			// half, then Continue at full time.
			game.Run("tap 480 320", Shoot, "wait 4", "tap 100 100", "wait 31", "click pause_buttons/next", "wait 34", "click pause_buttons/next");
			// Cancelling the popup opens the result screen for the match just played.
			string shown = game.Run("click GUIPopupConfirm/cancel", "wait 1", "screen");
			Assert.Equal("1", Text(shown, "match_result/team1_goals"));
			Assert.Equal("0", Text(shown, "match_result/team2_goals"));
			Assert.Equal("150", Text(shown, "match_result/coins_prize"));
			Assert.Equal(5, GameObject.Find("captain1").GetComponent<Animator>().GetInteger("state"));
			Assert.Equal(13, GameObject.Find("captain2").GetComponent<Animator>().GetInteger("state"));
			// The share button writes what it opens to standard output. The console is swapped for
			// a StringWriter only around that click and restored in finally, so a failing click
			// still leaves later output going to the real console.
			TextWriter console = Console.Out;
			StringWriter opened = new StringWriter();
			Console.SetOut(opened);
			try
			{
				game.Run("click match_result/button_tw");
			}
			finally
			{
				Console.SetOut(console);
			}
			// The shared text is URL-encoded, with each space as %20, and gives the full team
			// names around the score.
			Assert.Contains("text=Spain%201%20-%200%20Argentina", opened.ToString());
			Assert.Contains("main_menu/friendly [Button]", game.Run("click match_result_next/next", "screen"));
		}
	}
}
