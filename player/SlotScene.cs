/*
 * Builds a playable slot scene for each of three mechanics, with a builder registered under each
 * scene's name. Build assembles the tree while it is inactive: five reel columns sharing one card
 * factory inside a clipped panel, the win visualiser, the wild effects, UIBridge with its coin and
 * spin-button controllers, the mini-game manager, an optional debug panel, and a PlayMakerFSM
 * whose states Flow adds. Only after all of that is the root activated. Fields that need a
 * specific object are set with SceneKit.Set before SceneKit.Wire, which fills only what is still
 * empty. InGamePopups reshapes the popups that wiring made in PopupsManager, Describe reports the
 * running game for the player's show command, and PayLineCounter steps through the pay lines
 * inside the FSM.
 */
using System;
using System.Globalization;
using System.Reflection;
using GameLogic;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// The slot scenes, one per mechanic, and the in-game popups of PopupsManager, built as the editor
/// holds them: the reels with their cards, the win visualiser, the wild effects, UIBridge with its
/// panels, the mini-game views, and the game FSM with every "Multi slot" action in a state.
/// </summary>
public static class SlotScene
{
    /// <summary>
    /// The panel below is 760 wide, which is five columns of 152.
    /// </summary>
    private const int Reels = 5;

    public static void Register()
    {
        // Each builder runs when the engine builds that scene, not at registration. The mechanic
        // decides which freeze states Flow adds.
        EngineHost.RegisterScene("MythicMaiden", () => Build("MythicMaiden", GameLogicList.glMythicMaiden));
        EngineHost.RegisterScene("Angler", () => Build("Angler", GameLogicList.glAngler));
        EngineHost.RegisterScene("Starburst", () => Build("Starburst", GameLogicList.glStarburst));
    }

    private static void Build(string name, GameLogicList mechanic)
    {
        // Node with no parent returns the root inactive, so nothing added below wakes until
        // SetActive at the end.
        GameObject root = SceneKit.Node(name, null);
        StartScenes.MainCamera(root.transform);
        // A card sits six levels below Game (grid, reel, clip panel, slots, reels), where a Starburst
        // wild is lifted over its reel's clipping.
        Transform game = SceneKit.Node("Game", root.transform).transform;
        Transform slotsParent = SceneKit.Node("Reels", game).transform;
        var slots = SceneKit.Node("Slots", slotsParent).AddComponent<SlotsController>();
        var panel = SceneKit.Node("ReelsPanel", slots.transform).AddComponent<UIPanel>();
        // The clip region is centred at 0,0 and measures 760 by 456: five 152-wide columns across,
        // three times 152 down.
        panel.baseClipRegion = new Vector4(0, 0, 760, 456);
        CardsFactory factory = Cards(game);
        slots.columns = new SlotColumnView[Reels];
        for (int i = 0; i < Reels; i++)
        {
            var column = SceneKit.Node("Reel" + i, panel.transform).AddComponent<SlotColumnView>();
            // Columns are centred on the panel: i = 0..4 gives x = -304, -152, 0, 152, 304, all at
            // y = -152.
            column.transform.localPosition = new Vector3((i - 2) * 152, -152, 0);
            // Every column shares the one factory. It is set before Wire so that no column gets
            // its own CardsFactory child.
            SceneKit.Set(column, "cardsFactory", factory);
            // delay grows by 0.15 per column, from 0 for the first to 0.6 for the fifth.
            SceneKit.Set(column, "delay", i * 0.15f);
            SceneKit.Wire(column, 0);
            slots.columns[i] = column;
        }
        // Wire does not fill arrays, so columns has to be filled first by hand; wiring then adds
        // the controller's other parts.
        SceneKit.Wire(slots, 0);
        // The free-spin background shows only once free spins fade it in.
        SceneKit.Get<UISprite>(SceneKit.Get<Background>(slots, "background"), "freeSpinBackground").enabled = false;
        WinVisualiser win = Visualiser(game, slots, panel);
        Effects(game);

        var bridge = SceneKit.Node("UIBridge", root.transform).AddComponent<UIBridge>();
        bridge.gameMechanic = mechanic;
        bridge.coinsController = SceneKit.Node("CoinsController", bridge.transform).AddComponent<CoinsController>();
        // The double game is built under the scene root, not under the coins controller, and is
        // handed to the controller before the controller is wired.
        SceneKit.Set(bridge.coinsController, "doubleGame", Minigames.BuildDoubleGame(root.transform));
        SceneKit.Wire(bridge.coinsController, 0);
        bridge.spinButtonController = SceneKit.Node("SpinButton", bridge.transform).AddComponent<SpinButtonController>();
        // The UIButton sits on the spin-button node itself, so Wire creates no separate Button
        // child.
        SceneKit.Set(bridge.spinButtonController, "button", bridge.spinButtonController.gameObject.AddComponent<UIButton>());
        // UIBridge is wired after both controller fields are set, so Wire keeps them and fills
        // only the rest.
        SceneKit.Wire(bridge, 0);

        var minigames = SceneKit.Child<MinigamesManager>("MinigamesManager", root.transform);
        foreach (string field in new[] { "notificationPopup", "wheelOfFortunePopup" })
        {
            // Both popups were created by wiring MinigamesManager. Each is hidden, and its parts
            // are moved into its view nodes.
            var popup = SceneKit.Get<BonusGamePopup>(minigames, field);
            popup.gameObject.SetActive(false);
            // Each view holds its parts: the promoted game's advert its name, icon, close and install;
            // the bonus notice, which turns to the advert, its coins and OK.
            Parts(popup, "tryNewSlot", "syncNameLabel", "syncTexture", "closeButton", "installButton");
            // Only the notification popup has the bonus-notice fields; the wheel-of-fortune popup
            // skips them.
            if (popup is NotificationPopup)
            {
                Parts(popup, "youGotBonus", "additionalCoins", "coinsOdometer", "okButton");
            }
        }
        if (Configuration.Instance.debugPanel)
        {
            // Added only when the --debug-panel switch is given, before the FSM and before
            // activation.
            SceneKit.Child<DebugPanel>("DebugPanel", root.transform);
        }
        // The FSM sits on its own GameFlow node and gets the slots and visualiser objects that its
        // Initialize state needs.
        Flow(SceneKit.Node("GameFlow", root.transform).AddComponent<PlayMakerFSM>().Fsm, mechanic, slots, win);
        // Activation comes last, so every Awake below the root sees wired fields.
        root.SetActive(true);
    }

    private static void Parts(object owner, string view, params string[] parts)
    {
        // Parts keep their local positions when moved under the view, because SetParent is called
        // with false.
        Transform parent = SceneKit.Get<Component>(owner, view).transform;
        foreach (string part in parts)
        {
            SceneKit.Get<Component>(owner, part).transform.SetParent(parent, false);
        }
    }

    /// <summary>The card prefabs keyed by the logic's symbol ids: 9 is the scatter, 10 the diamond.</summary>
    private static CardsFactory Cards(Transform parent)
    {
        var factory = SceneKit.Node("CardsFactory", parent).AddComponent<CardsFactory>();
        // Twelve prefabs, keys 0 to 11; each key is also the index into cards.
        factory.cards = new CardPrefabInformation[12];
        for (int key = 0; key < factory.cards.Length; key++)
        {
            GameObject prefab = SceneKit.NewPrefab("Card" + key);
            prefab.AddComponent<UISprite>();
            // Key 9 gets a Scatter, key 10 a DiamondCard, and every other key a plain Card.
            Card card = key == 9 ? prefab.AddComponent<Scatter>() : key == 10 ? prefab.AddComponent<DiamondCard>() : prefab.AddComponent<Card>();
            if (card is Scatter)
            {
                // Wire skips arrays, so the scatter's particle array is set here, holding one
                // child system.
                SceneKit.Set(card, "specialParticles", new[] { SceneKit.Child<ParticleSystem>("SpecialParticles", prefab.transform) });
            }
            SceneKit.Wire(card, 0);
            // Each entry ties the prefab's object to its symbol key.
            factory.cards[key] = new CardPrefabInformation { card = prefab, key = key };
        }
        return factory;
    }

    private static WinVisualiser Visualiser(Transform parent, SlotsController slots, UIPanel panel)
    {
        var win = SceneKit.Node("WinVisualiser", parent).AddComponent<WinVisualiser>();
        SceneKit.Set(win, "slotsController", slots);
        SceneKit.Set(win, "clipPanel", panel);
        // CardFrame is a separate prefab; the visualiser holds its object, not the Frame
        // component.
        SceneKit.Set(win, "cardFrameLinePrefab", SceneKit.Prefab<Frame>("CardFrame").gameObject);
        // showLineTime and drawLineTime are in seconds.
        SceneKit.Set(win, "showLineTime", 2f);
        SceneKit.Set(win, "drawLineTime", 1f);
        var fx = SceneKit.Prefab<LineFx>("LineFx");
        // The LineFx prefab's particles array gets one child system, again because Wire skips
        // arrays.
        SceneKit.Set(fx, "particles", new[] { SceneKit.Child<ParticleSystem>("Particles", fx.transform) });
        var lines = new GameObject[5];
        for (int i = 0; i < lines.Length; i++)
        {
            // Five pay-line prefabs, PayLine0 to PayLine4, each with its own material but all
            // pointing at the one LineFx prefab.
            var line = SceneKit.NewPrefab("PayLine" + i).AddComponent<Line>();
            SceneKit.Set(line, "lineMaterial", new Material());
            SceneKit.Set(line, "lineFxPrefab", fx);
            SceneKit.Wire(line, 0);
            lines[i] = line.gameObject;
        }
        // The visualiser receives the lines' GameObjects, not their Line components.
        SceneKit.Set(win, "payLinePrefabs", lines);
        SceneKit.Wire(win, 0);
        return win;
    }

    /// <summary>The wilds of Angler (freeze, idle, unfreeze) and Starburst (a wild over the reel).</summary>
    private static void Effects(Transform parent)
    {
        var effects = SceneKit.Node("EffectsManager", parent).AddComponent<EffectsManager>();
        GameObject angler = SceneKit.NewPrefab("AnglerWild");
        // Freeze lasts 1 s, Idle 1 s and Unfreeze 0.5 s; the three name fields set below must
        // match these clip names.
        Animation clips = SceneKit.Clips(angler, "Freeze", 1f, "Idle", 1f, "Unfreeze", 0.5f);
        // The Angler effect is never wired; it only receives the four fields set here.
        var anglerWild = angler.AddComponent<AnimationAnglerEffect>();
        SceneKit.Set(anglerWild, "animationComponent", clips);
        SceneKit.Set(anglerWild, "freezeAnimationName", "Freeze");
        SceneKit.Set(anglerWild, "idleAnimationName", "Idle");
        SceneKit.Set(anglerWild, "unFreezeAnimationName", "Unfreeze");
        GameObject starburst = SceneKit.NewPrefab("StarburstWild");
        var starburstWild = starburst.AddComponent<StarburstEffect>();
        // Starburst's wild gets Show for 2.5 s and Hide for 0.5 s, and is then wired.
        SceneKit.Set(starburstWild, "animationComponent", SceneKit.Clips(starburst, "Show", 2.5f, "Hide", 0.5f));
        SceneKit.Wire(starburstWild, 0);
        // Both wild prefabs go into one array, the Angler wild first.
        SceneKit.Set(effects, "effects", new[] { angler, starburst });
    }

    /// <summary>
    /// Settles the in-game popups that wiring placed in PopupsManager: each win splash shows its
    /// view (with the odometer) for its clip, and the level popup starts hidden, each of its views
    /// holding its own buttons and labels.
    /// </summary>
    public static void InGamePopups(PopupsManager popups)
    {
        // The win popup and its splashes already exist, made when PopupsManager was wired.
        WinPopup winPopup = popups.inGamePopups.winPopup;
        // Each entry must name an AnimatedWinPopup field of WinPopup, or Get throws
        // MissingFieldException.
        string[] splashes = { "bigWinSplash", "fiveOfAKindSplash", "freeSpinsIntroSplash", "freeSpinsOutroSplash", "megaWinSplash", "ultraWinSplash" };
        foreach (string field in splashes)
        {
            var splash = SceneKit.Get<AnimatedWinPopup>(winPopup, field);
            GameObject view = SceneKit.Get<GameObject>(splash, "view");
            // The view is hidden and the odometer is moved into it, so the odometer shows only
            // when the view does.
            view.SetActive(false);
            SceneKit.Get<ResizebleOdometer>(splash, "odometer").transform.SetParent(view.transform, false);
            // The animator's clips are replaced by a single 3-second Show clip.
            SceneKit.Get<Animation>(splash, "animator").clips = new[] { new AnimationClip { name = "Show", length = 3f } };
            // The sound key is the field name without Splash: bigWinSplash gives bigWin, and
            // freeSpinsIntroSplash gives freeSpinsIntro.
            SceneKit.Set(splash, "soundKey", field.Replace("Splash", ""));
        }
        LevelPopup level = popups.inGamePopups.levelPopup;
        level.gameObject.SetActive(false);
        // The non-public instance fields of LevelPopup are visited, and the cast below drops any
        // that are not views.
        foreach (FieldInfo f in typeof(LevelPopup).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            // Only PrizeData values, including its subclasses, are views; any other value, and
            // null, is skipped.
            var view = f.GetValue(level) as LevelPopup.PrizeData;
            if (view == null)
            {
                continue;
            }
            GameObject node = view.animation.gameObject;
            // The node is named after its field with the first letter upper-cased, the way Wire
            // names children.
            node.name = char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1);
            node.SetActive(false);
            // The new-game and secret-level views hold their own buttons, and no OK.
            if (view is LevelPopup.NewGameUnlocked || view is LevelPopup.NewGameUnlockedHybrid || view is LevelPopup.SecretLevel)
            {
                // The button is destroyed at once and the field is nulled before the loop below,
                // so the loop reads null and skips it.
                UnityEngine.Object.DestroyImmediate(view.okButton.gameObject);
                view.okButton = null;
            }
            // Public fields only. Each Component or GameObject part is moved under the view's
            // node; the node itself is skipped, since it cannot be its own parent.
            foreach (FieldInfo part in view.GetType().GetFields())
            {
                var component = part.GetValue(view) as Component;
                GameObject child = component != null ? component.gameObject : part.GetValue(view) as GameObject;
                if (child != null && child != node)
                {
                    child.transform.SetParent(node.transform, false);
                }
            }
        }
    }

    /// <summary>
    /// The game FSM: Initialize, then Idle until a spin press, the spin (or noCoins back to Idle),
    /// the special lines, the mechanic's freeze, the pay lines with the coins, the win result, the
    /// level-up, the win popups and mini-game, the free-spin states, and back to Idle (or on to the
    /// next free spin).
    /// </summary>
    private static void Flow(Fsm fsm, GameLogicList mechanic, SlotsController slots, WinVisualiser win)
    {
        // lineIndex and linesCount are single objects shared between states: InitilizeLinesCount
        // writes linesCount, PayLineCounter advances lineIndex, and ShowPayLineOfAll reads it.
        var lineIndex = new FsmInt();
        var linesCount = new FsmInt();
        // One hide flag, true, shared by both states that show a pay line.
        var hide = new FsmBool { Value = true };
        // Each State call adds a state with one action and a FINISHED transition to the state
        // named last.
        State(fsm, "Initialize", new Initialize { slotsControllerGameObject = new FsmGameObject { Value = slots.gameObject }, winVisualiserGameObject = new FsmGameObject { Value = win.gameObject } }, "IfFreeSpinMode");
        // Branch names the state after the condition's class, so target names used elsewhere, such
        // as IfWin or IfSpinButtonPressed, must match class names exactly; a second condition of
        // the same class would get the same name.
        Branch(fsm, new IfFreeSpinMode(), "ShowSpinsLeft", "Idle");
        State(fsm, "ShowSpinsLeft", new ShowSpinsLeft(), "ShowSpinningAnimation");
        State(fsm, "Idle", new Idle(), "ShowSpinningAnimation");
        State(fsm, "ShowSpinningAnimation", new ShowSpinningAnimation { noCoins = new FsmEvent("NO COINS") }, "DisableSpinButton");
        // NO COINS sends the flow back to Idle instead of on to DisableSpinButton.
        fsm.AddTransition("ShowSpinningAnimation", "NO COINS", "Idle");
        // new FsmBool() leaves Value false, so this copy of EnableSpinButton disables the button,
        // while the later copies pass true.
        State(fsm, "DisableSpinButton", new EnableSpinButton { enable = new FsmBool() }, "IfNeedToBlockButton");
        // Yes keeps the button disabled through the spin; no re-enables it first in
        // UnblockSpinButton.
        Branch(fsm, new IfNeedToBlockButton(), "ShowDiamondsLine", "UnblockSpinButton");
        State(fsm, "UnblockSpinButton", new EnableSpinButton { enable = new FsmBool { Value = true } }, "ShowDiamondsLine");
        // MythicMaiden has no freeze line, so its diamonds line leads straight to IfWin.
        if (mechanic == GameLogicList.glMythicMaiden)
        {
            State(fsm, "ShowDiamondsLine", new ShowDiamondsLine { wait = new FsmBool() }, "IfWin");
        }
        else
        {
            State(fsm, "ShowDiamondsLine", new ShowDiamondsLine { wait = new FsmBool() }, "IfHasFreezeLine");
            // Angler and Starburst share the IfHasFreezeLine branch, but each reaches its own
            // freeze state.
            string freeze = mechanic == GameLogicList.glAngler ? "ShowAngler" : "ShowStarburstLine";
            Branch(fsm, new IfHasFreezeLine(), freeze, "IfWin");
            State(fsm, freeze, mechanic == GameLogicList.glAngler ? (FsmStateAction)new ShowAngler() : new ShowStarburstLine(), "IfWin");
        }
        Branch(fsm, new IfWin(), "EstimatePayLinesCount", "UpdateCoinsWinResult");
        // With no lines the flow skips to the result. A single line plays the coins and that line.
        // Several lines move the coins and then cycle through the lines.
        fsm.AddState("EstimatePayLinesCount", new EstimatePayLinesCount { noLinesEvent = new FsmEvent("NO LINES"), singleLineEvent = new FsmEvent("SINGLE LINE"), multyLinesEvent = new FsmEvent("MULTY LINES") });
        fsm.AddTransition("EstimatePayLinesCount", "NO LINES", "UpdateCoinsWinResult");
        fsm.AddTransition("EstimatePayLinesCount", "SINGLE LINE", "ShowCoinsAnimation");
        fsm.AddTransition("EstimatePayLinesCount", "MULTY LINES", "ShowCoinsMoving");
        State(fsm, "ShowCoinsAnimation", new ShowCoinsAnimation(), "ShowSinglePayLine");
        // This state uses its own FsmInt, not the shared lineIndex.
        State(fsm, "ShowSinglePayLine", new ShowSinglePayLine { lineIndex = new FsmInt(), hideLine = hide }, "UpdateCoinsWinResult");
        State(fsm, "ShowCoinsMoving", new ShowCoinsMoving(), "ShowAllPayLines");
        State(fsm, "ShowAllPayLines", new ShowAllPayLines(), "InitilizeLinesCount");
        // One state runs two actions: InitilizeLinesCount fills linesCount, and a restarting
        // PayLineCounter sets lineIndex to -1, so the first NextPayLine moves it to 0.
        fsm.AddState("InitilizeLinesCount", new InitilizeLinesCount { linesCount = linesCount }, new PayLineCounter { index = lineIndex, count = linesCount, restart = true });
        fsm.AddTransition("InitilizeLinesCount", FsmEvent.FinishedName, "IfSpinButtonPressed");
        // Checked before every line of the cycle: a spin press ends the display early and goes to
        // the result.
        Branch(fsm, new IfSpinButtonPressed(), "UpdateCoinsWinResult", "NextPayLine");
        State(fsm, "NextPayLine", new PayLineCounter { index = lineIndex, count = linesCount }, "ShowPayLineOfAll");
        // When no lines remain, LAST LINE ends the cycle at UpdateCoinsWinResult.
        fsm.AddTransition("NextPayLine", PayLineCounter.Last, "UpdateCoinsWinResult");
        State(fsm, "ShowPayLineOfAll", new ShowSinglePayLine { lineIndex = lineIndex, hideLine = hide }, "IfSpinButtonPressed");
        State(fsm, "UpdateCoinsWinResult", new UpdateCoinsWinResult(), "CheckNextLevel");
        State(fsm, "CheckNextLevel", new CheckNextLevel(), "ShowTotalWinPopup");
        State(fsm, "ShowTotalWinPopup", new ShowTotalWinPopup(), "IfHasAdvertiseLine");
        // An advert line leads to the mini-game check; without one the flow goes to the free-spin
        // entry check.
        Branch(fsm, new IfHasAdvertiseLine(), "CheckMiniGame", "IfEnteringToFreeSpin");
        State(fsm, "CheckMiniGame", new CheckMiniGame(), "IfHasFreeSpinAfterMiniGame");
        Branch(fsm, new IfHasFreeSpinAfterMiniGame(), "ShowFreeSpinsIntro", "IfEnteringToFreeSpin");
        Branch(fsm, new IfEnteringToFreeSpin(), "ShowFreeSpinsIntro", "IfExitingSpinMode");
        // After the intro, EnableSpinButton leads back to IfFreeSpinMode, whose yes branch goes to
        // ShowSpinsLeft and the next spin.
        State(fsm, "ShowFreeSpinsIntro", new ShowFreeSpinsIntro(), "EnableSpinButton");
        Branch(fsm, new IfExitingSpinMode(), "CheckExitFromFreeSpinMode", "EnableSpinButton");
        // Leaving free spins goes back to Idle directly, passing over the IfFreeSpinMode check.
        State(fsm, "CheckExitFromFreeSpinMode", new CheckExitFromFreeSpinMode(), "EnableSpinButtonAfterFreeSpins");
        State(fsm, "EnableSpinButtonAfterFreeSpins", new EnableSpinButton { enable = new FsmBool { Value = true } }, "Idle");
        State(fsm, "EnableSpinButton", new EnableSpinButton { enable = new FsmBool { Value = true } }, "IfFreeSpinMode");
        // Play begins at Initialize, which then finishes into IfFreeSpinMode.
        fsm.StartState = "Initialize";
    }

    private static void State(Fsm fsm, string name, FsmStateAction action, string next)
    {
        fsm.AddState(name, action);
        fsm.AddTransition(name, FsmEvent.FinishedName, next);
    }

    private static void Branch(Fsm fsm, ConditionState condition, string yes, string no)
    {
        // The YES and NO events are set on the condition before it is added, and each one maps to
        // its own transition.
        string name = condition.GetType().Name;
        condition.yesEvent = new FsmEvent("YES");
        condition.noEvent = new FsmEvent("NO");
        fsm.AddState(name, condition);
        fsm.AddTransition(name, "YES", yes);
        fsm.AddTransition(name, "NO", no);
    }

    /// <summary>The player's view of a slot game: coins, bet, win, level progress and FSM state.</summary>
    public static string Describe()
    {
        // Any PlayMakerFSM in the scene means a slot game is up; without one the result is null,
        // and Show prints no game line.
        var fsm = UnityEngine.Object.FindObjectOfType<PlayMakerFSM>();
        if (fsm == null)
        {
            return null;
        }
        GameLogicWrapper logic = GameContext.GameLogic;
        // LevelProgress is shown as a percent with no decimals, so 0.456 prints as 46%. The
        // invariant culture gives the same number format on every machine.
        return string.Format(CultureInfo.InvariantCulture, "Game: coins {0}, bet {1}, win {2}, level {3} ({4:0}%), state {5}, sound {6}",
            logic.Coins.Value, logic.Bet.Value, logic.Coins.CurrentWin, logic.Diamonds.CurrentLevel, logic.Diamonds.LevelProgress * 100, fsm.ActiveStateName, AudioManager.Instance.Sound ? "on" : "off");
    }

    /// <summary>
    /// The loop over the pay lines after all of them have shown: the next line's index, or Last after
    /// the last pay line (InitilizeLinesCount counts the free-spin line too, which has no pay line).
    /// </summary>
    private class PayLineCounter : FsmStateAction
    {
        /// <summary>
        /// The event that NextPayLine maps to UpdateCoinsWinResult.
        /// </summary>
        public const string Last = "LAST LINE";

        /// <summary>
        /// index and count are the FsmInts shared from Flow; restart is true only in the copy
        /// inside InitilizeLinesCount.
        /// </summary>
        public FsmInt index;
        public FsmInt count;
        public bool restart;

        public override void OnEnter()
        {
            // A restart sets -1 and always finishes; otherwise the index steps up by one.
            index.Value = restart ? -1 : index.Value + 1;
            // The bound is the smaller of the counted lines and the spin's simple lines. With
            // count 3 and 2 simple lines, indexes 0 and 1 finish into ShowPayLineOfAll, and index
            // 2 sends Last.
            if (restart || index.Value < Math.Min(count.Value, GameContext.GameLogic.SpinResult.AllSimpleLines.Count))
            {
                Finish();
            }
            else
            {
                Fsm.Event(Last);
            }
        }
    }
}
