/*
 * Sets up a fixed match between teams 355 and 315. On load it stores both teams in GlobalData and
 * shows their star ratings, captains, names and flags. Either select button starts a three-minute
 * match at difficulty 0; the second one first swaps team1 and team2. Back quits the application.
 */
using UnityEngine;

public class GUIControllerSelectTeamSpecialMatch : BravinexGUIController
{

	public personalizer playerpers1;
	public personalizer playerpers2;
	public SceneManager scn;
	public FlagsManager flags;
	public SetStartTexture flag1;
	public SetStartTexture flag2;
	
	public BravinexGUI gui;
	public BravinexGUI gui_buttons;

	
	public override void CustomStart ()
	{
	}
	
	public override void CustomUpdate ()
	{
	}

	public override void OnClickListener (string gameobj, string element, int index, int player)
	{
		if (gameobj == "load") {
			GlobalData.team1 = Team.loadTeam(GlobalData.database, 355);
			GlobalData.team2 = Team.loadTeam(GlobalData.database, 315);
			// Stars rise by one per 10 levels above 50, using integer division that truncates
			// toward zero. Levels 41 to 59 give 1, 75 gives 3 and 99 gives 5.
			int stars = (GlobalData.team1.level - 50) / 10 + 1;
			gui.FindElement ("team1_stars").array_num = stars;
			stars = (GlobalData.team2.level - 50) / 10 + 1;
			gui.FindElement ("team2_stars").array_num = stars;
			Player p = Player.loadCaptain(GlobalData.database, GlobalData.team1.id);
			playerpers1.setCaptainCustome(p);
			p = Player.loadCaptain(GlobalData.database, GlobalData.team2.id);
			playerpers2.setCaptainCustome(p);
			gui.FindElement ("team1_name").setText(GlobalData.team1.name);
			gui.FindElement ("team2_name").setText(GlobalData.team2.name);
			// Team flags are stored as text and parsed to the number FlagsManager.getFlag takes.
			flag1.setNewTexture(flags.getFlag(int.Parse(GlobalData.team1.flag)));
			flag2.setNewTexture(flags.getFlag(int.Parse(GlobalData.team2.flag)));
		} else if (element == "back") {	
			goBack();
		} else if(element == "select1"){
			GlobalData.setDifficult(0);
			GlobalData.DurationMinutes = 3;
			scn.changeScreen(GameScreen.MatchPreview);
		} else if(element == "select2"){		
			// Swapping makes the second team team1 before the match; everything else matches
			// select1.
			Team t = GlobalData.team1;
			GlobalData.team1 = GlobalData.team2;
			GlobalData.team2 = t;
			GlobalData.setDifficult(0);
			GlobalData.DurationMinutes = 3;
			scn.changeScreen(GameScreen.MatchPreview);
		}
	}

	public override void goBack ()
	{
		Application.Quit ();
	}
}
