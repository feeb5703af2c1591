// Stand-in for the Unity engine: Component (a part of a GameObject).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Forwards lookups and BroadcastMessage to its GameObject; unlike Unity's Component, it offers
	/// no SendMessage, tag or GetComponents.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, enableSent, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
	}
}
