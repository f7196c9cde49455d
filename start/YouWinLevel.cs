// The "youwinLevel" level: the champion's scene that the knockout stage loads when the user's team
// has won the competition. GUIControllerFinalsResults dresses twelve players of that team (each
// with its Animator at the celebration state 5) and shows its flag; next or back goes to the main
// menu through the loading level.
using UnityEngine;

public static partial class Levels
{
	static void YouWin()
	{
		// The champion's flag: a blank texture under the flag's name, as there is no art.
		Team champion = Team.loadTeam(GlobalData.database, GlobalData.currentcompetition.user_team);
		int flag;
		if (champion != null && int.TryParse(champion.flag, out flag) && flag >= 0 && flag < FlagsManager.flags_names.Length)
		{
			Texture2D blank = Build.Blank(48, 32);
			blank.name = FlagsManager.flags_names[flag];
			Resources.Provide("banderes/" + blank.name, blank);
		}

		GUIControllerFinalsResults controller = Build.Add<GUIControllerFinalsResults>("GUIControllerFinalsResults");
		controller.flags = Build.Add<FlagsManager>("FlagsManager");
		controller.texgen = Build.Add<TextureGen>("TextureGen");
		controller.team = new GameObject[12];
		for (int i = 0; i < controller.team.Length; i++)
		{
			personalizer p = Build.Person("player" + (i + 1));
			p.gameObject.AddComponent<Animator>().SetInteger("state", 5);
			controller.team[i] = p.gameObject;
		}
		Build.NewScreen();
		controller.escena = Build.Gui("youwin", controller, GameScreen.Finals, null,
			Build.Box("flag"), Build.Button("back"), Build.Button("next"));
	}
}
