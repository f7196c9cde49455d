// Stand-in for the engine's player loop: the hooks the start program drives (levels, frames, input, recorded GUI) and the object registry.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// One thing drawn by an OnGUI pass.
	public class GUIRecord
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public bool Enabled;
		public object Source;
	}

	public static class EngineRuntime
	{
		/// <summary>
		/// Each frame advances time by exactly 1/30 s, scaled by timeScale. Unity's deltaTime
		/// follows the real length of each frame instead.
		/// </summary>
		const float FrameSeconds = 1f / 30f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static HashSet<long> touchingPairs = new HashSet<long>();
		static bool building;
		static string pendingLevel;

		internal static int frameCount;
		internal static double realTime, gameTime;
		internal static float deltaTime, timeScale = 1f;
		internal static string loadedLevelName = "";
		internal static int loadedLevel = -1;

		internal static Touch[] touches = new Touch[0];
		internal static Vector3 mousePosition;
		internal static bool mouseHeld, mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), keysLastFrame = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool QuitRequested { get; internal set; }
		public static List<GUIRecord> LastGUI { get; private set; } = new List<GUIRecord>();

		// ---- hooks for the start program ----

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			touchingPairs.Clear();
			building = false;
			pendingLevel = null;
			QuitRequested = false;
			frameCount = 0;
			realTime = gameTime = 0;
			deltaTime = 0f;
			timeScale = 1f;
			loadedLevelName = "";
			loadedLevel = -1;
			Random.Reseed();
			axes.Clear();
			ClearInput();
			mousePosition = Vector3.zero;
			keysUp.Clear();
			keysLastFrame.Clear();
			LastGUI = new List<GUIRecord>();
			PlayerPrefs.Forget();
		}

		public static void BeginLevel(string name)
		{
			loadedLevelName = name;
			loadedLevel++;
			Resources.ForgetProvided();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			building = true;
		}

		public static void EndLevel()
		{
			building = false;
			List<MonoBehaviour> woken = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				for (int i = 0; i < go.components.Count; i++)
					if (go.components[i] is MonoBehaviour b && !b.awoken && !b.destroyed && go.activeInHierarchy)
					{
						woken.Add(b);
						Awake(b);
					}
			foreach (MonoBehaviour b in woken)
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Messages.Call(b, Messages.Of(b).OnEnable);
			ProcessDestroyQueue();
			bool anyListener = false;
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour b && Messages.Of(b).OnLevelWasLoaded != null) anyListener = true;
			if (!anyListener) return;
			foreach (GameObject go in objects.ToArray())
				for (int i = 0; i < go.components.Count; i++)
					if (go.components[i] is MonoBehaviour b && b.awoken && go.activeInHierarchy)
						Messages.Call(b, Messages.Of(b).OnLevelWasLoaded, loadedLevel);
		}

		public static void RunFrame()
		{
			frameCount++;
			realTime += FrameSeconds;
			deltaTime = FrameSeconds * timeScale;
			gameTime += deltaTime;
			HashSet<KeyCode> pressed = new HashSet<KeyCode>(keysDown);
			pressed.UnionWith(keysHeld);
			keysUp = new HashSet<KeyCode>(keysLastFrame);
			keysUp.ExceptWith(pressed);
			keysLastFrame = pressed;

			RunPendingStarts();
			GameObject[] snapshot = objects.ToArray();
			// FixedUpdate runs exactly once per frame, just before Update, with the frame's
			// deltaTime. Unity runs it on its own fixed step, zero or more times per frame.
			Broadcast(snapshot, m => m.FixedUpdate);
			Broadcast(snapshot, m => m.Update);
			StepCoroutines();
			foreach (GameObject go in snapshot)
				if (!go.destroyed && go.activeInHierarchy)
					for (int i = 0; i < go.components.Count; i++) go.components[i].EngineUpdate(deltaTime);
			CheckTriggers(snapshot);
			Broadcast(snapshot, m => m.LateUpdate);
			List<GUIRecord> records = new List<GUIRecord>();
			GUI.BeginPass(records);
			// OnGUI runs once per frame, and only with the Repaint event. Unity calls it several
			// times per frame, for layout, repaint and input events.
			Broadcast(snapshot, m => m.OnGUI, GUI.BeginScript);
			GUI.EndPass();
			LastGUI = records;
			ProcessDestroyQueue();
		}

		public static string TakePendingLevel()
		{
			string level = pendingLevel;
			pendingLevel = null;
			return level;
		}

		// As on a phone (Input.simulateMouseWithTouches), the first touch also moves and presses the mouse.
		public static void SetTouches(params Touch[] newTouches)
		{
			touches = (Touch[])newTouches.Clone();
			if (touches.Length == 0) return;
			bool lifted = touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled;
			SetMouse(touches[0].position, !lifted, touches[0].phase == TouchPhase.Began, lifted);
		}

		public static void SetMouse(Vector3 position, bool held, bool down, bool up)
		{
			mousePosition = position;
			mouseHeld = held;
			mouseDown = down;
			mouseUp = up;
		}

		public static void SetKeysDown(params KeyCode[] keys) { keysDown.Clear(); keysDown.UnionWith(keys); }
		public static void SetKeysHeld(params KeyCode[] keys) { keysHeld.Clear(); keysHeld.UnionWith(keys); }
		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static void ClearInput()
		{
			touches = new Touch[0];
			mouseHeld = mouseDown = mouseUp = false;
			keysDown.Clear();
			keysHeld.Clear();
		}

		public static IEnumerable<GameObject> AllObjects() => objects.ToArray();

		// Takes a built object (with its children) out of the scene to serve as a template for
		// Object.Instantiate: no messages, not found by Find, not in AllObjects; copies are normal objects.
		public static void MakePrefab(GameObject prefab)
		{
			foreach (GameObject go in Subtree(prefab))
			{
				go.isPrefab = true;
				objects.Remove(go);
				pendingStarts.RemoveAll(b => b.gameObject == go);
			}
		}

		// ---- used by the stand-in itself ----

		internal static void RequestLevel(string name) { pendingLevel = name; }
		internal static List<GameObject> LiveObjects() => objects;
		internal static void Register(GameObject go) { objects.Add(go); }

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children) AddSubtree(c, list);
		}

		internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
		{
			List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
			foreach (GameObject go in Subtree(root)) list.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
			return list;
		}

		// After an activation change: Awake/OnEnable for what became active, OnDisable for what stopped.
		internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (KeyValuePair<GameObject, bool> p in before)
			{
				GameObject go = p.Key;
				bool now = go.activeInHierarchy;
				if (go.destroyed || go.isPrefab || now == p.Value) continue;
				for (int i = 0; i < go.components.Count; i++)
				{
					if (!(go.components[i] is MonoBehaviour b)) continue;
					if (now)
					{
						if (!b.awoken)
						{
							if (building) continue;
							Awake(b);
						}
						if (b.enabled && !b.destroyed && go.activeInHierarchy) Messages.Call(b, Messages.Of(b).OnEnable);
					}
					else if (b.awoken && b.enabled)
					{
						Messages.Call(b, Messages.Of(b).OnDisable);
						StopCoroutines(b);
					}
				}
			}
		}

		static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			pendingStarts.Add(b);
			Messages.Call(b, Messages.Of(b).Awake);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour b) || building || c.gameObject.isPrefab || !c.gameObject.activeInHierarchy) return;
			Awake(b);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, Messages.Of(b).OnEnable);
		}

		static void RunPendingStarts()
		{
			foreach (MonoBehaviour b in pendingStarts.ToArray())
			{
				if (b.destroyed) { pendingStarts.Remove(b); continue; }
				if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
				pendingStarts.Remove(b);
				b.started = true;
				Messages.Call(b, Messages.Of(b).Start);
			}
		}

		static void Broadcast(GameObject[] snapshot, Func<Messages, Message> pick, Action<MonoBehaviour> before = null)
		{
			foreach (GameObject go in snapshot)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				for (int i = 0; i < go.components.Count; i++)
				{
					if (!(go.components[i] is MonoBehaviour b) || !b.started || !b.enabled || b.destroyed) continue;
					Message m = pick(Messages.Of(b));
					if (m == null || !go.activeInHierarchy) continue;
					before?.Invoke(b);
					Messages.Call(b, m);
				}
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void ProcessDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = Subtree(go);
				foreach (GameObject g in tree)
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour b && b.awoken && b.enabled) Messages.Call(b, Messages.Of(b).OnDisable);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b && b.awoken) Messages.Call(b, Messages.Of(b).OnDestroy);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components)
					{
						c.destroyed = true;
						if (c is MonoBehaviour b) StopCoroutines(b);
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.SetParentRaw(null);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) return;
				if (comp is MonoBehaviour b && b.awoken)
				{
					if (b.enabled && b.gameObject.activeInHierarchy) Messages.Call(b, Messages.Of(b).OnDisable);
					Messages.Call(b, Messages.Of(b).OnDestroy);
					StopCoroutines(b);
				}
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.waitFor = null;
			c.resumeTime = 0;
			c.resumeFrame = frameCount + 1;
			if (y is WaitForSeconds w) c.resumeTime = gameTime + w.seconds - 1e-6;
			else if (y is Coroutine other) c.waitFor = other;
			else if (y is IEnumerator nested) c.waitFor = StartCoroutine(c.owner, nested);
		}

		static void StepCoroutines()
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (frameCount < c.resumeFrame || gameTime < c.resumeTime) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- trigger messages ----

		static void CheckTriggers(GameObject[] snapshot)
		{
			List<Collider.Shape> shapes = new List<Collider.Shape>();
			foreach (GameObject go in snapshot)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled) shapes.Add(col.WorldShape());
			HashSet<long> touching = new HashSet<long>();
			for (int i = 0; i < shapes.Count; i++)
			{
				for (int j = i + 1; j < shapes.Count; j++)
				{
					Collider.Shape a = shapes[i], b = shapes[j];
					// Overlap of shapes is enough here. Unity also needs a Rigidbody on at least
					// one of the two colliders before it sends trigger messages.
					if ((!a.collider.isTrigger && !b.collider.isTrigger) || a.collider.gameObject == b.collider.gameObject) continue;
					if (a.collider.destroyed || b.collider.destroyed || !Collider.Shape.Overlap(a, b)) continue;
					long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
					touching.Add(key);
					if (touchingPairs.Contains(key)) continue;
					// Only OnTriggerEnter is ever sent, once when a pair starts touching. Unlike
					// Unity, no OnTriggerStay or OnTriggerExit follows.
					SendTrigger(a.collider, b.collider);
					SendTrigger(b.collider, a.collider);
				}
			}
			touchingPairs = touching;
		}

		static void SendTrigger(Collider receiver, Collider other)
		{
			GameObject go = receiver.gameObject;
			if (go.destroyed) return;
			for (int i = 0; i < go.components.Count; i++)
				if (go.components[i] is MonoBehaviour b && b.awoken && !b.destroyed)
					Messages.Call(b, Messages.Of(b).OnTriggerEnter, other);
		}
	}
}
