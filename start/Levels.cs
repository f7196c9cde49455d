// The levels of the game, built in code by the start program with the objects, children,
// components and field values that the scripts find or read (no art, no engine scene files).
using System;
using UnityEngine;

public static partial class Levels
{
	public const string First = "splash";

	public static void Load(string name)
	{
		switch (name)
		{
		case First: Splash(); break;
		case "mainmenu": MainMenu(); break;
		case "loading": Build.Add<LoadingController>("LoadingController"); break;
		case "PenaltiesLevel": Penalties(); break;
		case "youwinLevel": YouWin(); break;
		case string stadium when stadium.EndsWith("StadiumLevel"): Stadium(); break;
		default:
			throw new InvalidOperationException("no such level: " + name);
		}
	}

	// The first level: the company logo while the database is copied and opened, then a tap
	// loads the main menu.
	static void Splash()
	{
		GameObject music = Build.Object("MusicSingleton");
		music.AddComponent<AudioSource>();
		MusicSingleton singleton = music.AddComponent<MusicSingleton>();
		singleton.start_music = Build.Object("start_music", music).AddComponent<AudioSource>();
		music.AddComponent<FlagsManager>();
		Build.Add<mobileIntegration>("mobileIntegration");

		SceneManager scn = Build.Add<SceneManager>("SceneManager");
		scn.transition = Build.Blank(960, 960);

		SplashScreen splash = Build.Add<SplashScreen>("SplashScreen");
		splash.uplay = Build.Blank(800, 200);
		splash.gui = new GUIStyle();

		GPlayDownloader downloader = Build.Add<GPlayDownloader>("GPlayDownloader");
		downloader.style = new GUIStyle();

		GUIControllerSplash controller = Build.Add<GUIControllerSplash>("GUIControllerSplash");
		controller.scn = scn;
		controller.playerpers1 = Build.Person("captain1");
		controller.playerpers2 = Build.Person("captain2");
		controller.playerpers3 = Build.Person("captain3");
		controller.playerpers4 = Build.Person("captain4");
		Build.NewScreen();
		controller.gui_main = Build.Gui("gui_main", controller, GlobalData.default_screen, null,
			Build.Button("start_icon"));
		scn.screens = new BravinexGUI[] { controller.gui_main };
	}
}
