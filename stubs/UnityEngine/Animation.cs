// Stand-in for the Unity engine: the legacy Animation component; plays named clips of known length (moves nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		/// <summary>Length of a clip the scene or prefab data does not list.</summary>
		public const float DefaultLength = 0.5f;

		/// <summary>Scene/prefab data, e.g. [{ "name": "Show", "length": 0.8 }]; the first is the default clip.</summary>
		public AnimationClip[] clips = new AnimationClip[0];

		Dictionary<string, AnimationState> states;
		string playing;
		float endTime;

		public AnimationClip clip { get { return this[clips.Length > 0 ? clips[0].name : "Default"].clip; } }

		public bool isPlaying { get { return playing != null && Time.time < endTime; } }

		/// <summary>Any name has a state: an unlisted clip gets the default length.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (states == null)
					states = new Dictionary<string, AnimationState>();
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					var found = System.Array.Find(clips, c => c != null && c.name == name);
					states[name] = state = new AnimationState(found ?? new AnimationClip { name = name, length = DefaultLength });
				}
				return state;
			}
		}

		public AnimationClip GetClip(string name) { return this[name].clip; }

		public bool IsPlaying(string name) { return isPlaying && playing == name; }

		public bool Play() { return Play(clip.name); }

		public bool Play(string animation)
		{
			playing = animation;
			endTime = Time.time + this[animation].length;
			return true;
		}

		public void Stop() { playing = null; }
	}
}
