// Stand-in for the Unity engine: AnimationState, a clip as one Animation plays it.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		public AnimationState(AnimationClip clip) { this.clip = clip; }

		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}
}
