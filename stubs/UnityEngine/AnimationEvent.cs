// Stand-in for the Unity engine: AnimationEvent, a function a clip calls at a time.
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName { get; set; }

		/// <summary>In seconds from the start of the clip.</summary>
		public float time { get; set; }
	}
}
