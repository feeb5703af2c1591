/*
 * Extends the bundle record with the name of the scene the bundle carries.
 */
using System;


namespace Assets.Scripts.Controllers.AssetBundles
{
    [Serializable]
    public class SceneAssetBundleData : AssetBundleData
    {
        public SceneAssetBundleData()
        {
        }
        public string SceneName
        {
            get;
            set;
        }
    }
}
