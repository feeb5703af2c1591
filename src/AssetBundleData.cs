/*
 * Holds one asset bundle's description as a serializable record: name, path, root path, version
 * and the names of the assets it includes. Instances order by Name with ordinal comparison. The
 * download URL is built once from the configured server and Path, then cached.
 */
using System;

[Serializable]
public class AssetBundleData : IComparable
{
    private string url;
    public AssetBundleData()
    {
    }
    public AssetBundleData(string url)
    {
        this.url = url;
    }

    public string[] IncludeAssets { get; set; }

    public string Name { get; set; }

    public string Path { get; set; }

    public string RootPath { get; set; }

    public int Version { get; set; }

    public int CompareTo(object obj)
    {
        var other = obj as AssetBundleData;
        if (other != null)
        {
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }
        return 1;
    }

    public virtual string GetBundlePath()
    {
        return Path;
    }

    public string GetUrl()
    {
        if (url == null)
        {
            // With server S and Path a/b the URL is Sa/b. Once cached, later changes to Path are
            // not picked up.
            url = Configuration.Instance.assetBundlesServer + Path;
        }
        return url;
    }

    public override string ToString()
    {
        return string.Format("{0} (path: {1}, version: {3}) Assets: {2}", Name, GetBundlePath(), string.Join(", ", IncludeAssets), Version);
    }
}
