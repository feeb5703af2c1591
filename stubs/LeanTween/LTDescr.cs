// Stand-in for the LeanTween plug-in: a pending delayed call.
using System;
using UnityEngine;

/// <summary>One pending call.</summary>
public class LTDescr
{
	public readonly GameObject gameObject;
	public float delay;
	public readonly Action callback;

	public LTDescr(GameObject gameObject, float delay, Action callback)
	{
		this.gameObject = gameObject;
		this.delay = delay;
		this.callback = callback;
	}
}
