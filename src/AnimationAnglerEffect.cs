/*
 * A pooled effect built on a legacy Animation component with three clips. The freeze clip plays
 * and then hands over to the looping idle clip. Hide plays the unfreeze clip and returns the
 * object to the pool when that clip ends.
 */
using System.Collections;
using UnityEngine;

public class AnimationAnglerEffect : Effect
{
	[SerializeField]
	protected string idleAnimationName;
	[SerializeField]
	protected string freezeAnimationName;
	[SerializeField]
	protected string unFreezeAnimationName;
	[SerializeField]
	protected Animation animationComponent;

	/// <summary>
	/// Duration is the freeze clip's length, and callers use it to time how long a freeze lasts.
	/// </summary>
	public override float Duration
	{
		get
		{
			return animationComponent[freezeAnimationName].length;
		}
	}

	public override void Use()
	{
		gameObject.SetActive(true);
		FreeToUse = false;
	}

	/// <summary>
	/// A coroutine switches to the idle clip once the freeze clip's length has elapsed.
	/// </summary>
	public override void PlayDefault()
	{
		base.PlayDefault();
		animationComponent.Play(freezeAnimationName);
		base.StartCoroutine(Show());
	}

	private IEnumerator Show()
	{
		var time = animationComponent[freezeAnimationName].length;
		yield return new WaitForSeconds(time);
		animationComponent.Play(idleAnimationName);
	}

	/// <summary>
	/// Free is deferred until the unfreeze clip finishes, so the object stays visible during that
	/// clip.
	/// </summary>
	public override void Hide()
	{
		AudioManager.PlaySound(hideSound);
		animationComponent.Play(unFreezeAnimationName);
		base.StartCoroutine(Unfreeze());
	}

	public override void Idle()
	{
		animationComponent.Play(idleAnimationName);
	}

	private IEnumerator Unfreeze()
	{
		var time = animationComponent[unFreezeAnimationName].length;
		yield return new WaitForSeconds(time);
		Free();
	}
}
