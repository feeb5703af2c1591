using System.Collections.Generic;
using Offers;
using UnityEngine;

/// <summary>
/// The Start scene (SingletonManager with the singleton prefabs, and StartSceneController), the
/// Loading scene and the lobby, built as the editor scenes hold them.
/// </summary>
public static class StartScenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Start", BuildStart);
        EngineHost.RegisterScene("Loading", BuildLoading);
        EngineHost.RegisterScene("Lobby", () => BuildLobby(0));
        EngineHost.RegisterScene("Lobby2", () => BuildLobby(1));
    }

    public static GameObject MainCamera(Transform parent)
    {
        GameObject camera = SceneKit.Node("Main Camera", parent);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    private static void BuildStart()
    {
        GameObject root = SceneKit.Node("Start", null);
        MainCamera(root.transform);
        var manager = SceneKit.Child<SingletonManager>("SingletonManager", root.transform);
        manager.singletons = Singletons();
        SceneKit.Child<ESCHandler>("ESCHandler", root.transform);
        root.SetActive(true);
        Root<StartSceneController>("StartSceneController");
    }

    /// <summary>DontDestroyOnLoad keeps a whole root, so an object that keeps itself is a root of its own.</summary>
    private static void Root<T>(string name) where T : Component
    {
        GameObject go = SceneKit.Node(name, null);
        SceneKit.Add<T>(go);
        go.SetActive(true);
    }

    /// <summary>
    /// In an order whose Awake dependencies hold: the bridge before the persistence that a Hybrid
    /// build reads through it, resources before the game flow and the popups, payments before
    /// offers.
    /// </summary>
    private static BaseSingleton[] Singletons()
    {
        var list = new List<BaseSingleton>();
        var bridge = SceneKit.Prefab<SlibBridge>("SlibBridge");
        bridge.defaultGameName = "Slots";
        bridge.defaultTexture = new Texture2D(2, 2);
        bridge.defaultSplash = new Texture2D(2, 2);
        list.Add(bridge);
        var resources = SceneKit.NewPrefab("ResourcesManager").AddComponent<ResourcesManager>();
        resources.assetsBundlesManager = resources.gameObject.AddComponent<AssetsBundlesManager>();
        list.Add(resources);
        list.Add(SceneKit.Prefab<GameFlowManager>("GameFlowManager"));
        list.Add(SceneKit.Prefab<ApplicationManager>("ApplicationManager"));
        list.Add(SceneKit.Prefab<PaymentManager>("PaymentManager"));
        list.Add(SceneKit.Prefab<AudioManager>("AudioManager"));
        var popups = SceneKit.Prefab<PopupsManager>("PopupsManager");
        AppViews.Popups(popups);
        SlotScene.InGamePopups(popups);
        list.Add(popups);
        list.Add(SceneKit.Prefab<ScenesManager>("ScenesManager"));
        list.Add(Offers());
        list.Add(SceneKit.Prefab<QualityManager>("QualityManager"));
        list.Add(SceneKit.Prefab<DebugManager>("DebugManager"));
        return list.ToArray();
    }

    private static OffersManager Offers()
    {
        var offers = SceneKit.NewPrefab("OffersManager").AddComponent<OffersManager>();
        // The offer template is an animated popup without a view of its own: each offer brings one.
        GameObject template = SceneKit.Node("OfferPopup", offers.transform);
        SceneKit.Set(offers, "popupTemplate", template.AddComponent<AnimatedPopup>());
        var timer = SceneKit.Child<TimerView>("TimerIcon", offers.transform);
        timer.gameObject.SetActive(false);
        SceneKit.Get<UIButton>(timer, "button").name = "TrayTimer";
        SceneKit.Set(offers, "timerIcon", timer);
        SceneKit.Wire(offers, 0);
        SceneKit.Get<GameObject>(offers, "waitIcon").SetActive(false);
        return offers;
    }

    private static void BuildLoading()
    {
        GameObject root = SceneKit.Node("Loading", null);
        MainCamera(root.transform);
        SceneKit.Child<ESCHandler>("ESCHandler", root.transform);
        root.SetActive(true);
        Root<LoadingSplashScreenController>("LoadingSplashScreen");
    }

    /// <summary>
    /// A lobby: a play button for each of its games (enabled once unlocked), and buttons to the next
    /// and previous lobby.
    /// </summary>
    private static void BuildLobby(int index)
    {
        GameObject root = SceneKit.Node("Lobby", null);
        MainCamera(root.transform);
        List<Slots.GameFlow.Game> games = GameContext.GameFlow.Games;
        // A lobby holds six games, as ScenesManager counts them.
        for (int i = index * 6; i < games.Count && i < index * 6 + 6; i++)
        {
            Slots.GameFlow.Game game = games[i];
            var play = SceneKit.Child<UIButton>("Play" + game.Scene.Name, root.transform);
            play.isEnabled = game.UnlockLevel <= GameContext.GameLogic.CurrentLevel;
            EventDelegate.Set(play.onClick, () => ScenesManager.Instance.LoadGame(game));
        }
        var next = SceneKit.Child<UIButton>("NextLobby", root.transform);
        EventDelegate.Set(next.onClick, () => ScenesManager.Instance.TryToLoadNextLobby());
        var previous = SceneKit.Child<UIButton>("PreviousLobby", root.transform);
        EventDelegate.Set(previous.onClick, () => ScenesManager.Instance.TryToLoadPreviousLobby());
        AppViews.Lobby(root.transform);
        root.SetActive(true);
    }
}
