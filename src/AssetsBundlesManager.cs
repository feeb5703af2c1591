using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads, keeps and unloads asset bundles. A bundle is named either by its name in the bundle
/// config or game flow (its url is then the config's, or assetBundlesServer plus the name) or by
/// its url. A bundle downloaded once this session, or listed in Configuration.localAssetBundles,
/// needs no preload; asking whether one needs it starts that download in the background.
/// </summary>
public class AssetsBundlesManager : MonoBehaviour
{
    private readonly Dictionary<string, AssetBundleData> bundlesData = new Dictionary<string, AssetBundleData>();
    private readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
    private readonly HashSet<string> loading = new HashSet<string>();
    private readonly HashSet<string> cached = new HashSet<string>();
    private bool canPreload = true;

    public event EventHandler<LoadAssetBundleEventArgs> AssetBundleLoaded;
    public event EventHandler<LoadAssetBundleProgressEventArgs> AssetBundleLoadProgress;

    public bool CanPreload
    {
        set { canPreload = value; }
    }

    public void Initialize(AssetBundlesConfigData config)
    {
        config.Cleanup();
        string language = Configuration.Instance.defaultLanguage.ToString().ToLower();
        foreach (var data in config.LocalizationAssetBundles)
        {
            data.SetLanguage(language);
            bundlesData[data.Name] = data;
        }
        foreach (var data in config.SceneBundles)
        {
            bundlesData[data.Name] = data;
        }
        foreach (var data in config.AssetBundles)
        {
            bundlesData[data.Name] = data;
        }
    }

    public bool IsAssetBundleNeedToBeLoaded(string assetBundleName)
    {
        return !bundles.ContainsKey(assetBundleName);
    }

    public bool IsNeedToPreloadAssetBundle(string bundle)
    {
        if (cached.Contains(bundle) || Array.IndexOf(Configuration.Instance.localAssetBundles, bundle) >= 0)
        {
            return false;
        }
        if (canPreload)
        {
            LoadAssetBundle(bundle);
        }
        return true;
    }

    /// <summary>
    /// AssetBundleLoaded follows, also at once for a bundle already loaded and on a failed download.
    /// </summary>
    public void LoadAssetBundle(string bundle)
    {
        if (bundles.ContainsKey(bundle))
        {
            OnAssetBundleLoaded(bundle, null);
        }
        else if (loading.Add(bundle))
        {
            StartCoroutine(Download(bundle));
        }
    }

    public void UnloadBundle(string bundle)
    {
        AssetBundle assetBundle;
        if (bundles.TryGetValue(bundle, out assetBundle))
        {
            bundles.Remove(bundle);
            assetBundle.Unload(false);
        }
    }

    /// <summary>
    /// The url's file name without extension, e.g. "http://host/offers/sale.bundle" gives "sale"; a
    /// bundle name gives itself.
    /// </summary>
    public string GetAssetBundleNameByUrl(string url, int version)
    {
        return Path.GetFileNameWithoutExtension(url.Contains("://") ? new Uri(url).AbsolutePath : url);
    }

    /// <summary>
    /// Null while the bundle is not loaded.
    /// </summary>
    public AssetBundleRequest LoadAssetFromAssetBundleAsync(string assetName, string bundle, Type type)
    {
        AssetBundle assetBundle;
        if (bundles.TryGetValue(bundle, out assetBundle))
        {
            return assetBundle.LoadAsync(assetName, type);
        }
        return null;
    }

    private string GetUrl(string bundle)
    {
        AssetBundleData data;
        if (bundlesData.TryGetValue(bundle, out data))
        {
            return data.GetUrl();
        }
        return bundle.Contains("://") ? bundle : Configuration.Instance.assetBundlesServer + bundle;
    }

    private IEnumerator Download(string bundle)
    {
        string error;
        using (var www = new WWW(GetUrl(bundle)))
        {
            while (!www.isDone)
            {
                OnAssetBundleLoadProgress(bundle, www.progress);
                yield return null;
            }
            var assetBundle = www.assetBundle;
            error = www.error ?? (assetBundle == null ? "Not an asset bundle: " + www.url : null);
            if (error == null)
            {
                bundles[bundle] = assetBundle;
                cached.Add(bundle);
            }
        }
        loading.Remove(bundle);
        OnAssetBundleLoaded(bundle, error);
    }

    private void OnAssetBundleLoaded(string bundle, string error)
    {
        var handler = AssetBundleLoaded;
        if (handler != null)
        {
            handler(this, new LoadAssetBundleEventArgs { AssetBundleName = bundle, Error = error });
        }
    }

    private void OnAssetBundleLoadProgress(string bundle, float progress)
    {
        var handler = AssetBundleLoadProgress;
        if (handler != null)
        {
            handler(this, new LoadAssetBundleProgressEventArgs { AssetBundleName = bundle, Progress = progress });
        }
    }
}
