using UnityEngine;

/// <summary>
/// The virtual touch stick of the match, on "Joystick". While enabled, a touch that begins on the
/// left half of the screen takes the stick: position is its offset from where it began, over
/// radius (a fraction of the screen height), each axis in -1..1, y up as in Unity's screen
/// coordinates. When that touch ends, or the stick is disabled, position goes back to zero.
/// </summary>
public class Joystick : MonoBehaviour {

	public Vector2 position = Vector2.zero;

	public float radius_factor = 0.15f;

	private bool stick_enabled = false;
	private int finger_id = -1;
	private Vector2 start_point = Vector2.zero;

	public void Enable() {
		stick_enabled = true;
	}

	public void Disable() {
		stick_enabled = false;
		finger_id = -1;
		position = Vector2.zero;
	}

	void Update() {
		if (!stick_enabled) {
			return;
		}

		bool found = false;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch(i);

			if (finger_id == -1) {
				if (t.phase == TouchPhase.Began && t.position.x < Screen.width * 0.5f) {
					finger_id = t.fingerId;
					start_point = t.position;
				} else {
					continue;
				}
			}

			if (t.fingerId != finger_id) {
				continue;
			}

			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
				break;
			}

			float radius = Mathf.Max(1f, Screen.height * radius_factor);
			Vector2 offset = t.position - start_point;
			position = new Vector2(Mathf.Clamp(offset.x / radius, -1f, 1f), Mathf.Clamp(offset.y / radius, -1f, 1f));
			found = true;
			break;
		}

		if (!found) {
			finger_id = -1;
			position = Vector2.zero;
		}
	}
}
