using System;

/// <summary>
/// A bundle load finished; Error is null when it succeeded.
/// </summary>
public class LoadAssetBundleEventArgs : EventArgs
{
    public string AssetBundleName { get; set; }

    public string Error { get; set; }
}
