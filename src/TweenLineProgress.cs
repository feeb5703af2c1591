/*
 * An NGUI tweener that animates a Line's Progress from its value at start to a target.
 */
using UnityEngine;

public class TweenLineProgress : UITweener
{
	public Line line;
	private float from;
	private float to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Linear blend by the tween factor; from 0.2 to 1 at factor 0.5 gives 0.6.
		line.Progress = (from * (1f - factor)) + (to * factor);
	}

	public static TweenLineProgress Begin(Line line, float duration, float progress)
	{
		TweenLineProgress result = UITweener.Begin<TweenLineProgress>(line.gameObject, duration);
		result.line = line;
		result.from = line.Progress;
		result.to = progress;

		// A non-positive duration jumps straight to the end value and disables the tween.
		if (duration <= 0)
		{
			result.Sample(1, true);
			result.enabled = false;
		}

		return result;
	}
}
