/*
 * Not-enough-coins popup. When enabled in prch mode it plays a sound and its show animation; in
 * any other mode it goes straight to the game-over dialog and hides. "Get coins" plays the hide
 * animation and then opens BuyCoinsPopup, while "No thanks" plays it and then shows game over.
 */
using UnityEngine;

using System.Collections;

public class NotEnoughCoinPopup : MonoBehaviour
{
	#region Fields

	public GameObject BuyCoinsPopup;
	public PopupWithButton PopupWindow;

	private Animation anim;


	#endregion


	#region Methods

	protected void Awake()
	{
		anim = GetComponent<Animation>();
	}

	protected void OnEnable()
	{
		if (ApplicationManager.Instance.CurrentMode == ApplicationManager.Mode.prch)
		{
			AudioManager.PlaySound(ConstCoinPusher.SOUND_NOT_ENOUGH_COIN);
			anim.Play(@"NotEnoughCoinsPopup-Show");
		}
		else
		{
			ShowGameOverDialog();
			gameObject.SetActive(false);
		}
	}

	public void OnClickGetCoins()
	{
		AudioManager.PlaySound(ConstCoinPusher.SOUND_CLICK_BUTTON);
		StartCoroutine(BuyCoins());
	}

	public void OnClickNoThanks()
	{
		AudioManager.PlaySound(ConstCoinPusher.SOUND_CLICK_BUTTON);
		StartCoroutine(GameOver());
	}

	private IEnumerator BuyCoins()
	{
		yield return StartCoroutine(PlayHideAnimation());

		ShowBuyCoinsPopup();

		// Deactivation comes last, because disabling this GameObject stops its coroutines and
		// animation.
		gameObject.SetActive(false);
	}

	private IEnumerator PlayHideAnimation()
	{
		anim.Play(ConstCoinPusher.ANIM_NECP_HIDE);
		// Waits for the hide clip's length, so the next popup appears after this one is gone.
		yield return new WaitForSeconds(anim[ConstCoinPusher.ANIM_NECP_HIDE].length);
	}

	private void ShowBuyCoinsPopup()
	{
		BuyCoinsPopup.SetActive(true);
		AudioManager.PlaySound(ConstCoinPusher.SOUND_BUY_COINS_POPUP);
	}

	private void ShowGameOverDialog()
	{
		// Shows the final score, plays the score sound and stops all playlists.
		PopupWindow.Show(Singleton<ScoreCounter>.Instance.Score);
		AudioManager.PlaySound(ConstCoinPusher.SOUND_SCORE);
		BaseGenericSingleton<AudioManager>.Instance.StopAllPlaylist();
	}
	#endregion


	#region Coroutines

	private IEnumerator GameOver()
	{
		yield return StartCoroutine(PlayHideAnimation());

		ShowGameOverDialog();

		gameObject.SetActive(false);
	}
	#endregion
}
