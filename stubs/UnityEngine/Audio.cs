// Stand-in for Unity's audio and particles: AudioSource, AudioClip, ParticleSystem. Nothing is heard or shown.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip;
		public bool isPlaying => playing;
		// Plays until stopped.
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}
}
