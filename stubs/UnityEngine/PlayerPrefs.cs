// Stand-in for the Unity engine: PlayerPrefs (a JSON file in EngineHost.DataPath, written on every change).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Data
		{
			get
			{
				var file = FilePath;
				if (data == null || loadedFrom != file)
				{
					loadedFrom = file;
					data = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : null;
					data = data ?? new Dictionary<string, object>();
				}
				return data;
			}
		}

		internal static void Drop() { data = null; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Data.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Data.TryGetValue(key, out v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, (double)value); }
		public static void SetString(string key, string value) { Set(key, value); }

		static void Set(string key, object value)
		{
			Data[key] = value;
			// Each Set rewrites the whole file at once; Unity keeps changes in memory until Save
			// is called or the application quits.
			Save();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data)); }
	}
}
