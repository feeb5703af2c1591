/*
 * Plays the fruit-cutting bonus game that a slot bonus win opens, checking scores, bombs, bonus
 * fruit, the end of the game and a paid continue. BonusWin sets the minigame mode, seeds the
 * engine and puts a new prefab in place of each other minigame, then spins and waits. Flying polls
 * for active fruit that are not bonuses. TimeOut waits for the end screen's BuyButton. Scores are
 * read from ScoreManager.Instance.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class MinigameTests
{
    /// <summary>Waits until as many fruit (no bonus) fly, and returns them.</summary>
    private static Fruit[] Flying(GamePlayer player, int count = 1)
    {
        // Polls up to 40 times, 0.25 seconds apart (about 10 seconds), then throws.
        for (int i = 0; i < 40; i++)
        {
            // Bonus derives from Fruit, so bonuses are filtered out here.
            var fruits = Object.FindObjectsOfType<Fruit>().Where(f => f.gameObject.activeInHierarchy && !(f is Bonus)).ToArray();
            if (fruits.Length >= count)
            {
                // If more fruit than asked for are flying, only the first ones found are returned.
                return fruits.Take(count).ToArray();
            }
            player.Command("wait 0.25");
        }
        throw new System.Exception("no fruit");
    }

    private static void TimeOut(GamePlayer player)
    {
        // Waits at most 70 seconds and stops as soon as BuyButton exists.
        for (int i = 0; i < 70 && SceneKit.Find("BuyButton") == null; i++)
        {
            player.Command("wait 1");
        }
    }

    /// <summary>The slot's first spin is a bonus win (with a prize in Coins mode); only the mini-game named is on offer.</summary>
    public static GamePlayer BonusWin(string minigame, MinigamesMode mode = MinigamesMode.Coins)
    {
        var player = DoubleGameTests.Slot(236);
        GameContext.GameLogic.MinigamesMode = mode;
        // A fixed seed keeps the fruit spawns the same from run to run.
        EngineHost.Seed(1);
        foreach (string name in new[] { "FruitCutting", "CoinPusher" }.Where(n => n != minigame))
        {
            // Each other minigame name gets a new prefab from EngineHost, so only the named game
            // is on offer.
            EngineHost.RegisterPrefab(name, EngineHost.NewPrefab(name));
        }
        player.Command("tap SpinButton");
        player.Command("wait 6");
        return player;
    }

    [Fact]
    public void ABonusWinPlaysTheFruitGameWhoseScoreComesBackAsCoinsAndTheSpinFlowGoesOn()
    {
        var player = BonusWin("FruitCutting");
        long coins = GameContext.GameLogic.Coins.Value;
        // The UI bridge sits away from the origin while the minigame runs and returns there after
        // the flow goes back to Idle.
        Assert.NotEqual(Vector3.zero, UIBridge.Instance.transform.localPosition);
        Assert.Contains("Msg: 60\n", player.Show());
        player.Command("wait 2");
        Assert.Contains("Msg: GO!", player.Show());
        var score = ScoreManager.Instance;
        Assert.Equal(0, score.Total);

        // One cut scores AmountOneFruit, splits the fruit into two pieces and leaves a blot of one
        // of the three colours.
        player.Command("swipe " + Flying(player)[0].name);
        player.Command("wait 0.2");
        Assert.Equal(score.AmountOneFruit, score.Total);
        Assert.Contains("ScoreLabel: " + score.AmountOneFruit + "\n", player.Show());
        Assert.Equal(2, Object.FindObjectsOfType<Piece>().Length);
        Assert.NotNull(SceneKit.Find(Const.BLOT_RED) ?? SceneKit.Find(Const.BLOT_BLUE) ?? SceneKit.Find(Const.BLOT_YELLOW));
        // The bomb is spawned directly from the fruit pool.
        PoolManager.Pools[Const.FRUITS].Spawn(Const.BOMB);
        player.Command("wait 0.1");
        player.Command("swipe Bomb");
        // The bomb takes one fruit's worth (AmountOneFruit − AmountOneFruit = 0) and clears every
        // flying fruit.
        Assert.Equal(0, score.Total);
        Assert.DoesNotContain(Object.FindObjectsOfType<Fruit>(), f => f.gameObject.activeInHierarchy && !(f is Bonus));
        player.Command("swipe " + Flying(player)[0].name);

        TimeOut(player);
        player.Command("tap NoThanksButton");
        player.Command("tap CloseSplash");
        player.Command("wait 0.6");
        // The final score of one fruit comes back as coins, together with the 200-coin prize of
        // Coins mode.
        Assert.Equal(coins + score.AmountOneFruit + 200, GameContext.GameLogic.Coins.Value);
        Assert.Null(Object.FindObjectOfType<GameManagerFruitNinja>());
        player.Command("wait 3");
        Assert.Contains("AdditionalCoins: 200\n", player.Show());
        player.Command("tap OkButton");
        player.Command("wait 3");
        player.Command("tap CloseButton");
        player.Command("wait 3");
        Assert.Equal(Vector3.zero, UIBridge.Instance.transform.localPosition);
        Assert.Contains("state Idle", player.Show());
    }

    [Fact]
    public void CombosBonusesAndBombsFollowTheRulesAndAPaidContinuePlaysOnAtAHigherMultiplier()
    {
        var player = BonusWin("FruitCutting");
        var score = ScoreManager.Instance;
        int one = score.AmountOneFruit;
        foreach (var fruit in Flying(player, 3))
        {
            // Swiping three fruit in the same frame makes a combo worth 3 on top of the three
            // fruit.
            FingerGestures.Swipe(fruit.gameObject);
        }
        player.Command("wait 0.2");
        Assert.Equal(3 * one + 3, score.Total);

        var pool = PoolManager.Pools[Const.FRUITS];
        pool.Spawn(Const.FREEZE);
        pool.Spawn(Const.BOMB);
        player.Command("wait 0.1");
        player.Command("swipe Freeze");
        Assert.Equal(0.7f, Time.timeScale);
        // The bomb ends the slowdown and again takes one fruit's worth: 3·one+3 becomes 2·one+3.
        player.Command("swipe Bomb");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2 * one + 3, score.Total);
        // A cut bonus has no collider left for a second cut.
        player.Command("swipe Freeze");
        Assert.Equal(1f, Time.timeScale);

        var next = Flying(player)[0];
        pool.Spawn(Const.DOUBLER);
        player.Command("wait 0.1");
        // Under the doubler the next fruit counts 2·one, but that only shows after the wait:
        // 2·one+3 becomes 4·one+3.
        player.Command("swipe Doubler");
        FingerGestures.Swipe(next.gameObject);
        Assert.Equal(2 * one + 3, score.Total);
        player.Command("wait 7");
        Assert.Equal(4 * one + 3, score.Total);

        // A second doubler or rage while the first runs lasts its own time.
        foreach (var (bonus, active) in new (string, System.Func<bool>)[] { (Const.DOUBLER, () => DoublerManager.Instance.IsDoublerActive), (Const.RAGE, () => RageManager.Instance.enabled) })
        {
            // Each bonus is cut twice about 4 seconds apart; 4 seconds after the second cut it is
            // still on, and 3.5 seconds later it is off.
            for (int i = 0; i < 2; i++)
            {
                pool.Spawn(bonus);
                player.Command("wait 0.1");
                player.Command("swipe " + bonus);
                player.Command("wait 4");
            }
            Assert.True(active());
            player.Command("wait 3.5");
            Assert.False(active());
        }

        TimeOut(player);
        // Without a payment the continue shows NotEnough; with PayNext set it goes through.
        player.Command("tap BuyButton");
        player.Command("wait 0.1");
        Assert.NotNull(SceneKit.Find("NotEnough"));
        IOSInAppPurchaseManager.PayNext = true;
        player.Command("tap BuyButton");
        player.Command("wait 0.1");
        Assert.Null(SceneKit.Find("NotEnough"));
        player.Command("wait 6");
        Assert.Contains("Multiplier: x2", player.Show());
        Assert.Contains("Seconds: 60", player.Show());
        player.Command("wait 2");
        player.Command("swipe " + Flying(player)[0].name);
        // At the continue's x2 multiplier one fruit adds 2·one: 4·one+3 becomes 6·one+3.
        Assert.Equal(6 * one + 3, score.Total);
    }
}
