/*
 * Groups the asset, localization and scene bundle lists of a bundles config, with steps to drop
 * repeated names and to order each list. Cleanup and Sort handle the three lists separately, so
 * one name may remain in more than one list. Sort relies on the Name-based ordinal CompareTo of
 * the bundle records.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.AssetBundles;

[System.Serializable]
public class AssetBundlesConfigData
{
    /// <summary>
    /// All three lists start empty, so Cleanup and Sort can run on a config built by this
    /// constructor.
    /// </summary>
    public AssetBundlesConfigData()
    {
        LocalizationAssetBundles = new List<LocalizationAssetBundleData>();
        AssetBundles = new List<AssetBundleData>();
        SceneBundles = new List<SceneAssetBundleData>();
    }

    /// <summary>
    /// Все бандлы
    /// </summary>
    public List<AssetBundleData> AssetBundles { get; set; }

    /// <summary>
    /// Бандлы локализации
    /// </summary>
    public List<LocalizationAssetBundleData> LocalizationAssetBundles { get; set; }

    /// <summary>
    /// Бандлы сцены
    /// </summary>
    public List<SceneAssetBundleData> SceneBundles { get; set; }

    /// <summary>
    /// Удаляем дубликаты
    /// </summary>
    public void Cleanup()
    {
        // Keeps the first bundle seen for each Name and preserves the original order: names a, b,
        // a give a, b.
        var uniqueBundles = new List<AssetBundleData>();
        foreach (var assetBundleData in AssetBundles)
        {
            if (uniqueBundles.Count(assetBundle => assetBundle.Name == assetBundleData.Name) == 0)
            {
                uniqueBundles.Add(assetBundleData);
            }
        }
        AssetBundles = uniqueBundles;

        var uniqueSceneBundles = new List<SceneAssetBundleData>();
        foreach (var assetBundleData in SceneBundles)
        {
            if (uniqueSceneBundles.Count(assetBundle => assetBundle.Name == assetBundleData.Name) == 0)
            {
                uniqueSceneBundles.Add(assetBundleData);
            }
        }
        SceneBundles = uniqueSceneBundles;


        var uniqueLocalizationBundles = new List<LocalizationAssetBundleData>();
        foreach (var assetBundleData in LocalizationAssetBundles)
        {
            if (uniqueLocalizationBundles.Count(assetBundle => assetBundle.Name == assetBundleData.Name) == 0)
            {
                uniqueLocalizationBundles.Add(assetBundleData);
            }
        }
        LocalizationAssetBundles = uniqueLocalizationBundles;
    }

    public void Sort()
    {
        // Ordinal ordering puts upper case before lower case, so B precedes a.
        AssetBundles.Sort();
        LocalizationAssetBundles.Sort();
        SceneBundles.Sort();
    }
}
