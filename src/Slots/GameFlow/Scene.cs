namespace Slots.GameFlow
{
    /// <summary>
    /// A Unity scene by name, with the asset bundle that holds it when it is not built in.
    /// </summary>
    public class Scene
    {
        public string Name { get; set; }

        public string AssetBundleContainer { get; set; }

        public bool HasAssetBundleContainer
        {
            get { return !string.IsNullOrEmpty(AssetBundleContainer); }
        }
    }
}
