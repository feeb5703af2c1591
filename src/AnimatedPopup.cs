using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Popup whose view opens with the show clip and closes with the hide clip. IsShowing stays true
/// until the hide clip has played; Hided is raised then. The hide waits in real time, so it also
/// ends while offers hold the game time at zero.
/// </summary>
public class AnimatedPopup : MonoBehaviour
{
	public Animation animatedComponent;

	public string showAnimationName = "Show";

	public string hideAnimationName = "Hide";

	public string soundKeyForShowing;

	public string soundKeyForHiding;

	/// <summary>
	/// The content switched on and off; without one the popup's own object is.
	/// </summary>
	public GameObject view;

	private bool showing;
	private bool hiding;
	private int shows;

	public event Action Hided;

	public virtual bool IsShowing
	{
		get { return showing; }
		protected set { showing = value; }
	}

	protected virtual void Start()
	{
	}

	public virtual void Show()
	{
		shows++;
		hiding = false;
		showing = true;
		View.SetActive(true);
		Play(showAnimationName, soundKeyForShowing);
	}

	public virtual void Hide()
	{
		if (showing && !hiding)
		{
			StartCoroutine(HideCoroutine());
		}
	}

	protected IEnumerator HideCoroutine()
	{
		hiding = true;
		var show = shows;
		var time = Play(hideAnimationName, soundKeyForHiding);
		for (float elapsed = 0; elapsed < time; elapsed += Time.unscaledDeltaTime)
		{
			yield return null;
		}

		// A Show during the hide keeps the popup open.
		if (show != shows)
		{
			yield break;
		}

		hiding = false;
		showing = false;
		View.SetActive(false);
		var handler = Hided;
		if (handler != null)
		{
			handler();
		}
	}

	private GameObject View
	{
		get { return view != null ? view : gameObject; }
	}

	/// <summary>
	/// Returns the clip's length, 0 when there is nothing to play.
	/// </summary>
	private float Play(string clip, string soundKey)
	{
		if (!string.IsNullOrEmpty(soundKey))
		{
			AudioManager.PlaySound(soundKey);
		}

		if (animatedComponent == null || string.IsNullOrEmpty(clip))
		{
			return 0;
		}

		animatedComponent.Play(clip);
		return animatedComponent[clip].length;
	}
}
