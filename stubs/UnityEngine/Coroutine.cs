// Stand-in for the Unity engine: Coroutine (a running routine; yielding it waits for its end).
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Runs its routine one step at a time and resumes it after the frame, time, WWW, operation or
	/// nested coroutine it yielded; a thrown exception is logged and ends it.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		Coroutine waiter, waitingFor;
		int resumeFrame;
		float resumeTime;
		bool endOfFrame;
		WWW www;
		AsyncOperation operation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}

		internal void Step()
		{
			if (done)
				return;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (done)
				return;
			if (!more)
			{
				Stop();
				var w = waiter;
				waiter = null;
				if (w != null)
				{
					w.waitingFor = null;
					w.Step();
				}
				return;
			}
			Wait(routine.Current);
		}

		void Wait(object instruction)
		{
			resumeFrame = Time.frameCount + 1;
			resumeTime = float.MinValue;
			endOfFrame = false;
			www = instruction as WWW;
			operation = instruction as AsyncOperation;
			var nested = instruction as Coroutine;
			if (instruction is IEnumerator)
				nested = owner.StartCoroutine((IEnumerator)instruction);
			if (nested != null && !nested.done)
			{
				waitingFor = nested;
				nested.waiter = this;
			}
			else if (instruction is WaitForSeconds)
				resumeTime = Time.time + ((WaitForSeconds)instruction).seconds;
			else if (instruction is WaitForEndOfFrame)
			{
				endOfFrame = true;
				if (EngineHost.inFrame && !EngineHost.inEndOfFrame)
					resumeFrame--;
			}
		}

		internal void TryResume(bool endPhase)
		{
			if (done || waitingFor != null || endOfFrame != endPhase || Time.frameCount < resumeFrame || Time.time < resumeTime)
				return;
			if ((www != null && !www.isDone) || (operation != null && !operation.isDone))
				return;
			Step();
		}
	}
}
