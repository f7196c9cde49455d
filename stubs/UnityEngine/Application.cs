// Stand-in for Unity's Application, Screen, Debug, AudioListener and RenderSettings.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, Android }

	public static class Application
	{
		// The folder named by GAME_DATA, else "data" under the working folder; created if missing.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "data" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName => EngineRuntime.loadedLevelName;

		// The start program builds the level after the frame (EngineRuntime.TakePendingLevel).
		public static void LoadLevel(string name) => EngineRuntime.RequestLevel(name);
		public static void Quit() => EngineRuntime.QuitRequested = true;
		public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);
		// Nothing is rendered, so nothing is written.
		public static void CaptureScreenshot(string filename) { }
	}

	public static class Screen
	{
		public static int width => 960;
		public static int height => 640;
	}

	// Writes nothing unless the environment variable GAME_DEBUG is set; then to stderr.
	public static class Debug
	{
		static bool On => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DEBUG"));
		public static void Log(object message) { if (On) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (On) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { if (On) Console.Error.WriteLine("Error: " + message); }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
