// Stand-in for the Unity engine: Material; keeps its render queue.
namespace UnityEngine
{
	public class Material : Object
	{
		public int renderQueue { get; set; }
	}
}
