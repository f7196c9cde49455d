/*
 * Checks that a fresh game starts on the splash level with its database, then quits.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLevelIsTheSplashWithItsDatabase()
	{
		// Disposing closes the database and deletes the session's temporary data folder.
		using (Session game = new Session())
		{
			string shown = game.Run("screen");
			Assert.StartsWith("level splash", shown);
			Assert.Contains("gui_main/start_icon [Button]", shown);
			Assert.NotNull(GlobalData.database);
			Assert.Equal("Spain", Team.loadTeam(GlobalData.database, 355).name);
			game.Run("quit");
			Assert.True(game.Shell.Ended);
		}
	}
}
