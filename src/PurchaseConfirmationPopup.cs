using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Confirms a purchase with the coins it brought; OK closes it and then calls the optional callback.
/// </summary>
public class PurchaseConfirmationPopup : AnimatedPopup
{
	[SerializeField]
	protected UILabel coinsLabel;

	[SerializeField]
	protected UIButton okButton;

	private Action closed;

	protected override void Start()
	{
		base.Start();
		EventDelegate.Set(okButton.onClick, Hide);
	}

	protected void Awake()
	{
		Hided += OnHided;
	}

	public void Show(long coins, Action closed)
	{
		this.closed = closed;
		coinsLabel.text = coins.ToString(CultureInfo.InvariantCulture);
		Show();
	}

	private void OnHided()
	{
		var handler = closed;
		closed = null;
		if (handler != null)
		{
			handler();
		}
	}
}
