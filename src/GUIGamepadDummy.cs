/*
 * Waits six real-time seconds or until the mouse button is held, then loads the mainmenu level;
 * the started flag makes this happen only once.
 */
using UnityEngine;

public class GUIGamepadDummy : MonoBehaviour {

	private float time;
	private bool started = false;

	void Awake() {
	}

	void Start () {
		time = Time.realtimeSinceStartup;
	}
	
	void Update () {
		if (!started) {
			if (Time.realtimeSinceStartup - time > 6f || Input.GetMouseButton (0)) {
				started = true;
				Application.LoadLevel ("mainmenu");
			}
		}
	}
}
