// The "PenaltiesLevel" level: the penalty shoot-out that GlobalData.EndMatch loads when a knockout
// tie ends level. Control runs the kicks (the user's swipe, the rival's AI kick), ballPhysics
// carries the ball and decides goal or miss, GateKeeperAI moves the keeper, whose trigger
// (collision) sends the ball back, and GuiControllerPenalties keeps the scoreboard.
using UnityEngine;
using GUIObject = BravinexGUI.GUIObject;

public static partial class Levels
{
	// Geometry hard-coded in ballPhysics and GateKeeperAI (y up, z towards the goal): the goal line is
	// z = 690 (the mouth |x| < 74, y < 55, z 690..721), the keeper keeps to z 612..690, and a ball
	// back behind z = 535 is out. The spot is on that line, on the floor of the goal (y = 0) and its
	// centre line: the AI aims at most half a unit sideways a unit forwards, which over the 155 from
	// there to the goal line ends at the posts (|x| 72..81).
	static readonly Vector3 PenaltySpot = new Vector3(0f, 0f, 535f);
	// The keeper stands on his goal line, the far end of his range.
	static readonly Vector3 KeeperLine = new Vector3(0f, 0f, 690f);

	static void Penalties()
	{
		// The art the scripts need: the tutorial's hand cursor, and the two teams' flags, without
		// which the scoreboard shows neither flags nor names.
		Resources.Provide("strikerGui/flecha4", Named("flecha4"));
		ProvideFlag(GlobalData.team1);
		ProvideFlag(GlobalData.team2);

		GameObject camera = Build.Object("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		// Built before Control: its Start gives the tutorial the object that Control.Start animates.
		Build.Add<TouchShootTutorial>("TouchShootTutorial");

		GameObject ball = Build.Object("CompleteBall");
		ballPhysics physics = ball.AddComponent<ballPhysics>();
		physics.arrow = Build.WithRenderer("arrow", ball);
		// ballPhysics' own radius; the keeper's trigger reacts to the object named "ball".
		Build.Add<SphereCollider>("ball", ball).radius = 0.4f;
		Build.Object("shadow_01", ball);
		Build.Object("tutorial_goal_1");
		Build.Object("tutorial_goal_2");

		GameObject keeper = Build.Object("gkLocal");
		keeper.AddComponent<Animator>();
		GateKeeperAI ai = keeper.AddComponent<GateKeeperAI>();
		ai.animation = keeper.AddComponent<AnimationController>();
		ai.ball = ball;
		ai.arrow = Build.WithRenderer("arrow", keeper);
		// The keeper's reach: 10 to each side (GateKeeperAI only dives for a ball further off),
		// the height of the mouth, and deep enough that the hardest kick (16 a frame) cannot pass
		// through between two frames.
		BoxCollider reach = Build.Add<BoxCollider>("body", keeper);
		reach.isTrigger = true;
		reach.size = new Vector3(20f, 55f, 32f);
		reach.center = new Vector3(0f, 27.5f, 0f);
		reach.gameObject.AddComponent<collision>();
		// Placed once their children are built, which then stand where they do.
		ball.transform.position = PenaltySpot;
		keeper.transform.position = KeeperLine;

		GameObject goal = Build.WithRenderer("goal");
		goal.AddComponent<Animation>();

		// The scoreboard: its controller starts before the BravinexGUI that shows the names it sets.
		GameObject board = Build.Object("guiPen");
		GuiControllerPenalties pen = board.AddComponent<GuiControllerPenalties>();
		pen.texGoal = Named("goal");
		pen.texMiss = Named("miss");
		pen.texNoshot = Named("noshot");
		pen.flags = board.AddComponent<FlagsManager>();
		BravinexGUI gui = board.AddComponent<BravinexGUI>();
		gui.use_joystick_navigation = false;
		gui.scene_objects = new System.Collections.Generic.List<GUIObject>();
		gui.scene_objects.Add(Build.Box("team1"));
		for (int i = 1; i <= 5; i++)
		{
			gui.scene_objects.Add(Slot("result1_" + i, pen.texNoshot));
		}
		gui.scene_objects.Add(Build.Box("team2"));
		for (int i = 1; i <= 5; i++)
		{
			gui.scene_objects.Add(Slot("result2_" + i, pen.texNoshot));
		}

		// One row a team, on the grid Build lays screens out on (six slots of 160 x 30 a row).
		for (int i = 0; i < gui.scene_objects.Count; i++)
		{
			gui.scene_objects[i].offx = (i % 6) * 160;
			gui.scene_objects[i].offy = (i / 6) * 30;
		}

		Control control = Build.Add<Control>("Control");
		control.goal = goal;
		control.ball = ball;
		control.portero = keeper;
		control.guiPen = board;
		control.you_win = Named("you_win");
		control.you_lose = Named("you_lose");
	}

	static Texture2D Named(string name)
	{
		Texture2D t = Build.Blank(32, 32);
		t.name = name;
		return t;
	}

	static void ProvideFlag(Team team)
	{
		int flag;
		if (int.TryParse(team.flag, out flag) && flag >= 0 && flag < FlagsManager.flags_names.Length)
		{
			string name = FlagsManager.flags_names[flag];
			Resources.Provide("banderes/" + name, Named(name));
		}
	}

	static GUIObject Slot(string name, Texture2D noshot)
	{
		GUIObject e = Build.Box(name);
		e.tex = noshot;
		e.tex_pressed = noshot;
		return e;
	}
}
