// Stand-in for the Unity engine: AnimationClip, a named length with its events.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		/// <summary>In seconds.</summary>
		public float length { get; set; }

		/// <summary>Loop plays the clip over and over until stopped.</summary>
		public WrapMode wrapMode { get; set; }

		/// <summary>Messages sent to the playing GameObject as play passes their time, in every cycle.</summary>
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}
}
