// Stand-in for Google's expansion-file (OBB) downloader plugin: this is not Android, so there is nothing to fetch.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() => false;
	public static string GetExpansionFilePath() => Application.persistentDataPath;
	// No expansion file exists.
	public static string GetMainOBBPath(string expansionFilePath) => null;
	public static void FetchOBB() { }
}
