/*
 * Tests of the CoinPusher bonus minigame, reached through MinigameTests.BonusWin. "drop" commands
 * push coins. CoinManager.Limit holds the coins left, and a wait of 5.1 s after it runs out lets
 * the game react. In coins mode, running out shows NotEnoughCoinPopup, which offers paid packs. In
 * ads mode, the game-over dialog appears directly. After game over, the wheel popup follows, and
 * closing it returns the slot to Idle.
 */
using UnityEngine;
using Xunit;

public class CoinPusherTests
{
    [Fact]
    public void OutOfCoinsTheGameStopsAndAsksForMoreAPaidPackContinuesItNoThanksReturnsTheScoreAndTheAdBonusFollows()
    {
        // AdAndCoins mode is the one in which running out offers coin packs before the game ends.
        var player = MinigameTests.BonusWin("CoinPusher", MinigamesMode.AdAndCoins);
        for (int i = 0; i < 30; i++)
        {
            player.Command("drop");
        }
        // One coin falls off the table into the score trigger.
        SceneKit.Find("ScoreZone").SendMessage("OnTriggerEnter", SceneKit.Find("Coin(Clone)").GetComponent<Collider>());
        // The same 5.1 s wait as after Limit = 0 below lets the out-of-coins check fire.
        player.Command("wait 5.1");
        // The balance is taken here because the game only credits the score later, after
        // GameOverOk.
        long coins = GameContext.GameLogic.Coins.Value;
        Assert.True(SceneKit.Find("NotEnoughCoinPopup").activeInHierarchy);
        // While the popup is up, the pusher animation and the coin's rotation tween are stopped.
        Assert.False(Pusher.Instance.anim.isPlaying);
        Assert.False(Object.FindObjectOfType<UICoin3D>().tweenRotation.enabled);

        player.Command("tap GetCoins");
        player.Command("wait 0.6");
        Assert.Null(SceneKit.Find("NotEnoughCoinPopup"));
        // PayNext makes the next purchase succeed, so the pack is bought without a real store.
        IOSInAppPurchaseManager.PayNext = true;
        player.Command("tap ButtonCoins2");
        player.Command("wait 0.1");
        // Buying the second pack sets the limit to 150, restarts the pusher and the coin tween,
        // and shows 150 on the label.
        Assert.Equal(150, CoinManager.Instance.Limit);
        Assert.True(Pusher.Instance.anim.isPlaying);
        Assert.True(Object.FindObjectOfType<UICoin3D>().tweenRotation.enabled);
        Assert.Contains("CoinsLabel: 150\n", player.Show());

        // Zeroing the limit brings the out-of-coins popup back, and this time it is declined.
        CoinManager.Instance.Limit = 0;
        player.Command("wait 5.1");
        player.Command("tap NoThanks");
        player.Command("wait 1");
        // The score label shows 1, the single coin pushed into the score zone above, and that one
        // coin is added to the balance.
        Assert.Contains("Label: 1\n", player.Show());
        player.Command("tap GameOverOk");
        player.Command("wait 1");
        Assert.Null(Object.FindObjectOfType<CoinPusherController>());
        Assert.Equal(coins + 1, GameContext.GameLogic.Coins.Value);
        // The wheel popup follows game over. Closing it brings the UI bridge back to the origin
        // and the slot to its Idle state.
        Assert.NotNull(SceneKit.Find("WheelOfFortunePopup"));
        player.Command("tap CloseButton");
        player.Command("wait 3");
        Assert.Equal(Vector3.zero, UIBridge.Instance.transform.localPosition);
        Assert.Contains("state Idle", player.Show());
    }

    [Fact]
    public void ThePointerBlinksAfterTenSecondsWithoutADropAndInAdsModeTheGameOverDialogShowsAtOnce()
    {
        var player = MinigameTests.BonusWin("CoinPusher");
        var pointer = Pointer.Instance;
        // The hint counts from the last drop: 9 s after the drop the pointer is still hidden, and
        // at 10 s it shows.
        player.Command("wait 5");
        player.Command("drop");
        player.Command("wait 9");
        Assert.False(pointer.spriteRenderer.enabled);
        player.Command("wait 1");
        Assert.True(pointer.spriteRenderer.enabled);
        // A drop while the hint shows hides it at the end of the blink's cycle.
        player.Command("drop");
        player.Command("wait 1.1");
        Assert.False(pointer.spriteRenderer.enabled);

        // CurrentMode is set through reflection to switch to ads mode in the middle of the game.
        typeof(ApplicationManager).GetProperty("CurrentMode").SetValue(ApplicationManager.Instance, ApplicationManager.Mode.ads);
        CoinManager.Instance.Limit = 0;
        player.Command("wait 5.1");
        // In ads mode no coin offer appears, only the game-over dialog, and the pointer stays
        // hidden.
        Assert.Null(SceneKit.Find("NotEnoughCoinPopup"));
        Assert.NotNull(SceneKit.Find("GameOverOk"));
        Assert.False(pointer.spriteRenderer.enabled);
        // A dialog without an animator hides on its button too.
        SceneKit.Set(Object.FindObjectOfType<PopupWithButton>(), "animator", null);
        player.Command("tap GameOverOk");
        player.Command("wait 0.1");
        Assert.Null(Object.FindObjectOfType<CoinPusherController>());
    }
}
