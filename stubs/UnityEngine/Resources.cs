// Stand-in for the Unity engine: Resources (assets read from files under EngineHost.ResourcesRoot, or registered prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// Only these extensions are tried, in this order, so a text file with another extension
		/// that Unity reads as a TextAsset, such as .csv or .yaml, is not found in this stub.
		/// </summary>
		static readonly string[] extensions = { ".json", ".bytes", ".txt", ".xml", "" };
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>Null when missing.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab))
				return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
			var key = (systemTypeInstance == typeof(TextAsset) ? "text:" : "") + path;
			Object asset;
			if (!cache.TryGetValue(key, out asset) || asset == null)
			{
				var file = FindFile(Path.Combine(EngineHost.ResourcesRoot, path));
				if (file == null)
					return null;
				cache[key] = asset = Parse(file, File.ReadAllBytes(file), systemTypeInstance);
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Every asset of that type in the folder and its subfolders.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var found = new List<T>();
			var dir = Path.Combine(EngineHost.ResourcesRoot, path);
			if (!Directory.Exists(dir))
				return found.ToArray();
			var names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				if (!file.EndsWith(".meta"))
					names.Add(Path.ChangeExtension(Path.GetRelativePath(dir, file), null).Replace('\\', '/'));
			foreach (var name in names)
			{
				var file = path.TrimEnd('/') + "/" + name;
				var asset = Load(file, typeof(T)) as T;
				// A prefab or ScriptableObject file is not a text asset.
				if (asset != null && (typeof(T) != typeof(TextAsset) || Load(file) is TextAsset))
					found.Add(asset);
			}
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in new List<KeyValuePair<string, Object>>(cache))
				if ((object)pair.Value == assetToUnload)
					cache.Remove(pair.Key);
		}

		/// <summary>
		/// Nothing is freed in this stub and the cache keeps every asset, unlike Unity, which
		/// unloads assets nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static string FindFile(string pathWithoutExtension)
		{
			foreach (var ext in extensions)
				if (File.Exists(pathWithoutExtension + ext))
					return pathWithoutExtension + ext;
			return null;
		}

		/// <summary>A JSON file naming a script is a ScriptableObject, one holding a prefab a GameObject tree; anything else a TextAsset.</summary>
		internal static Object Parse(string fileName, byte[] data, Type type)
		{
			Object asset = null;
			if (fileName.EndsWith(".json") && type != typeof(TextAsset))
			{
				var json = JToken.Parse(new TextAsset(data).text) as JObject;
				if (json != null && json["script"] != null)
				{
					var so = ScriptableObject.CreateInstance(FindType((string)json["script"]));
					SetFields(so, json["fields"] as JObject, null);
					asset = so;
				}
				else if (json != null && json["prefab"] != null)
				{
					var deferred = new List<KeyValuePair<object, JObject>>();
					var root = Build((JObject)json["prefab"], null, deferred);
					foreach (var pair in deferred)
						SetFields(pair.Key, pair.Value, root);
					asset = root;
				}
			}
			if (asset == null)
				asset = new TextAsset(data);
			if (asset.name == "")
				asset.name = Path.GetFileNameWithoutExtension(fileName);
			return asset;
		}

		static GameObject Build(JObject node, Transform parent, List<KeyValuePair<object, JObject>> deferred)
		{
			var go = new GameObject((string)node["name"] ?? "", false);
			go.activeFlag = (bool?)node["active"] ?? true;
			go.layer = (int?)node["layer"] ?? 0;
			go.tag = (string)node["tag"] ?? "Untagged";
			go.transform.Attach(parent);
			foreach (JObject spec in (node["components"] as JArray) ?? new JArray())
			{
				var type = FindType((string)spec["type"]);
				var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				if (spec["fields"] != null)
					deferred.Add(new KeyValuePair<object, JObject>(c, (JObject)spec["fields"]));
			}
			foreach (JObject child in (node["children"] as JArray) ?? new JArray())
				Build(child, go.transform, deferred);
			return go;
		}

		static Type FindType(string name)
		{
			Type type;
			if (types.TryGetValue(name, out type) || (type = Search(name)) != null)
				return types[name] = type;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var reference in assembly.GetReferencedAssemblies())
					try
					{
						Assembly.Load(reference);
					}
					catch (Exception)
					{
					}
			if ((type = Search(name)) != null)
				return types[name] = type;
			throw new TypeLoadException("No type named " + name);
		}

		/// <summary>An Object type by full name, else by simple name, in the loaded assemblies.</summary>
		static Type Search(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				var type = assembly.GetType(name);
				if (type != null && typeof(Object).IsAssignableFrom(type))
					return type;
				Type[] all;
				try
				{
					all = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					all = e.Types;
				}
				foreach (var t in all)
					if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
						return t;
			}
			return null;
		}

		/// <summary>Sets fields or properties by name; a UnityEngine.Object value is a resource path, or "@Child/Sub" inside the prefab.</summary>
		static void SetFields(object target, JObject fields, GameObject root)
		{
			if (fields == null)
				return;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (var pair in fields)
			{
				FieldInfo field = null;
				PropertyInfo property = null;
				for (var t = target.GetType(); t != null && field == null && property == null; t = t.BaseType)
				{
					field = t.GetField(pair.Key, flags);
					property = field == null ? t.GetProperty(pair.Key, flags) : null;
				}
				if (field != null)
					field.SetValue(target, Convert(pair.Value, field.FieldType, root));
				else if (property != null && property.CanWrite)
					property.SetValue(target, Convert(pair.Value, property.PropertyType, root));
				else
					Debug.LogWarning("No field " + pair.Key + " on " + target.GetType().Name);
			}
		}

		static object Convert(JToken value, Type type, GameObject root)
		{
			if (value.Type == JTokenType.Null)
				return null;
			if (typeof(Object).IsAssignableFrom(type) && value.Type == JTokenType.String)
			{
				var path = (string)value;
				if (!path.StartsWith("@") || root == null)
					return Load(path, type);
				var node = path.Length == 1 ? root.transform : root.transform.Find(path.Substring(1));
				if (node == null || type == typeof(GameObject))
					return node == null ? null : node.go;
				return node.GetComponent(type);
			}
			var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null && typeof(Object).IsAssignableFrom(element) && value is JArray)
			{
				var items = (JArray)value;
				var list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					var item = Convert(items[i], element, root);
					if (type.IsArray)
						list[i] = item;
					else
						list.Add(item);
				}
				return list;
			}
			return value.ToObject(type);
		}
	}
}
