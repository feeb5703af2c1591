// Stand-in for the Unity engine: QualitySettings (nothing reads the chosen level back).
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) { }
	}
}
