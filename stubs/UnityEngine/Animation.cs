// Stand-in for the Unity engine: the legacy Animation component; plays named clips of known length (moves nothing) and sends their events.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		/// <summary>Length of a clip the scene or prefab data does not list.</summary>
		public const float DefaultLength = 0.5f;

		/// <summary>Scene/prefab data, e.g. [{ "name": "Show", "length": 0.8 }]; the first is the default clip.</summary>
		public AnimationClip[] clips = new AnimationClip[0];

		/// <summary>Playing animations whose clip has events; EngineHost.Frame samples them after Update.</summary>
		static readonly List<Animation> sampled = new List<Animation>();

		Dictionary<string, AnimationState> states;
		string playing;
		float startTime, endTime, passed;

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
			startTime = Time.time;
			passed = 0;
			var played = this[animation].clip;
			endTime = played.wrapMode == WrapMode.Loop ? float.PositiveInfinity : startTime + played.length;
			if (played.events.Length > 0 && !sampled.Contains(this))
				sampled.Add(this);
			return true;
		}

		/// <summary>Sends each event whose time play passed since the last frame, once per cycle.</summary>
		internal static void SendEvents()
		{
			foreach (var animation in sampled.ToArray())
			{
				var played = animation.playing != null && !animation.destroyed ? animation[animation.playing].clip : null;
				if (played == null || played.events.Length == 0)
				{
					sampled.Remove(animation);
					continue;
				}
				float from = animation.passed, to = Mathf.Min(Time.time, animation.endTime) - animation.startTime;
				animation.passed = to;
				for (float cycle = (float)System.Math.Floor(from / played.length) * played.length; cycle <= to; cycle += played.length)
					foreach (var e in played.events)
						if (cycle + e.time > from && cycle + e.time <= to && animation.playing != null)
							animation.gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void Stop() { playing = null; }
	}
}
