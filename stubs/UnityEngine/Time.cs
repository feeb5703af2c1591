// Stand-in for the Unity engine: Time (game time scaled by timeScale; advanced by EngineHost.Frame).
namespace UnityEngine
{
	public static class Time
	{
		internal static float current, delta, unscaledTime, unscaledDelta, scale = 1f, fixedDelta = 0.02f;
		internal static int frames;

		public static float time { get { return current; } }
		public static float deltaTime { get { return delta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static int frameCount { get { return frames; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		/// <summary>
		/// Read-only in this stub, unlike Unity, where fixedDeltaTime can also be set.
		/// </summary>
		public static float fixedDeltaTime { get { return fixedDelta; } }

		internal static void Reset()
		{
			current = delta = unscaledTime = unscaledDelta = 0;
			scale = 1f;
			fixedDelta = 0.02f;
			frames = 0;
		}
	}
}
