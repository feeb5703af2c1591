// Stand-in for the Unity engine: ForceMode.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}
}
