/*
 * Runs the timed countdown that opens each round of this minigame, and ends the round when the
 * timer completes. After a one-second delay, Init fades in the duration message and slides it up
 * to the center. Each finished alpha tween then hands off to the next step: a pause, a fade out
 * upward, a centered go message and a second fade out, until GameStart broadcasts GAME_START. A
 * GAME_CONTINUE event resets the round score and replays the sequence from Init.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class GameManagerFruitNinja : MinigameController
{
    public NotEnoughTime NotEnough;
    public UILabel Seconds;
    public UILabel msg;
    public UILabel multiplier;
    public Camera uiCamera;

    [SerializeField]
    protected AnimatedPopup winSplashPopup;

    /// <summary>
    /// An x of 0.5 keeps the message horizontally centered, and y values of 0.1, 0.5 and 0.9 mark
    /// the bottom, middle and top where it enters, rests and leaves.
    /// </summary>
    private readonly Vector3 bottomViewport = new Vector3(0.5f, 0.1f, 0);
    private readonly Vector3 centerViewport = new Vector3(0.5f, 0.5f, 0);
    private readonly Vector3 topViewport = new Vector3(0.5f, 0.9f, 0);
    private Camera cameraCached;

    private TweenAlpha tweenAlphaMsg;
    private TweenAlpha tweenAlphaSeconds;
    private TweenPosition tweenPositionMsg;

    protected void OnDestroy()
    {
        Messenger.RemoveListener(Events.GAME_CONTINUE, GameContinue);
    }

    protected void Start()
    {
        Messenger.AddListener(Events.GAME_CONTINUE, GameContinue);
    }

    public void Close(int coins)
    {
        OnHided(coins);
    }

    public override void StartMiniGameWithAds()
    {
        StartMiniGameWithoutAds();
    }

    public override void StartMiniGameWithoutAds()
    {
        Timer.Instance.OnComplete = GameOver;
        winSplashPopup.Hided += PopupHided;
        msg.text = Preferences.Instance.DurationGame.ToString(CultureInfo.InvariantCulture) + "\n";
        // Alpha 0 keeps both labels hidden through the one-second wait before Init fades them in.
        msg.color = new Color(msg.color.r,
                              msg.color.g,
                              msg.color.b,
                              0);

        Seconds.color = new Color(Seconds.color.r,
                                  Seconds.color.g,
                                  Seconds.color.b,
                                  0);

        tweenAlphaMsg = msg.GetComponent<TweenAlpha>();
        tweenPositionMsg = msg.GetComponent<TweenPosition>();
        tweenAlphaSeconds = Seconds.GetComponent<TweenAlpha>();

        LeanTween.delayedCall(1, Init);
    }

    private void PopupHided()
    {
        Close(ScoreManager.Instance.Total);
    }

    private void CenteredGoMessage()
    {
        LeanTween.delayedCall(1, HideGoMessage);
    }

    private void GameContinue()
    {
        StartCoroutine(Wait());
    }

    private void GameOver()
    {
        Messenger.Broadcast(Events.GAME_OVER);
        AudioManager.PlaySound(Const.SOUND_BUY_COINS_SCREEN);
        NotEnough.Show();
    }

    private void GameStart()
    {
        // Each step drops its own finish handler before the next one is added, so a later run of
        // this tween does not repeat the step.
        tweenAlphaMsg.RemoveOnFinished(new EventDelegate(GameStart));
        Seconds.gameObject.SetActive(true);
        msg.gameObject.SetActive(false);
        Messenger.Broadcast(Events.GAME_START);
        
        if (AudioManager.Instance != null)
        {
            AudioManager.ChangePlaylist(Const.PLAYLIST_MUSIC);
        }
    }

    private void GoMsg()
    {
        tweenAlphaMsg.RemoveOnFinished(new EventDelegate(GoMsg));
        tweenAlphaMsg.AddOnFinished(CenteredGoMessage);
        tweenAlphaMsg.PlayForward();

        Seconds.gameObject.SetActive(false);
        msg.text = Preferences.Instance.MessageGo;
        multiplier.text = string.Empty;

        tweenPositionMsg.@from = cameraCached.ViewportToWorldPoint(bottomViewport);
        tweenPositionMsg.to = cameraCached.ViewportToWorldPoint(centerViewport);
        tweenPositionMsg.PlayForward();
    }

    private void HideGoMessage()
    {
        tweenAlphaMsg.RemoveOnFinished(new EventDelegate(CenteredGoMessage));
        tweenAlphaMsg.AddOnFinished(GameStart);
        tweenAlphaMsg.PlayReverse();

        // A reversed tween plays from to toward from, so the message rises from the center to the
        // top as it fades.
        tweenPositionMsg.to = cameraCached.ViewportToWorldPoint(centerViewport);
        tweenPositionMsg.@from = cameraCached.ViewportToWorldPoint(topViewport);
        tweenPositionMsg.PlayReverse();
    }

    private void Init()
    {
        AudioManager.PlaySound(Const.SOUND_GAME_START);
        // Every later step converts viewport points through this camera, and
        // StartMiniGameWithoutAds must already have cached the tweens used below.
        cameraCached = uiCamera;

        msg.gameObject.SetActive(true);
        // The from and to values come from ViewportToWorldPoint, so they are world coordinates.
        tweenPositionMsg.worldSpace = true;
        tweenAlphaMsg.AddOnFinished(OnFinishTweenAlpha_Seconds);
        tweenAlphaMsg.PlayForward();
        tweenAlphaSeconds.PlayForward();
        tweenPositionMsg.@from = cameraCached.ViewportToWorldPoint(bottomViewport);
        tweenPositionMsg.to = cameraCached.ViewportToWorldPoint(centerViewport);
        tweenPositionMsg.PlayForward();
    }

    private void OnFinishTweenAlpha_Seconds()
    {
        // The countdown stays up for 1 second with a multiplier of 1 and for 2 seconds with any
        // other multiplier.
        var duration = Preferences.Instance.Multiplier == 1 ? 1.0f : 2.0f;
        LeanTween.delayedCall(duration, TweenAlphaFadeOut_Seconds);
    }

    private void TweenAlphaFadeOut_Seconds()
    {
        tweenAlphaMsg.RemoveOnFinished(new EventDelegate(OnFinishTweenAlpha_Seconds));
        tweenAlphaMsg.AddOnFinished(GoMsg);
        tweenAlphaMsg.PlayReverse();
        tweenAlphaSeconds.PlayReverse();

        tweenPositionMsg.to = cameraCached.ViewportToWorldPoint(centerViewport);
        tweenPositionMsg.@from = cameraCached.ViewportToWorldPoint(topViewport);
        tweenPositionMsg.PlayReverse();
    }

    private IEnumerator Wait()
    {
        // After 0.4 seconds the round score is reset and the whole countdown replays, while
        // ScoreManager's Total keeps its value.
        yield return new WaitForSeconds(0.4f);
        // A multiplier of 3 gives "x3", and the same text is copied to the score manager's label.
        multiplier.text = "x" + Preferences.Instance.Multiplier.ToString(CultureInfo.InvariantCulture);
        msg.text = Preferences.Instance.DurationGame.ToString(CultureInfo.InvariantCulture) + "\n";
        ScoreManager.Instance.Multiplier.text = multiplier.text;
        ScoreManager.Instance.Reset();
        Init();
    }
}
