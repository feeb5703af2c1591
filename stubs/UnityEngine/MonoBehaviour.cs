// Stand-in for the Unity engine: MonoBehaviour (script base; coroutines).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		/// <summary>Runs the routine up to its first yield now; the engine resumes it per yielded instruction.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			routines.Add(c);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in routines.ToArray())
				if (c.routine == routine)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (var c in routines.ToArray())
				c.Stop();
		}
	}
}
