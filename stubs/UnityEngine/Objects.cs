// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get => this is Component c ? c.gameObject.objectName : objectName;
			set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}

		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		internal object MemberwiseCopy() => MemberwiseClone();

		// A copy of a non-GameObject asset (texture, material...): same type, fields copied.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Cloner.Clone(go, go.transform.position, go.transform.rotation);
			if (original is Component c) return Cloner.CloneComponentOwner(c, c.transform.position, c.transform.rotation);
			return original.CloneAsset();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject go) return Cloner.Clone(go, position, rotation);
			if (original is Component c) return Cloner.CloneComponentOwner(c, position, rotation);
			return original.CloneAsset();
		}

		// Removed at the end of the frame.
		public static void Destroy(Object obj)
		{
			// Assets and other objects that are neither a GameObject nor a Component are marked
			// destroyed at once in this stub, whereas Unity delays every destruction until after
			// the current Update loop.
			if (!Alive(obj)) return;
			if (obj is GameObject || obj is Component) EngineRuntime.ScheduleDestroy(obj);
			else obj.destroyed = true;
		}

		public static void DestroyImmediate(Object obj) => EngineRuntime.DestroyNow(obj);
		/// <summary>
		/// The allowDestroyingAssets argument is ignored in this stub, whereas Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineRuntime.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// A child object here marks its whole root hierarchy as kept, whereas Unity accepts
			// only root objects (or their components) and warns about any other.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		// Components of active objects; the array has the asked element type, as the engine gives it.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineRuntime.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool keepOnLoad;
		internal bool isPrefab;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineRuntime.Register(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			List<KeyValuePair<GameObject, bool>> before = EngineRuntime.ActiveStates(this);
			selfActive = value;
			EngineRuntime.ApplyActivation(before);
		}

		public void SetActiveRecursively(bool value)
		{
			List<KeyValuePair<GameObject, bool>> before = EngineRuntime.ActiveStates(this);
			foreach (KeyValuePair<GameObject, bool> p in before) p.Key.selfActive = value;
			EngineRuntime.ApplyActivation(before);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			EngineRuntime.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject go in EngineRuntime.Subtree(this))
				if (includeInactive || go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) found.Add(t);
			return found.ToArray();
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		// Calls the method on every script of this object that has it (with the value if it takes one).
		public void SendMessage(string methodName) => SendMessage(methodName, null);

		/// <summary>
		/// This stub calls nothing and reports nothing when no script has the method, whereas
		/// Unity's default options log an error for a missing receiver. It also reaches an object
		/// that is inactive, whereas Unity sends no messages to inactive objects.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Messages.Send(b, methodName, value);
		}

		// An active object by name, or by path "a/b/c" (from a root object when it starts with "/").
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool fromRoot = name.StartsWith("/");
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineRuntime.LiveObjects())
				{
					if (go.name != first || (fromRoot && go.transform.parent != null)) continue;
					Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineRuntime.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// In this stub, a tag that is not defined gives an empty array, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineRuntime.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		/// <summary>
		/// In this stub, a tag that is not defined gives null, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken;

		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		// Unity 4: the object's active state.
		public bool active { get => gameObject.active; set => gameObject.active = value; }
		public Renderer renderer => gameObject.renderer;
		public Camera camera => gameObject.camera;
		public Animation animation => gameObject.animation;
		public AudioSource audio => gameObject.audio;
		public ParticleSystem particleSystem => gameObject.particleSystem;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName, null);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

		// After a copy by Instantiate: give the copy its own inner collections.
		internal virtual void AfterClone() { }

		// Once a frame, after the coroutines, for the engine's own components (animation).
		internal virtual void EngineUpdate(float dt) { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour b && awoken && gameObject.activeInHierarchy)
					Messages.Call(b, value ? Messages.Of(b).OnEnable : Messages.Of(b).OnDisable);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal Messages messages;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineRuntime.StartCoroutine(this, routine);
		public void StopAllCoroutines() => EngineRuntime.StopCoroutines(this);
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	// A script method found by name, with or without its one argument.
	internal sealed class Message
	{
		public MethodInfo Method;
		public bool TakesArg;
	}

	// The script messages (Awake, Update, ...) found by reflection once per type.
	internal sealed class Messages
	{
		public Message Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDestroy,
			OnTriggerEnter, OnLevelWasLoaded;

		static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), Message> byName = new Dictionary<(Type, string), Message>();

		public static Messages Of(MonoBehaviour b)
		{
			if (b.messages != null) return b.messages;
			Type t = b.GetType();
			if (!byType.TryGetValue(t, out Messages m))
			{
				m = new Messages
				{
					Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), OnDisable = Find(t, "OnDisable"), Start = Find(t, "Start"),
					Update = Find(t, "Update"), LateUpdate = Find(t, "LateUpdate"), FixedUpdate = Find(t, "FixedUpdate"), OnGUI = Find(t, "OnGUI"),
					OnDestroy = Find(t, "OnDestroy"), OnTriggerEnter = Find(t, "OnTriggerEnter"), OnLevelWasLoaded = Find(t, "OnLevelWasLoaded"),
				};
				byType[t] = m;
			}
			return b.messages = m;
		}

		// The first method of that name with at most one parameter, in the class or its bases.
		public static Message Find(Type t, string name)
		{
			if (byName.TryGetValue((t, name), out Message found)) return found;
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && found == null; k = k.BaseType)
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition)
					{
						found = new Message { Method = mi, TakesArg = mi.GetParameters().Length == 1 };
						break;
					}
			byName[(t, name)] = found;
			return found;
		}

		public static void Send(MonoBehaviour b, string name, object value) => Call(b, Find(b.GetType(), name), value);

		// Runs a message; an exception is reported on stderr and play goes on, as in the engine.
		public static void Call(MonoBehaviour b, Message m, object arg = null)
		{
			if (m == null || b.destroyed) return;
			object result;
			try
			{
				result = m.Method.Invoke(b, m.TakesArg ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("Exception in " + b.GetType().Name + "." + m.Method.Name + ": " + e.InnerException);
				return;
			}
			if (result is IEnumerator routine) b.StartCoroutine(routine);
		}
	}

	// Object.Instantiate: copies a hierarchy, its components and their fields, then points the copied
	// references that lead inside the hierarchy at the copies.
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

		public static Component CloneComponentOwner(Component c, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Clone(c.gameObject, position, rotation);
			return copy.components[c.gameObject.components.IndexOf(c)];
		}

		public static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> sources = EngineRuntime.Subtree(original);
			List<GameObject> copies = new List<GameObject>();
			foreach (GameObject src in sources)
			{
				GameObject dst = new GameObject(src == original ? src.name + "(Clone)" : src.name);
				dst.tag = src.tag;
				dst.selfActive = src.selfActive;
				Transform st = src.transform, dt = dst.transform;
				if (src != original) dt.SetParentRaw((Transform)map[st.parent]);
				dt.localPosition = st.localPosition;
				dt.localRotation = st.localRotation;
				dt.localScale = st.localScale;
				map[src] = dst;
				map[st] = dt;
				copies.Add(dst);
			}
			copies[0].transform.localPosition = position;
			copies[0].transform.localRotation = rotation;
			List<Component> added = new List<Component>();
			for (int i = 0; i < sources.Count; i++)
			{
				foreach (Component c in sources[i].components)
				{
					if (c is Transform) continue;
					// Every field is copied by value here, private and unserialized ones included,
					// so the copy shares any reference it holds with the original, apart from
					// arrays, List<T> and references that Remap redirects. Unity copies only
					// serialized fields and gives every other field its initial value.
					Component copy = (Component)c.MemberwiseCopy();
					copy.gameObject = copies[i];
					copy.awoken = false;
					if (copy is MonoBehaviour mb) mb.started = false;
					copy.AfterClone();
					copies[i].components.Add(copy);
					map[c] = copy;
					added.Add(copy);
				}
			}
			foreach (Component copy in added)
			{
				if (copy.GetType().Assembly == typeof(Object).Assembly) continue;
				foreach (FieldInfo f in ScriptFields(copy.GetType()))
				{
					object v = f.GetValue(copy);
					object nv = Remap(v, map);
					if (!ReferenceEquals(v, nv)) f.SetValue(copy, nv);
				}
			}
			foreach (Component copy in added) EngineRuntime.ComponentAdded(copy);
			return copies[0];
		}

		static FieldInfo[] ScriptFields(Type t)
		{
			if (fieldsByType.TryGetValue(t, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type k = t; k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
				list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			fields = list.ToArray();
			fieldsByType[t] = fields;
			return fields;
		}

		// References into the copied hierarchy go to the copies; arrays and lists are copied.
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : v;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType && a.Rank == 1)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return v;
		}
	}
}
