/*
 * Loads configs as TextAssets from Resources under "config/", using the path without an extension.
 * If the asset is not found, it returns null so the base class can report it.
 */
using System.IO;
using UnityEngine;

public class ResourcesConfigProfider : ConfigProvider {

    public ResourcesConfigProfider()
        : base("config/") {
    }

    protected override MemoryStream GetConfig(string path) {
        var asset = Resources.Load<TextAsset>(path);
        if (asset != null) {
            return new MemoryStream(asset.bytes);
        } else {
            return null;
        }
    }
}
