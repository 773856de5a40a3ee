// Stand-in of the engine (not the engine itself): the running level, the frame loop, the messages
// found by name, Instantiate and Destroy. The host program registers the level builders, loads the
// first level and calls Frame; a level's objects wake after its builder has made them all.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Where the engine's log goes: messages, warnings and the exceptions that scripts throw.</summary>
		public static Action<string> Log = Console.WriteLine;

		/// <summary>The host's scene builders, by level index.</summary>
		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Component> waking = new List<Component>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int building, cloning;
		static int nextLevel = -1;
		static double fixedBacklog;

		public static bool HasQuit { get; internal set; }

		/// <summary>Clears the level, time, input and the stored preferences read so far: a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene) go.destroyed = true;
			scene.Clear();
			waking.Clear();
			doomed.Clear();
			nextLevel = -1;
			fixedBacklog = 0;
			HasQuit = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			GUI.color = Color.white;
			Screen.sleepTimeout = 0;
			Application.platform = RuntimePlatform.Android;
		}

		/// <summary>Loads a level now: the old level's objects are destroyed, the builder runs, then its objects wake.</summary>
		public static void LoadLevel(int level)
		{
			foreach (GameObject go in scene.ToArray()) DestroyTree(go, false);
			Application.loadedLevel = level;
			building++;
			try { Levels[level](); }
			finally { building--; }
			List<Component> wake = waking.ToList();
			waking.Clear();
			foreach (Component c in wake) Wake(c);
		}

		/// <summary>Marks a hierarchy the host built as a prefab: an asset outside the level, never ticked.</summary>
		public static T Prefab<T>(T root) where T : Object
		{
			GameObject go = root as GameObject ?? ((Component)(Object)root).gameObject;
			foreach (Transform t in go.transform.GetComponentsInChildren(typeof(Transform)))
			{
				t.gameObject.isAsset = true;
				scene.Remove(t.gameObject);
			}
			return root;
		}

		/// <summary>One frame of 0.02 s: Start, the fixed steps with physics, Update, OnGUI, then destroys and level loads.</summary>
		public static void Frame()
		{
			Time.BeginFrame();
			RunStarts();
			fixedBacklog += Time.deltaTime;
			while (fixedBacklog >= Time.fixedDeltaTime - 1e-6)
			{
				fixedBacklog -= Time.fixedDeltaTime;
				Time.BeginFixedStep();
				CallAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.EndFixedStep();
				RunStarts();
			}
			// LateUpdate is never called here, while Unity calls it after every Update.
			CallAll("Update");
			// OnGUI runs once per frame here; Unity calls it at least twice per frame, for layout
			// and repaint, and again for each input event.
			CallAll("OnGUI");
			FlushDestroyed();
			Input.EndFrame();
			if (nextLevel >= 0)
			{
				int level = nextLevel;
				nextLevel = -1;
				LoadLevel(level);
			}
		}

		internal static void RequestLevel(int level) => nextLevel = level;

		internal static void Register(GameObject go) => scene.Add(go);

		internal static void Added(Component c)
		{
			if (cloning > 0) return;
			if (building > 0) waking.Add(c);
			else Wake(c);
		}

		static void Wake(Component c)
		{
			// Awake runs here even on an inactive object, unlike Unity, which waits until the
			// object becomes active.
			if (c.destroyed || c.gameObject.isAsset || !(c is MonoBehaviour)) return;
			Call(c, "Awake");
			Call(c, "Main");
		}

		static bool Live(GameObject go) => !go.destroyed && !go.isAsset && go.activeInHierarchy;

		internal static IEnumerable<Component> LiveComponents()
		{
			foreach (GameObject go in scene.ToArray())
				if (Live(go))
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed && !go.destroyed) yield return c;
		}

		static void RunStarts()
		{
			foreach (Component c in LiveComponents())
			{
				if (c.started || !(c is MonoBehaviour mb) || !mb.enabled) continue;
				c.started = true;
				Call(c, "Start");
			}
		}

		static void CallAll(string message)
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour mb && mb.enabled && c.started) Call(c, message);
		}

		static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			methods[(type, name, args)] = found;
			return found;
		}

		/// <summary>Calls the message on one component if it has it; an exception is logged and the caller goes on.</summary>
		internal static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return false;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				string at = (inner.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
				Log(inner.GetType().Name + ": " + inner.Message + (string.IsNullOrEmpty(at) ? "" : " " + at));
			}
			return true;
		}

		internal static void SendMessage(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				if (value != null && FindMethod(c.GetType(), name, 1) != null) received |= Call(c, name, value);
				else received |= Call(c, name);
			}
			if (!received) Log("SendMessage " + name + " has no receiver!");
		}

		internal static Object[] FindObjectsOfType(Type type) => LiveComponents().Where(type.IsInstanceOfType).ToArray();

		internal static IEnumerable<T> Live<T>() where T : Component => LiveComponents().OfType<T>();

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy;
			cloning++;
			try
			{
				copy = CloneTree(source, copies);
				foreach (KeyValuePair<Object, Object> pair in copies)
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, copies);
			}
			finally { cloning--; }
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (Component c in copy.transform.GetComponentsInChildren(typeof(Component))) Added(c);
			return copies[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject go = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
			copies[source] = go;
			copies[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1))
				if (!c.destroyed) copies[c] = go.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children)
				if (!child.destroyed) CloneTree(child.gameObject, copies).transform.SetParentLocal(go.transform);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> copies)
		{
			// Private fields are copied too unless marked NonSerialized, while Unity's Instantiate
			// copies only public and SerializeField fields; readonly fields keep the new object's
			// own value.
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), copies));
		}

		/// <summary>References inside the copied hierarchy point at the copy; arrays and the scripts' serializable classes are copied.</summary>
		static object CopyValue(object value, Dictionary<Object, Object> copies)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return copies.TryGetValue(o, out Object copy) ? copy : o;
				case Array a:
					Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), copies), i);
					return n;
			}
			Type type = value.GetType();
			if (!type.IsClass || !type.IsSerializable || type.Assembly == typeof(object).Assembly) return value;
			object made = Activator.CreateInstance(type, true);
			CopyFields(value, made, copies);
			return made;
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null) doomed.Add(obj);
		}

		static void FlushDestroyed()
		{
			foreach (Object obj in doomed.ToArray())
			{
				// A Transform falls to the last branch and is only flagged as destroyed, while
				// Unity refuses to destroy a Transform and logs an error.
				if (obj is GameObject go) DestroyTree(go, true);
				else if (obj is Component c && !(c is Transform))
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				else obj.destroyed = true;
			}
			doomed.Clear();
		}

		static void DestroyTree(GameObject go, bool detach)
		{
			if (detach) go.transform.SetParentLocal(null);
			// No OnDisable or OnDestroy message is sent, unlike Unity, which sends them when
			// objects are destroyed or a level is unloaded.
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject, false);
			scene.Remove(go);
		}
	}
}
