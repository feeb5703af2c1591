namespace Slots.GameFlow
{
    /// <summary>
    /// Where the level-up splash of a game lies: a prefab inside an asset bundle.
    /// </summary>
    public class Splash
    {
        public string AssetBundle { get; set; }

        public string PrefabName { get; set; }
    }
}
