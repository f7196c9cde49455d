using UnityEngine;

/// <summary>
/// Sound effects of the match, on the GameObject "AudioController".
/// animation_clips is indexed by the event id the match passes to playAnimation: 0 kick,
/// 1 whistle, 2 fall, 3 tackle, 5 end or half-time whistle, 6 goal cheer, 7 foul.
/// collision_clips is indexed by the native collisionType(); 0 means no collision and is never
/// played. The sources arrays, indexed the same way, may hold an AudioSource (with its own clip)
/// for an id: it is played; otherwise the clip of that id plays at the controller's position.
/// An id with neither is skipped.
/// </summary>
public class AudioController : MonoBehaviour {

	public AudioClip[] animation_clips;
	public AudioSource[] animation_sources;

	public AudioClip[] collision_clips;
	public AudioSource[] collision_sources;

	private int last_collision = 0;

	public void playAnimation(int id) {
		play(animation_clips, animation_sources, id);
	}

	/// <summary>
	/// Called every frame with the current collision type: a collision sounds once, when the type
	/// changes to it.
	/// </summary>
	public void playCollision(int type) {
		if (type == last_collision) {
			return;
		}
		last_collision = type;

		if (type > 0) {
			play(collision_clips, collision_sources, type);
		}
	}

	private void play(AudioClip[] clips, AudioSource[] sources, int id) {
		if (id < 0) {
			return;
		}

		if (sources != null && id < sources.Length && sources[id] != null) {
			sources[id].Play();
		} else if (clips != null && id < clips.Length && clips[id] != null) {
			AudioSource.PlayClipAtPoint(clips[id], transform.position);
		}
	}
}
