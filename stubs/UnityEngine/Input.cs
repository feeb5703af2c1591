// Stand-in for the Unity engine: Input (keys pressed through EngineHost.PressKey, down for one frame).
namespace UnityEngine
{
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineHost.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
	}
}
