/*
 * Tracks the shown scene and runs each scene switch as a chain of steps. The chain raises
 * LevelStartLoading, fades the camera and loads the "Loading" scene, unloads unused assets, and
 * loads asset bundles. It then loads the target scene asynchronously and raises LevelLoaded.
 * IsLoading is set when a chain starts and cleared at its end, and the load methods ignore
 * requests while it is set. Lobby and game lookups use the GameFlow and game logic read in Start,
 * and Escape leads back to the lobby from a game or to the quit popup from a lobby.
 */
using System;
using System.Collections;
using Slots.GameFlow;
using UnityEngine;

public class ScenesManager : BaseGenericSingleton<ScenesManager>
{
    private ExitConfirmationPopup exitConfirmationPopup;
    private GameFlow gameFlow;
    private GameLogicWrapper gameLogic;
    private Game lastGame;
    private AsyncOperation levelLoadingAsyncOperation;

    public event Action LevelLoaded;

    public event Action LevelStartLoading;

    /// <summary>
    /// True when the loaded scene is the lobby that GetCurrentGameLobby picks for the player's
    /// current level.
    /// </summary>
    public bool IsCorrectLobby
    {
        get { return this.LoadedScene == this.GetCurrentGameLobby(); }
    }

    public bool IsGame
    {
        get
        {
            return this.IsSceneGame(this.LoadedScene);
        }
    }

    public bool IsStartScene
    {
        get
        {
            // False when the flow has no scene named Start.
            Scene startScene = this.gameFlow.GetScene("Start");
            return startScene != null && this.LoadedScene.Equals(startScene.Name);
        }
    }

    /// <summary>
    /// Set by StartSceneLoading and cleared at the end of LoadSceneCoroutine or by the last step of
    /// LoadLoading; a request made during a load is dropped, not queued.
    /// </summary>
    public bool IsLoading { get; private set; }

    public bool IsLobby
    {
        get
        {
            if (this.gameFlow == null)
            {
                return false;
            }

            string currentScene = this.LoadedScene;
            foreach (Lobby lobby in this.gameFlow.Lobbies)
            {
                if (lobby.Scene.Name.Equals(currentScene))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public float LevelLoadingProgress
    {
        get
        {
            if (this.levelLoadingAsyncOperation != null)
            {
                // Subtracts 0.1 and clamps to 0..1, so a reported 0.05 reads as 0 and 0.6 reads as
                // 0.5; 0 while no async load runs, including the Loading scene step.
                return Mathf.Clamp01(this.levelLoadingAsyncOperation.progress - 0.1f);
            }

            return 0;
        }
    }

    public string LoadedScene
    {
        get { return Application.loadedLevelName; }
    }

    public string PreviousScene { get; private set; }

    protected IEnumerator Start()
    {
        // The lookup properties and load methods all read these cached fields.
        this.gameLogic = GameContext.GameLogic;
        this.gameFlow = GameContext.GameFlow;

        PopupsManager popupsManager = PopupsManager.Instance;
        this.exitConfirmationPopup = popupsManager.exitConfirmationPopup;

        yield return null;
    }

    protected void Update()
    {
        // Escape is ignored while loading; in a scene that is neither a game nor a lobby it does
        // nothing.
        if (!this.IsLoading)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (this.IsGame)
                {
                    this.LoadLobby(true);
                }
                else if (this.IsLobby)
                {
                    this.QuitApplication();
                }
            }
        }
    }

    /// <summary>
    /// Matches by scene name against every game in the flow, skipping games without a scene; false
    /// before Start has set the flow.
    /// </summary>
    public bool IsSceneGame(string scene)
    {
        if (this.gameFlow == null)
        {
            return false;
        }

        foreach (Game game in this.gameFlow.Games)
        {
            if (game.Scene != null && game.Scene.Name.Equals(scene))
            {
                return true;
            }
        }

        return false;
    }

    public void LoadCurrentGameScene()
    {
        if (!this.IsLoading)
        {
            if (this.lastGame == null)
            {
                // Falls back to the flow's first game when no game has been loaded yet.
                this.lastGame = this.gameFlow.Games[0];
            }

            this.LoadGame(this.lastGame);
        }
    }

    public void LoadGame(Game game)
    {
        if (!this.IsLoading)
        {
            Scene loadingScene = this.gameFlow.GetScene("Loading");
            Scene scene = game.Scene;
            // Order matters: mark loading, show the Loading scene, drop minigame bundles, release
            // the previous game's bundle in SetCurrentGame, load the new game's bundles, and only
            // then load the game scene, whose coroutine clears IsLoading.
            var action = new LinearMultyAction(new FunctionalityAction(this.StartSceneLoading),
                new CoroutineAction(this, this.LoadLoadingScene(loadingScene)),
                new FunctionalityAction(this.UnloadMinigamesAssetBundles),
                new FunctionalityAction(() => this.SetCurrentGame(game)),
                new LoadAssetBundlesAction(game, ResourcesManager.Instance),
                new CoroutineAction(this, this.LoadSceneCoroutine(scene)));

            action.Execute();
        }
    }

    public void LoadLoading()
    {
        if (!this.IsLoading)
        {
            Scene loadingScene = this.gameFlow.GetScene("Loading");

            // Only shows the Loading scene, so the last step clears IsLoading itself;
            // LoadSceneCoroutine, which normally does it, is not in this chain.
            var action = new LinearMultyAction(new FunctionalityAction(this.StartSceneLoading),
                new CoroutineAction(this, this.LoadLoadingScene(loadingScene)),
                new FunctionalityAction(() => this.IsLoading = false));

            action.Execute();
        }
    }

    public void LoadLobby(bool updateGameFlow = true, bool forceReload = false)
    {
        if (!this.IsLoading)
        {
            if (updateGameFlow)
            {
                // Runs before the lobby is chosen from the flow's unlocked games count.
                GameFlowManager.Instance.UpdateGameFlow();
            }

            string currentLobby = this.GetCurrentGameLobby();
            this.LoadScene(currentLobby, forceReload);
        }
    }

    public void LoadScene(string scene, bool forceReload = false)
    {
        if (!this.IsLoading)
        {
            Logger.LogFormat("Load scene: {0}", "SCENES", scene);
            // A scene that is already showing is reloaded only with forceReload.
            if (this.LoadedScene != scene || forceReload)
            {
                if (!this.IsLoading)
                {
                    ExecutingAction action = this.GetLoadingSceneAction(scene);
                    action.Execute();
                }
            }
        }
    }

    public void QuitApplication()
    {
        // Does not quit directly: Exit enters the quit offer location, waits 0.1 s, then shows the
        // exit confirmation popup.
        this.StartCoroutine(this.Exit());
    }

    private IEnumerator Exit()
    {
        Offers.OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.QuitApplication, 0);
        yield return new WaitForSeconds(0.1f);
        this.exitConfirmationPopup.Show();
    }

    /// <summary>
    /// Loads the lobby after the current one; false while loading, when the current scene is no
    /// lobby, or when it is the last lobby.
    /// </summary>
    public bool TryToLoadNextLobby()
    {
        if (!this.IsLoading)
        {
            string currentScene = this.LoadedScene;
            int lobbiesCount = this.gameFlow.Lobbies.Count;
            for (int i = 0; i < lobbiesCount; i++)
            {
                Lobby lobby = this.gameFlow.Lobbies[i];
                if (lobby.Scene.Name.Equals(currentScene))
                {
                    if (i < lobbiesCount - 1)
                    {
                        Lobby nextLobby = this.gameFlow.Lobbies[i + 1];
                        this.LoadScene(nextLobby.Scene.Name);
                        return true;
                    }

                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Mirror of TryToLoadNextLobby for the lobby before; false on the first lobby or outside a
    /// lobby.
    /// </summary>
    public bool TryToLoadPreviousLobby()
    {
        string currentScene = this.LoadedScene;
        int lobbiesCount = this.gameFlow.Lobbies.Count;
        for (int i = 0; i < lobbiesCount; i++)
        {
            Lobby lobby = this.gameFlow.Lobbies[i];
            if (lobby.Scene.Name.Equals(currentScene))
            {
                if (i > 0)
                {
                    Lobby prevLobby = this.gameFlow.Lobbies[i - 1];
                    this.LoadScene(prevLobby.Scene.Name);
                    return true;
                }

                break;
            }
        }

        return false;
    }

    protected void OnStartLevelLoading()
    {
        Action handler = this.LevelStartLoading;
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Fades the main camera to full over the given time with iTween, on the NGUI layer, adding a
    /// GUILayer first if missing; after the wait every child of the camera is deactivated. Does
    /// nothing without a main camera.
    /// </summary>
    private IEnumerator FadeCamera(float time)
    {
        Camera mainCamera = Camera.main;

        if (mainCamera != null)
        {
            GUILayer gui = mainCamera.GetComponent<GUILayer>();
            if (gui == null)
            {
                mainCamera.gameObject.AddComponent<GUILayer>();
            }

            GameObject fade = iTween.CameraFadeAdd();

            if (fade != null)
            {
                fade.layer = LayerMask.NameToLayer("NGUI");
                iTween.CameraFadeTo(1.0f, time);
            }

            yield return new WaitForSeconds(time);

            Transform mainTransform = mainCamera.transform;
            if (mainTransform != null)
            {
                foreach (Transform childTransform in mainTransform)
                {
                    if (childTransform != null && childTransform.gameObject != null)
                    {
                        childTransform.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    private string GetCurrentGameLobby()
    {
        // Six games per lobby: 14 unlocked gives index 13, 13 / 6 = 2, the third lobby; 0 unlocked
        // gives -1 / 6 = 0 in integer division. More games than lobbies cover clamp to the last
        // lobby.
        int index = this.gameFlow.GetUnlockedGamesAmount(this.gameLogic.CurrentLevel) - 1;

        const int GamesPerLobby = 6;
        var lobbies = this.gameFlow.Lobbies;
        index = Mathf.Clamp(index / GamesPerLobby, 0, lobbies.Count - 1);
        var lobby = lobbies[index];
        return lobby.Scene.Name;
    }

    private ExecutingAction GetLoadingSceneAction(string scene)
    {
        // Same chain as LoadGame without the minigame and previous-game bundle steps; the scene
        // name must be known to the flow.
        Scene loadingScene = this.gameFlow.GetScene("Loading");
        Scene nextScene = this.gameFlow.GetScene(scene);
        return new LinearMultyAction(new FunctionalityAction(this.StartSceneLoading),
            new CoroutineAction(this, this.LoadLoadingScene(loadingScene)),
            new LoadAssetBundlesAction(nextScene, ResourcesManager.Instance),
            new CoroutineAction(this, this.LoadSceneCoroutine(nextScene)));
    }

    private IEnumerator LoadLoadingScene(Scene loadingScene)
    {
        // When the Loading scene is not already up, fades for 0.5 s, waits a frame, loads it
        // synchronously and waits while Unity reports a level load; unused assets are unloaded
        // either way.
        if (!Application.loadedLevelName.Equals(loadingScene.Name))
        {
            yield return this.StartCoroutine(this.FadeCamera(0.5f));
            yield return null;

            Application.LoadLevel(loadingScene.Name);

            while (Application.isLoadingLevel)
            {
                yield return null;
            }
        }

        yield return Resources.UnloadUnusedAssets();
        yield return null;
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator LoadSceneCoroutine(Scene scene)
    {
        // Kept in the field so LevelLoadingProgress can report it while it runs.
        this.levelLoadingAsyncOperation = Application.LoadLevelAsync(scene.Name);
        yield return this.levelLoadingAsyncOperation;
        yield return null;
        yield return null;
        yield return new WaitForEndOfFrame();

        // LevelLoaded fires a few frames after the load, and IsLoading is cleared only after its
        // handlers ran, so a handler that starts another load is ignored.
        this.OnLevelLoaded();
        this.levelLoadingAsyncOperation = null;

        this.IsLoading = false;
    }

    private void OnLevelLoaded()
    {
        Action handler = this.LevelLoaded;
        if (handler != null)
        {
            handler();
        }
    }

    private void SetCurrentGame(Game game)
    {
        // Unloads the previous game's bundle only when switching to a different game whose scene
        // has a bundle container.
        if (this.lastGame != game && this.lastGame != null && this.lastGame.Scene.HasAssetBundleContainer)
        {
            this.UnloadBundle(this.lastGame.Scene.AssetBundleContainer);
        }

        this.lastGame = game;
    }

    private void StartSceneLoading()
    {
        // PreviousScene skips the Loading scene, so a load started from it keeps the earlier
        // value.
        if (this.LoadedScene != this.gameFlow.GetScene("Loading").Name)
        {
            this.PreviousScene = this.LoadedScene;
        }

        this.IsLoading = true;
        this.OnStartLevelLoading();
    }

    private void UnloadBundle(string assetBundleName)
    {
        ResourcesManager.Instance.assetsBundlesManager.UnloadBundle(assetBundleName);
    }

    private void UnloadMinigamesAssetBundles()
    {
        // Unloads the bundle of every minigame whose scene has a bundle container.
        var minigames = this.gameFlow.Minigames;
        AssetsBundlesManager bundlesManager = ResourcesManager.Instance.assetsBundlesManager;
        foreach (Minigame minigame in minigames)
        {
            if (minigame.Scene.HasAssetBundleContainer)
            {
                bundlesManager.UnloadBundle(minigame.Scene.AssetBundleContainer);
            }
        }
    }
}
