// Stand-in for the Unity engine: AnimationClip, a named length.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		/// <summary>In seconds.</summary>
		public float length { get; set; }
	}
}
