using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Bonus popup that also advertises the promoted ("sync") game: install launches it, close hides.
/// Hided is raised whenever the popup closes.
/// </summary>
public class BonusGamePopup : MonoBehaviour
{
	[SerializeField]
	protected Animation tryNewSlot;

	[SerializeField]
	protected UIButton closeButton;

	[SerializeField]
	protected UIButton installButton;

	[SerializeField]
	protected UILabel syncNameLabel;

	[SerializeField]
	protected UITexture syncTexture;

	public event Action Hided;

	protected virtual void Start()
	{
		EventDelegate.Set(closeButton.onClick, OnCloseButtonClick);
		EventDelegate.Set(installButton.onClick, OnInstallButtonClick);
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		SetSyncInfo();
		StartCoroutine(AnimateAndShow(tryNewSlot, "Open"));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		var handler = Hided;
		if (handler != null)
		{
			handler();
		}
	}

	protected virtual void OnCloseButtonClick()
	{
		Hide();
	}

	protected virtual void OnInstallButtonClick()
	{
		BaseGenericSingleton<SlibBridge>.Instance.LaunchSync(true);
		Hide();
	}

	protected IEnumerator AnimateAndShow(Animation view, string clip)
	{
		view.gameObject.SetActive(true);
		view.Play(clip);
		yield return new WaitForSeconds(view[clip].length);
	}

	protected IEnumerator AnimateAndHide(Animation view, string clip)
	{
		view.Play(clip);
		yield return new WaitForSeconds(view[clip].length);
		view.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the advert view with the name and icon of the last sync info, if any.
	/// </summary>
	protected void SetSyncInfo()
	{
		var info = BaseGenericSingleton<SlibBridge>.Instance.LastSyncInfo;
		if (info != null)
		{
			syncNameLabel.text = info.name;
			syncTexture.mainTexture = info.texture;
		}
	}
}
