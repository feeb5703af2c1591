/*
 * Serves project-wide settings stored as a ScriptableObject asset, such as server addresses, SDK
 * keys, game type and versions, through a lazily loaded static instance.
 */
using UnityEngine;

public class Configuration : ScriptableObject
{
    public AndroidPlatform androidPlatform;
    public string applicationNameForDialogs;
    public string applicationVersion = "1.0";

    public string applovinSdkKey1;
    public string applovinSdkKey2;
    public string applovinSdkKey3;

    public string appsFlyerDevKey;

    public string configServer;
    public string assetBundlesServer;

    public string bundleIdentifier;

    /// <summary>
    /// Returns EN whatever is serialized in the asset.
    /// </summary>
    public Language defaultLanguage
    {
        get
        {
            return Language.EN;
        }
    }

    public bool debug;
    public bool debugPanel;

    public TextAsset gameFlow;
    public GameType gameType;
    public string[] localAssetBundles;
    public string packageId;
    public string productName;
    public string supportMail = "support@mailhost.example";
    public string vungleId;
    public int configVersion;
    public int gameConfigVersion;

    #region singleton

    private static Configuration instance;
    private const string ASSET_NAME = "Configuration/Configuration";

    public static Configuration Instance
    {
        get
        {
            // The asset is loaded from Resources on first access and kept. If loading yields null,
            // each later access tries again.
            if(instance == null)
            {
                instance = (Configuration)Resources.Load(ASSET_NAME);
            }
            return instance;
        }
    }
    #endregion singleton
}
