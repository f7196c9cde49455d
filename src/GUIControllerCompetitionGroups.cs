/*
 * Builds the group-stage overview screen. On the "load" event it reads the current competition.
 * For each group it queries that group's league_groups rows and fills the group panel with team
 * names and flags, tinting the user's team. It then places the group title by group count and
 * deactivates the panels beyond that count. The "next" element opens the leagues screen, and
 * "back" returns to the main menu.
 */
using UnityEngine;

public class GUIControllerCompetitionGroups : BravinexGUIController {


	public SceneManager scn;
	public BravinexGUI[] gui_groups;
	public FlagsManager flags;
	public Color color_selected;
	public BravinexGUI gui_icons;
	public BravinexGUI gui_title;

	private Competition competition;

	/// <summary>
	/// Only eight letters are held, so the loop below can name at most eight groups. It also needs
	/// at least as many entries in gui_groups as there are groups.
	/// </summary>
	private string[] grnames = new string[] { "A", "B", "C", "D", "E", "F", "G", "H" };
	
	public override void CustomStart()
	{

	}
	
	public override void CustomUpdate()
	{

	}
	
	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex){
		return getObjectData(text, tex, false);
	}

	private BravinexGUI.GUIObjectData getObjectData(string text, Texture tex, bool selected){
		BravinexGUI.GUIObjectData res = new BravinexGUI.GUIObjectData (true);
		res.text = text;
		res.setTextLocale();
		if( tex != null){
			res.tex = (Texture2D)tex;
		}
		if( selected)
			res.color_tint = color_selected;
		return res;
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if (gameobj == "load") {
			// Competition id 17 shows the world_cup icon; every other id shows road_to_glory
			// instead.
			gui_icons.FindElement("world_cup").visible = GlobalData.currentcompetition.id_competition == 17;
			gui_icons.FindElement("road_to_glory").visible = ! (GlobalData.currentcompetition.id_competition == 17);
			gui_title.FindElement("title").setText(GlobalData.currentcompetition.name);

			competition = Competition.getByPK(GlobalData.database, GlobalData.currentcompetition.id_competition, GlobalData.currentcompetition.id);


			for (int i = 0; i < competition.league_groups; i++) {
				gui_groups[i].gameObject.SetActive(true);
				// The query has no ordering, so teams appear in the order the database returns
				// them.
				DataTable dt = 	GlobalData.database.ExecuteQuery("select * from league_groups where group_number=" + i +  " and id_saved_game=" + GlobalData.currentcompetition.id +" and id_competition=" + competition.id+";");

				BravinexGUI.GUIObject team_names = gui_groups[i].FindElement("names_team1");
				BravinexGUI.GUIObject tgrupnames = gui_groups[i].FindElement("grup1");

				tgrupnames.setText(LocaleManager.getLiteral("group_n", "n", grnames[i]));

				team_names.array_data.Clear();

				for( int w = 0; w < dt.Rows.Count; w++){
					Team team = Team.loadTeam(GlobalData.database, int.Parse(dt.Rows[w]["id_team"]));

					team_names.array_data.Add(getObjectData(team.name, flags.getFlag(int.Parse(team.flag)), team.id == GlobalData.currentcompetition.user_team));
					
				}

				// Up to four groups share one row at offy 0. With exactly two groups, offx = 215*i
				// - 35 places them at -35 and 180. With more groups, groups 0 to 3 sit at offy
				// -120 and the rest at +120. With six groups the second row's offx restarts, so
				// group 4 gets -35 and group 5 gets 180.
				if(competition.league_groups <= 4){

					tgrupnames.offy = 0;

					if (competition.league_groups == 2)
							tgrupnames.offx = 215*i - 35;


				}else{

				if (i < 4){
					tgrupnames.offy = - 120;
				}else{
					tgrupnames.offy = 120;

					if (competition.league_groups == 6) tgrupnames.offx = 215*(i-4) - 35;
				}

				}

				gui_groups[i].Recalculate();
																					
			}

			// Hides the unused panels, for example panels 4 to 7 when the competition has four
			// groups.
			for( int i = competition.league_groups; i < gui_groups.Length; i++)
				gui_groups[i].gameObject.SetActive(false);
			
			return;
		}

		if (element == "next") {
			scn.changeScreen(GameScreen.CompetitionLeagues);
			return;
				}
		if (element == "back") {
			goBack();
			return;
		}
	}

	public override void goBack()
	{

		scn.changeScreen(GameScreen.MainMenu);
	}
	
}
