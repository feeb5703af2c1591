using System.Globalization;
using UnityEngine;

/// <summary>
/// Confirms a purchase with the coins it brought; OK closes it.
/// </summary>
public class PurchaseConfirmationPopup : AnimatedPopup
{
	[SerializeField]
	protected UILabel coinsLabel;

	[SerializeField]
	protected UIButton okButton;

	protected override void Start()
	{
		base.Start();
		EventDelegate.Set(okButton.onClick, Hide);
	}

	public void Show(long coins)
	{
		coinsLabel.text = coins.ToString(CultureInfo.InvariantCulture);
		Show();
	}
}
