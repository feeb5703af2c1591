// Stand-in for the Unity engine: GameObject (a node of the scene tree holding components).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, inScene, dontDestroy;
		readonly Transform t;

		public GameObject() : this("New Game Object") { }

		/// <summary>An active root object in the current scene.</summary>
		public GameObject(string name) : this(name, false)
		{
			EngineHost.AddToScene(this);
		}

		/// <summary>An object outside the scene (an asset or a copy under construction): no messages.</summary>
		internal GameObject(string name, bool unused)
		{
			this.name = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return t; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (var x = t; x != null; x = x.parentT)
					if (!x.go.activeFlag)
						return false;
				return true;
			}
		}

		/// <summary>Sends OnEnable/OnDisable to the components whose hierarchy state changes; deactivating stops their coroutines.</summary>
		public void SetActive(bool value)
		{
			if (activeFlag == value)
				return;
			bool was = activeInHierarchy;
			activeFlag = value;
			if (was != activeInHierarchy && inScene)
				EngineHost.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Awake (and OnEnable) run at once when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			var mb = c as MonoBehaviour;
			if (inScene && mb != null)
			{
				EngineHost.live.Add(mb);
				if (activeInHierarchy)
					EngineHost.Wake(mb);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(t, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform node, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !node.go.activeInHierarchy)
				return;
			foreach (var c in node.go.components)
				if (!c.destroyed && c is T)
					found.Add((T)(object)c);
			foreach (var child in node.children)
				Collect(child, includeInactive, found);
		}

		/// <summary>Calls every method of that name on this object's behaviours (with the value, if it takes one).</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= EngineHost.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>SendMessage to this object and every active descendant.</summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var c in GetComponentsInChildren<MonoBehaviour>())
				EngineHost.Call(c, methodName, value);
		}

		/// <summary>An active scene object by name, or by path from a root ("/Root/Child").</summary>
		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in EngineHost.objects)
			{
				if (go.destroyed || go.name != parts[0] || (parts.Length > 1 && go.t.parentT != null))
					continue;
				var found = parts.Length > 1 ? go.t.Find(parts[1]) : go.t;
				if (found != null && found.go.activeInHierarchy)
					return found.go;
			}
			return null;
		}
	}
}
