// Stand-in for the Tapjoy SDK: connection, virtual currency balance, the offer-wall placement and tracking; answers come at the next frame; keeps what it was sent.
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

		/// <summary>Host side: back to the start state (not connected, no balance, content available, no listeners, nothing recorded).</summary>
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
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			NativeCallbacks.Post(delegate
			{
				IsConnected = online;
				Action handler = online ? OnConnectSuccess : OnConnectFailure;
				if (handler != null) handler();
			});
		}

		public static void GetCurrencyBalance()
		{
			bool connected = IsConnected;
			int balance = Balance;
			NativeCallbacks.Post(delegate
			{
				if (!connected)
				{
					if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("not connected");
				}
				else if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CurrencyName, balance);
			});
		}

		public static void SpendCurrency(int amount)
		{
			string error = !IsConnected ? "not connected" : amount > Balance ? "balance too low" : null;
			if (error == null) Balance -= amount;
			int balance = Balance;
			NativeCallbacks.Post(delegate
			{
				if (error != null)
				{
					if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure(error);
				}
				else if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CurrencyName, balance);
			});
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
		/// <summary>Host side (tests): while true (the default), a content request succeeds.</summary>
		public static bool ContentAvailable = true;

		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement> OnVideoComplete;
		public static event Action<TJPlacement, string> OnVideoError;

		private bool ready;

		internal static void Reset()
		{
			ContentAvailable = true;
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
			if (!ready) Failed("no content available");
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
				Failed("no content ready");
				return;
			}
			ready = false;
			NativeCallbacks.Post(delegate
			{
				if (OnContentShow != null) OnContentShow(this);
				if (OnContentDismiss != null) OnContentDismiss(this);
			});
		}

		private void Failed(string error)
		{
			NativeCallbacks.Post(delegate
			{
				if (OnRequestFailure != null) OnRequestFailure(this, error);
			});
		}
	}
}
