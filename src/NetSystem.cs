using UnityEngine;

/// <summary>
/// The goal net effect: the state of the last hit of the ball on a net. setShoot records which
/// goal was hit (local: the goal of team 0), where (center), the plane of the net that took it
/// and how hard (magnitude), and when; stop ends the effect, as the match does when a replay
/// camera starts.
/// Replay calls setShoot while it plays a recorded hit back, so setShoot does not record into
/// Replay (Replay.setColisionNet) itself: that would write over the frames being replayed.
/// </summary>
public class NetSystem {

	private static bool active = false;
	private static bool hit_local = false;
	private static Vector4 hit_center;
	private static Vector4 hit_plane;
	private static float hit_magnitude = 0f;
	private static float hit_time = 0f;

	public static void setShoot(bool local, Vector4 center, Vector4 plane, float magnitude) {
		active = true;
		hit_local = local;
		hit_center = center;
		hit_plane = plane;
		hit_magnitude = magnitude;
		hit_time = Time.time;
	}

	public static void stop() {
		active = false;
		hit_magnitude = 0f;
		hit_center = new Vector4();
		hit_plane = new Vector4();
	}
}
