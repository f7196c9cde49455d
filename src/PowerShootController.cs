using UnityEngine;

/// <summary>
/// The aiming meter of the first-person power shot, on "GameGUI". While it is visible, each
/// CustomUpdate moves the marker back and forth across the bar (on real time, since the match is
/// slowed meanwhile); getValue gives where the marker is, from -1 (one end) through 0 (the
/// centre, a clean shot) to 1 (the other end). The match multiplies it by 100 as the sideways
/// error of the shot. The bar and the marker are drawn when their textures are set.
/// </summary>
public class PowerShootController : MonoBehaviour {

	public Texture2D bar_texture;
	public Texture2D marker_texture;

	public float cycles_per_second = 0.8f;

	private bool visible = false;
	private float phase = 0f;
	private float value = 0f;
	private float last_time = 0f;

	public bool IsVisible() {
		return visible;
	}

	public void SetVisible(bool v) {
		visible = v;
	}

	public void Reset() {
		phase = Random.Range(0f, 1f);
		value = getValueAt(phase);
		last_time = Time.realtimeSinceStartup;
	}

	public void CustomUpdate() {
		if (!visible) {
			return;
		}
		float now = Time.realtimeSinceStartup;
		phase = Mathf.Repeat(phase + (now - last_time) * cycles_per_second, 1f);
		last_time = now;
		value = getValueAt(phase);
	}

	public float getValue() {
		return value;
	}

	// a triangle wave: the marker crosses the bar at a steady speed
	private static float getValueAt(float p) {
		return 1f - 4f * Mathf.Abs(p - 0.5f);
	}

	void OnGUI() {
		if (!visible || bar_texture == null) {
			return;
		}
		Rect bar = new Rect(Screen.width * 0.25f, Screen.height * 0.8f, Screen.width * 0.5f, Screen.height * 0.05f);
		GUI.DrawTexture(bar, bar_texture);
		if (marker_texture != null) {
			float x = bar.x + bar.width * (value + 1f) * 0.5f;
			GUI.DrawTexture(new Rect(x - bar.height * 0.5f, bar.y, bar.height, bar.height), marker_texture);
		}
	}
}
