// Stand-in for the Unity engine: GUILayer (the legacy GUI layer of a camera; draws nothing).
namespace UnityEngine
{
	public sealed class GUILayer : Behaviour
	{
	}
}
