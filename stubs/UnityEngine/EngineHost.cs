// Stand-in for the Unity engine: its host side (not Unity API) that player/ and tests drive: scenes, prefabs, frames, keys, pause.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		const int AWAKE = 0, ONENABLE = 1, START = 2, UPDATE = 3, FIXEDUPDATE = 4, LATEUPDATE = 5, ONDISABLE = 6, ONDESTROY = 7, ONPAUSE = 8, ONQUIT = 9;
		static readonly string[] messageNames = { "Awake", "OnEnable", "Start", "Update", "FixedUpdate", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationPause", "OnApplicationQuit" };
		static readonly Dictionary<Type, MethodInfo[]> messageTable = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<string, MethodInfo[]> namedMethods = new Dictionary<string, MethodInfo[]>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static bool inFrame, inEndOfFrame;
		internal static string loadedLevel = "";
		static float fixedTime;
		static string resourcesRoot, dataPath;

		/// <summary>Where Resources.Load looks (default: the nearest src/Resources above the working or program folder).</summary>
		public static string ResourcesRoot
		{
			get { return resourcesRoot ?? (resourcesRoot = FindResources()); }
			set { resourcesRoot = value; }
		}

		/// <summary>Application.persistentDataPath; PlayerPrefs is a file in it.</summary>
		public static string DataPath
		{
			get { var p = dataPath ?? Path.Combine(Path.GetTempPath(), "game-data"); Directory.CreateDirectory(p); return p; }
			set { dataPath = value; }
		}

		public static float FrameDuration = 1f / 30;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitRequested;

		/// <summary>Receives the Debug.Log* lines.</summary>
		public static TextWriter Log = Console.Out;

		public static void Seed(int seed) { Random.SeedForHost(seed); }

		/// <summary>Application.LoadLevel(name) destroys every root not kept by DontDestroyOnLoad, then calls the builder.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>A GameObject outside the scene to build a prefab on: its components get no messages.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, false); }

		/// <summary>Makes the tree an asset (out of the scene) that Resources.Load(name) returns; one built in the scene should be built inactive, so no Awake runs.</summary>
		public static void RegisterPrefab(string name, GameObject prefab)
		{
			RemoveFromScene(prefab);
			prefab.activeFlag = true;
			prefabs[name] = prefab;
		}

		/// <summary>The key is held (GetKey) during the next frame; GetKeyDown only in the first frame of a hold (a press each frame).</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		public static void Pause() { Broadcast(ONPAUSE, true); }
		public static void Resume() { Broadcast(ONPAUSE, false); }

		/// <summary>One frame: Start, FixedUpdate steps of scaled time, Update, animation events, coroutines, LateUpdate, end-of-frame coroutines, destruction.</summary>
		public static void Frame()
		{
			Time.frames++;
			// Time advances by the fixed FrameDuration on each call, not by wall-clock time as in
			// Unity.
			Time.unscaledDelta = FrameDuration;
			Time.unscaledTime += FrameDuration;
			Time.delta = FrameDuration * Time.scale;
			Time.current += Time.delta;
			down = new HashSet<KeyCode>(pressed);
			down.ExceptWith(keys);
			keys = pressed;
			pressed = new HashSet<KeyCode>();
			inFrame = true;
			try
			{
				FlushDestroyed();
				foreach (var op in operations.ToArray())
					op.Tick();
				operations.RemoveAll(op => op.isDone);
				Run(START);
				fixedTime += Time.delta;
				float delta = Time.delta;
				Time.delta = Time.fixedDeltaTime;
				// Nothing like Unity's Time.maximumDeltaTime caps these steps, so a long
				// FrameDuration or a high time scale runs many FixedUpdates in one frame.
				for (; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
					Run(FIXEDUPDATE);
				Time.delta = delta;
				Run(UPDATE);
				Animation.SendEvents();
				RunCoroutines(false);
				Run(LATEUPDATE);
				inEndOfFrame = true;
				RunCoroutines(true);
			}
			finally
			{
				inEndOfFrame = inFrame = false;
			}
			FlushDestroyed();
		}

		/// <summary>Drops every object, scene, prefab, coroutine, timer and setting so a test starts clean.</summary>
		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			live.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			operations.Clear();
			scenes.Clear();
			prefabs.Clear();
			keys.Clear();
			pressed.Clear();
			down.Clear();
			Resources.cache.Clear();
			PlayerPrefs.Drop();
			inFrame = inEndOfFrame = QuitRequested = false;
			loadedLevel = "";
			fixedTime = 0;
			Time.Reset();
			FrameDuration = 1f / 30;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		static string FindResources()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					var candidate = Path.Combine(dir.FullName, "src", "Resources");
					if (Directory.Exists(candidate))
						return candidate;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		}

		internal static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			// The old roots are destroyed and the builder runs at once, inside this call, whereas
			// Unity loads a level in the next frame.
			foreach (var go in objects.ToArray())
				if (go.transform.parentT == null && !go.dontDestroy)
					DestroyNow(go);
			FlushDestroyed();
			loadedLevel = name;
			build();
		}

		internal static void Quit()
		{
			QuitRequested = true;
			Broadcast(ONQUIT, null);
		}

		static void Broadcast(int message, object arg)
		{
			foreach (var mb in live.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy)
					Send(mb, message, arg);
		}

		static void Run(int message)
		{
			foreach (var mb in live.ToArray())
			{
				if (mb.destroyed || !mb.enabledFlag || !mb.go.activeInHierarchy)
					continue;
				if (!mb.started)
				{
					if (Doomed(mb))
						continue;
					mb.started = true;
					Send(mb, START, null);
					if (mb.destroyed || !mb.enabledFlag || !mb.go.activeInHierarchy)
						continue;
				}
				if (message != START)
					Send(mb, message, null);
			}
		}

		/// <summary>Destroy was called on it or an ancestor this frame.</summary>
		static bool Doomed(MonoBehaviour mb)
		{
			if (mb.doomed)
				return true;
			for (var t = mb.go.transform; t != null; t = t.parentT)
				if (t.go.doomed)
					return true;
			return false;
		}

		static void RunCoroutines(bool endPhase)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.owner.destroyed)
					c.Stop();
				c.TryResume(endPhase);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			objects.RemoveAll(go => go.destroyed);
			live.RemoveAll(mb => mb.destroyed);
		}

		internal static void AddToScene(GameObject root)
		{
			var all = new List<GameObject>();
			Collect(root.transform, all);
			foreach (var go in all)
			{
				go.inScene = true;
				objects.Add(go);
				foreach (var c in go.components)
					if (c is MonoBehaviour)
						live.Add((MonoBehaviour)c);
			}
			if (root.activeInHierarchy)
				ActivationChanged(root, true);
		}

		static void RemoveFromScene(GameObject root)
		{
			var all = new List<GameObject>();
			Collect(root.transform, all);
			foreach (var go in all)
			{
				go.inScene = false;
				objects.Remove(go);
				foreach (var c in go.components)
					if (c is MonoBehaviour)
					{
						live.Remove((MonoBehaviour)c);
						((MonoBehaviour)c).StopAllCoroutines();
					}
			}
			root.transform.Attach(null);
		}

		static void Collect(Transform node, List<GameObject> all)
		{
			all.Add(node.go);
			foreach (var child in node.children)
				Collect(child, all);
		}

		/// <summary>Awake, then OnEnable if enabled.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, AWAKE, null);
			}
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy)
				SendEnable(mb);
		}

		internal static void SendEnable(MonoBehaviour mb)
		{
			if (mb.enableSent)
				return;
			mb.enableSent = true;
			Send(mb, ONENABLE, null);
		}

		internal static void SendDisable(MonoBehaviour mb)
		{
			if (!mb.enableSent)
				return;
			mb.enableSent = false;
			Send(mb, ONDISABLE, null);
		}

		internal static void ActivationChanged(GameObject root, bool active)
		{
			var all = new List<GameObject>();
			Collect(root.transform, all);
			foreach (var go in all)
				foreach (var c in go.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || go.activeInHierarchy != active)
						continue;
					if (active)
						Wake(mb);
					else
					{
						SendDisable(mb);
						mb.StopAllCoroutines();
					}
				}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed || o.dying)
				return;
			var go = o as GameObject;
			var c = o as Component;
			// Destroying a Transform destroys its whole GameObject here; Unity refuses to destroy
			// a Transform and logs an error instead.
			if (c is Transform)
				go = c.go;
			if (go == null)
			{
				if (c != null)
				{
					Retire(c);
					c.go.components.Remove(c);
				}
				o.destroyed = true;
				return;
			}
			var all = new List<GameObject>();
			Collect(go.transform, all);
			foreach (var g in all)
				g.dying = true;
			foreach (var g in all)
				foreach (var part in g.components.ToArray())
					Retire(part);
			foreach (var g in all)
				g.destroyed = true;
			go.transform.Attach(null);
		}

		static void Retire(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed && mb.go.inScene)
			{
				mb.dying = true;
				SendDisable(mb);
				mb.StopAllCoroutines();
				if (mb.awoken)
					Send(mb, ONDESTROY, null);
			}
			c.destroyed = true;
		}

		static MethodInfo[] Messages(Type type)
		{
			MethodInfo[] table;
			if (messageTable.TryGetValue(type, out table))
				return table;
			table = new MethodInfo[messageNames.Length];
			for (int i = 0; i < table.Length; i++)
				foreach (var m in Methods(type, messageNames[i]))
					if (m.GetParameters().Length == (i == ONPAUSE ? 1 : 0))
					{
						table[i] = m;
						break;
					}
			return messageTable[type] = table;
		}

		/// <summary>Methods of that name, most-derived class first, private ones too.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			var found = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters)
						found.Add(m);
			return found.ToArray();
		}

		static void Send(MonoBehaviour mb, int message, object arg)
		{
			var m = Messages(mb.GetType())[message];
			if (m != null)
				Invoke(mb, m, message == ONPAUSE ? new[] { arg } : null);
		}

		/// <summary>SendMessage: the first method of that name taking no argument or one the value fits.</summary>
		internal static bool Call(Component c, string name, object value)
		{
			MethodInfo[] methods;
			var key = c.GetType().FullName + "." + name;
			if (!namedMethods.TryGetValue(key, out methods))
				namedMethods[key] = methods = Methods(c.GetType(), name);
			foreach (var m in methods)
			{
				var ps = m.GetParameters();
				if (ps.Length == 0)
					Invoke(c, m, null);
				else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					Invoke(c, m, new[] { value });
				else
					continue;
				return true;
			}
			return false;
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				var routine = m.Invoke(c, args) as System.Collections.IEnumerator;
				if (routine != null && c is MonoBehaviour)
					((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
