/*
 * The main menu: the hub that the match preview, the credits, the competitions and the end of a
 * friendly come back to. Friendly loads the two friendly teams (the last ones picked, or 319 and
 * 349) and opens the match preview; competitions opens the saved competitions; credits the credits.
 */
using UnityEngine;

public class GUIControllerMainMenu : BravinexGUIController {

	public SceneManager scn;
	public BravinexGUI gui;

	public override void CustomStart ()
	{
	}

	public override void CustomUpdate ()
	{
	}

	public override void OnClickListener (string gameobj, string element, int index, int player)
	{
		if (element == "friendly") {
			GlobalData.state = GameState.Friendly;
			GlobalData.team1 = Team.loadTeam(GlobalData.database, PlayerPrefs.GetInt ("friendly_team1", 319));
			GlobalData.team2 = Team.loadTeam(GlobalData.database, PlayerPrefs.GetInt ("friendly_team2", 349));
			scn.changeScreen(GameScreen.MatchPreview);
		} else if (element == "competitions") {
			scn.changeScreen(GameScreen.CreateCompetition);
		} else if (element == "credits") {
			scn.changeScreen(GameScreen.Credits);
		} else if (element == "back") {
			goBack();
		}
	}

	public override void goBack ()
	{
		Application.Quit ();
	}
}
