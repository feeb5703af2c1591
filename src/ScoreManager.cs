/*
 * Tracks three values: the current round score shown on ScoreLabel, a running Total scaled by the
 * active multiplier, and raw points summed per multiplier for the session list. While the doubler
 * is active, points go to DoublerManager instead. Reset clears only the round score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class ScoreManager : Singleton<ScoreManager>
{
    public int AmountOneFruit;

    public UILabel Multiplier;
    public UILabel ScoreLabel;

    [SerializeField]
    protected UILabel total;

    private int score;
    /// <summary>
    /// Keys are the multiplier active when the points were added. The sorted order makes
    /// GetSessions list multipliers in ascending order.
    /// </summary>
    private SortedDictionary<int, int> scoreByMultiplier;

    private int totalValue;

    public struct Session
    {
        public int multiplier;
        public int score;

        public int Value
        {
            get { return multiplier*score; }
        }

        public override string ToString()
        {
            return score.ToString(CultureInfo.InvariantCulture) + " x " + multiplier.ToString(CultureInfo.InvariantCulture);
        }
    }

    public int Total
    {
        get { return totalValue; }
        set
        {
            totalValue = value;

            // The total label is refreshed here only for multipliers above 1, while GameContinue
            // writes it regardless.
            if (Preferences.Instance.Multiplier > 1)
                total.text = "total: " + totalValue;
        }
    }

    protected void Awake()
    {
        Messenger.AddListener(Events.GAME_CONTINUE, GameContinue);
        scoreByMultiplier = new SortedDictionary<int, int>();
    }

    protected void OnDestroy()
    {
        Messenger.RemoveListener(Events.GAME_CONTINUE, GameContinue);
    }

    public void Reset()
    {
        score = 0;
        UpdateView();
    }

    protected void Start()
    {
        UpdateView();

        var maxBet = GameContext.GameLogic != null
                         ? GameContext.GameLogic.Bet.MaxBet
                         : 100;

        // With a max bet of 100, which is also the fallback when there is no GameLogic, each fruit
        // is worth 3.5 * 100 / 70 = 5.
        AmountOneFruit = Mathf.RoundToInt(3.5f*maxBet/70);
    }

    public void AddScore()
    {
        AddScore(AmountOneFruit);
    }

    public void AddScore(int value)
    {
        if (DoublerManager.Instance.IsDoublerActive)
        {
            DoublerManager.Instance.AddScore(value);
        }
        else
        {
            var multiplier = Preferences.Instance.Multiplier;
            score += value;
            // Only the round score is clamped at zero. Total and the per-multiplier sum take the
            // full value, so a decrease at score 0 still lowers them. With a multiplier of 2 and a
            // value of 5, score rises by 5 and Total by 10.
            score = Mathf.Max(score, 0);
            Total += value*multiplier;
            UpdateView();

            if (scoreByMultiplier.ContainsKey(multiplier))
            {
                scoreByMultiplier[multiplier] += value;
            }
            else
            {
                scoreByMultiplier[multiplier] = value;
            }
        }
    }

    public IEnumerable<Session> GetSessions()
    {
        // The result is a new list, so later scoring does not change sessions already returned.
        var result = new List<Session>(scoreByMultiplier.Count);
        foreach (var pair in scoreByMultiplier)
        {
            result.Add(new Session {multiplier = pair.Key, score = pair.Value});
        }

        return result;
    }

    public void DecreaseScore()
    {
        AddScore(-AmountOneFruit);
    }

    private void GameContinue()
    {
        total.text = "total: " + totalValue;
    }

    private void UpdateView()
    {
        ScoreLabel.text = score.ToString(CultureInfo.InvariantCulture);
    }
}
