// Stand-in for the Unity engine: Object (a destroyed object equals null), Destroy, Instantiate (deep copy of a tree), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";
		internal bool destroyed, dying, doomed;

		public string name
		{
			get { var c = this as Component; return c != null && c.go != null ? c.go.name : objectName; }
			set { var c = this as Component; if (c != null && c.go != null) c.go.name = value; else objectName = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
			return xn || yn ? xn && yn : (object)x == (object)y;
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { var o = other as Object; return (other == null || o != null) && this == o; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null && !obj.doomed)
			{
				obj.doomed = true;
				EngineHost.destroyQueue.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (go != null)
				go.transform.root.go.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>Active scene objects only, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in EngineHost.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (var c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var all = FindObjectsOfType(typeof(T));
			var result = new T[all.Length];
			Array.Copy(all, result, all.Length);
			return result;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original) { return Clone(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var go = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (go == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, original.GetType());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var clone = CloneTree(go, null, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map, pair.Key.GetType());
			clone.name = go.name + "(Clone)";
			clone.transform.position = position ?? go.transform.position;
			clone.transform.rotation = position.HasValue ? rotation : go.transform.rotation;
			EngineHost.AddToScene(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, false);
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			go.transform.CopyPose(source.transform);
			go.transform.Attach(parent);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source.components)
			{
				if (c is Transform)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
				CloneTree(child.go, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type)
		{
			if (from is Behaviour)
				((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
			for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value;
					// Private fields are copied too, whereas Unity's Instantiate copies only
					// serialized fields (public or marked SerializeField) and leaves other private
					// fields as constructed.
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && TryCopy(f.GetValue(from), map, out value))
						f.SetValue(to, value);
				}
		}

		/// <summary>Copies a field value as serialization would: references into the copied tree are remapped, arrays and lists copied, other engine-unserializable values left as constructed.</summary>
		static bool TryCopy(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				result = mapped;
				return true;
			}
			if (value is Object)
				return true;
			var type = value.GetType();
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object e;
					copy.SetValue(TryCopy(array.GetValue(i), map, out e) ? e : array.GetValue(i), i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value)
				{
					object e;
					list.Add(TryCopy(item, map, out e) ? e : item);
				}
				result = list;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is Delegate))
			{
				var copy = RuntimeHelpers.GetUninitializedObject(type);
				// Registering the copy first keeps shared or cyclic references shared in the
				// clone; Unity's inline serialization of plain classes duplicates shared objects
				// instead.
				map[value] = copy;
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object e, v = f.GetValue(value);
						f.SetValue(copy, TryCopy(v, map, out e) ? e : v);
					}
				result = copy;
				return true;
			}
			return false;
		}
	}
}
