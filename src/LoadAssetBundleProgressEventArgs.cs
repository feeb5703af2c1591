using System;

/// <summary>
/// Download progress of a bundle, 0 to 1.
/// </summary>
public class LoadAssetBundleProgressEventArgs : EventArgs
{
    public string AssetBundleName { get; set; }

    public float Progress { get; set; }
}
