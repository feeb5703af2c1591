/// <summary>
/// Result of caching an asset on the native side, reported by SlibBridge.AssetCached.
/// </summary>
public class CacheAssetData
{
    public string AssetName { get; set; }

    public string LocalUrl { get; set; }

    public string Error { get; set; }

    public bool HasError { get; set; }
}
