// Stand-in for NGUI: the tweens the scripts use (TweenPosition, TweenScale, TweenRotation, TweenAlpha).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;

	public Vector3 to;

	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? cachedTransform.position : cachedTransform.localPosition; }
		set
		{
			if (worldSpace)
			{
				cachedTransform.position = value;
			}
			else
			{
				cachedTransform.localPosition = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Vector3.Lerp(from, to, factor);
	}

	/// <summary>
	/// Duration 0 only enables the tween, so the object moves at the next Update; NGUI samples the
	/// end at once and disables it.
	/// </summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = tween.value;
		tween.to = pos;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;

	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localScale = Vector3.Lerp(from, to, factor);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = tween.cachedTransform.localScale;
		tween.to = scale;
		return tween;
	}
}

/// <summary>Turns the local rotation between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;

	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 e = Vector3.Lerp(from, to, factor);
		cachedTransform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
	}
}

/// <summary>Fades the alpha of the widget on the same object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;

	public float to = 1f;

	/// <summary>
	/// Only a UIWidget here counts (none: reads 1, sets nothing); NGUI also fades panels.
	/// </summary>
	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w == null ? 1f : w.color.a;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.color.a = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		return tween;
	}
}
