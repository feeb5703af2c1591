// Stand-in for the Unity engine: SystemInfo of a mid-range device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		/// <summary>In MB.</summary>
		public static int systemMemorySize { get { return 1024; } }
	}
}
