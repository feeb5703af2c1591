using System.Collections;
using UnityEngine;

/// <summary>
/// Effect driven by an Animation: the show clip plays on Use, the hide clip on Hide, and the effect
/// returns to the pool when the hide clip ends.
/// </summary>
public class AnimationEffect : Effect
{
	[SerializeField]
	protected Animation animationComponent;

	[SerializeField]
	protected string showAnimationName = "Show";

	[SerializeField]
	protected string hideAnimationName = "Hide";

	[SerializeField]
	protected string idleAnimationName;

	public override float Duration
	{
		get { return ClipLength(showAnimationName); }
	}

	public override void Use()
	{
		base.Use();
		PlayDefault();
	}

	public override void PlayDefault()
	{
		Play(showAnimationName);
	}

	public override void Idle()
	{
		Play(idleAnimationName);
	}

	public override void Hide()
	{
		AudioManager.PlaySound(hideSound);
		Play(hideAnimationName);
		StartCoroutine(FreeAfter(ClipLength(hideAnimationName)));
	}

	private IEnumerator FreeAfter(float time)
	{
		yield return new WaitForSeconds(time);
		Free();
	}

	private void Play(string clip)
	{
		if (animationComponent != null && !string.IsNullOrEmpty(clip))
		{
			animationComponent.Play(clip);
		}
	}

	private float ClipLength(string clip)
	{
		if (animationComponent == null || string.IsNullOrEmpty(clip) || animationComponent[clip] == null)
		{
			return 0;
		}

		return animationComponent[clip].length;
	}
}
