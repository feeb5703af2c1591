/*
 * Loads game data from Resources, localization folders, the XML game flow, asset bundles through
 * AssetsBundlesManager, and a JSON tag config. UniqueAwake first initializes the bundle manager
 * from a bundled JSON config and raises Initialized, then starts TagConfigProvider. The provider
 * fetches a versions file from the config server in a coroutine and downloads a zipped tag config
 * only when the remote version is newer than the one stored through PersistenceManager. On network
 * or parsing failures it falls back to the stored or bundled config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class ResourcesManager : BaseGenericSingleton<ResourcesManager>, ITagConfigProvider
{
    /// <summary>
    /// Must be set before Awake, since UniqueAwake calls Initialize on it and the event accessors
    /// use it directly.
    /// </summary>
    public AssetsBundlesManager assetsBundlesManager;
    private TagConfigProvider tagConfigProvider;

    /// <summary>
    /// Subscriptions are forwarded to assetsBundlesManager, so handlers are held by that object and
    /// removed through it.
    /// </summary>
    public event EventHandler<LoadAssetBundleEventArgs> AssetBundleLoaded
    {
        add {assetsBundlesManager.AssetBundleLoaded += value; }
        remove {assetsBundlesManager.AssetBundleLoaded -= value; }
    }

    public event EventHandler<LoadAssetBundleProgressEventArgs> AssetBundleLoadProgress
    {
        add { assetsBundlesManager.AssetBundleLoadProgress += value; }
        remove { assetsBundlesManager.AssetBundleLoadProgress -= value; }
    }

    /// <summary>
    /// Raised once, synchronously within UniqueAwake; a handler added afterwards never sees it, so
    /// also check IsInitialized.
    /// </summary>
    public event Action Initialized;

    public bool CanPreload
    {
        set { assetsBundlesManager.CanPreload = value; }
    }

    public bool IsInitialized { get; private set; }
    /// <summary>
    /// Tag getters read a JObject that stays null until a config has been parsed, so calling them
    /// before this is true throws.
    /// </summary>
    public bool IsTagConfigReady { get { return tagConfigProvider.IsTagConfigReady; } }

    public bool TryGetObjectByTag<T>(string key, out T value)
    {
        return tagConfigProvider.TryGetObjectByTag(key, out value);
    }

    public bool TryGetObjectByTag<T>(string key, string locale, out T value)
    {
        return tagConfigProvider.TryGetObjectByTag(key, locale, out value);
    }

    public T GetObjectByTag<T>(string key)
    {
        return tagConfigProvider.GetObjectByTag<T>(key);
    }

    public static AssetBundlesConfigData LoadConfigFromResources()
    {
        return LoadDataFromJson<AssetBundlesConfigData>("Configuration/AssetBundlesConfig");
    }

    public bool IsAssetBundleNeedToBeLoaded(string assetBundleName)
    {
        return assetsBundlesManager.IsAssetBundleNeedToBeLoaded(assetBundleName);
    }

    public Object Load(string path)
    {
        return Resources.Load(path);
    }

    public void LoadAssetBundle(string assetBundleName)
    {
        assetsBundlesManager.LoadAssetBundle(assetBundleName);
    }

    public List<LocalizationFile> LoadCommonLocalizationFiles(Language language)
    {
        // The enum value's name becomes the folder, so a value EN maps to Localization/EN.
        string path = string.Format("Localization/{0}", language);
        return LoadLocalizationFilesFromFolder(path);
    }

    public Slots.GameFlow.GameFlow LoadGlobalGameFlow()
    {
        // Parses the XML text asset set in Configuration into GameFlowData and converts it with
        // ToGlobalGameFlow; malformed XML throws from Deserialize.
        var serializer = new XmlSerializer(typeof(GameFlowData));
        var text = Configuration.Instance.gameFlow;
        var flow = (GameFlowData)serializer.Deserialize(new StringReader(text.text));
        return flow.ToGlobalGameFlow();
    }

    public GameObject LoadLocalizePrefab(string prefab)
    {
        var path = string.Format("Localization/EN/Prefabs/{0}", prefab);
        return (GameObject) Resources.Load(path);
    }

    protected override void UniqueAwake()
    {
        base.UniqueAwake();
        // Bundles are initialized and Initialized is raised before the tag config starts loading,
        // so tag data may still be pending when Initialized fires.
        LoadAsetBundlesConfig();
        tagConfigProvider = new TagConfigProvider(this);
        tagConfigProvider.Load();
    }

    private static T DataFromJson<T>(string text)
    {
        var converter = new JSONDataSerializer();
        return converter.Deserialize<T>(text);
    }

    private static T LoadDataFromJson<T>(string path)
    {
        // The cast assumes a text asset exists at path; a missing one gives null and text.text
        // throws.
        var text = (TextAsset) Resources.Load(path);
        T data = DataFromJson<T>(text.text);
        Resources.UnloadAsset(text);
        return data;
    }

    private void Initialize(AssetBundlesConfigData config)
    {
        assetsBundlesManager.Initialize(config);
        IsInitialized = true;
        OnInitialized();
    }

    private void LoadAsetBundlesConfig()
    {
        var config = LoadConfigFromResources();
        Initialize(config);
    }

    private List<LocalizationFile> LoadLocalizationFilesFromFolder(string path)
    {
        TextAsset[] textAssets = Resources.LoadAll<TextAsset>(path);
        List<LocalizationFile> result = new List<LocalizationFile>();
        foreach (var textAsset in textAssets)
        {
            // The text is copied to a string before unloading, so each LocalizationFile reads from
            // that string, not from the asset.
            var text = textAsset.text;
            Resources.UnloadAsset(textAsset);
            result.Add(new LocalizationFile(new StringReader(text)));
        }
        return result;
    }

    private void OnInitialized()
    {
        var handler = Initialized;
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Holds the parsed tag config as a JObject and resolves tags from it. Loading runs as
    /// coroutines on the owning ResourcesManager, and the last downloaded config and its version
    /// are kept under two persistence keys.
    /// </summary>
    private class TagConfigProvider : ITagConfigProvider
    {
        private const string LAST_CONFIG_KEY = "TagConfig";
        private const string LAST_CONFIG_VERSION_KEY = "TagConfigVersion";
        private readonly MonoBehaviour contextBehaviour;
        private readonly ResourcesManager resourcesManager;
        private int configVersion;
        private JObject tags;
        private readonly JsonSerializer jsonSerializer;

        public TagConfigProvider(ResourcesManager resourcesManager)
        {
            contextBehaviour = resourcesManager;
            this.resourcesManager = resourcesManager;
            jsonSerializer = new JsonSerializer();
        }

        public bool IsTagConfigReady { get; private set; }

        public bool TryGetObjectByTag<T>(string key, out T value)
        {
            JToken jsonValue;
            // The token is converted to T with a default JsonSerializer, e.g. a number token read
            // as int.
            if (tags.TryGetValue(key, out jsonValue))
            {
                value = jsonValue.ToObject<T>(jsonSerializer);
                return true;
            }
            value = default(T);
            return false;
        }

        public bool TryGetObjectByTag<T>(string key, string locale, out T value)
        {
            // Looks up a locale-specific key first and falls back to the plain key, e.g. key Title
            // with locale DE tries Title_DE, then Title.
            var localeKey = string.Format("{0}_{1}", key, locale);
            if (!TryGetObjectByTag(localeKey, out value))
            {
                return TryGetObjectByTag(key, out value);
            }
            return true;
        }

        public T GetObjectByTag<T>(string key)
        {
            T value;
            if (TryGetObjectByTag(key, out value))
            {
                return value;
            }
            // A missing key yields default(T), so a stored null or zero cannot be told apart from
            // an absent tag; use TryGetObjectByTag when that matters.
            return default(T);
        }

        public void Load()
        {
            var configUrl =  Configuration.Instance.configServer;
            // The URL is a plain concatenation, so configServer must end with a path separator.
            contextBehaviour.StartCoroutine(LoadConfig(configUrl, "config.json"));
        }

        private ConfigData GetConfigDataForCurrentPlatform(string configVersionJson)
        {
            ConfigData result = null;
            try
            {
                // Expects a flat JSON object of strings with AndroidConfigVersion and
                // AndroidConfigPath; these keys are read on every platform.
                var versionsConfig = DataFromJson<Dictionary<string, string>>(configVersionJson);
                configVersion = int.Parse(versionsConfig["AndroidConfigVersion"]);
                string path = versionsConfig["AndroidConfigPath"];
                result = new ConfigData() { ConfigVersion = configVersion, ConfigPath = path };
            }
            catch (Exception ex)
            {
                // A missing key, a non-integer version or invalid JSON lands here; tags are set
                // from the last config and null is returned.
                ReportError("Failed to read versions config " + ex.Message);
                SetTagsFromLastConfig();
            }
            return result;
        }

        private void ReportError(string errror)
        {
            Logger.LogError(errror);
            Analytic.SendEvent(errror, 0);
        }

        private int GetLastConfigVersion()
        {
            var defaultConfigVersion = Configuration.Instance.configVersion;
            return PersistenceManager.GetInt(LAST_CONFIG_VERSION_KEY, defaultConfigVersion);
        }

        private IEnumerator LoadConfig(string configFolder, string configVersionsFileName)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                string configUrl = configFolder + configVersionsFileName;
                using (WWW www = new WWW(configUrl))
                {
                    yield return www;
                    if (www.error == null)
                    {
                        ConfigData data = GetConfigDataForCurrentPlatform(www.text);
                        // Downloads only when the remote version is higher, e.g. with stored 5,
                        // remote 6 downloads while remote 5 reuses the last config.
                        if (data != null && data.ConfigVersion > GetLastConfigVersion())
                        {
                            string url = configFolder + data.ConfigPath;
                            // Yielding the nested coroutine keeps this one running until the tag
                            // config has finished.
                            yield return contextBehaviour.StartCoroutine(LoadTagConfig(url, data.ConfigVersion));
                        }
                        else
                        {
                            SetTagsFromLastConfig();
                        }
                    }
                    else
                    {
                        ReportError("Failed to load versions config from url " + configUrl);
                        SetTagsFromLastConfig();
                    }
                }
            }
            else
            {
                SetTagsFromLastConfig();
            }
        }

        private string LoadConfigJsonFromResources()
        {
            var configFile = (TextAsset) resourcesManager.Load("Configuration/TagConfig");
            return configFile.text;
        }

        private IEnumerator LoadTagConfig(string configUrl, int version)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                using (WWW www = new WWW(configUrl))
                {
                    yield return www;
                    if (www.error == null)
                    {
                        try
                        {
                            // Parsing comes before SaveConfig, so text that fails as JSON throws
                            // first and is never stored.
                            var text = ReadTagConfigFromZip(www.bytes);
                            SetTagsFromText(text);
                            SaveConfig(text, version);
                        }
                        catch (Exception ex)
                        {
                            ReportError("Failed to read config from zip file " + ex.Message);
                            SetTagsFromLastConfig();
                        }
                    }
                    else
                    {
                        ReportError("Failed to load versions config from url " + configUrl);
                        SetTagsFromLastConfig();
                    }
                }
            }
            else
            {
                SetTagsFromLastConfig();
            }
        }
        
        private string ReadTagConfigFromZip(byte[] tagConfigZip)
        {
            using (var stream = new MemoryStream(tagConfigZip))
            using (ZipInputStream zipInputStream = new ZipInputStream(stream))
            {
                // Only the first entry of the archive is read; any further entries are ignored.
                zipInputStream.GetNextEntry();
                byte[] data = StreamUtils.GetBytesFromStream(zipInputStream);
                return Encoding.UTF8.GetString(data, 0, data.Length);
            }
        }

        private void SaveConfig(string config, int version)
        {
            // Save is called right away, so the new config and version persist through
            // PersistenceManager's current store.
            PersistenceManager.SetString(LAST_CONFIG_KEY, config);
            PersistenceManager.SetInt(LAST_CONFIG_VERSION_KEY, version);
            PersistenceManager.Save();
        }

        private void SetTagsFromLastConfig()
        {
            // Stored text wins only when its version exceeds the bundled one. With bundled 3,
            // stored 4 uses the stored text, or the bundled text if the stored one is empty.
            // Stored 3 uses the bundled text as is, and stored 2 uses the bundled text and saves
            // it as version 3 so the stored version catches up.
            var defaultConfigVersion = Configuration.Instance.configVersion;
            var lastSavedConfigVersion = GetLastConfigVersion();
            string configJson;
            if (lastSavedConfigVersion > defaultConfigVersion)
            { 
                configJson = PersistenceManager.GetString(LAST_CONFIG_KEY, null);
                if (string.IsNullOrEmpty(configJson))
                {
                    configJson = LoadConfigJsonFromResources();
                }
            }
            else
            {
                configJson = LoadConfigJsonFromResources();
                if (lastSavedConfigVersion < defaultConfigVersion)
                {
                    SaveConfig(configJson, defaultConfigVersion);
                }
            }
            SetTagsFromText(configJson);
        }

        private void SetTagsFromText(string text)
        {
            // JObject.Parse throws for invalid JSON or a non-object root, so IsTagConfigReady is
            // only set after a successful parse.
            tags = JObject.Parse(text);
            IsTagConfigReady = true;
        }

        /// <summary>
        /// Version and path come from the versions file; ConfigPath is appended to the config
        /// server folder.
        /// </summary>
        private class ConfigData
        {
            public string ConfigPath;
            public int ConfigVersion;
        }
    }
}
