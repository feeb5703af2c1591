// Stand-in for the Tapjoy SDK: connection, virtual currency balance and tracking; keeps what it was sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		/// <summary>Host side (tests): the player's currency balance on the Tapjoy side (earned in the offer wall).</summary>
		public static int Balance;
		public static string CurrencyName = "Coins";
		/// <summary>Host side: what the game sent.</summary>
		public static int UserLevel;
		public static readonly List<KeyValuePair<string, long>> Events = new List<KeyValuePair<string, long>>();
		public static readonly List<string[]> Purchases = new List<string[]>();

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;

		public static bool IsConnected { get; private set; }

		/// <summary>Host side: back to the start state (not connected, no balance, no content, no listeners, nothing recorded).</summary>
		public static void Reset()
		{
			IsConnected = false;
			Balance = UserLevel = 0;
			CurrencyName = "Coins";
			Events.Clear();
			Purchases.Clear();
			OnConnectSuccess = OnConnectFailure = null;
			OnGetCurrencyBalanceResponse = OnSpendCurrencyResponse = null;
			OnGetCurrencyBalanceResponseFailure = OnSpendCurrencyResponseFailure = null;
			TJPlacement.Reset();
		}

		/// <summary>Connects unless the device is offline.</summary>
		public static void Connect()
		{
			IsConnected = Application.internetReachability != NetworkReachability.NotReachable;
			Action handler = IsConnected ? OnConnectSuccess : OnConnectFailure;
			if (handler != null) handler();
		}

		public static void GetCurrencyBalance()
		{
			if (!IsConnected)
			{
				if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("not connected");
				return;
			}
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CurrencyName, Balance);
		}

		public static void SpendCurrency(int amount)
		{
			if (!IsConnected || amount > Balance)
			{
				if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure(IsConnected ? "balance too low" : "not connected");
				return;
			}
			Balance -= amount;
			if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CurrencyName, Balance);
		}

		public static void SetUserLevel(int level)
		{
			UserLevel = level;
		}

		public static void TrackEvent(string name, long value)
		{
			Events.Add(new KeyValuePair<string, long>(name, value));
		}

		/// <summary>Kept as { productId, currencyCode, price }.</summary>
		public static void TrackPurchase(string productId, string currencyCode, double price)
		{
			Purchases.Add(new string[] { productId, currencyCode, price.ToString(System.Globalization.CultureInfo.InvariantCulture) });
		}
	}

	/// <summary>A content placement (the offer wall): requested, then shown and dismissed.</summary>
	public class TJPlacement
	{
		/// <summary>Host side (tests): while true, a content request succeeds.</summary>
		public static bool ContentAvailable;

		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement> OnVideoComplete;
		public static event Action<TJPlacement, string> OnVideoError;

		private bool ready;

		internal static void Reset()
		{
			ContentAvailable = false;
			OnRequestFailure = OnVideoError = null;
			OnContentShow = OnContentDismiss = OnVideoStart = OnVideoComplete = null;
		}

		public string Name { get; private set; }

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement { Name = name };
		}

		public void RequestContent()
		{
			ready = ContentAvailable && Tapjoy.IsConnected;
			if (!ready && OnRequestFailure != null) OnRequestFailure(this, "no content available");
		}

		public bool IsContentReady()
		{
			return ready;
		}

		/// <summary>Shows the content, which the user closes at once; shown content is used up.</summary>
		public void ShowContent()
		{
			if (!ready)
			{
				if (OnRequestFailure != null) OnRequestFailure(this, "no content ready");
				return;
			}
			ready = false;
			if (OnContentShow != null) OnContentShow(this);
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}
}
