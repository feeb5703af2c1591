/*
 * Bridges the game to a native Android class through static calls for queries, launches and event
 * tracking, and runs the preload of sync game info. Start subscribes to level loads and starts a
 * coroutine that waits for the native side; whichever comes first calls PreloadSync while
 * preloadStarted is false. LoadSyncInfo then waits for native sync and tag readiness, parses the
 * JSON info, fills gaps from tags and defaults, and starts texture loading. LaunchSync resets this
 * state and can ask for a new preload on resume. In the Unity editor no native call is made, and
 * the helpers return fixed values.
 */
using System;
using System.Collections;
using Symphony.Unity.Common.Networking;
using UnityEngine;

public class SlibBridge : BaseGenericSingleton<SlibBridge>
{
    public event Action<CacheAssetData> AssetCached;

    public string defaultGameName;
    public Texture2D defaultTexture;
    public Texture2D defaultSplash;

    private SyncGameInfo currentSyncInfo;

    private bool needToPreloadAfterUnpause;
    private bool preloadStarted;

    /// <summary>
    /// Setting null clears only the current info. LastSyncInfo keeps the most recent non-null
    /// value, so it stays readable after LaunchSync disposes the current one.
    /// </summary>
    private SyncGameInfo CurrentSyncInfo
    {
        get { return currentSyncInfo; }
        set
        {
            currentSyncInfo = value;
            if (value != null)
                LastSyncInfo = value;
        }
    }

    public SyncGameInfo LastSyncInfo { get; private set; }

    public bool IsNeedToShowAdAfterStart { get; private set; }

    /// <summary>
    /// On resume after LaunchSync(true), the flag is cleared once and a preload starts unless
    /// native sync is already ready. In that case preloadStarted stays false, and the next level
    /// load starts the preload.
    /// </summary>
    protected void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && needToPreloadAfterUnpause)
        {
            needToPreloadAfterUnpause = false;
            if (!IsSyncReady())
                PreloadSync();
        }
    }

    protected void Start()
    {
        // Level loads are a second trigger for PreloadSync, besides the readiness coroutine.
        BaseGenericSingleton<ScenesManager>.Instance.LevelLoaded += ScenesManager_LevelLoaded;
        // Read once at start. In the editor this is true, because the bool helper returns true
        // there.
        IsNeedToShowAdAfterStart = IsNotificationSync();
        // Must be set before the coroutine runs, since the tag wait and the preload both read it.
        tagConfigProvider = BaseGenericSingleton<ResourcesManager>.Instance;
        StartCoroutine(InitializeAndStartPreload());
    }



    public static bool IsTestMode()
    {
        return CallStaticIntToBool("IsLightMode");
    }
    public string GetLocale()
    {
        return CallStaticString("GetLocale");
    }
    public bool IsSlotMode()
    {
        return CallStaticIntToBool("IsSlotMode");
    }

    public string GetGhcnf()
    {
        return CallStaticString("GetGHCNF");
    }

    public void PushGhcnf(string data)
    {
        CallStatic("PushGHCNF", true, data);
    }

    public static bool IsHybridConfigurationReady()
    {
        return CallStaticIntToBool("IsHCNF_Ready");
    }

    public void LaunchPckg(string package)
    {
        Analytic.SendEventFormat("hybrid_app_cold_start_{0}", package);
        CallStatic("LaunchPckg", true, package);
    }

    public string GetAssetLocalUrl(string assetName)
    {
        return CallStaticString("GetAsset_URL", assetName);
    }

    public void CacheAsset(string assetName, string assetUrl)
    {
        CallStatic("CacheAsset", true, assetName, assetUrl);
    }

    /// <summary>
    /// Called with a JSON payload from the native side. HasError is the inverse of asset_success,
    /// and the result goes to AssetCached subscribers.
    /// </summary>
    public void OnAssetLoaded(string item)
    {
        IDataSerializer serializer = new JSONDataSerializer();
        CacheAssetNativeData nativeData = serializer.Deserialize<CacheAssetNativeData>(item);
        CacheAssetData data = new CacheAssetData
        {
            AssetName = nativeData.asset_name,
            LocalUrl = nativeData.asset_url,
            Error = nativeData.asset_reason,
            HasError = !nativeData.asset_success
        };
        OnAssetCached(data);
    }

    private void OnAssetCached(CacheAssetData data)
    {
        // Copying the event to a local keeps the null check and the call on the same delegate.
        var handler = AssetCached;
        if (handler != null) handler(data);
    }

    public string GetHybridUnorderedSecretPortals(string packageName)
    {
        return CallStaticString("GetUnorderedSync", packageName);
    }

    public string GetHybridSecretPortal(string packageName)
    {
        return CallStaticString("GetSyncSlot", packageName);
    }

    public bool IsSyncSlotAvailable()
    {
        return CallStaticIntToBool("IsSyncSlotAvailable");
    }

    public string GetHybridConfiguration()
    {
        return CallStaticString("GetHCNF");
    }

    public static string GetPackageName()
    {
        return CallStaticString("GetPackageName");
    }

    public static bool IsNotificationSync()
    {
        return CallStaticIntToBool("IsNotificationSync");
    }

    public static bool IsTvMode()
    {
        return CallStaticIntToBool("IsTVMode");
    }

    public static bool IsSyncReady()
    {
        return CallStaticIntToBool("IsSyncReady");
    }

    public static void LaunchRater()
    {
        CallStatic("LaunchRater", true);
    }

    /// <summary>
    /// Clears preloadStarted and disposes the current info, so a later preload fetches fresh info.
    /// That preload runs on resume when startPreload is true, or on the next level load.
    /// </summary>
    public void LaunchSync(bool startPreload)
    {
        CallStatic("LaunchSync", true);
        preloadStarted = false;
        ClearCurrentSync();
        needToPreloadAfterUnpause = startPreload;
    }

    public static void SendOfferEvent(string category, string gavent, string action, int converted)
    {
        CallStatic("SendOfferEvent", true, category, gavent, action, (long)converted);
    }

    public static void TrackEvent(string eventName, long optInfo = 0)
    {
        // Passes false for sendError, so a failed tracking call is swallowed without logging.
        CallStatic("SendEvent", false, eventName, optInfo);
    }

    /// <summary>
    /// True when the native side reports ready and, for the Hybrid game type only, the hybrid
    /// configuration is also ready. In the editor both checks return true.
    /// </summary>
    public static bool IsComponentReady()
    {
        if (IsNativeComponentReady())
        {
            if (Configuration.Instance.gameType == GameType.Hybrid)
            {
                if (IsHybridConfigurationReady())
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// No current info gives false. Otherwise the texture is required when withTexture is set and
    /// the splash when withSplash is set, so the defaults (true, false) check only the icon
    /// texture.
    /// </summary>
    public bool IsSyncDataReady(bool withTexture = true, bool withSplash = false)
    {
        bool result = true;
        if (CurrentSyncInfo != null)
        {
            if (CurrentSyncInfo.texture == null && withTexture)
            {
                result = false;
            }
            if (CurrentSyncInfo.splashTexture == null && withSplash)
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    private void SetNotificationText()
    {
        // Tag lookups use the lower-cased locale as their second argument.
        string lang = GetLocale().ToLower();
        string title;
        string message;
        string forceCloseTitle;
        string forceCloseMessage;

        bool titleReady = tagConfigProvider.TryGetObjectByTag("notification_ttl", lang, out title);
        bool messageReady = tagConfigProvider.TryGetObjectByTag("notification_msg", lang, out message);
        bool forceCloseTitleReady = tagConfigProvider.TryGetObjectByTag("notification_fc_ttl", lang, out forceCloseTitle);
        bool forceCloseMessageReady = tagConfigProvider.TryGetObjectByTag("notification_fc_msg", lang, out forceCloseMessage);

        // A missing tag is reported, but the native call below still runs with whatever the four
        // out values hold.
        if (!titleReady || !messageReady || !forceCloseTitleReady || !forceCloseMessageReady)
        {
            string error = "Failed to get notification text from tags.";
            Analytic.SendEvent(error);
            Logger.LogError(error);
        }


        CallStatic("SetNotificationText", true, title, message, forceCloseTitle, forceCloseMessage);

    }

    private void TakeIscn()
    {
        try
        {
            bool isIscnGameAllowed;
            // The bundle-specific tag wins and the shared tag is the fallback; with neither, the
            // feature stays off.
            if (!tagConfigProvider.TryGetObjectByTag(string.Concat("isnc_allowed_", Configuration.Instance.bundleIdentifier), out isIscnGameAllowed))
                if (!tagConfigProvider.TryGetObjectByTag("isnc_allowed", out isIscnGameAllowed))
                    isIscnGameAllowed = false;

            if (isIscnGameAllowed)
            {
                string iscnToken;
                string iscnUrl;

                var tokenReady = tagConfigProvider.TryGetObjectByTag("isnc_token", out iscnToken);
                var urlReady = tagConfigProvider.TryGetObjectByTag("isnc_url", out iscnUrl);

                // Both the token and the URL are needed for the native call. Any exception in this
                // method is reported instead of propagating.
                if (tokenReady && urlReady)
                {
                    CallStatic("TakeISCN", true, iscnToken, iscnUrl);
                }
                else
                {
                    ReportError("Failed to take ISCN");
                }

            }
        }
        catch (Exception ex)
        {
            ReportError("Failed to take ISCN " + ex.Message);
        }

    }

    private void ReportError(string message)
    {
        Logger.LogError(message);
        Analytic.SendEvent(message);
    }

    private IEnumerator InitializeTags()
    {
        // Polls each frame until the tag configuration is ready, then sets the notification text
        // before the other tag-based step.
        while (!tagConfigProvider.IsTagConfigReady)
        {
            yield return null;
        }

        SetNotificationText();
        TakeIscn();
    }

    private IEnumerator InitializeAndStartPreload()
    {
        // The do-while waits at least one second before the first readiness check, then checks
        // once per second.
        do
        {
            yield return new WaitForSeconds(1);
        } while (!IsComponentReady());

        StartCoroutine(InitializeTags());

        // Skipped if a level load has already started the preload.
        if (!preloadStarted)
            PreloadSync();
    }

    private static bool IsNativeComponentReady()
    {
        return CallStaticIntToBool("IsReady");
    }

    private SyncGameInfo DeserializeSyncGameInfo(string info)
    {
        // Returns null for empty input or for JSON that fails to parse, after logging and sending
        // an analytics event.
        SyncGameInfo gameInfo = null;
        if (!string.IsNullOrEmpty(info))
        {
            IDataSerializer serializer = new JSONDataSerializer();
            try
            {
                gameInfo = serializer.Deserialize<SyncGameInfo>(info);
            }
            catch (Exception)
            {
                Logger.LogErrorFormat("Failed to deserealize info from string {0}", Logger.LogSubsystem.ADVERTIZER, info);
                Analytic.SendEvent("Failed to deserialize json", 113);
            }
        }
        else
        {
            Logger.LogError("info string is empty", Logger.LogSubsystem.ADVERTIZER);
            Analytic.SendEvent("Sync info is null or empty", 112);
        }
        return gameInfo;
    }

    private void DeserealizeAndLoadTexture(string info)
    {
        SyncGameInfo gameInfo = DeserializeSyncGameInfo(info);

        // Null info falls back to the default info, whose textures are already set, so
        // IsSyncDataReady can succeed without any download. In the editor the empty info string
        // always takes this path.
        if (gameInfo != null)
        {
            CurrentSyncInfo = gameInfo;
            if (string.IsNullOrEmpty(CurrentSyncInfo.name))
            {
                Analytic.SendEvent("Name is null or empty", 114);
                CurrentSyncInfo.name = defaultGameName;
            }

            SyncGameInfo tagSync;
            // When the tag config holds an entry under the game id, its non-empty icon and splash
            // URLs replace those from the native info.
            if (!string.IsNullOrEmpty(CurrentSyncInfo.id) &&
                tagConfigProvider.TryGetObjectByTag(CurrentSyncInfo.id, out tagSync))
            {
                CurrentSyncInfo.icon = SelectBestValue(tagSync.icon, CurrentSyncInfo.icon);
                CurrentSyncInfo.splash = SelectBestValue(tagSync.splash, CurrentSyncInfo.splash);
            }

            // Starts the icon and splash downloads as coroutines on this component.
            CurrentSyncInfo.Load(this, defaultTexture, defaultSplash);
        }
        else
        {
            CurrentSyncInfo = GetDefaultSyncInfo();
        }
    }

    /// <summary>
    /// Returns the first value unless it is null or empty: ("", "b") gives "b", and ("a", "b")
    /// gives "a".
    /// </summary>
    private string SelectBestValue(string value1, string value2)
    {
        if (string.IsNullOrEmpty(value1))
        {
            return value2;
        }
        else
        {
            return value1;
        }
    }

    private SyncGameInfo GetDefaultSyncInfo()
    {
        return new SyncGameInfo
        {
            texture = defaultTexture,
            name = defaultGameName,
            splashTexture = defaultSplash
        };
    }

    /// <summary>
    /// Disposing stops texture loading and frees its WWW requests before the reference is dropped.
    /// </summary>
    private void ClearCurrentSync()
    {
        if (CurrentSyncInfo != null)
        {
            CurrentSyncInfo.Dispose();
            CurrentSyncInfo = null;
        }
    }

    private void PreloadSync()
    {
        // Set first so that later level loads and the readiness coroutine skip a second preload
        // until LaunchSync clears the flag.
        preloadStarted = true;
        CallNativePreloadFunction();
        StartCoroutine(LoadSyncInfo());
    }

    private void CallNativePreloadFunction()
    {
        CallStatic("PreloadSync", true);
    }

    private void ScenesManager_LevelLoaded()
    {
        if (!preloadStarted)
            PreloadSync();
    }

    private static string GetAdditionalSyncInfo()
    {
        return CallStaticString("GetAdditionalSyncInfo");
    }

    private IEnumerator LoadSyncInfo()
    {
        // Polls once per second until both native sync and the tag config are ready. Reaching this
        // point cancels any pending resume preload.
        while (!IsSyncReady() || !tagConfigProvider.IsTagConfigReady)
        {
            yield return new WaitForSeconds(1);
        }
        needToPreloadAfterUnpause = false;
        string info = GetAdditionalSyncInfo();

        DeserealizeAndLoadTexture(info);
    }

    private static void CallStatic(string methodName, bool sendError, params object[] args)
    {
        // In the editor the call is skipped. Outside it, exceptions are caught and reported only
        // when sendError is true.
        if (Application.isEditor)
            return; // Just supressing exceptions in Unity editor

        try
        {
            AndroidJavaClass.CallStatic(methodName, args);
        }
        catch (Exception exc)
        {
            if (sendError)
            {
                Analytic.SendEvent("error during slib bridge function call", 100);
                Logger.LogError(exc.Message);
            }
        }
    }

    private static bool CallStaticIntToBool(string methodName, params object[] args)
    {
        if (Application.isEditor)
            return true; // Just supressing exceptions in Unity editor

        try
        {
            // Any positive int counts as true. Editor runs return true, and failed calls return
            // false after reporting.
            return AndroidJavaClass.CallStatic<int>(methodName, args) > 0;
        }
        catch (Exception exc)
        {
            Analytic.SendEvent("error during slib bridge function call", 100);
            Logger.LogError(exc.Message);
        }
        return false;
    }

    private static AndroidJavaClass AndroidJavaClass
    {
        get
        {
            // The Java class handle is created on first use and shared by all static calls.
            if (androidJavaClass == null)
            {
                androidJavaClass = new AndroidJavaClass("com.unitybridge.android.Bridge");
            }
            return androidJavaClass;
        }
    }

    private static string CallStaticString(string methodName, params object[] args)
    {
        if (Application.isEditor)
            return string.Empty; // Just supressing exceptions in Unity editor

        try
        {
            // Editor runs and failed calls both yield an empty string.
            return AndroidJavaClass.CallStatic<string>(methodName, args);
        }
        catch (Exception exc)
        {
            Analytic.SendEvent("error during slib bridge function call", 100);
            Logger.LogError(exc.Message);
        }
        return String.Empty;
    }

    private static AndroidJavaClass androidJavaClass;

    private ITagConfigProvider tagConfigProvider;

    /// <summary>
    /// Holds the fields that OnAssetLoaded reads from the deserialized JSON.
    /// </summary>
    public class CacheAssetNativeData
    {
        public string asset_name;
        public string asset_reason;
        public bool asset_success;
        public string asset_url;
    }
}
