// Stand-in for the Unity engine: Collider; keeps its enabled flag, detects nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
