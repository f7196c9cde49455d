// The "mainmenu" level: the SceneManager and one root BravinexGUI a screen, each with its
// controller and the elements that the controller looks up or that the player clicks.
using UnityEngine;
using GUIObject = BravinexGUI.GUIObject;

public static partial class Levels
{
	// A screen: its root BravinexGUI, with the controller on the same object.
	static T Screen<T>(string name, GameScreen type, out BravinexGUI gui, params GUIObject[] elements) where T : BravinexGUIController
	{
		// This is called before every root, as Splash also does before its one Gui. Part does not
		// call it, so a sub-panel belongs to the same screen as its root.
		Build.NewScreen();
		// The root is built with no controller and no parent. The controller can only be added
		// once the GameObject exists, so it is linked through gui_controller afterwards.
		gui = Build.Gui(name, null, type, null, elements);
		T controller = gui.gameObject.AddComponent<T>();
		gui.gui_controller = controller;
		return controller;
	}

	/// <summary>
	/// A sub-panel is parented under the root's GameObject, takes the root's screen_type and gets
	/// the controller directly, since the controller already exists at this point.
	/// </summary>
	static BravinexGUI Part(string name, BravinexGUIController controller, BravinexGUI root, params GUIObject[] elements)
	{
		return Build.Gui(name, controller, root.screen_type, root.gameObject, elements);
	}

	/// <summary>
	/// Makes one element for each number from from to to inclusive, named prefix plus the number.
	/// For example, ("boleta", 1, 11) gives boleta1 to boleta11, and ("play", 0, 2) gives play0,
	/// play1 and play2. When to = from - 1, the array is empty.
	/// </summary>
	static GUIObject[] Numbered(string prefix, int from, int to, System.Func<string, GUIObject> make)
	{
		GUIObject[] list = new GUIObject[to - from + 1];
		for (int i = from; i <= to; i++)
		{
			list[i - from] = make(prefix + i);
		}
		return list;
	}

	/// <summary>
	/// Flattens single GUIObjects and GUIObject arrays into one array, keeping argument order. An
	/// argument of any other type fails the cast and throws InvalidCastException.
	/// </summary>
	static GUIObject[] Join(params object[] parts)
	{
		System.Collections.Generic.List<GUIObject> list = new System.Collections.Generic.List<GUIObject>();
		foreach (object part in parts)
		{
			if (part is GUIObject[] many)
			{
				list.AddRange(many);
			}
			else
			{
				list.Add((GUIObject)part);
			}
		}
		return list.ToArray();
	}

	// A captain model that also plays the result animations.
	static personalizer AnimatedPerson(string name)
	{
		// The Animator and AnimationController go on the person's own object. ShadowPosition goes
		// on an object named "shadow" under it and starts disabled.
		personalizer p = Build.Person(name);
		p.gameObject.AddComponent<Animator>();
		p.gameObject.AddComponent<AnimationController>();
		Build.Add<ShadowPosition>("shadow", p.gameObject).enabled = false;
		return p;
	}

	static SetStartTexture Flag(string name)
	{
		// SetStartTexture sits on an object that has a renderer. The two flags built from this are
		// shared by the special match, preview and result screens.
		GameObject go = Build.WithRenderer(name);
		return go.AddComponent<SetStartTexture>();
	}

	static void MainMenu()
	{
		Build.Object("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		SceneManager scn = Build.Add<SceneManager>("SceneManager");
		// This is a 960 x 960 blank transition texture, the same as the one Splash gives its
		// SceneManager.
		scn.transition = Build.Blank(960, 960);
		FlagsManager flags = Build.Add<FlagsManager>("FlagsManager");
		// The flags and captains are built once and handed to several controllers. The captains go
		// to the special match, preview, credits and result screens, so those screens all move the
		// same two models.
		SetStartTexture flag1 = Flag("flag1");
		SetStartTexture flag2 = Flag("flag2");
		personalizer captain1 = AnimatedPerson("captain1");
		personalizer captain2 = AnimatedPerson("captain2");
		// Roots are collected in build order. They become scn.screens only at the end, once the
		// competition screens are added.
		System.Collections.Generic.List<BravinexGUI> screens = new System.Collections.Generic.List<BravinexGUI>();
		BravinexGUI gui;

		GUIControllerMainMenu menu = Screen<GUIControllerMainMenu>("main_menu", GameScreen.MainMenu, out gui,
			Build.Button("friendly"), Build.Button("competitions"), Build.Button("credits"), Build.Button("back"));
		menu.scn = scn;
		menu.gui = gui;
		screens.Add(gui);

		GUIControllerSelectTeamSpecialMatch special = Screen<GUIControllerSelectTeamSpecialMatch>("special_match", GameScreen.SelectTeamSpecialMatch, out gui,
			Build.Repeat("team1_stars"), Build.Repeat("team2_stars"), Build.Label("team1_name"), Build.Label("team2_name"));
		special.gui = gui;
		special.gui_buttons = Part("special_match_buttons", special, gui, Build.Button("select1"), Build.Button("select2"), Build.Button("back"));
		special.scn = scn;
		special.flags = flags;
		special.flag1 = flag1;
		special.flag2 = flag2;
		special.playerpers1 = captain1;
		special.playerpers2 = captain2;
		screens.Add(gui);

		// Join is needed because the two 11-label player columns (boleta_1_1 to boleta_1_11 and
		// boleta_2_1 to boleta_2_11) come from Numbered as arrays.
		GUIControllerMatchPreview preview = Screen<GUIControllerMatchPreview>("preview", GameScreen.MatchPreview, out gui,
			Join(Build.Repeat("team1_stars"), Build.Repeat("team2_stars"), Build.Label("team1_name"), Build.Label("team2_name"),
				Build.Textured(Build.Box("field1")), Build.Textured(Build.Box("field2")),
				Numbered("boleta_1_", 1, 11, n => Build.Textured(Build.Label(n))), Numbered("boleta_2_", 1, 11, n => Build.Textured(Build.Label(n))),
				Build.Label("p1_ready"), Build.Label("p2_ready")));
		preview.gui = gui;
		preview.gui_buttons = Part("preview_buttons", preview, gui, Build.Button("options"), Build.Label("difficulty_label"),
			Build.Textured(Build.Button("change1")), Build.Textured(Build.Button("change2")), Build.Textured(Build.Button("shirt1")), Build.Textured(Build.Button("shirt2")),
			Build.Label("change_label1"), Build.Label("change_label2"), Build.Label("shirt_label1"), Build.Label("shirt_label2"),
			Build.Button("back"), Build.Button("next"));
		// The popup panel is built with no elements and is hidden from the start. Shell.ActiveGuis
		// skips inactive objects, so it neither draws nor can be clicked until something activates
		// it.
		preview.gui_popup = Part("preview_popup", preview, gui);
		preview.gui_popup.gameObject.SetActive(false);
		preview.scn = scn;
		preview.flags = flags;
		preview.flag1 = flag1;
		preview.flag2 = flag2;
		preview.playerpers1 = captain1;
		preview.playerpers2 = captain2;
		preview.injured = Build.Blank();
		preview.sanction = Build.Blank();
		preview.controllers = new Texture[0];
		screens.Add(gui);

		GUIControllerControlHelp help = Screen<GUIControllerControlHelp>("control_help", GameScreen.ControlHelp, out gui, Build.Label("hint_text"));
		help.gui = gui;
		help.scn = scn;
		screens.Add(gui);

		GUIControllerOptions options = Screen<GUIControllerOptions>("options", GameScreen.Options, out gui,
			Build.Textured(Build.Box("icon_road")), Build.Textured(Build.Box("icon_finals")), Build.Textured(Build.Box("btn_recover")), Build.Button("back"), Build.Button("next"));
		options.gui = gui;
		// The three bars are built from the same four element names by SelectBar. Only their panel
		// names tell them apart, so a click must name the panel, e.g.
		// GUISelectBarDuration/bar_next.
		options.guiDifficulty = Part("GUISelectBarDifficulty", options, gui, SelectBar());
		options.guiLength = Part("GUISelectBarDuration", options, gui, SelectBar());
		options.guiControl = Part("GUISelectBarControl", options, gui, SelectBar());
		options.scn = scn;
		options.selected_bar_color = Color.yellow;
		screens.Add(gui);

		GUIControllerSelectTeam selectTeam = Screen<GUIControllerSelectTeam>("select_team", GameScreen.SelectTeam, out gui,
			Build.Label("country_name"), Build.Button("back"), Build.Button("next"), Build.Button("butleft"), Build.Button("butright"));
		selectTeam.gui = gui;
		selectTeam.scn = scn;
		// These empty objects exist only to supply transforms: where the captains are placed, a
		// reference rotation, and the menu ball.
		selectTeam.player_container = Build.Object("player_container").transform;
		selectTeam.default_quat = Build.Object("default_quat").transform;
		selectTeam.ball = Build.Object("menu_ball").transform;
		selectTeam.player_prefab = CaptainPrefab();
		screens.Add(gui);

		GUIControllerSelectContinent continent = Screen<GUIControllerSelectContinent>("select_continent", GameScreen.SelectContinent, out gui,
			Build.Textured(Build.Box("europa2")), Build.Textured(Build.Box("america2")), Build.Textured(Build.Box("americasud2")), Build.Textured(Build.Box("asia2")), Build.Textured(Build.Box("africa2")),
			Build.Button("button_europa"), Build.Button("button_namerica"), Build.Button("button_samerica"), Build.Button("button_asia"), Build.Button("button_africa"), Build.Button("back"));
		continent.gui = gui;
		// The continent screen's next button sits alone in its own sub-panel, gui2, apart from the
		// continent buttons on the root.
		continent.gui2 = Part("select_continent_next", continent, gui, Build.Button("next"));
		continent.scn = scn;
		screens.Add(gui);

		GUIControllerSelectCompetitionType competitionType = Screen<GUIControllerSelectCompetitionType>("competition_type", GameScreen.CompetitionType, out gui,
			Build.Button("back"), Build.Button("wcbut"), Build.Button("roadbut"));
		competitionType.gui = gui;
		competitionType.scn = scn;
		screens.Add(gui);

		// There are three save slots. Note the differing numbering: the labels run partida_text1
		// to partida_text3, while the play and delete buttons run 0 to 2. SlotItems gives the flag
		// array three data entries.
		GUIControllerCreateCompetition create = Screen<GUIControllerCreateCompetition>("saved_competitions", GameScreen.CreateCompetition, out gui,
			Join(SlotItems(Build.Items("bandera1", BravinexGUI.GUIObjectType.Box, 3), 3),
				Numbered("partida_text", 1, 3, n => Build.Label(n)), Numbered("play", 0, 2, n => Build.Button(n)), Numbered("delete", 0, 2, n => Build.Button(n))));
		create.gui = gui;
		create.gui_popup = Part("saved_competitions_popup", create, gui, Build.Button("confirm"), Build.Button("cancel"));
		create.gui_prev_next = Part("saved_competitions_nav", create, gui, Build.Button("back"), Build.Button("next"));
		create.scn = scn;
		create.flags = flags;
		create.empty_texture = Build.Blank();
		screens.Add(gui);

		// This label is built with two names, unlike the single-name labels elsewhere.
		GUIControllerCredits credits = Screen<GUIControllerCredits>("credits", GameScreen.Credits, out gui, Build.Label("parentText", "credits_text"), Build.Button("back"));
		credits.gui = gui;
		credits.scn = scn;
		credits.playerpers1 = captain1;
		credits.playerpers2 = captain2;
		credits.START_Y = 640;
		credits.LIMIT_Y = -1200;
		credits.creditsSpeed = -60f;
		screens.Add(gui);

		// The tactics root holds the field, eleven player boxes boleta1 to boleta11 and seven
		// buttons tactic_button1 to tactic_button7, flattened by Join.
		GUIControllerTactic tactic = Screen<GUIControllerTactic>("tactics", GameScreen.Tactics, out gui,
			Join(Build.Textured(Build.Box("field")), Numbered("boleta", 1, 11, n => Build.Textured(Build.Box(n))), Numbered("tactic_button", 1, 7, n => Build.Button(n))));
		tactic.gui = gui;
		tactic.gui_title = Part("tactics_title", tactic, gui, Build.Label("title"));
		tactic.gui_buttons = Part("tactics_buttons", tactic, gui, Build.Label("help"), Build.Textured(Build.Button("next")), Build.Textured(Build.Button("back")));
		tactic.scn = scn;
		// Tints for the three outfield lines. Lineup, below, also adds a goalkeeper colour
		// (color_por).
		tactic.color_tint_defense = Color.blue;
		tactic.color_tint_medium = Color.green;
		tactic.color_tint_forward = Color.red;
		tactic.colorButtonSelected = Color.yellow;
		screens.Add(gui);

		// The lineup's long, fixed element list is built by LineupElements.
		GUIControllerLineup lineup = Screen<GUIControllerLineup>("lineup", GameScreen.Lineup, out gui, LineupElements());
		lineup.gui = gui;
		lineup.scn = scn;
		lineup.colorButtonSelected = Color.yellow;
		lineup.color_por = Color.yellow;
		lineup.color_def = Color.blue;
		lineup.color_med = Color.green;
		lineup.color_del = Color.red;
		screens.Add(gui);

		// All fifteen elements sit on the root. The confirm popup and the next button each get
		// their own sub-panel.
		GUIControllerMatchResult result = Screen<GUIControllerMatchResult>("match_result", GameScreen.MatchResult, out gui,
			Build.Label("share_text"), Build.Label("coins_box"), Build.Label("coins_prize"), Build.Button("button_fb"), Build.Button("button_tw"),
			Build.Label("taula_wins"), Build.Label("wins_labels"), Build.Label("total_label"), Build.Label("wins_values"), Build.Label("total_value"), Build.Label("online_labels"),
			Build.Label("team1_goals"), Build.Label("team2_goals"), Build.Button("button_stars"), Build.Button("button_cash"));
		result.gui = gui;
		result.gui_popup = Part("GUIPopupConfirm", result, gui, Build.Button("confirm"), Build.Button("cancel"));
		result.gui_next = Part("match_result_next", result, gui, Build.Button("next"));
		result.scn = scn;
		result.flags = flags;
		result.flag1 = flag1;
		result.flag2 = flag2;
		result.playerpers1 = captain1;
		result.playerpers2 = captain2;
		result.texCheck = Build.Blank();
		result.texFail = Build.Blank();
		screens.Add(gui);

		// Competition screens are appended last, so their roots follow the result screen in
		// scn.screens.
		CompetitionScreens(scn, flags, screens);
		scn.screens = screens.ToArray();
	}

	/// <summary>
	/// The four elements of one option bar. The same names are reused in every bar and are told
	/// apart by the bar's panel name.
	/// </summary>
	static GUIObject[] SelectBar()
	{
		return new[] { Build.Label("bar_label"), Build.Textured(Build.Box("bar")), Build.Button("bar_prev"), Build.Button("bar_next") };
	}

	/// <summary>
	/// Appends count entries built with GUIObjectData(true) to the element's array_data, on top of
	/// whatever it already holds, and returns the same element so the call can sit inline.
	/// </summary>
	static GUIObject SlotItems(GUIObject array, int count)
	{
		for (int i = 0; i < count; i++)
		{
			array.array_data.Add(new BravinexGUI.GUIObjectData(true));
		}
		return array;
	}

	// The captain that the team selection puts on the container for each team.
	static GameObject CaptainPrefab()
	{
		// The prefab is an animated person with a C_Player_Root_Fx child and a Bip001_ball_bone
		// under that. It is marked with EngineRuntime.MakePrefab only once this hierarchy is
		// complete.
		personalizer p = AnimatedPerson("captain_prefab");
		GameObject root = Build.Object("C_Player_Root_Fx", p.gameObject);
		Build.Object("Bip001_ball_bone", root);
		GameObject prefab = p.gameObject;
		EngineRuntime.MakePrefab(prefab);
		return prefab;
	}

	/// <summary>
	/// Builds the lineup elements in a fixed order: the field player row, the change counters, two
	/// selection groups, the buttons and scroll, then the substitute row.
	/// </summary>
	static GUIObject[] LineupElements()
	{
		System.Collections.Generic.List<GUIObject> list = new System.Collections.Generic.List<GUIObject>();
		list.Add(Build.Label("selectplayer_field"));
		list.Add(Build.Label("selectplayer_button"));
		list.Add(Build.Button("player1"));
		list.Add(Build.Textured(Build.Box("playerbarrabg1")));
		list.Add(Build.Textured(Build.Box("playerbarra1")));
		list.Add(Build.Label("playerpts1"));
		list.Add(Build.Label("playernum1"));
		list.Add(Build.Label("changes_available"));
		list.Add(Build.Label("changes_available_label"));
		// Each group adds seven elements. For example, "firstselected" gives firstselected,
		// firstselectedbarrabg, firstselectedbarra, firstselectedpts, firstselectednum,
		// firstselectedred and firstselectedinjured.
		foreach (string group in new[] { "firstselected", "secondselected" })
		{
			list.Add(Build.Label(group));
			list.Add(Build.Textured(Build.Box(group + "barrabg")));
			list.Add(Build.Textured(Build.Box(group + "barra")));
			list.Add(Build.Label(group + "pts"));
			list.Add(Build.Label(group + "num"));
			list.Add(Build.Textured(Build.Box(group + "red")));
			list.Add(Build.Textured(Build.Box(group + "injured")));
		}
		list.Add(Build.Button("confirmchange"));
		list.Add(Build.Button("cancelchange"));
		list.Add(Build.Button("back"));
		list.Add(Build.Button("next"));
		list.Add(Build.Scroll("canvis_scroll"));
		list.Add(Build.Button("subs1"));
		list.Add(Build.Textured(Build.Box("subsbarrabg1")));
		list.Add(Build.Textured(Build.Box("subsbarra1")));
		list.Add(Build.Label("subspts1"));
		list.Add(Build.Label("subsnum1"));
		return list.ToArray();
	}
}
