// Stand-in for the in-app store plug-in: products at one price; answers come at the next frame; a purchase fails unless the host marks it paid.
using System;
using UnityEngine;

public class IOSInAppPurchaseManager
{
	/// <summary>Host side (tests): the next purchase is paid (then this resets to false).</summary>
	public static bool PayNext;
	/// <summary>Every product's price.</summary>
	const float Price = 0.99f;
	const string CurrencyCode = "USD";

	private static IOSInAppPurchaseManager instance = new IOSInAppPurchaseManager();

	/// <summary>Host side: a fresh store (not loaded, no listeners), nothing paid.</summary>
	public static void Reset()
	{
		instance = new IOSInAppPurchaseManager();
		PayNext = false;
	}

	public static IOSInAppPurchaseManager Instance
	{
		get { return instance; }
	}

	/// <summary>Raised by LoadStore: true when the store is reachable.</summary>
	public event Action<bool> StoreLoaded;
	/// <summary>Raised by BuyProduct with the product id.</summary>
	public event Action<string> PurchaseSucceeded;
	/// <summary>Raised by BuyProduct with the product id and the reason.</summary>
	public event Action<string, string> PurchaseFailed;

	public bool IsStoreLoaded { get; private set; }

	/// <summary>Connects to the store; it fails while the device is offline.</summary>
	public void LoadStore()
	{
		bool online = Application.internetReachability != NetworkReachability.NotReachable;
		NativeCallbacks.Post(delegate
		{
			IsStoreLoaded = online;
			if (StoreLoaded != null) StoreLoaded(online);
		});
	}

	public IOSProductTemplate GetProductById(string id)
	{
		return new IOSProductTemplate { id = id, price = Price, currencyCode = CurrencyCode };
	}

	public void BuyProduct(string id)
	{
		bool paid = IsStoreLoaded && PayNext;
		string reason = IsStoreLoaded ? "not paid" : "store not loaded";
		PayNext = false;
		NativeCallbacks.Post(delegate
		{
			if (paid)
			{
				if (PurchaseSucceeded != null) PurchaseSucceeded(id);
			}
			else if (PurchaseFailed != null) PurchaseFailed(id, reason);
		});
	}
}

public class IOSProductTemplate
{
	public string id;
	public float price;
	public string currencyCode;

	/// <summary>The price as the store shows it, e.g. "0.99 USD".</summary>
	public string localizedPrice
	{
		get { return price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + currencyCode; }
	}
}
