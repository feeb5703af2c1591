// Stand-in for NGUI: UITweener, the base of the tweens; it runs over engine time in Update and then calls onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method;

	public Style style;

	/// <summary>True: runs on unscaled time, so timeScale 0 does not stall it.</summary>
	public bool ignoreTimeScale = true;

	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float factor;

	private float direction = 1f;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Adds the tween to the object (or reuses the one there, keeping its onFinished) and plays it forward from the start.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
		{
			tween = go.AddComponent<T>();
		}
		tween.duration = duration;
		tween.factor = 0f;
		tween.direction = 1f;
		tween.enabled = true;
		return tween;
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		factor += (duration > 0f ? delta / duration : 1f) * direction;
		if (style == Style.Loop && factor > 1f)
		{
			factor -= (float)Math.Floor(factor);
		}
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = factor > 1f ? 2f - factor : -factor;
			direction = -direction;
		}
		if (style == Style.Once && (direction > 0f ? factor >= 1f : factor <= 0f))
		{
			factor = direction > 0f ? 1f : 0f;
			Sample(factor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(factor, false);
		}
	}

	/// <summary>Applies the eased factor (0..1) through OnUpdate.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float f = Math.Max(0f, Math.Min(1f, factor));
		if (method == Method.EaseIn)
		{
			f = 1f - (float)Math.Sin(0.5 * Math.PI * (1f - f));
		}
		else if (method == Method.EaseOut)
		{
			f = (float)Math.Sin(0.5 * Math.PI * f);
		}
		else if (method == Method.EaseInOut)
		{
			f = f - (float)(Math.Sin(2 * Math.PI * f) / (2 * Math.PI));
		}
		OnUpdate(f, isFinished);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>Plays from where the tween stands towards its end (forward) or start (reverse).</summary>
	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = direction < 0f ? 1f : 0f;
		Sample(factor, false);
	}

	public void AddOnFinished(EventDelegate.Callback callback)
	{
		EventDelegate.Add(onFinished, callback);
	}

	public void RemoveOnFinished(EventDelegate del)
	{
		onFinished.Remove(del);
	}
}
