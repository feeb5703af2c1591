/*
 * Builds the mini-game objects the slot scene uses. Register creates the FruitCutting and
 * CoinPusher prefab trees once, at that call, and hands each to the engine under its name.
 * BuildDoubleGame makes the double game directly under a slot scene's transform. Each tree follows
 * SceneKit's order: components are added, the fields that need a specific object are set by hand,
 * and only then does SceneKit.Wire fill the fields still empty with named children. Buttons inside
 * a prefab get their handlers from Click components on the prefab root, and pooled pieces become
 * separate prefabs listed in SpawnPool nodes.
 */
using System.Collections.Generic;
using DoubleGame;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The double game's view in the slot scene, and the bonus mini-games: prefab assets named after
/// their game-flow scene, which MinigamesManager instantiates into the slot scene.
/// </summary>
public static class Minigames
{
    public static void Register()
    {
        // Both trees are built here, once, when Register runs, and are not rebuilt for each use.
        EngineHost.RegisterPrefab("FruitCutting", FruitCutting());
        EngineHost.RegisterPrefab("CoinPusher", CoinPusher());
    }

    /// <summary>Inactive, as the slot scene holds it until CoinsController starts it.</summary>
    public static DoubleGameController BuildDoubleGame(Transform parent)
    {
        GameObject go = SceneKit.Node("DoubleGame", parent);
        // Deactivating the node keeps it inactive even after the slot scene's root is activated at
        // the end of its build.
        go.SetActive(false);
        // Intro lasts 1 s, Win 1.5 s and Lost 2 s. Clips casts each length from object to float,
        // so every length must be a float literal (1f, not 1).
        SceneKit.Clips(go, "Intro", 1f, "Win", 1.5f, "Lost", 2f);
        // Named apart from the slot panel's labels, which stay up (off-screen) meanwhile.
        var game = go.AddComponent<DoubleGameController>();
        // Both labels are set before Wire, which only fills fields that are still null; otherwise
        // Wire would create its own WinLabel and BetLabel children.
        SceneKit.Set(game, "winLabel", SceneKit.Child<UILabel>("DoubleWinLabel", go.transform));
        SceneKit.Set(game, "betLabel", SceneKit.Child<UILabel>("DoubleBetLabel", go.transform));
        SceneKit.Wire(game, 0);
        return game;
    }

    /// <summary>A button handler wired in the editor: the copy of a prefab calls its own copy of the target.</summary>
    public class Click : MonoBehaviour
    {
        /// <summary>
        /// Hook sets all three right after the component is added; Awake reads them, so they must
        /// be in place before a copy wakes.
        /// </summary>
        public UIButton Button;
        public Component Target;
        public string Method;

        private void Awake()
        {
            // The handler is added once per copy. SendMessage calls the named method on the
            // target's object, so Method must match that method's name exactly.
            EventDelegate.Add(Button.onClick, () => Target.gameObject.SendMessage(Method));
        }
    }

    /// <summary>
    /// The Click sits on the prefab root, and the button is a new wired child named name under
    /// parent. One root can carry several Click components, one per hooked button.
    /// </summary>
    private static void Hook(GameObject root, string name, Transform parent, Component target, string method)
    {
        var click = root.AddComponent<Click>();
        click.Button = SceneKit.Child<UIButton>(name, parent);
        click.Target = target;
        click.Method = method;
    }

    /// <summary>
    /// The pool node's poolName equals its node name. Each template key becomes its own prefab: a
    /// null template leaves it bare, and otherwise the returned component is wired at depth 0 so
    /// its empty fields get children.
    /// </summary>
    private static void Pool(string name, Transform parent, Dictionary<string, System.Func<GameObject, Component>> templates)
    {
        var pool = SceneKit.Node(name, parent).AddComponent<SpawnPool>();
        pool.poolName = name;
        foreach (var template in templates)
        {
            // Each pooled object is a separate prefab root, not a child of the pool node, named by
            // its key.
            GameObject go = SceneKit.NewPrefab(template.Key);
            if (template.Value != null)
            {
                SceneKit.Wire(template.Value(go), 0);
            }
            pool.prefabs.Add(go);
        }
    }

    /// <summary>
    /// The Rigidbody is added before T, and T is returned, so the component that gets wired is the
    /// game class and not the body.
    /// </summary>
    private static Component Body<T>(GameObject go) where T : Component
    {
        go.AddComponent<Rigidbody>();
        return go.AddComponent<T>();
    }

    /// <summary>A fruit or bonus: a body whose collider a swipe's raycast finds.</summary>
    private static Component Cut<T>(GameObject go) where T : Fruit
    {
        // The collider comes first, so the object ends up holding a Collider, a Rigidbody and T.
        go.AddComponent<Collider>();
        return Body<T>(go);
    }

    private static Component Bonus<T>(GameObject go) where T : Bonus
    {
        // The cast cannot fail. T is a Bonus here, and Cut<T> requires a Fruit, so Bonus must
        // derive from Fruit for this to compile.
        var bonus = (Bonus)Cut<T>(go);
        bonus.Trail = SceneKit.Child<ParticleSystem>("Trail", go.transform);
        // The Renderer goes on the trail's own child node, not on the bonus.
        bonus.Trail.gameObject.AddComponent<Renderer>();
        return bonus;
    }

    private static GameObject FruitCutting()
    {
        // Every node created under this root becomes a prefab part, because SceneKit.Node checks
        // whether the parent's root was made by NewPrefab.
        GameObject root = SceneKit.NewPrefab("FruitCutting");
        Transform t = root.transform;
        root.AddComponent<Preferences>();
        // Make never creates a Camera for an empty field, so this camera is handed to the game and
        // combo managers by hand below.
        var ui = SceneKit.Node("UICamera", t).AddComponent<Camera>();

        var splash = SceneKit.Child<AnimatedPopup>("WinSplash", t);
        // Child wires the AnimatedPopup, which gives it an inactive View node. The close button is
        // created inside that view and sends Hide to the splash.
        Hook(root, "CloseSplash", splash.view.transform, splash, "Hide");
        GameObject notEnough = SceneKit.Node("NotEnough", t);
        notEnough.SetActive(false);
        var notEnoughTime = notEnough.AddComponent<NotEnoughTime>();
        // Pointing at the existing splash before Wire stops it from adding a second WinSplash
        // under NotEnough.
        SceneKit.Set(notEnoughTime, "winSplashPopup", splash);
        SceneKit.Wire(notEnoughTime, 0);

        var seconds = SceneKit.Child<UILabel>("Seconds", t);
        seconds.gameObject.AddComponent<TweenAlpha>();
        var msg = SceneKit.Child<UILabel>("Msg", t);
        msg.gameObject.SetActive(false);
        msg.gameObject.AddComponent<TweenAlpha>();
        msg.gameObject.AddComponent<TweenPosition>();
        // This runs after every tween in the tree exists, including those on inactive nodes such
        // as Msg (the true argument). Each tween is stopped and given half a second, and alpha
        // tweens start from 0.
        foreach (var tween in root.GetComponentsInChildren<UITweener>(true))
        {
            tween.enabled = false;
            tween.duration = 0.5f;
            var alpha = tween as TweenAlpha;
            if (alpha != null)
            {
                alpha.from = 0;
            }
        }

        var game = root.AddComponent<GameManagerFruitNinja>();
        game.NotEnough = notEnoughTime;
        game.Seconds = seconds;
        game.msg = msg;
        game.uiCamera = ui;
        // Set reaches non-public fields and walks base classes. It runs before Wire so the game
        // reuses the one splash.
        SceneKit.Set(game, "winSplashPopup", splash);
        SceneKit.Wire(game, 0);
        // The timer writes to the same Seconds label the game manager holds.
        root.AddComponent<Timer>().Seconds = seconds;
        // Add wires each manager, so its empty object fields become children of the root.
        // BombManager and BlotManager are added without wiring.
        SceneKit.Add<ScoreManager>(root);
        var combo = SceneKit.Add<ComboManager>(root);
        combo.uiCamera = ui;
        root.AddComponent<BombManager>();
        root.AddComponent<BlotManager>();

        var fruits = SceneKit.Add<FruitManager>(root);
        // SpawnLeft and SpawnRight are Transforms that wiring created. They sit 5 units either
        // side of centre and 6 below it.
        fruits.SpawnLeft.localPosition = new Vector3(-5, -6, 0);
        fruits.SpawnRight.localPosition = new Vector3(5, -6, 0);
        // These names must match the fruit keys of the FRUITS pool built below.
        fruits.FruitNames = new[] { "Red", "Blue", "Yellow" };
        var bonuses = root.AddComponent<BonusManager>();
        // Thrown inward from the left and right sides, sideways from below.
        var places = new[] { new Vector3(-6, -2, 0), new Vector3(-2, -6, 0), new Vector3(6, -2, 0), new Vector3(2, -6, 0) };
        bonuses.Place = new Transform[places.Length];
        for (int i = 0; i < places.Length; i++)
        {
            // One child per position, Place0 to Place3, in the order of places.
            bonuses.Place[i] = SceneKit.Node("Place" + i, t).transform;
            bonuses.Place[i].localPosition = places[i];
        }
        // freezeBack is a node that wiring made; it starts hidden.
        SceneKit.Add<FreezeManager>(root).freezeBack.SetActive(false);
        SceneKit.Add<RageManager>(root);
        var doubler = SceneKit.Add<DoublerManager>(root);
        // Wire leaves array fields null, because Make creates nothing for an array type, so an
        // empty array is set here.
        doubler.objects = new Animation[0];

        var fruit = new Dictionary<string, System.Func<GameObject, Component>>
        {
            { "Red", Cut<Red> }, { "Blue", Cut<Blue> }, { "Yellow", Cut<Yellow> },
            { Const.BOMB, Bonus<Bomb> }, { Const.DOUBLER, Bonus<Doubler> }, { Const.FREEZE, Bonus<Freeze> }, { Const.RAGE, Bonus<Rage> },
        };
        // Pieces get a body but no Collider, so, unlike whole fruits and bonuses, they give a
        // swipe's raycast nothing to hit.
        foreach (string piece in new[] { Const.FRUIT_BLUE_PIECE1, Const.FRUIT_BLUE_PIECE2, Const.FRUIT_RED_PIECE1, Const.FRUIT_RED_PIECE2, Const.FRUIT_GREEN_PIECE1, Const.FRUIT_GREEN_PIECE2, Const.DOUBLER_PIECE1, Const.DOUBLER_PIECE2, Const.FREEZE_PIECE1, Const.FREEZE_PIECE2, Const.RAGE_PIECE1, Const.RAGE_PIECE2 })
        {
            // This is an indexer assignment, so a piece constant equal to an existing key would
            // replace that entry instead of throwing.
            fruit[piece] = Body<Piece>;
        }
        Pool(Const.FRUITS, t, fruit);
        // The flat splashes are bare prefabs with no components.
        Pool(Const.PARTICLES, t, new Dictionary<string, System.Func<GameObject, Component>>
        {
            { Const.PARTICLE_SPLASH_FLAT_BLUE, null }, { Const.PARTICLE_SPLASH_FLAT_RED, null }, { Const.PARTICLE_SPLASH_FLAT_YELLOW, null },
        });
        // The three splashes get a Rigidbody along with their ParticleSystem; the blots are bare.
        Pool(Const.ENVIRONMENT, t, new Dictionary<string, System.Func<GameObject, Component>>
        {
            { Const.PARTICLE_SPLASH_BLUE, Body<ParticleSystem> }, { Const.PARTICLE_SPLASH_RED, Body<ParticleSystem> }, { Const.PARTICLE_SPLASH_GREEN, Body<ParticleSystem> },
            { Const.BLOT_BLUE, null }, { Const.BLOT_RED, null }, { Const.BLOT_YELLOW, null },
        });
        var uiPool = new Dictionary<string, System.Func<GameObject, Component>>
        {
            { Const.WHITE_BACK, null }, { Const.BOMB_MESSAGE, go => { go.AddComponent<Shake>(); return go.AddComponent<UILabel>(); } },
        };
        foreach (string name in new[] { "2", "3", "4", "5", "6" })
        {
            // Five more wired label prefabs, named by the strings 2 to 6.
            uiPool[name] = go => go.AddComponent<UILabel>();
        }
        Pool(Const.UI, t, uiPool);
        return root;
    }

    private static GameObject CoinPusher()
    {
        // Several components in this tree are added with AddComponent alone, so only the fields
        // set below are filled on them.
        GameObject root = SceneKit.NewPrefab("CoinPusher");
        Transform t = root.transform;
        // The coin is its own prefab root, not a child of CoinPusher. It has a body and a collider
        // on the coin layer, and CoinManager holds it as CoinPrefab.
        GameObject coin = SceneKit.NewPrefab("Coin");
        coin.layer = ConstCoinPusher.LAYER_COIN;
        coin.AddComponent<Rigidbody>();
        coin.AddComponent<Collider>();
        root.AddComponent<CoinManager>().CoinPrefab = coin;
        root.AddComponent<EntityCounter>();
        SceneKit.Node("ScoreZone", t).AddComponent<ScoreCounter>();
        SceneKit.Node("ActiveZone", t).AddComponent<ActiveZone>();
        GameObject pusher = SceneKit.Node("Pusher", t);
        // The pusher's clip loops for as long as the game runs.
        var push = SceneKit.Clips(pusher, "Push", 1e6f);
        push.Play();
        // Pusher receives the same Animation that is already playing the Push clip.
        pusher.AddComponent<Pusher>().anim = push;
        SceneKit.Child<PusherTopSurface>("PusherTop", t);
        // Kept for the controller's noCoinChecker field, which is set at the end.
        var checker = SceneKit.Child<NoCoinChecker>("NoCoinChecker", t);
        // The pointer's blink clip loops; the event at the end of each cycle lets the pointer stop it. The hint's text blinks with it.
        var pointer = SceneKit.Node("Pointer", t).AddComponent<Pointer>();
        pointer.anim = SceneKit.Clips(pointer.gameObject, "Blink", 1f);
        pointer.anim.clip.wrapMode = WrapMode.Loop;
        pointer.anim.clip.events = new[] { new AnimationEvent { functionName = "OnStopBlink", time = 1f } };
        // The pointer is wired after anim is set, so it keeps this Animation; wiring creates its
        // other empty fields.
        SceneKit.Wire(pointer, 0);
        // font is an Animation field that Wire filled with a new Font child; the hint label is
        // added to that child.
        SceneKit.Get<Animation>(pointer, "font").gameObject.AddComponent<UILabel>().text = "Drop a coin";
        // tweenRotation is a tween that wiring created inside UICoin3D.
        SceneKit.Child<UICoin3D>("UICoin3D", t).tweenRotation.style = UITweener.Style.Loop;

        GameObject over = SceneKit.Node("GameOver", t);
        // Show and Hide last half a second each. The dialog gets this Animation and these clip
        // names before Wire, so Wire makes no Animator child.
        SceneKit.Clips(over, "Show", 0.5f, "Hide", 0.5f);
        var dialog = over.AddComponent<PopupWithButton>();
        SceneKit.Set(dialog, "animator", over.GetComponent<Animation>());
        SceneKit.Set(dialog, "showAnimationClipName", "Show");
        SceneKit.Set(dialog, "hideAnimationClipName", "Hide");
        SceneKit.Wire(dialog, 0);
        // The odometer and the OK button are moved into the hidden view, so they appear only with
        // it.
        GameObject view = SceneKit.Get<GameObject>(dialog, "view");
        view.SetActive(false);
        SceneKit.Get<ResizebleOdometer>(dialog, "odometer").transform.SetParent(view.transform, false);
        // GameOverOk is created inside the view and sends ButtonClick to the dialog.
        Hook(root, "GameOverOk", view.transform, dialog, "ButtonClick");

        GameObject more = SceneKit.Node("MoreCoinsPopup", t);
        more.SetActive(false);
        // Its PopupWindow is the game-over dialog, set before the rest is wired.
        var moreCoins = more.AddComponent<MoreCoinsPopup>();
        // The game-over dialog is wired by this point, so this popup receives a complete dialog.
        moreCoins.PopupWindow = dialog;
        SceneKit.Wire(moreCoins, 0);
        Hook(root, "Cancel", more.transform, moreCoins, "OnClickCancel");
        GameObject notEnough = SceneKit.Node("NotEnoughCoinPopup", t);
        notEnough.SetActive(false);
        SceneKit.Clips(notEnough, "NotEnoughCoinsPopup-Show", 0.5f, ConstCoinPusher.ANIM_NECP_HIDE, 0.5f);
        // This popup is never wired. Its two references are set by hand, and its buttons come from
        // Hook.
        var popup = notEnough.AddComponent<NotEnoughCoinPopup>();
        popup.BuyCoinsPopup = more;
        popup.PopupWindow = dialog;
        Hook(root, "GetCoins", notEnough.transform, popup, "OnClickGetCoins");
        Hook(root, "NoThanks", notEnough.transform, popup, "OnClickNoThanks");

        // The controller is added last, also without wiring, and receives the checker, the
        // not-enough popup and the game-over dialog.
        var controller = root.AddComponent<CoinPusherController>();
        SceneKit.Set(controller, "noCoinChecker", checker);
        SceneKit.Set(controller, "notEnoughCoinPopup", popup);
        SceneKit.Set(controller, "gameOverPopup", dialog);
        // The tree is returned without being activated; Register hands it to the engine under the
        // name CoinPusher.
        return root;
    }
}
