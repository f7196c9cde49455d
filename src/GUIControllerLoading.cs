using UnityEngine;

/// <summary>
/// The loading overlay shown while a stadium or career level loads. It must be reachable while
/// hidden: Awake keeps the instance and hides the object, and SceneManager shows it again
/// (GetInstance().gameObject.SetActive(true)) during the wipe into such a level. While shown it
/// covers the screen with background, when set, and writes the "Loading" text in its centre.
/// </summary>
public class GUIControllerLoading : MonoBehaviour {

	static GUIControllerLoading instance;

	public Texture background;

	private GUIStyle style;

	private string loading_label = string.Empty;

	public static GUIControllerLoading GetInstance() {
		return instance;
	}

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	void OnEnable() {
		loading_label = LocaleManager.getLiteral("Loading");
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	void OnGUI() {
		GUI.depth = 0;
		Rect full = new Rect(0, 0, Screen.width, Screen.height);
		if (background != null) {
			GUI.DrawTexture(full, background);
		}
		if (style == null) {
			style = new GUIStyle();
			style.alignment = TextAnchor.MiddleCenter;
			style.fontSize = (int)Mathf.Round(Screen.width * 24f / 800f);
			style.normal.textColor = Color.white;
		}
		GUI.Label(full, loading_label, style);
	}
}
