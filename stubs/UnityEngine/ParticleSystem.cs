// Stand-in for the Unity engine: ParticleSystem; keeps whether it plays, emits nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { Set(withChildren, true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Set(withChildren, false); }

		/// <summary>There are no particles to remove.</summary>
		public void Clear() { }

		void Set(bool withChildren, bool playing)
		{
			foreach (var system in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
				system.isPlaying = playing;
		}
	}
}
