/// <summary>
/// Popup that hides itself whenever ScenesManager reports a loaded level whose scene name is
/// anything other than "Loading".
/// </summary>
public class GameIsBeingDownloadedPopup : Popup
{

    protected override void Start()
    {
        base.Start();

        BaseGenericSingleton<ScenesManager>.Instance.LevelLoaded += this.SceneLoadingController_LevelLoaded;
    }

    private void SceneLoadingController_LevelLoaded()
    {
        if (BaseGenericSingleton<ScenesManager>.Instance.LoadedScene != "Loading")
        {
            this.Hide();
        }
    }
}
