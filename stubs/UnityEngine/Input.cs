// Stand-in for the Unity engine: Input (keys held through EngineHost.PressKey, one frame a press).
namespace UnityEngine
{
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineHost.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.down.Contains(key); }
	}
}
