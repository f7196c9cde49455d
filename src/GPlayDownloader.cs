/*
 * On Android, checks for the Google Play expansion (OBB) file before play. Awake starts FetchOBB
 * when the main OBB is missing. Start re-checks and records an error message. OnGUI shows that
 * message while downloading stays true. The static downloader flag turns the checks off.
 */
using UnityEngine;
using System;

public class GPlayDownloader : MonoBehaviour {
	
	string error_storage_message = string.Empty;
	bool correct = true; 
	public GUIStyle style;
	bool error_storage_exists = false;
	public static bool downloader = true;
	public static bool downloading = false;
	
	void Awake () {
		if(GooglePlayDownloader.RunningOnAndroid()) {
			if(downloader) {
				String expPath = GooglePlayDownloader.GetExpansionFilePath();
				if (expPath == null) {
					error_storage_exists = true;
					error_storage_message = "External storage not available";
				}
				else {
					string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
					if (mainPath == null) {
						downloading = true;
						GooglePlayDownloader.FetchOBB();
					}
				}
			}
		}
	}
	

	void Start () {
		correct = true;
		style.fontSize = (int)Mathf.Round(Screen.width * 24f/800f);
		if(GooglePlayDownloader.RunningOnAndroid()) {
			if(downloader) {
				String expPath = GooglePlayDownloader.GetExpansionFilePath();
				if (expPath == null) {
					correct = false;
					error_storage_message = "External storage not available";
				}
				else {
					string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
					if (mainPath == null) {
						correct = false;
						error_storage_message = "Missing data file. Try again later.";
					}
				}
			}
		}
        // downloading stays true after Start only when a check failed.
        downloading = true;
        if(correct)
        {
            downloading = false;
        }
	}
    
	void OnGUI() {
		if(downloading) {
			GUI.depth = 1;
			// With no error, the first OnGUI call clears the flag and nothing is drawn.
			if(!correct) {
				GUI.Label(new Rect(0, Screen.height * 0.8f, Screen.width, Screen.height * 0.1f), error_storage_message, style);
			} else {
				downloading = false;
			}
			// On Windows, pressing Escape closes the application
			if(Application.platform == RuntimePlatform.WindowsPlayer) {
				if(Input.GetKey(KeyCode.Escape)) {
					Application.Quit();
				}
			}
		}
	}
}
