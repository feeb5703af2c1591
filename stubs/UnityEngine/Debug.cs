// Stand-in for the Unity engine: Debug (lines go to EngineHost.Log).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			var log = EngineHost.Log;
			// A null EngineHost.Log drops the line, unlike Unity.
			if (log != null)
				log.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
