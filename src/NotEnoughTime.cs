using UnityEngine;

/// <summary>
/// "Continue?" prompt of the fruit game at time-out. Buying more time (the fruit_time sku of the
/// current multiplier: the first continue buys fruit_time_1, the second fruit_time_2, later ones
/// fruit_time_3) raises the multiplier and broadcasts GAME_CONTINUE. Refusing, or having no store,
/// shows the win splash, whose closing pays out the total.
/// </summary>
public class NotEnoughTime : MonoBehaviour
{
	[SerializeField]
	protected UIButton buyButton;

	[SerializeField]
	protected UIButton noThanksButton;

	[SerializeField]
	protected AnimatedPopup winSplashPopup;

	private PaymentManager paymentManager;
	private string sku;

	public void Show()
	{
		paymentManager = BaseGenericSingleton<PaymentManager>.Instance;

		if (paymentManager == null || !paymentManager.IsInitialized)
		{
			winSplashPopup.Show();
			return;
		}

		EventDelegate.Set(buyButton.onClick, OnClickBuy);
		EventDelegate.Set(noThanksButton.onClick, OnClickNoThanks);
		paymentManager.PurchaseSucceeded += PaymentManager_PurchaseSucceeded;
		gameObject.SetActive(true);
	}

	protected void OnDestroy()
	{
		if (paymentManager != null)
		{
			paymentManager.PurchaseSucceeded -= PaymentManager_PurchaseSucceeded;
		}
	}

	private void OnClickBuy()
	{
		int multiplier = Preferences.Instance.Multiplier;
		sku = multiplier == 1 ? paymentManager.FruitTime1 : multiplier == 2 ? paymentManager.FruitTime2 : paymentManager.FruitTime3;
		paymentManager.Purchase(sku, PurchaseSource.Fruit);
	}

	private void OnClickNoThanks()
	{
		Hide();
		winSplashPopup.Show();
	}

	/// <summary>
	/// The multiplier rises before the broadcast, so the listeners show the new one.
	/// </summary>
	private void PaymentManager_PurchaseSucceeded(object sender, PurchaseArgs purchaseArgs)
	{
		if (purchaseArgs.ProductId != sku)
			return;

		Hide();
		Preferences.Instance.Multiplier++;
		Messenger.Broadcast(Events.GAME_CONTINUE);
	}

	private void Hide()
	{
		paymentManager.PurchaseSucceeded -= PaymentManager_PurchaseSucceeded;
		gameObject.SetActive(false);
	}
}
