/*
 * Scrolls the credits GUI vertically each frame by creditsSpeed times deltaTime, and resets it to
 * START_Y whenever its offset falls below LIMIT_Y. On "load" it dresses two player models with the
 * captain loaded for id 294. "back" returns to the main menu.
 */
using UnityEngine;

public class GUIControllerCredits : BravinexGUIController
{

	public int START_Y;
	public int LIMIT_Y;

	public BravinexGUI gui;
	public SceneManager scn;
	public personalizer playerpers1;
	public personalizer playerpers2;

	BravinexGUI.GUIObject credits;

	public float creditsSpeed = 2.0f;


	public override void	CustomStart()
	{

	}

	public override void CustomUpdate()
	{
		// Frame-rate independent: with the default speed of 2, the offset changes by 2 units per
		// second.
		gui.offy +=  creditsSpeed * Time.deltaTime;

		if(gui.offy < LIMIT_Y)gui.offy = START_Y;

	}

	public override void goBack()
	{
		scn.changeScreen(GameScreen.MainMenu);
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
	
		if (gameobj == "load") {
			Player p1 = Player.loadCaptain(GlobalData.database, 294);
			playerpers1.setCaptainCustome(p1);
			Player p2 = Player.loadCaptain(GlobalData.database, 294);
			playerpers2.setCaptainCustome(p2);
			credits = gui.FindElement("parentText");
			gui.offy = START_Y;
		}

		if (element == "back") {
				
				goBack();
				
				return;
		}
	}

	public override void OnFocusGet(string gameobj, string element) {}
	
	public override void OnFocusLost(string gameobj, string element){}


}
