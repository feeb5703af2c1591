// Stand-in for the Unity engine: YieldInstruction (base of what coroutines yield).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
