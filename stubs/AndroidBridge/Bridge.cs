// Stand-in for the game's native Android bridge class com.unitybridge.android.Bridge: answers from public settings the host sets, keeps what is pushed and records what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using com.unity3d.player;
using Newtonsoft.Json;
using UnityEngine;

namespace com.unitybridge.android
{
	public static class Bridge
	{
		/// <summary>Host-side settings (player/ and tests), defaults set by Reset; int answers are 1 for true and 0 for false.</summary>
		public static bool Ready;
		public static bool LightMode;
		public static string Locale;
		public static bool SlotMode;
		public static bool HcnfReady;
		public static string Hcnf;
		public static string PackageName;
		public static bool NotificationSync;
		public static bool TvMode;
		public static bool SyncSlotAvailable;
		public static string SyncSlot;
		public static string UnorderedSync;
		/// <summary>The promoted game's JSON (SyncGameInfo) that GetAdditionalSyncInfo gives once a preload made it ready.</summary>
		public static string SyncInfo;
		/// <summary>Set by PreloadSync, cleared by LaunchSync.</summary>
		public static bool SyncReady;
		/// <summary>The GameObject CacheAsset answers (OnAssetLoaded) by name.</summary>
		public static string CallbackObject;
		/// <summary>Where CacheAsset copies assets; null means "cache" under Application.persistentDataPath.</summary>
		public static string CacheFolder;

		/// <summary>Kept: the pushed GHCNF data and the local file URLs of cached assets by name.</summary>
		public static string Ghcnf;
		public static readonly Dictionary<string, string> CachedAssets = new Dictionary<string, string>();

		/// <summary>Records of what the game sent, in order.</summary>
		public static readonly List<KeyValuePair<string, long>> Events = new List<KeyValuePair<string, long>>();
		/// <summary>Each { category, gavent, action, converted }.</summary>
		public static readonly List<string[]> OfferEvents = new List<string[]>();
		public static readonly List<string> LaunchedPackages = new List<string>();
		/// <summary>Each { title, message, forceCloseTitle, forceCloseMessage }.</summary>
		public static readonly List<string[]> NotificationTexts = new List<string[]>();
		/// <summary>Each { token, url }.</summary>
		public static readonly List<string[]> IscnTaken = new List<string[]>();
		public static int RaterLaunches;
		public static int SyncLaunches;
		public static int Preloads;

		static Bridge()
		{
			Reset();
		}

		/// <summary>Host side: the defaults (ready, not light mode, locale "en", not slot mode, hybrid config ready, callback object "SlibBridge", everything else empty or off) and nothing kept or recorded.</summary>
		public static void Reset()
		{
			Ready = HcnfReady = true;
			LightMode = SlotMode = NotificationSync = TvMode = SyncSlotAvailable = SyncReady = false;
			Locale = "en";
			Hcnf = PackageName = SyncSlot = UnorderedSync = SyncInfo = Ghcnf = "";
			CallbackObject = "SlibBridge";
			CacheFolder = null;
			CachedAssets.Clear();
			Events.Clear();
			OfferEvents.Clear();
			LaunchedPackages.Clear();
			NotificationTexts.Clear();
			IscnTaken.Clear();
			RaterLaunches = SyncLaunches = Preloads = 0;
		}

		public static int IsReady()
		{
			return Ready ? 1 : 0;
		}

		public static int IsLightMode()
		{
			return LightMode ? 1 : 0;
		}

		public static string GetLocale()
		{
			return Locale;
		}

		public static int IsSlotMode()
		{
			return SlotMode ? 1 : 0;
		}

		public static int IsHCNF_Ready()
		{
			return HcnfReady ? 1 : 0;
		}

		public static string GetHCNF()
		{
			return Hcnf;
		}

		public static string GetGHCNF()
		{
			return Ghcnf;
		}

		public static void PushGHCNF(string data)
		{
			Ghcnf = data;
		}

		public static string GetPackageName()
		{
			return PackageName;
		}

		public static int IsNotificationSync()
		{
			return NotificationSync ? 1 : 0;
		}

		public static int IsTVMode()
		{
			return TvMode ? 1 : 0;
		}

		public static int IsSyncSlotAvailable()
		{
			return SyncSlotAvailable ? 1 : 0;
		}

		public static string GetSyncSlot(string packageName)
		{
			return SyncSlot;
		}

		public static string GetUnorderedSync(string packageName)
		{
			return UnorderedSync;
		}

		public static void PreloadSync()
		{
			Preloads++;
			SyncReady = true;
		}

		public static int IsSyncReady()
		{
			return SyncReady ? 1 : 0;
		}

		public static string GetAdditionalSyncInfo()
		{
			return SyncReady ? SyncInfo : "";
		}

		public static void LaunchSync()
		{
			SyncLaunches++;
			SyncReady = false;
			Debug.Log("Bridge: the promoted game launches");
		}

		public static void LaunchPckg(string package)
		{
			LaunchedPackages.Add(package);
		}

		public static void LaunchRater()
		{
			RaterLaunches++;
		}

		public static void SendEvent(string eventName, long optInfo)
		{
			Events.Add(new KeyValuePair<string, long>(eventName, optInfo));
		}

		public static void SendOfferEvent(string category, string gavent, string action, long converted)
		{
			OfferEvents.Add(new string[] { category, gavent, action, converted.ToString() });
		}

		public static void SetNotificationText(string title, string message, string forceCloseTitle, string forceCloseMessage)
		{
			NotificationTexts.Add(new string[] { title, message, forceCloseTitle, forceCloseMessage });
		}

		public static void TakeISCN(string token, string url)
		{
			IscnTaken.Add(new string[] { token, url });
		}

		public static string GetAsset_URL(string assetName)
		{
			string url;
			return CachedAssets.TryGetValue(assetName, out url) ? url : "";
		}

		/// <summary>Copies the asset (file path, file:// or http URL) into the cache folder, then answers OnAssetLoaded on CallbackObject.</summary>
		public static void CacheAsset(string assetName, string assetUrl)
		{
			string reason = null;
			string localUrl = "";
			try
			{
				string file = Path.Combine(CacheFolder ?? Path.Combine(Application.persistentDataPath, "cache"), assetName);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				Uri uri = new Uri(assetUrl, UriKind.RelativeOrAbsolute);
				if (uri.IsAbsoluteUri && !uri.IsFile)
				{
					using (HttpClient client = new HttpClient())
					{
						File.WriteAllBytes(file, client.GetByteArrayAsync(uri).GetAwaiter().GetResult());
					}
				}
				else File.Copy(uri.IsAbsoluteUri ? uri.LocalPath : assetUrl, file, true);
				localUrl = new Uri(Path.GetFullPath(file)).AbsoluteUri;
				CachedAssets[assetName] = localUrl;
			}
			catch (Exception e)
			{
				reason = e.Message;
			}
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["asset_name"] = assetName;
			answer["asset_url"] = localUrl;
			answer["asset_reason"] = reason;
			answer["asset_success"] = reason == null;
			UnityPlayer.UnitySendMessage(CallbackObject, "OnAssetLoaded", JsonConvert.SerializeObject(answer));
		}
	}
}
