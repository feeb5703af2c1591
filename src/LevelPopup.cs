/*
 * Runs the level-up sequence. Show takes the bonus list from Diamonds, opens the level-unlocked
 * panel and starts loading the splash bundle of the game tied to the new level. Each OK click
 * swaps in the next prize panel with a close and open animation. When the bonuses run out it shows
 * the new-game or secret-level panel if a game was found, or else runs Hide. Hide destroys the
 * splash instance, unloads the game bundle and raises Hided. currentPrize tracks the visible
 * panel, and all panels share ButtonOnClick.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GameLogic;
using HybridLobby;
using UnityEngine;
using Slots.GameFlow;
using Object = UnityEngine.Object;

public class LevelPopup : MonoBehaviour
{
    [SerializeField]
    protected CoinsReward coinsReward;

    [SerializeField]
    protected LevelUnlocked levelUnlocked;

    [SerializeField]
    protected Animation mainAnimation;

    [SerializeField]
    protected MaxBetIncreased maxBetIncreased;

    [SerializeField]
    protected NewGameUnlocked newGameUnlocked;

    [SerializeField]
    protected NewGameUnlockedHybrid newGameUnlockedHybrid;

    [SerializeField]
    protected string rotationSoundKey;

    [SerializeField]
    protected SameBetMoreDiamonds sameBetMoreDiamonds;

    [SerializeField]
    protected SecretLevel secretLevel;

    [SerializeField]
    protected string soundKey;

    private AssetsBundlesManager assetsBundlesManager;
    private List<GameBonusRecord> bonus;
    /// <summary>
    /// Splash instance added under a panel's splashParent by ShowNextLevelSplashCoroutine; Hide
    /// destroys it.
    /// </summary>
    private GameObject childSplash;
    /// <summary>
    /// Panel now on screen; only its OK button is wired to ButtonOnClick, and that wiring is
    /// cleared before switching away.
    /// </summary>
    private PrizeData currentPrize;
    /// <summary>
    /// Index in bonus of the next record to show; Show resets it to 0 and ButtonOnClick advances it
    /// after each record.
    /// </summary>
    private int currentBonusIndex;
    private Diamonds diamondsLogic;
    /// <summary>
    /// First game for the current level, or null; it decides whether a game panel ends the
    /// sequence.
    /// </summary>
    private Game game;
    /// <summary>
    /// Bundle name of the level game's splash, or null; Hide unloads it when set.
    /// </summary>
    private string gameBundle;
    private GameFlow gameFlow;

    public event Action CoinsChanged;

    public event Action Hided;

    protected void Awake()
    {
        this.assetsBundlesManager = BaseGenericSingleton<ResourcesManager>.Instance.assetsBundlesManager;
        this.gameFlow = GameContext.GameFlow;
    }

    protected void Start()
    {
        // These panel buttons are wired once; OK buttons are rewired each time a panel becomes
        // current.
        EventDelegate.Set(this.newGameUnlocked.playNowButton.onClick, this.PlayNow);
        EventDelegate.Set(this.newGameUnlocked.laterButton.onClick, this.Later);
        EventDelegate.Set(this.newGameUnlockedHybrid.getButton.onClick, this.NewGameUnlockedHybrid_ButtonClick);
        EventDelegate.Set(this.secretLevel.getButton.onClick, this.SecretLevel_ButtonClick);
    }

    public void Show(Diamonds diamonds)
    {
        this.diamondsLogic = diamonds;
        this.currentBonusIndex = 0;
        this.bonus = diamonds.NextLevelBonus;
        diamonds.TakeBonus();
        // Always restarts from the level-unlocked panel, hiding any panel left over from an
        // earlier showing.
        this.InitializeLevelAnimation();
        this.levelUnlocked.levelLabel.text = diamonds.CurrentLevel.ToString(CultureInfo.InvariantCulture);
        
        this.gameObject.SetActive(true);
        this.mainAnimation.Play("Show");

        AudioManager.PlaySound(this.soundKey);
        // Bundle loading for the level's game starts while the show animation plays.
        this.InitializeGame();
    }

    /// <summary>
    /// Clears the old panel's OK handler first, and the new one is wired only after Open starts, so
    /// clicks during the change do nothing. Each panel's Animation needs clips named "Close" and
    /// "Open".
    /// </summary>
    protected IEnumerator ChangeViewCoroutine(PrizeData newPrize)
    {
        AudioManager.PlaySound(this.rotationSoundKey);
        if (this.currentPrize.okButton != null)
        {
            this.currentPrize.okButton.onClick.Clear();
        }

        Animation oldAnimation = this.currentPrize.animation;
        AnimationClip closeState = oldAnimation.GetClip("Close");
        float closeTime = closeState.length;

        oldAnimation.Play("Close");

        yield return new WaitForSeconds(closeTime);

        oldAnimation.gameObject.SetActive(false);

        this.currentPrize = newPrize;
        Animation newAnimation = newPrize.animation;
        newAnimation.gameObject.SetActive(true);
        newAnimation.Play("Open");

        if (newPrize.okButton != null)
        {
            EventDelegate.Set(newPrize.okButton.onClick, this.ButtonOnClick);
        }
    }

    /// <summary>
    /// Example: with two bonus records, the first click shows record 0 and moves the index to 1,
    /// the second shows record 1 and moves it to 2, and the third shows the game panel, or hides
    /// when there is no game.
    /// </summary>
    private void ButtonOnClick()
    {
        if (this.bonus.Count > this.currentBonusIndex)
        {
            GameBonusRecord currentBonus = this.bonus[this.currentBonusIndex];
            this.ShowBonus(currentBonus);
            this.currentBonusIndex++;
        }
        else if (this.game != null)
        {
            this.ShowGamePopup();
        }
        else
        {
            this.StartCoroutine(this.Hide());
        }
    }

    private void ChangePopup(PrizeData newView)
    {
        // Stops a panel change still in progress and every other coroutine on this component, so
        // callers start any companion coroutine after this call, as ShowNewGamePopup does.
        this.StopAllCoroutines();
        this.StartCoroutine(this.ChangeViewCoroutine(newView));
    }

    private GameObject GetDefaultSplash()
    {
        return (GameObject)BaseGenericSingleton<ResourcesManager>.Instance.Load("DefaultSplash");
    }

    private Game GetGameWithLevel()
    {
        // Only the first game returned for the level is used; an empty list gives null.
        List<Game> gamesWithLevel = this.gameFlow.GetGamesWithLevel(this.diamondsLogic.CurrentLevel);
        if (gamesWithLevel.Count > 0)
        {
            return gamesWithLevel[0];
        }
        return null;
    }

    /// <summary>
    /// Waits the length of the "Hide" clip while the popup sound fades over the same time, then
    /// deactivates the popup, releases the splash and bundle, and raises Hided last.
    /// </summary>
    private IEnumerator Hide()
    {
        AnimationClip hideState = this.mainAnimation.GetClip("Hide");
        float hideTime = hideState.length;
        this.mainAnimation.Play("Hide");

        MasterAudio.FadeOutAllOfSound(this.soundKey, hideTime);
        yield return new WaitForSeconds(hideTime);
        this.gameObject.SetActive(false);

        if (this.childSplash != null)
        {
            Destroy(this.childSplash);
            this.childSplash = null;
        }

        if (this.gameBundle != null)
        {
            // Unloads the bundle recorded by LoadGameSplashBundle.
            this.assetsBundlesManager.UnloadBundle(this.gameBundle);
        }

        this.OnHided();
    }

    private void InitializeGame()
    {
        this.game = this.GetGameWithLevel();
        if (this.game != null)
        {
            // For a Secret portal game, game flow is refreshed before the splash bundle is loaded.
            if (this.game.PortalType == PortalType.Secret)
            {
                BaseGenericSingleton<GameFlowManager>.Instance.UpdateGameFlow();
                // The lookup is repeated after UpdateGameFlow, so game reflects the refreshed
                // flow; its image bundle is then loaded when one is named.
                this.game = this.GetGameWithLevel();

                if (!string.IsNullOrEmpty(this.game.ImageAsetBundle))
                {
                    this.assetsBundlesManager.LoadAssetBundle(this.game.ImageAsetBundle);
                }
            }
            this.LoadGameSplashBundle(this.game);
        }
    }

    private void InitializeLevelAnimation()
    {
        PrizeData prize = this.levelUnlocked;
        if (this.currentPrize != null)
        {
            // The previous panel is hidden and its OK handler cleared before levelUnlocked takes
            // over.
            this.currentPrize.animation.gameObject.SetActive(false);
            if (this.currentPrize.okButton != null)
            {
                this.currentPrize.okButton.onClick.Clear();
            }
        }
        Animation animation = prize.animation;
        animation.gameObject.SetActive(true);
        // Resets any rotation left on the panel's transform.
        animation.transform.rotation = Quaternion.identity;
        this.currentPrize = prize;
        EventDelegate.Set(this.levelUnlocked.okButton.onClick, this.ButtonOnClick);
    }

    private void Later()
    {
        this.StartCoroutine(this.Hide());
    }

    private void LoadGameSplashBundle(Game currentGame)
    {
        // gameBundle is set only when the game has splash data; otherwise it becomes null and Hide
        // unloads nothing.
        if (currentGame != null && currentGame.Splash != null)
        {
            this.gameBundle = currentGame.Splash.AssetBundle;
            if (!this.assetsBundlesManager.IsNeedToPreloadAssetBundle(this.gameBundle))
            {
                this.assetsBundlesManager.LoadAssetBundle(this.gameBundle);
            }
        }
        else
        {
            this.gameBundle = null;
        }
    }

    /// <summary>
    /// The hide coroutine runs on the PopupsManager singleton, not on this component;
    /// LinearMultyAction gets the hide step first and the lobby load second. updateGameFlow is true
    /// from the hybrid new-game panel and false from the secret-level panel.
    /// </summary>
    private void LoadHybridLobby(bool updateGameFlow)
    {
        CoroutineAction hideLevelPopup = new CoroutineAction(BaseGenericSingleton<PopupsManager>.Instance, this.Hide());

        FunctionalityAction loadHybridLobbyScene = new FunctionalityAction(() => BaseGenericSingleton<ScenesManager>.Instance.LoadLobby(updateGameFlow, false));

        LinearMultyAction linearMultyAction = new LinearMultyAction(hideLevelPopup, loadHybridLobbyScene);
        linearMultyAction.Execute();
    }

    private void NewGameUnlockedHybrid_ButtonClick()
    {
        this.LoadHybridLobby(true);
    }
    
    private void OnCoinsChanged()
    {
        Action handler = this.CoinsChanged;
        if (handler != null) handler();
    }

    private void OnHided()
    {
        Action handler = this.Hided;
        if (handler != null) handler();
    }

    private void PlayNow()
    {
        // Same pattern as LoadHybridLobby, with the game scene in place of the lobby; the lambda
        // reads game only when the load step runs.
        CoroutineAction hideLevelPopup = new CoroutineAction(BaseGenericSingleton<PopupsManager>.Instance, this.Hide());

        FunctionalityAction loadGameScene = new FunctionalityAction(() => BaseGenericSingleton<ScenesManager>.Instance.LoadGame(this.game));

        LinearMultyAction linearMultyAction = new LinearMultyAction(hideLevelPopup, loadGameScene);
        linearMultyAction.Execute();
    }

    private void SecretLevel_ButtonClick()
    {
        this.LoadHybridLobby(false);
    }

    /// <summary>
    /// Fills the matching panel's labels and swaps it in. Coin bonuses raise CoinsChanged as soon
    /// as the swap starts, not after the panel opens; an unknown bonus type throws.
    /// </summary>
    private void ShowBonus(GameBonusRecord currentBonus)
    {
        switch (currentBonus.type)
        {
            case GameClassBonus.cbCoins:
                this.coinsReward.coinsLabel.text = currentBonus.value.ToString(CultureInfo.InvariantCulture);
                this.ChangePopup(this.coinsReward);
                this.OnCoinsChanged();
                break;
            case GameClassBonus.cbBigBetlevel:
                this.maxBetIncreased.maxBetLabel.text = currentBonus.value.ToString(CultureInfo.InvariantCulture);
                this.ChangePopup(this.maxBetIncreased);
                break;
            case GameClassBonus.cbExp:
                this.sameBetMoreDiamonds.currentDiamondsLabel.text = currentBonus.value.ToString(CultureInfo.InvariantCulture);
                // The diamonds panel shows the new value next to lastValue.
                this.sameBetMoreDiamonds.lastDiamondsLabel.text = currentBonus.lastValue.ToString(CultureInfo.InvariantCulture);
                this.ChangePopup(this.sameBetMoreDiamonds);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ShowGamePopup()
    {
        // A game whose portal type is SecretUnlocked gets the secret-level panel whatever the game
        // type; otherwise the configured game type picks the panel, and any type other than
        // MultiSlot or Hybrid throws.
        if (this.game.PortalType == PortalType.SecretUnlocked)
        {
            this.ChangePopup(this.secretLevel);
            AudioManager.PlaySound("SecretLevelPopupShowing");
        }
        else
        {
            switch (Configuration.Instance.gameType)
            {
                case GameType.MultiSlot:
                    this.ShowNewGamePopup();
                    break;
                case GameType.Hybrid:
                    this.ShowNewGamePopupHybrid();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void ShowNewGamePopup()
    {
        this.ChangePopup(this.newGameUnlocked);
        this.StartCoroutine(this.ShowNextLevelSplashCoroutine(this.newGameUnlocked.newGameLabel, this.newGameUnlocked.splashParent));
    }

    private void ShowNewGamePopupHybrid()
    {
        long maxBet = GameContext.GameLogic.MaxBet;
        // Example: if GetReward returns 5000 for the current max bet, the label reads "+5000 Free
        // Coins".
        long reward = this.game.GetReward(maxBet);
        this.newGameUnlockedHybrid.rewardText.text = string.Format("+{0} Free Coins", reward);

        this.ChangePopup(this.newGameUnlockedHybrid);
        this.StartCoroutine(this.ShowNextLevelSplashCoroutine(this.newGameUnlockedHybrid.newGameLabel, this.newGameUnlockedHybrid.splashParent));
    }

    /// <summary>
    /// Sets the game name, then loads the splash prefab from its bundle and falls back to the
    /// "DefaultSplash" resource when the loaded asset isn't a GameObject. The instance is kept in
    /// childSplash for Hide to destroy.
    /// </summary>
    private IEnumerator ShowNextLevelSplashCoroutine(UILabel gameLabel, GameObject parent)
    {
        gameLabel.text = this.game.Name;

        Splash splashData = this.game.Splash;
        // A game without splash data, or a null request (the asset could not be requested), gets
        // the default splash without waiting.
        AssetBundleRequest loadSplashRequest = splashData == null ? null : this.assetsBundlesManager.LoadAssetFromAssetBundleAsync(splashData.PrefabName, splashData.AssetBundle, typeof (GameObject));

        GameObject splash;
        if (loadSplashRequest == null)
        {
            splash = this.GetDefaultSplash();
        }
        else
        {
            yield return loadSplashRequest;
            splash = loadSplashRequest.asset as GameObject;
            if (splash == null)
            {
                splash = this.GetDefaultSplash();
            }
        }

        // If the default splash can't be loaded either, no splash is added.
        if (splash != null)
        {
            this.childSplash = NGUITools.AddChild(parent, splash);
        }
    }

    /// <summary>
    /// One panel in the sequence: its Animation with "Open" and "Close" clips, and an OK button
    /// that advances the sequence; when okButton is null, ChangeViewCoroutine wires nothing.
    /// </summary>
    public abstract class PrizeData
    {
        public UIButton okButton;

        public Animation animation;
    }

    [Serializable]
    public class CoinsReward : PrizeData
    {
        public UILabel coinsLabel;
    }

    [Serializable]
    public class LevelUnlocked : PrizeData
    {
        public UILabel levelLabel;
    }

    [Serializable]
    public class MaxBetIncreased : PrizeData
    {
        public UILabel maxBetLabel;
    }

    /// <summary>
    /// Play now hides the popup and loads the game scene; later only hides.
    /// </summary>
    [Serializable]
    public class NewGameUnlocked : PrizeData
    {
        public UIButton laterButton;

        public UILabel newGameLabel;

        public UIButton playNowButton;

        public GameObject splashParent;
    }

    /// <summary>
    /// The get button hides the popup and loads the lobby with game flow updated.
    /// </summary>
    [Serializable]
    public class NewGameUnlockedHybrid : PrizeData
    {
        public UIButton getButton;

        public UILabel newGameLabel;

        public UILabel rewardText;

        public GameObject splashParent;
    }

    [Serializable]
    public class SameBetMoreDiamonds : PrizeData
    {
        public UILabel currentDiamondsLabel;

        public UILabel lastDiamondsLabel;
    }

    /// <summary>
    /// The get button hides the popup and loads the lobby without updating game flow.
    /// </summary>
    [Serializable]
    public class SecretLevel : PrizeData
    {
        public UIButton getButton;
    }
}
