// The stadium level (every name ending in "StadiumLevel"; the game loads "full_nightStadiumLevel"):
// the match. Globals runs it on the native engine and moves the players, keepers and referees it
// instantiates from the prefabs below; GUIControllerGame shows the HUD and its popups,
// GUIControllerPause the pause, half-time and end-of-match menu, CameraPreview the intro.
using UnityEngine;
using GUIObject = BravinexGUI.GUIObject;
using GUIObjectType = BravinexGUI.GUIObjectType;

public static partial class Levels
{
	static void Stadium()
	{
		// The art the scripts load and measure: the shot meter (ShootGUI), the free-kick hand
		// (TouchShootTutorial) and the two teams' flags (the HUD, the goal popup, the pause).
		Resources.Provide("strikerGui/bar_height_01", StadiumArt("bar_height_01", 16, 128));
		Resources.Provide("strikerGui/bar_height_01_marker", StadiumArt("bar_height_01_marker", 16, 8));
		Resources.Provide("strikerGui/flecha4", StadiumArt("flecha4", 32, 32));
		StadiumFlag(GlobalData.team1);
		StadiumFlag(GlobalData.team2);
		Build.NewScreen();

		// The HUD and the pause menu are built before Globals: an Escape that opens the pause in
		// Globals.Update must not reach the pause's own Update (which closes it) in the same frame.
		GUIControllerGame game = Hud();
		game.pauseGUI = PauseMenu(game);

		GameObject camera = Build.Object("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<MyCamera>();
		// The kick-off wipe: Globals plays and watches the clip escut_01.
		Animation claquetes = Build.Object("Claquetes", camera).AddComponent<Animation>();
		claquetes.clip = StadiumClip(claquetes, "escut_01");

		GameObject globalsObject = Build.Object("Globals");
		Globals globals = globalsObject.AddComponent<Globals>();
		globalsObject.AddComponent<ShootGUI>();

		GameObject ball = Build.Object("CompleteBall");
		// The ball stands 4 above the ground (Globals.setPuppetsFrame); the keepers' triggers react to
		// the object named "ball".
		Build.Add<SphereCollider>("ball", ball).radius = 4f;
		Build.WithRenderer("Particle System", ball);
		Build.WithRenderer("Particle System 2", ball);
		Build.Object("shadow_01", ball);

		// [0] marks the controlled player, [1] is hidden.
		Build.WithRenderer("arrow", null).tag = "arrow";
		Build.WithRenderer("arrow2", null).tag = "arrow";

		// Goal posts: the first half attacks porteria_01, the second porteria_02 (Globals' power
		// shot aims at them); team 0 attacks -z first (CameraFreekick: half 1 attacks z = 707).
		Build.Object("porteria_pals", Build.Object("porteria_01")).transform.position = new Vector3(0f, 0f, -707f);
		Build.Object("porteria_pals", Build.Object("porteria_02")).transform.position = new Vector3(0f, 0f, 707f);

		GameObject freeKick = Build.Object("FreeKickCamera");
		freeKick.AddComponent<Camera>().enabled = false;
		freeKick.AddComponent<CameraFreekick>();
		GameObject powerupCamera = Build.Object("CameraPowerup");
		powerupCamera.AddComponent<Camera>();
		powerupCamera.AddComponent<CameraPowerup>();

		GameObject intro = Build.Object("CameraPreview");
		intro.AddComponent<Camera>();
		Animation introAnimation = intro.AddComponent<Animation>();
		introAnimation.clip = StadiumClip(introAnimation, "intro");
		intro.AddComponent<CameraPreview>();

		Build.Add<Joystick>("Joystick");
		Build.Add<AudioController>("AudioController");
		Build.Add<TouchShootTutorial>("TouchShootTutorial");

		globals.textgen = Build.Add<TextureGen>("textgen").gameObject;
		globals.goal = Build.WithRenderer("goal");
		Animation goalAnimation = globals.goal.AddComponent<Animation>();
		goalAnimation.clip = StadiumClip(goalAnimation, "goal");
		globals.cameraRepeat00 = ReplayCamera("cameraRepeat00");
		globals.cameraRepeat01 = ReplayCamera("cameraRepeat01");
		globals.cameraRepeat10 = ReplayCamera("cameraRepeat10");
		globals.cameraRepeat11 = ReplayCamera("cameraRepeat11");
		globals.you_win = StadiumArt("you_win", 32, 32);
		globals.you_lose = StadiumArt("you_lose", 32, 32);
		globals.drawn_match = StadiumArt("drawn_match", 32, 32);
		globals.joystickBorder = StadiumArt("joystickBorder", 32, 32);
		globals.arrowGUITextRight = StadiumArt("arrowGUITextRight", 16, 16);

		GameObject passMark = Build.Object("pass_mark");
		passMark.AddComponent<PassMark>();
		EngineRuntime.MakePrefab(passMark);
		globals.pass_mark = passMark;
		globals.tallMidLittle = new GameObject[] { PlayerPrefab() };
		globals.gk = KeeperPrefab("gk", 0);
		globals.gkVisitor = KeeperPrefab("gkVisitor", 1);
		globals.refereeGO = RefereePrefab();
	}

	// The HUD: GUIControllerGame and the power-shot meter on the object "GameGUI" with its BravinexGUI.
	static GUIControllerGame Hud()
	{
		GUIObject barOverlay = Build.Textured(Build.Box("playerBarOverlay"));
		GUIObject barOverlayRival = Build.Textured(Build.Box("playerBarOverlayRival"));
		BravinexGUI gui = Build.Gui("GameGUI", null, GameScreen.Game, null,
			Build.Box("flag_local"), Build.Box("flag_visitor"),
			Build.Label("label_team_local"), Build.Label("label_team_visitor"), Build.Label("label_time"), Build.Label("label_score"),
			Build.Button("pause_but"), Build.Textured(Build.Button("powerbtn")), Build.Button("screenshot_but"),
			Build.Label("playerbg"), Build.Label("playerbgRival"),
			Build.Textured(Build.Box("playerBarBG")), Build.Textured(Build.Box("playerBarBGRival")), barOverlay, barOverlayRival,
			Build.Label("popupcard"), Build.Label("popupsubs"), Build.Label("popuplesio"), Build.Label("popupgoal"), Build.Label("popupbg"),
			Inside("popupgoal", Build.Label("goalname")), Inside("popupgoal", Build.Label("goalmarcador")),
			Inside("popupgoal", Build.Label("goalTeamLocal")), Inside("popupgoal", Build.Label("goalTeamVisitor")),
			Inside("popupgoal", Build.Box("goalFlagLocal")), Inside("popupgoal", Build.Box("goalFlagVisitor")),
			Inside("popupsubs", Build.Label("subsInName")), Inside("popupsubs", Build.Label("subsOutName")),
			Inside("popupcard", Build.Label("cardName")), Inside("popupcard", Build.Box("cardSprite")), Inside("popupbg", Build.Box("popupSprite")));
		// The energy bars are drawn inside their backgrounds.
		Inside("playerBarBG", barOverlay);
		Inside("playerBarBGRival", barOverlayRival);
		gui.depth = 1;
		GUIControllerGame game = gui.gameObject.AddComponent<GUIControllerGame>();
		gui.gui_controller = game;
		gui.gameObject.AddComponent<PowerShootController>();
		game.gui = gui;
		game.texPowerShoot = StadiumArt("power_shoot", 64, 64);
		game.texPowerSprint = StadiumArt("power_sprint", 64, 64);
		game.texPowerTackle = StadiumArt("power_tackle", 64, 64);
		game.texYellowCard = StadiumArt("yellow_card", 32, 32);
		game.texRedCard = StadiumArt("red_card", 32, 32);
		game.texYellow2Card = StadiumArt("yellow2_card", 32, 32);
		return game;
	}

	// The pause menu: GUIControllerPause on "pause" and its BravinexGUIs as children, so that they
	// show and hide with it. It starts active: GUIControllerGame.CustomStart runs its MyStart.
	static GUIControllerPause PauseMenu(GUIControllerGame game)
	{
		GameObject root = Build.Object("pause");
		GUIControllerPause pause = root.AddComponent<GUIControllerPause>();
		pause.parentController = game;
		pause.texCheck = StadiumArt("check", 32, 32);
		pause.texFail = StadiumArt("fail", 32, 32);
		pause.pauseGUI = Build.Gui("pause_tabs", pause, GameScreen.Game, root,
			Build.Button("butstats"), Build.Button("butgoals"), Build.Button("butstars"));
		pause.statsGUI = Build.Gui("pause_stats", pause, GameScreen.Game, root,
			Build.Label("labelNumGoalLocal"), Build.Label("labelNumGoalVisitor"), Build.Label("labelNumShotsLocal"), Build.Label("labelNumShotsVisitor"),
			Build.Label("labelNumPassesLocal"), Build.Label("labelNumPassesVisitor"), Build.Label("labelNumFoulsLocal"), Build.Label("labelNumFoulsVisitor"),
			Build.Label("labelNumYCLocal"), Build.Label("labelNumYCVisitor"), Build.Label("labelNumRCLocal"), Build.Label("labelNumRCVisitor"),
			Build.Label("labelNumPossLocal"), Build.Label("labelNumPossVisitor"), Build.Box("flagLocal"), Build.Box("flagVisitor"));
		pause.goalsGUI = Build.Gui("pause_goals", pause, GameScreen.Game, root,
			Build.Box("flagLocal"), Build.Box("flagVisitor"), Build.Scroll("scroll"),
			GoalList("arrayGoals"), GoalList("arrayLocalName"), GoalList("arrayVisitorName"));
		pause.starsGUI = Build.Gui("pause_stars", pause, GameScreen.Game, root,
			Build.Label("misison1"), Build.Label("misison2"), Build.Label("misison3"),
			Build.Box("spriteCompleted1"), Build.Box("spriteCompleted2"), Build.Box("spriteCompleted3"));
		pause.confirmGUI = Build.Gui("pause_confirm", pause, GameScreen.Game, root,
			Build.Label("pastilla_text"), Build.Button("confirm"), Build.Button("cancel"));
		pause.guiPrevNext = Build.Gui("pause_buttons", pause, GameScreen.Game, root,
			Build.Button("restart"), Build.Button("back"), Build.Button("next"),
			Build.Label("restart_label"), Build.Label("back_label"), Build.Label("next_label"));
		return pause;
	}

	// An element drawn inside another one (and moved with it: the popups slide in from above).
	static GUIObject Inside(string parent, GUIObject e)
	{
		e.parent = parent;
		e.offx = e.offy = 0;
		return e;
	}

	// A list of the goals, one item a goal, in the pause's scroll box.
	static GUIObject GoalList(string name)
	{
		GUIObject e = Build.Items(name, GUIObjectType.Label, 2);
		e.isArray = true;
		e.scrollbox_parent = "scroll";
		return e;
	}

	static GameObject ReplayCamera(string name)
	{
		GameObject go = Build.Object(name);
		go.AddComponent<Camera>().enabled = false;
		return go;
	}

	// A field player: personalizer dresses him, AnimationController plays the engine's states on
	// the Animator, his shadow follows him, and his collider takes the tackle power's trigger.
	static GameObject PlayerPrefab()
	{
		personalizer p = Build.Person("player");
		GameObject go = p.gameObject;
		// The scale personalizer scales the player's height from (58 for 180 cm).
		go.transform.localScale = new Vector3(58f, 58f, 58f);
		go.AddComponent<Animator>();
		go.AddComponent<SphereCollider>().radius = 0.2f;
		AnimationController ac = go.AddComponent<AnimationController>();
		ac.ballRoot = Build.Object("ball_root", go).transform;
		Build.Add<ShadowPosition>("shadow", go).reference = go.transform;

		GameObject bomb = Build.Object("player_bomb_collider");
		bomb.tag = "player_fall";
		bomb.transform.localScale = go.transform.localScale;
		bomb.AddComponent<SphereCollider>().isTrigger = true;
		bomb.AddComponent<PlayerFallCollider>();
		EngineRuntime.MakePrefab(bomb);
		ac.player_bomb_collider = bomb;

		EngineRuntime.MakePrefab(go);
		return go;
	}

	// A keeper ("gk..." for AnimationController): the ball in his hands goes to ballRoot, and his
	// trigger tells the engine that he touched the ball.
	static GameObject KeeperPrefab(string name, int team)
	{
		GameObject go = Build.Object(name);
		go.AddComponent<Animator>();
		AnimationController ac = go.AddComponent<AnimationController>();
		ac.ballRoot = Build.Object("hands", go).transform;
		Build.Add<ShadowPosition>("shadow", go).reference = go.transform;
		// His reach: the height of the goal mouth (55) and a stride to each side.
		BoxCollider body = Build.Add<BoxCollider>("body", go);
		body.isTrigger = true;
		body.size = new Vector3(20f, 55f, 32f);
		body.center = new Vector3(0f, 27.5f, 0f);
		body.gameObject.AddComponent<collision>().team = team;
		EngineRuntime.MakePrefab(go);
		return go;
	}

	// A referee: the flag of the assistants (Globals hides the third one's).
	static GameObject RefereePrefab()
	{
		GameObject go = Build.Object("referee");
		go.AddComponent<Animator>();
		AnimationController ac = go.AddComponent<AnimationController>();
		ac.isReferee = true;
		ac.flag = Build.WithRenderer("flag", go).renderer;
		EngineRuntime.MakePrefab(go);
		return go;
	}

	static AnimationClip StadiumClip(Animation animation, string name)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		animation.AddClip(clip, name);
		return clip;
	}

	static Texture2D StadiumArt(string name, int width, int height)
	{
		Texture2D t = Build.Blank(width, height);
		t.name = name;
		return t;
	}

	static void StadiumFlag(Team team)
	{
		int flag;
		if (team != null && int.TryParse(team.flag, out flag) && flag >= 0 && flag < FlagsManager.flags_names.Length)
		{
			string name = FlagsManager.flags_names[flag];
			Resources.Provide("banderes/" + name, StadiumArt(name, 48, 32));
		}
	}
}
