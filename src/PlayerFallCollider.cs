using UnityEngine;

/// <summary>
/// The trigger left behind by the tackle power-up (prefab player_bomb_collider, tagged
/// "player_fall"). Its SphereCollider grows from radius_init by radius_inc_speed a second, and
/// the object destroys itself after timeout seconds. While active, players of the team other than
/// current_team that enter it are knocked down (AnimationController.OnTriggerEnter).
/// The creator sets the fields right after instantiating it.
/// </summary>
public class PlayerFallCollider : MonoBehaviour {

	public bool active = false;
	public int current_team = 0;
	public float radius_init = 0.1f;
	public float radius_inc_speed = 0f;
	public float timeout = 0.75f;

	private SphereCollider sphere;
	private float elapsed = 0f;

	void Start() {
		sphere = GetComponent<SphereCollider>();
		elapsed = 0f;
		if (sphere != null) {
			sphere.radius = radius_init;
		}
	}

	void Update() {
		if (GlobalData.pauseState) {
			return;
		}

		elapsed += Time.deltaTime;

		if (sphere != null) {
			sphere.radius = radius_init + radius_inc_speed * elapsed;
		}

		if (elapsed >= timeout) {
			active = false;
			Destroy(gameObject);
		}
	}
}
