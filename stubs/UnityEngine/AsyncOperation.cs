// Stand-in for the Unity engine: AsyncOperation (work done a set number of frames on; yield waits for it).
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		readonly int frames;
		int left;
		Action action;
		internal bool isLevel;

		/// <summary>An operation already done.</summary>
		internal AsyncOperation() { }

		internal AsyncOperation(int frames, Action action)
		{
			this.frames = left = frames;
			this.action = action;
			EngineHost.operations.Add(this);
		}

		public bool isDone { get { return left == 0; } }
		public float progress { get { return frames == 0 ? 1f : (float)(frames - left) / frames; } }

		internal void Tick()
		{
			if (left == 0 || --left > 0)
				return;
			var a = action;
			action = null;
			a();
		}
	}
}
