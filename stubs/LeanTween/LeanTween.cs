// Stand-in for the LeanTween plug-in: delayed calls that run on scaled engine time and cancel by object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static API; the pending calls live on a hidden runner object in the scene, so a scene load or
/// EngineHost.Reset drops them.
/// </summary>
public class LeanTween : MonoBehaviour
{
	private static LeanTween runner;
	private readonly List<LTDescr> pending = new List<LTDescr>();

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return delayedCall(null, delayTime, callback);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		if (runner == null)
		{
			runner = new GameObject("LeanTween").AddComponent<LeanTween>();
		}
		var descr = new LTDescr(gameObject, delayTime, callback);
		runner.pending.Add(descr);
		return descr;
	}

	public static void cancel(GameObject gameObject)
	{
		if (runner != null)
		{
			runner.pending.RemoveAll(d => ReferenceEquals(d.gameObject, gameObject));
		}
	}

	private void Update()
	{
		foreach (var descr in pending.ToArray())
		{
			if (!pending.Contains(descr))
			{
				continue;
			}
			descr.delay -= Time.deltaTime;
			if (descr.delay <= 0)
			{
				pending.Remove(descr);
				descr.callback();
			}
		}
	}
}
