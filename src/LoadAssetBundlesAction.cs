using Slots.GameFlow;

/// <summary>
/// Loads the bundle that holds a scene before it loads, then goes on; it goes on at once when the
/// scene has no bundle or it is loaded already, and also after a failed load.
/// </summary>
public class LoadAssetBundlesAction : ExecutingAction
{
    private readonly Scene scene;
    private readonly ResourcesManager resources;

    public LoadAssetBundlesAction(Game game, ResourcesManager resources)
        : this(game.Scene, resources)
    {
    }

    public LoadAssetBundlesAction(Scene scene, ResourcesManager resources)
    {
        this.scene = scene;
        this.resources = resources;
    }

    public override void Execute()
    {
        if (scene == null || !scene.HasAssetBundleContainer || !resources.IsAssetBundleNeedToBeLoaded(scene.AssetBundleContainer))
        {
            InvokeNextActions();
            return;
        }
        resources.AssetBundleLoaded += Resources_AssetBundleLoaded;
        resources.LoadAssetBundle(scene.AssetBundleContainer);
    }

    private void Resources_AssetBundleLoaded(object sender, LoadAssetBundleEventArgs e)
    {
        if (e.AssetBundleName == scene.AssetBundleContainer)
        {
            resources.AssetBundleLoaded -= Resources_AssetBundleLoaded;
            InvokeNextActions();
        }
    }
}
