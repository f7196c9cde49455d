// The competition screens of the "mainmenu" level: the groups, the competition's table and next
// fixture, the round's results and the knockout stage.
using System.Collections.Generic;
using UnityEngine;
using GUIObjectType = BravinexGUI.GUIObjectType;

public static partial class Levels
{
	/// <summary>
	/// Builds the four competition screens (groups, league table, round results, knockout ties) and
	/// appends their roots to screens in that order. MainMenu turns the list into scn.screens
	/// afterwards, so this order is their order in that array.
	/// </summary>
	static void CompetitionScreens(SceneManager scn, FlagsManager flags, List<BravinexGUI> screens)
	{
		// Each Screen call overwrites gui with the new root, so every Part and screens.Add for a
		// screen must come before the next Screen call.
		BravinexGUI gui;

		// The groups root gets no elements of its own; its title, icons and groups are sub-panels
		// that Part puts under it.
		GUIControllerCompetitionGroups groups = Screen<GUIControllerCompetitionGroups>("groups", GameScreen.CompetitionGroups, out gui);
		groups.gui_title = Part("groups_title", groups, gui, Build.Label("title"), Build.Button("back"), Build.Button("next"));
		groups.gui_icons = Part("groups_icons", groups, gui, Build.Textured(Build.Box("world_cup")), Build.Textured(Build.Box("road_to_glory")));
		groups.gui_groups = new BravinexGUI[8];
		for (int i = 0; i < groups.gui_groups.Length; i++)
		{
			// i + 1 names the panels group1 to group8, but each panel reuses the element names
			// "grup1" and "names_team1". Shell.Click finds an element by panel name and then
			// element name, so these are told apart by their panel.
			groups.gui_groups[i] = Part("group" + (i + 1), groups, gui, Build.Label("grup1"), Build.Items("names_team1", GUIObjectType.Label, 6));
		}
		groups.scn = scn;
		groups.flags = flags;
		groups.color_selected = Color.yellow;
		screens.Add(gui);

		// Every element sits on this root: six columns of 8 labels, the group selector, and four
		// 4-row result columns under the same names that ResultsPanel(4) builds.
		GUIControllerCompetitionLeagues leagues = Screen<GUIControllerCompetitionLeagues>("competition", GameScreen.CompetitionLeagues, out gui,
			Build.Items("names_team1", GUIObjectType.Label, 8), Build.Items("pp_team1", GUIObjectType.Label, 8), Build.Items("pe_team1", GUIObjectType.Label, 8),
			Build.Items("pg_team1", GUIObjectType.Label, 8), Build.Items("pj_team1", GUIObjectType.Label, 8), Build.Items("pts_team1", GUIObjectType.Label, 8),
			Build.Textured(Build.Items("boletes", GUIObjectType.Box, 1)), Build.Repeat("trophy_winners"), Build.Textured(Build.Label("grup1")),
			Build.Button("prev_group"), Build.Button("next_group"), Build.Button("back"), Build.Button("next"), Build.Label("results"),
			Build.Items("team_games1", GUIObjectType.Label, 4), Build.Items("team_games2", GUIObjectType.Label, 4),
			Build.Items("team_goals1", GUIObjectType.Label, 4), Build.Items("team_goals2", GUIObjectType.Label, 4));
		leagues.gui = gui;
		leagues.scn = scn;
		leagues.flags = flags;
		leagues.color_selected = Color.yellow;
		screens.Add(gui);

		GUIControllerLeagueResults results = Screen<GUIControllerLeagueResults>("round_results", GameScreen.LeagueResults, out gui,
			Build.Button("prev_group"), Build.Button("next_group"), Build.Button("back"), Build.Button("next"));
		results.gui_main = gui;
		// Both group panels are built by ResultsPanel with identical element names and differ only
		// in their panel name.
		results.gui_group1 = Part("round_results_group1", results, gui, ResultsPanel(4));
		results.gui_group2 = Part("round_results_group2", results, gui, ResultsPanel(4));
		results.scn = scn;
		results.flags = flags;
		results.color_selected = Color.yellow;
		screens.Add(gui);

		// The knockout stage: the ties of the current round (both legs when they have two).
		GUIControllerFinals finals = Screen<GUIControllerFinals>("finals", GameScreen.Finals, out gui,
			Join(Build.Button("back"), Build.Button("next"), ResultsPanel(8)));
		finals.gui = gui;
		finals.scn = scn;
		finals.flags = flags;
		finals.color_selected = Color.yellow;
		screens.Add(gui);
	}

	/// <summary>
	/// Builds a heading label and four columns (each team's games and goals), each with the given
	/// number of rows: 4 for round results and the league table, 8 for the knockout ties.
	/// </summary>
	static BravinexGUI.GUIObject[] ResultsPanel(int rows)
	{
		return new[] { Build.Label("results"), Build.Items("team_games1", GUIObjectType.Label, rows), Build.Items("team_games2", GUIObjectType.Label, rows),
			Build.Items("team_goals1", GUIObjectType.Label, rows), Build.Items("team_goals2", GUIObjectType.Label, rows) };
	}
}
