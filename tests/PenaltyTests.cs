// The penalty shoot-out: the level as the start builds it, played with typed swipes, and the rules
// it rests on (GlobalData.updatePenaltyStatus and checkPenaltyResult).
using UnityEngine;
using Xunit;

public class PenaltyTests
{
	// A World Cup knockout round as a competition match leaves it when the user's tie (355, Spain,
	// against 315, Argentina) ends 1-1: both ties of matchday 1 unplayed, the user's first.
	static SqliteDatabase KnockoutTieLevel(Session session)
	{
		session.Run("wait 0.2");
		SqliteDatabase db = GlobalData.database;
		GlobalData.currentcompetition = new SavedCompetition { id = 1, id_competition = 17, name = "cup", user_team = 355, data = 1 };
		GlobalData.currentcompetition.save(db);
		db.ExecuteNonQuery("insert into saved_games_competitions (id_saved_game,id_competition,fase,round) values (1,17,2,1);");
		Match.startPartidosGeneration();
		Match.generarPartido(355, 315, 1, 0, 1, 17, true, 1, 0);
		Match.generarPartido(319, 349, 1, 0, 1, 17, true, 1, 1);
		Match.insertarPartidos(db);
		GlobalData.state = GameState.Competition;
		GlobalData.team1 = Team.loadTeam(db, 355);
		GlobalData.team1.loadPlayers(db, 1);
		GlobalData.team2 = Team.loadTeam(db, 315);
		GlobalData.team2.loadPlayers(db, 1);
		GlobalData.goals_1 = GlobalData.goals_2 = 1;
		return db;
	}

	static string Mark(int kick)
	{
		return kick == 1 ? "goal" : kick == -1 ? "miss" : "noshot";
	}

	// Each slot of the scoreboard shows the kick GlobalData recorded in it (first five rounds).
	static void AssertBoard(BravinexGUI board)
	{
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(Mark(GlobalData.team0PenaltyResult[i]), board.FindElement("result1_" + (i + 1)).tex.name);
			Assert.Equal(Mark(GlobalData.team1PenaltyResult[i]), board.FindElement("result2_" + (i + 1)).tex.name);
		}
	}

	[Fact]
	public void ShootOutDecidesTheTieAndItsWinnerGoesThrough()
	{
		using (Session session = new Session())
		{
			SqliteDatabase db = KnockoutTieLevel(session);
			Application.LoadLevel("PenaltiesLevel");
			string screen = session.Run("wait 0.1", "screen");
			Assert.Contains("guiPen/team1 [Box] \"SPA\"", screen);
			Assert.Contains("guiPen/team2 [Box] \"ARG\"", screen);
			BravinexGUI board = GameObject.Find("guiPen").GetComponent<BravinexGUI>();
			Transform ball = GameObject.Find("CompleteBall").transform;
			Transform keeper = GameObject.Find("gkLocal").transform;

			// Escape pauses: a swipe does nothing, and a kick in flight stops, keeper and ball alike.
			session.Run("key Escape", "drag 480 330 500 290", "wait 1");
			Assert.False(GlobalData.penaltyShoot);
			session.Run("key Escape", "drag 480 330 500 290", "wait 0.2", "key Escape");
			Vector3 ballAt = ball.position, keeperAt = keeper.position;
			session.Run("wait 1");
			Assert.Equal(ballAt, ball.position);
			Assert.Equal(keeperAt, keeper.position);
			// Once the kick is over the ball lies still until the round is reset.
			session.Run("key Escape", "wait 1.5");
			ballAt = ball.position;
			session.Run("wait 1");
			Assert.Equal(ballAt, ball.position);
			session.Run("wait 2.5");
			Assert.NotEqual(0, GlobalData.team0PenaltyResult[0]);

			// The rival's AI kick, then the user's swipes from the spot, until it is decided.
			for (int kick = 1; GlobalData.penalty_winner == 0 && kick < 30; kick++)
			{
				session.Run(kick % 2 == 1 ? "wait 4" : "drag 480 330 500 290", "wait 5");
				if (GlobalData.team1PenaltyResult[4] == 0)
				{
					AssertBoard(board);
				}
			}
			Assert.NotEqual(0, GlobalData.penalty_winner);
			session.Run("wait 2");

			// EndMatch carried on: the tie keeps the shoot-out's winner, who alone of the two
			// meets the other tie's winner in the final.
			DataRow tie = db.ExecuteQuery("select * from matches where id_team_1=355 and id_team_2=315;").Rows[0];
			Assert.Equal("1", tie["played"]);
			Assert.Equal(GlobalData.penalty_winner.ToString(), tie["penalty_winner"]);
			int winner = GlobalData.penalty_winner == 1 ? 355 : 315, loser = 670 - winner;
			string final = "select * from matches where played=0 and data=2 and (id_team_1={0} or id_team_2={0});";
			Assert.Single(db.ExecuteQuery(string.Format(final, winner)).Rows);
			Assert.Empty(db.ExecuteQuery(string.Format(final, loser)).Rows);
		}
	}

	// Kicks in turn, team 0 first (G a goal, m a miss): undecided until the last one, which decides.
	[Theory]
	[InlineData("GmGmGm", 0)]           // 3-0 after three each: two kicks left cannot change it
	[InlineData("GmGmGGG", 0)]          // 4-1 with team 1 two kicks short, before its fourth
	[InlineData("GGmGmGm", 1)]          // 1-3 when team 0 has missed its fourth
	[InlineData("GGGGGGGGGGGm", 0)]     // level after five each: the sixth pair decides
	[InlineData("GGGGGGGGGGmmmG", 1)]   // a level pair in sudden death goes on
	[InlineData("GGGGGGGGGGGGGGGGGGGGGm", 0)] // sudden death past five pairs reuses the slots
	public void ShootOutIsDecidedOnTheKickThatSettlesIt(string kicks, int winner)
	{
		GlobalData.resetPenaltyStats();
		for (int i = 0; i < kicks.Length; i++)
		{
			GlobalData.penaltyGoal = kicks[i] == 'G';
			GlobalData.updatePenaltyStatus(i % 2);
			Assert.Equal(i == kicks.Length - 1 ? winner : -1, GlobalData.checkPenaltyResult());
		}
	}
}
