// Stand-in for Unity's legacy Animation (clips "play" for their length on the simulated clock) and the Animator (parameters kept in dictionaries).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
		public bool enabled;
		public float length => clip != null ? clip.length : 1f;
		public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
		internal AnimationState Copy() => (AnimationState)MemberwiseClone();
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		// The clip that Play() plays.
		public AnimationClip clip;

		public void AddClip(AnimationClip newClip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = newClip, wrapMode = newClip.wrapMode };
		}

		// A state for a name not added yet is made on demand, with a clip of 1 s.
		public AnimationState this[string stateName]
		{
			get
			{
				if (!states.TryGetValue(stateName, out AnimationState s))
					states[stateName] = s = new AnimationState { name = stateName, clip = new AnimationClip { name = stateName } };
				return s;
			}
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (!states.ContainsKey(clip.name)) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Stops the other clips; a clip that is already playing goes on.
		public bool Play(string stateName)
		{
			// A name with no state gets a new 1 s state, and Play returns true; Unity returns
			// false when no such state exists.
			AnimationState s = this[stateName];
			foreach (AnimationState other in states.Values)
				if (other != s) { other.enabled = false; other.time = 0f; }
			s.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; }
		}

		public void Rewind()
		{
			foreach (AnimationState s in states.Values) s.time = 0f;
		}

		public bool IsPlaying(string stateName) => states.TryGetValue(stateName, out AnimationState s) && s.enabled;

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values) if (s.enabled) return true;
				return false;
			}
		}

		internal override void EngineUpdate(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.time < s.length || s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) continue;
				if (s.wrapMode == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0f; }
			}
		}

		internal override void AfterClone()
		{
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> p in states) copy[p.Key] = p.Value.Copy();
			states = copy;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		internal float time;
		public bool IsName(string stateName) => name == stateName;
		// State lengths are taken as 1 s.
		public float normalizedTime => time;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		string stateName = "";
		float stateTime;
		public float speed = 1f;

		/// <summary>
		/// Parameters are only stored. No controller reads them here, so unlike Unity they never
		/// change the state, which moves only through Play.
		/// </summary>
		public void SetInteger(string name, int value) => ints[name] = value;
		public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

		public void Play(string name)
		{
			stateName = name;
			stateTime = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = stateName, time = stateTime };

		internal override void EngineUpdate(float dt)
		{
			if (enabled) stateTime += dt * speed;
		}

		internal override void AfterClone()
		{
			ints = new Dictionary<string, int>(ints);
			floats = new Dictionary<string, float>(floats);
		}
	}
}
