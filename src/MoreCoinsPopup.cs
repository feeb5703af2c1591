/*
 * Offers four coin packs when the player runs out. Awake fetches the PaymentManager; if that
 * manager exists but isn't initialized, the popup closes at once and shows game over. Start
 * subscribes to PurchaseSucceeded, binds each button to a purchase of its DozerCoins product and
 * fills each label with that product's price. A successful purchase adds the coins, shows a
 * confirmation, hides the popup and broadcasts GAME_CONTINUE; cancelling shows the game-over score
 * instead.
 */
using UnityEngine;


public class MoreCoinsPopup : MonoBehaviour
{
	#region Fields

	public PopupWithButton PopupWindow;

	[SerializeField]
	protected UIButton buttonCoins1;
	[SerializeField]
	protected UIButton buttonCoins2;
	[SerializeField]
	protected UIButton buttonCoins3;
	[SerializeField]
	protected UIButton buttonCoins4;
	[SerializeField]
	protected UILabel labelCoins1;
	[SerializeField]
	protected UILabel labelCoins2;
	[SerializeField]
	protected UILabel labelCoins3;
	[SerializeField]
	protected UILabel labelCoins4;

	private PaymentManager paymentManager;
	#endregion

	#region Methods

	protected void Awake()
	{
		this.paymentManager = BaseGenericSingleton<PaymentManager>.Instance;

		// If the manager is null, Start skips setup, so the buttons get no handlers and the labels
		// keep their text.
		if (this.paymentManager != null && !this.paymentManager.IsInitialized)
		{
			this.OnClickCancel();
		}
	}

	protected void OnDestroy()
	{
		if (this.paymentManager != null)
		{
			// Matches the subscription made in Start, so a destroyed popup is not called back.
			this.paymentManager.PurchaseSucceeded -= PaymentManager_MinigamePurchaseSucceeded;
		}
	}

	protected void Start()
	{
		if (this.paymentManager != null)
		{
			this.paymentManager.PurchaseSucceeded += PaymentManager_MinigamePurchaseSucceeded;

			SetButtonsEventDelegates();
			InitializePrizeLabels();
		}
	}

	public void OnClickCancel()
	{
		GameOver();
		gameObject.SetActive(false);
	}

	private void PaymentManager_MinigamePurchaseSucceeded(object sender, PurchaseArgs purchaseArgs)
	{
		// The coin amount comes from the purchase arguments, not from which button was pressed.
		Singleton<CoinManager>.Instance.Increase(purchaseArgs.Coins);
		BaseGenericSingleton<PopupsManager>.Instance.purchaseConfirmationPopup.Show(purchaseArgs.Coins, null);
		ContinueGame();
	}

	private void ContinueGame()
	{
		gameObject.SetActive(false);
		// GAME_CONTINUE re-enables NoCoinChecker, Pointer, the pusher animation and the UICoin3D
		// rotation.
		Messenger.Broadcast(EventsCoinPusher.GAME_CONTINUE);
		AudioManager.PlaySound(ConstCoinPusher.SOUND_PURCHASED);
	}

	private void GameOver()
	{
		// Shows the final score, plays the score sound and stops all playlists.
		PopupWindow.Show(Singleton<ScoreCounter>.Instance.Score);
		AudioManager.PlaySound(ConstCoinPusher.SOUND_SCORE);
		BaseGenericSingleton<AudioManager>.Instance.StopAllPlaylist();
	}

	private void InitializePrizeLabel(UILabel label, string sku)
	{
		// The label shows the store's price string for the product id.
		label.text = this.paymentManager.GetProductPriceById(sku);
	}

	private void InitializePrizeLabels()
	{
		InitializePrizeLabel(this.labelCoins1, this.paymentManager.DozerCoins1);
		InitializePrizeLabel(this.labelCoins2, this.paymentManager.DozerCoins2);
		InitializePrizeLabel(this.labelCoins3, this.paymentManager.DozerCoins3);
		InitializePrizeLabel(this.labelCoins4, this.paymentManager.DozerCoins4);
	}

	private void OnClick1()
	{
		// Each button buys the product paired with its label, tagged with the Dozer purchase
		// source.
		this.paymentManager.Purchase(this.paymentManager.DozerCoins1, PurchaseSource.Dozer);
	}

	private void OnClick2()
	{
		this.paymentManager.Purchase(this.paymentManager.DozerCoins2, PurchaseSource.Dozer);
	}

	private void OnClick3()
	{
		this.paymentManager.Purchase(this.paymentManager.DozerCoins3, PurchaseSource.Dozer);
	}

	private void OnClick4()
	{
		this.paymentManager.Purchase(this.paymentManager.DozerCoins4, PurchaseSource.Dozer);
	}

	private void SetButtonsEventDelegates()
	{
		// Set replaces any delegates already on a button instead of adding to them.
		EventDelegate.Set(this.buttonCoins1.onClick, new EventDelegate.Callback(OnClick1));
		EventDelegate.Set(this.buttonCoins2.onClick, new EventDelegate.Callback(OnClick2));
		EventDelegate.Set(this.buttonCoins3.onClick, new EventDelegate.Callback(OnClick3));
		EventDelegate.Set(this.buttonCoins4.onClick, new EventDelegate.Callback(OnClick4));
	}
	#endregion
}
