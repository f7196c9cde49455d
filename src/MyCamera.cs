using UnityEngine;

/// <summary>
/// The match camera, on "Main Camera". It follows the ball ("CompleteBall") as
/// GlobalData.cameraType asks: 0 from the side of the pitch, 1 from behind and above the play
/// (the default), 2 from high above. During a power shot it gives the slow-motion focus shot:
/// startFocusScene brings it close behind the ball, looking at the goal being attacked, with time
/// slowed to 0.02; fireFocusScene marks the shot as taken, and the focus ends by itself
/// focus_duration real seconds later (or at once through completeFocusScene), giving back normal
/// time. The camera moves on real time, so it keeps its pace while time is slowed.
/// </summary>
public class MyCamera : MonoBehaviour {

	public bool focus_scene = false;	// the focus shot is on
	public bool focus_scene2 = false;	// the shot has been fired during the focus

	public float side_distance = 420f;
	public float side_height = 220f;
	public float behind_distance = 260f;
	public float behind_height = 170f;
	public float top_height = 600f;
	public float focus_distance = 70f;
	public float focus_height = 30f;
	public float follow_speed = 4f;
	public float focus_duration = 1.5f;

	private const float goal_z = 707f;
	private const float focus_time_scale = 0.02f;

	private Transform ball;
	private float fire_time;
	private float last_real_time;

	void Start() {
		GameObject b = GameObject.Find("CompleteBall");
		if (b != null) {
			ball = b.transform;
		}
		last_real_time = Time.realtimeSinceStartup;
	}

	void LateUpdate() {
		float now = Time.realtimeSinceStartup;
		float dt = now - last_real_time;
		last_real_time = now;

		if (focus_scene2 && now - fire_time >= focus_duration) {
			completeFocusScene();
		}

		if (ball == null) {
			return;
		}

		Vector3 target = ball.position;
		Vector3 wanted;
		float speed = follow_speed;

		if (focus_scene) {
			Vector3 goal = new Vector3(0f, 0f, target.z >= 0f ? goal_z : -goal_z);
			Vector3 dir = goal - target;
			dir.y = 0f;
			if (dir.sqrMagnitude < 0.0001f) {
				dir = Vector3.forward;
			}
			dir.Normalize();
			wanted = target - dir * focus_distance + Vector3.up * focus_height;
			target = target + dir * focus_distance;
			speed = follow_speed * 2f;
		} else {
			switch (GlobalData.cameraType) {
				case 0:
					wanted = new Vector3(target.x - side_distance, side_height, target.z * 0.8f);
					break;
				case 2:
					wanted = new Vector3(target.x, top_height, target.z - top_height * 0.25f);
					break;
				default:
					wanted = new Vector3(target.x * 0.7f, behind_height, target.z - behind_distance);
					break;
			}
		}

		transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(dt * speed));
		transform.LookAt(target);
	}

	public void startFocusScene() {
		if (focus_scene && !focus_scene2) {
			return;
		}
		focus_scene = true;
		focus_scene2 = false;
		Time.timeScale = focus_time_scale;
	}

	public void fireFocusScene() {
		if (!focus_scene || focus_scene2) {
			return;
		}
		focus_scene2 = true;
		fire_time = Time.realtimeSinceStartup;
	}

	public void completeFocusScene() {
		focus_scene = false;
		focus_scene2 = false;
		Time.timeScale = 1f;
	}
}
