// Stand-in for the iTween animation library: ValueTo tweens a float or Vector3 on the simulated clock, driven by a hidden component added to the target.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutCubic }

	static readonly List<iTweenValue> running = new List<iTweenValue>();

	// A Hashtable of alternating keys and values.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	// Keys: from, to (float or Vector3), time, delay, easetype, onstart, onupdate (called with the eased
	// value every frame), oncomplete; the callbacks are method names on the target's scripts.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTweenValue tween = target.AddComponent<iTweenValue>();
		tween.from = args["from"];
		tween.to = args["to"];
		tween.duration = Number(args["time"], 1f);
		tween.delay = Number(args["delay"], 0f);
		tween.ease = Ease(args["easetype"]);
		tween.onStart = args["onstart"] as string;
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		running.RemoveAll(t => !t);
		running.Add(tween);
	}

	// Stops every tween.
	public static void Stop()
	{
		foreach (iTweenValue t in running)
			if (t) { t.stopped = true; UnityEngine.Object.Destroy(t); }
		running.Clear();
	}

	static float Number(object v, float fallback) => v == null ? fallback : Convert.ToSingle(v);

	static EaseType Ease(object v)
	{
		if (v is EaseType e) return e;
		return v is string s && Enum.TryParse(s, out EaseType parsed) ? parsed : EaseType.linear;
	}

	internal static float Apply(EaseType ease, float t)
	{
		switch (ease)
		{
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
		case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
		default: return t;
		}
	}
}

// The hidden component that runs one tween in the frame loop and removes itself at the end.
internal class iTweenValue : MonoBehaviour
{
	internal object from, to;
	internal float duration, delay, elapsed;
	internal iTween.EaseType ease;
	internal string onStart, onUpdate, onComplete;
	internal bool stopped;
	bool begun;

	void Update()
	{
		if (stopped) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!begun)
		{
			begun = true;
			Send(onStart, null);
			if (stopped) return;
		}
		elapsed += Time.deltaTime;
		float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		float k = iTween.Apply(ease, t);
		if (from is Vector3 a && to is Vector3 b) Send(onUpdate, a + (b - a) * k);
		else
		{
			float fa = Convert.ToSingle(from ?? 0f), fb = Convert.ToSingle(to ?? 1f);
			Send(onUpdate, fa + (fb - fa) * k);
		}
		if (t < 1f || stopped) return;
		stopped = true;
		Destroy(this);
		Send(onComplete, null);
	}

	void Send(string method, object value)
	{
		if (!string.IsNullOrEmpty(method)) gameObject.SendMessage(method, value);
	}
}
