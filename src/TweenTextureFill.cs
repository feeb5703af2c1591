/*
 * An NGUI tweener that animates a UITexture's fill amount from its value at start to a target.
 */
using UnityEngine;

public class TweenTextureFill : UITweener
{
	public UITexture line;
	private float from;
	private float to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Linear blend by the tween factor; from 0 to 0.8 at factor 0.25 gives a fill of 0.2.
		line.fillAmount = (from * (1f - factor)) + (to * factor);
	}

	public static TweenTextureFill Begin(UITexture texture, float duration, float progress)
	{
		TweenTextureFill result = UITweener.Begin<TweenTextureFill>(texture.gameObject, duration);
		result.line = texture;
		result.from = texture.fillAmount;
		result.to = progress;

		// A non-positive duration applies the target fill at once and disables the tween.
		if (duration <= 0)
		{
			result.Sample(1, true);
			result.enabled = false;
		}

		return result;
	}
}
