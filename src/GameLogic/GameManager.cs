/*
 * Runs the slot economy and its spins from JSON configs read through IIOService. The constructor
 * reads the "game" and "exp" configs and the current mechanic's config, then restores the player
 * state from the profile session or starts it fresh. Spin is the core: it takes the bet and builds
 * a screen from the mechanic, overlaying Angler frozen cells and Starburst held columns. It then
 * pays lines, scatters, bonus and diamonds, and updates free spins, experience and level bonuses
 * before saving. GameFeeAsync reads getCurrentWin, getLastBet, getSpinExp and getDiamondExp after
 * each spin to animate the displayed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameLogic
{
    /// <summary>
    /// The player's economy and progress (coins, bet, experience, level, gift, free spins), shared
    /// by every mechanic, and the spins of the current mechanic. Saved as the "profile" session
    /// after every change.
    /// </summary>
    public class GameManager
    {
        /// <summary>
        /// The keys written in save must match those read in the constructor, or a restored profile
        /// loses those fields.
        /// </summary>
        private const string ProfileSession = "profile";

        /// <summary>
        /// Shared with GameFeeAsync, which computes the displayed level and progress from this
        /// table.
        /// </summary>
        public readonly ExpTable exp;

        private readonly IIOService io;
        private readonly Random random;
        private readonly JObject settings;
        /// <summary>
        /// Indexed by betLevel.
        /// </summary>
        private readonly long[] bets;
        /// <summary>
        /// betLevels[i] is the zero-based level that unlocks bets[i]. MaxBetLevel never reads
        /// betLevels[0], so the first bet is always available.
        /// </summary>
        private readonly int[] betLevels;
        /// <summary>
        /// Each entry at or below the current level adds one step to the diamond price multiplier
        /// (see CrystalRate).
        /// </summary>
        private readonly int[] crystalLevels;
        /// <summary>
        /// Symbol ids compared against the mechanic's screen values.
        /// </summary>
        private readonly int wild;
        private readonly int scatter;
        private readonly int diamond;
        private readonly int bonus;
        private readonly SessionManager session;
        /// <summary>
        /// Angler sticky wilds: cell (col * 3 + row) to the spins it stays frozen.
        /// </summary>
        private readonly Dictionary<int, int> frozenCells = new Dictionary<int, int>();
        /// <summary>
        /// Starburst expanded-wild columns, held until a spin adds none.
        /// </summary>
        private readonly List<int> heldColumns = new List<int>();
        /// <summary>
        /// Replaced by SetGameLogic. Coins, experience and the other progress fields survive the
        /// switch.
        /// </summary>
        private GameMechanic mechanic;
        private MinigamesMode minigamesMode;
        /// <summary>
        /// Rebuilt only when a spin raises the level, so after other spins it still holds the last
        /// level-up's records.
        /// </summary>
        private List<GameBonusRecord> levelBonus = new List<GameBonusRecord>();
        private long coins;
        private long experience;
        private long giftTime;
        /// <summary>
        /// Sum of the last spin's line wins only. The scatter, bonus and diamond records don't add
        /// to it.
        /// </summary>
        private long currentWin;
        /// <summary>
        /// 0 on free spins, so GameFeeAsync.startCoinsLoss takes nothing then.
        /// </summary>
        private long lastBet;
        private long spinExp;
        private long diamondExp;
        private int betLevel;
        private int freeSpins;
        /// <summary>
        /// Set by each spin, so it reports a level-up only until the next spin.
        /// </summary>
        private bool levelRaised;

        public GameManager(GameLogicList logic, IIOService io, Random random)
        {
            this.io = io;
            this.random = random;
            // "game": startCoins; bets, each unlocked at a zero-based level (betLevels); spinExp and
            // crystalExp per bet level, crystalExp stepping up at each of crystalLevels; levelCoins;
            // giftSeconds and giftCoins; big, extraBig and ultraBig wins as bet multiples; freeSpins
            // by scatter count; bonusCount and advertiseCoins (a bet multiple); the doubler chance;
            // the special symbol ids. "exp": the experience span of each level from level 0 (levels
            // past the table keep the last span); the shipped spans are small enough for
            // DebugPanel's 1000-spin run to reach level 200.
            settings = (JObject)ReadConfig(io, "game");
            // The "exp" config is a bare array of spans, not an object.
            exp = new ExpTable(ReadConfig(io, "exp").ToObject<long[]>());
            bets = settings["bets"].ToObject<long[]>();
            betLevels = settings["betLevels"].ToObject<int[]>();
            crystalLevels = settings["crystalLevels"].ToObject<int[]>();
            wild = settings.Value<int>("wild");
            scatter = settings.Value<int>("scatter");
            diamond = settings.Value<int>("diamond");
            bonus = settings.Value<int>("bonus");
            // Must run after io is assigned, since it reads the mechanic's config through it.
            SetGameLogic(logic);

            session = new SessionManager(io);
            session.startSession(ProfileSession);
            // false means no saved profile: coins start at startCoins and the first gift is
            // giftSeconds away.
            if (session.read())
            {
                coins = session.getLongValue("coins");
                experience = session.getLongValue("exp");
                betLevel = session.getIntValue("bet");
                giftTime = session.getLongValue("gift");
                // Restored so the turn count keeps growing across runs rather than restarting at
                // 0.
                Turn = session.getIntValue("turn");
                minigamesMode = (MinigamesMode)session.getIntValue("mode");
                freeSpins = session.getIntValue("free");
                SubTotalWin = session.getLongValue("subtotal");
            }
            else
            {
                coins = settings.Value<long>("startCoins");
                giftTime = Now() + settings.Value<long>("giftSeconds");
            }
            // A restored free-spin session counts as already entered.
            NextGameMode = freeSpins > 0 ? GameState.gsFreespin : GameState.gsNormal;
            // GameMode equals NextGameMode at startup, so neither IsEnteringToFreeSpinMode nor
            // IsExitingFromFreeSpinMode is true before the first spin.
            GameMode = NextGameMode;
        }

        public SpinResult SpinResult { get; private set; }
        public GameLogicList CurrentGameLogic { get; private set; }
        public GameState GameMode { get; private set; }
        public GameState NextGameMode { get; private set; }
        public long SubTotalWin { get; private set; }
        public int Turn { get; private set; }
        public long LastAdvertiserCoins { get; private set; }

        public MinigamesMode MinigamesMode
        {
            get { return minigamesMode; }
            set
            {
                minigamesMode = value;
                // Every mode change is stored at once, unlike coin changes from buyCoins or
                // addCoins.
                save();
            }
        }

        public bool IsEnteringToFreeSpinMode
        {
            get { return GameMode == GameState.gsNormal && NextGameMode == GameState.gsFreespin; }
        }

        public bool IsExitingFromFreeSpinMode
        {
            get { return GameMode == GameState.gsFreespin && NextGameMode == GameState.gsNormal; }
        }

        internal static JToken ReadConfig(IIOService io, string name)
        {
            // Reads the whole config, and disposing the reader also closes the stream that io
            // returned.
            using (var reader = new StreamReader(io.GetConfigByName(name)))
            {
                return JToken.Parse(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The config of a mechanic is named after it: glAngler reads "angler".
        /// </summary>
        public void SetGameLogic(GameLogicList logic)
        {
            CurrentGameLogic = logic;
            // Frozen cells and held columns refer to the old mechanic's screen, so both are
            // dropped.
            mechanic = new GameMechanic((JObject)ReadConfig(io, logic.ToString().Substring(2).ToLowerInvariant()));
            frozenCells.Clear();
            heldColumns.Clear();
        }

        /// <summary>
        /// A fresh random screen for display only: no bet is taken, Turn doesn't change, and frozen
        /// or held cells are not applied.
        /// </summary>
        public SlotColumn[] GetRoller()
        {
            return ToColumns(mechanic.Screen(random));
        }

        /// <summary>
        /// Free spins and Starburst re-spins are always possible; otherwise the bet is lowered to the
        /// highest level the balance pays, and false means not even the lowest is paid.
        /// </summary>
        public bool CheckSpinOpportunity()
        {
            if (IsFreeSpin())
            {
                return true;
            }
            // With bets {10, 50, 100}, betLevel 2 and 60 coins, the level drops to 1 and the
            // method returns true; with 5 coins it stops at 0 and returns false. The lowered level
            // is stored only by a later save.
            while (betLevel > 0 && coins < getBetValue())
            {
                betLevel--;
            }
            return coins >= getBetValue();
        }

        /// <summary>
        /// The cell key is col * Rows + row; with three rows, column 2 row 1 gives 7.
        /// </summary>
        public bool IsFreeze(int col, int row)
        {
            return frozenCells.ContainsKey(col * GameMechanic.Rows + row) || heldColumns.Contains(col);
        }

        /// <summary>
        /// Takes the bet unless the spin is free, spins the reels and settles everything the spin
        /// brings: line wins, win classes, free spins, freezes, bonus game, experience and level.
        /// </summary>
        public SpinResult Spin()
        {
            // Captured first, because NextGameMode is rewritten at the end of the spin.
            GameState mode = NextGameMode;
            // The full bet drives line pay and win class even on free spins, where lastBet is 0.
            long bet = getBetValue();
            lastBet = IsFreeSpin() ? 0 : bet;
            coins -= lastBet;
            // Counted for every spin, free ones included.
            Turn++;

            var result = new SpinResult();
            result.CurrentGameLogic = CurrentGameLogic;
            int[][] screen = mechanic.Screen(random);
            foreach (int col in heldColumns)
            {
                // A held Starburst column keeps the previous spin's symbols; SpinResult is still
                // the last result at this point.
                screen[col] = SpinResult.Columns[col].Rows;
            }
            var newWilds = new List<GameWinCellRecord>();
            for (int col = 0; col < screen.Length; col++)
            {
                for (int row = 0; row < GameMechanic.Rows; row++)
                {
                    // A frozen cell shows a wild whatever the reels gave. Only wilds outside
                    // frozen cells and held columns count as new.
                    if (frozenCells.ContainsKey(col * GameMechanic.Rows + row))
                    {
                        screen[col][row] = wild;
                    }
                    else if (screen[col][row] == wild && !heldColumns.Contains(col))
                    {
                        newWilds.Add(new GameWinCellRecord(col, row, true));
                    }
                }
            }
            // The displayed columns show the screen before Starburst expansion; only the paying
            // copy is expanded.
            result.Columns = ToColumns(screen);

            // Clone is shallow and the columns stay shared, so the expansion below replaces whole
            // column arrays instead of writing into them.
            var paying = (int[][])screen.Clone();
            if (CurrentGameLogic == GameLogicList.glStarburst)
            {
                foreach (var cell in newWilds)
                {
                    paying[cell.col] = new[] { wild, wild, wild };
                }
                foreach (int col in heldColumns)
                {
                    paying[col] = new[] { wild, wild, wild };
                }
            }
            // The value passed is bet / LineCount in integer division, e.g. a bet of 25 over 10
            // lines gives 2.
            result.AllSimpleLines = mechanic.LineWins(paying, wild, bet / mechanic.LineCount);
            currentWin = 0;
            foreach (var line in result.AllSimpleLines)
            {
                currentWin += line.value;
            }
            result.CurrentWin = currentWin;
            if (currentWin > 0)
            {
                // One summary record for the whole line win, classed against the total bet by
                // WinClass.
                result.TotalWin.Add(new GameWinRecord(GameTypeWin.wtLine, WinClass(currentWin, bet), currentWin, new GameWinCellRecord[0]));
            }
            // Only the first five-of-a-kind line is added as its own record.
            var fiveOfKind = result.AllSimpleLines.Find(line => line.classWin == GameClassWin.cw5OfKind);
            if (fiveOfKind != null)
            {
                result.TotalWin.Add(fiveOfKind);
            }

            var scatters = Find(screen, scatter);
            var spinsWon = settings["freeSpins"].ToObject<int[]>();
            // Indexed by scatter count, capped at the table's last entry: with {0, 0, 0, 10, 15},
            // 6 scatters give 15 free spins.
            int freeSpinsWon = spinsWon[Math.Min(scatters.Count, spinsWon.Length - 1)];
            // True only when there are at least two scatters and the second, in column-major
            // order, lies before the last column. Otherwise the column number is 0.
            result.NeedToPlayDramaticAnimation = scatters.Count >= 2 && scatters[1].col < screen.Length - 1;
            result.ColumnNumberWithSecondScatter = scatters.Count >= 2 ? scatters[1].col : 0;
            if (freeSpinsWon > 0)
            {
                result.FreespinLine = new GameWinRecord(GameTypeWin.wtFreespin, GameClassWin.cwFreeSpin, freeSpinsWon, scatters.ToArray());
                result.TotalWin.Add(result.FreespinLine);
            }

            // The bonus game pays its prize in the purchase flow; the ad flow shows an ad game instead.
            var bonuses = Find(screen, bonus);
            if (bonuses.Count >= settings.Value<int>("bonusCount"))
            {
                bool prize = MinigamesMode == MinigamesMode.Coins;
                // Set only when the bonus triggers, so on other spins it keeps its earlier value.
                // For example, bet 20 with advertiseCoins 5 gives 100 in Coins mode and 0
                // otherwise.
                LastAdvertiserCoins = prize ? bet * settings.Value<long>("advertiseCoins") : 0;
                var record = new GameWinRecord(GameTypeWin.wtBonus, GameClassWin.cwAdvertise, LastAdvertiserCoins, bonuses.ToArray());
                if (prize)
                {
                    result.BonusGameLine = record;
                }
                else
                {
                    result.AdvertiseLine = record;
                }
                // Either way the record joins TotalWin, but its coins are not added to the balance
                // here.
                result.TotalWin.Add(record);
            }

            var diamonds = Find(screen, diamond);
            // Priced at the level before this spin's experience is added.
            diamondExp = diamonds.Count * getCurrentCrystalPriceExp();
            if (diamonds.Count > 0)
            {
                result.DiamondsLine = new GameWinRecord(GameTypeWin.wtExperience, GameClassWin.cwNormal, diamondExp, diamonds.ToArray());
            }
            // For example, spinExp 5 at bet level 2 gives 15.
            spinExp = settings.Value<long>("spinExp") * (betLevel + 1);
            result.ExperienceForSpinLine = new GameWinRecord(GameTypeWin.wtExperience, GameClassWin.cwNormal, spinExp, new GameWinCellRecord[0]);

            // Runs after paying, so this spin's new wilds freeze only from the next spin on.
            result.FreezeLine = UpdateFreeze(newWilds);

            // Only the line win enters the balance.
            coins += currentWin;
            // The counter and subtotal move only for spins started in free-spin mode.
            if (mode == GameState.gsFreespin)
            {
                freeSpins--;
                SubTotalWin += currentWin;
            }
            if (freeSpinsWon > 0)
            {
                // Scatters in normal mode start a new subtotal. Scatters during free spins extend
                // the count and keep the subtotal.
                if (mode == GameState.gsNormal)
                {
                    SubTotalWin = 0;
                }
                freeSpins += freeSpinsWon;
            }
            GameMode = mode;
            NextGameMode = freeSpins > 0 ? GameState.gsFreespin : GameState.gsNormal;

            // Each level passed in one spin pays its own bonus: from level 3 to 5, AddLevelBonus
            // runs for 4 and then 5.
            int oldLevel = getCurrentLevel();
            experience += spinExp + diamondExp;
            levelRaised = getCurrentLevel() > oldLevel;
            if (levelRaised)
            {
                levelBonus = new List<GameBonusRecord>();
                for (int level = oldLevel + 1; level <= getCurrentLevel(); level++)
                {
                    AddLevelBonus(level);
                }
            }

            SpinResult = result;
            save();
            return result;
        }

        public long getCurrentWin()
        {
            return currentWin;
        }

        public int getGiftTimeSec()
        {
            // 0 once the gift time has passed, never negative.
            return (int)Math.Max(0, giftTime - Now());
        }

        public string getGiftTimeStr()
        {
            int seconds = getGiftTimeSec();
            // For example, 3725 seconds gives "01:02:05".
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        public bool isGiftCoins()
        {
            return getGiftTimeSec() == 0;
        }

        public long takeGiftCoins()
        {
            // Before the timer runs out it returns 0 and changes nothing. Otherwise the timer
            // restarts from now. The change is stored only by a later save.
            if (!isGiftCoins())
            {
                return 0;
            }
            long gift = settings.Value<long>("giftCoins");
            coins += gift;
            giftTime = Now() + settings.Value<long>("giftSeconds");
            return gift;
        }

        public void buyCoins(long value)
        {
            coins += value;
        }

        public void addCoins(long value)
        {
            coins += value;
        }

        public bool save()
        {
            // Writes every profile field each time; the result is whatever session.save returns.
            session.setValue("coins", coins);
            session.setValue("exp", experience);
            session.setValue("bet", betLevel);
            session.setValue("gift", giftTime);
            session.setValue("turn", Turn);
            session.setValue("mode", (int)minigamesMode);
            session.setValue("free", freeSpins);
            session.setValue("subtotal", SubTotalWin);
            return session.save();
        }

        public long get_MaxBetlevelOfLevel()
        {
            // Returns the bet value of the highest unlocked level, not its index.
            return bets[MaxBetLevel(getCurrentLevel())];
        }

        public long getBetLevel()
        {
            return betLevel;
        }

        public long getCurrentCrystalPriceExp()
        {
            return CrystalPrice(getCurrentLevel());
        }

        public bool is_allow_NextBetLevel()
        {
            // The bet can't change while spins are free, including Starburst held re-spins.
            return !IsFreeSpin() && betLevel < MaxBetLevel(getCurrentLevel());
        }

        public bool is_allow_PrevBetLevel()
        {
            return !IsFreeSpin() && betLevel > 0;
        }

        public long getBetValue()
        {
            return bets[betLevel];
        }

        public long setNextBetLevel()
        {
            if (is_allow_NextBetLevel())
            {
                betLevel++;
                save();
            }
            return getBetValue();
        }

        public long setPrevBetLevel()
        {
            if (is_allow_PrevBetLevel())
            {
                betLevel--;
                save();
            }
            return getBetValue();
        }

        public int getCurrentLevel()
        {
            return exp.getLevelOfExp(experience);
        }

        public bool is_move_to_next_level()
        {
            return levelRaised;
        }

        public List<GameBonusRecord> getBonus()
        {
            return levelBonus;
        }

        /// <summary>
        /// Counted from 1 on both sides, so a single allowed level gives 1.
        /// </summary>
        public double getCurrentBetLevel2MaxBetLevel()
        {
            // For example, bet level 1 with a max of 3 gives 2 / 4 = 0.5.
            return (betLevel + 1.0) / (MaxBetLevel(getCurrentLevel()) + 1);
        }

        public long getExp()
        {
            return experience;
        }

        internal long getCoins()
        {
            return coins;
        }

        internal long getLastBet()
        {
            return lastBet;
        }

        internal long getSpinExp()
        {
            return spinExp;
        }

        internal long getDiamondExp()
        {
            return diamondExp;
        }

        private static long Now()
        {
            // Whole seconds since the Unix epoch, in UTC.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        private bool IsFreeSpin()
        {
            // A spin is also free while Starburst holds columns, not only in free-spin mode.
            return NextGameMode == GameState.gsFreespin || heldColumns.Count > 0;
        }

        private SlotColumn[] ToColumns(int[][] screen)
        {
            var columns = new SlotColumn[screen.Length];
            for (int col = 0; col < screen.Length; col++)
            {
                // The flag is true when the column holds a scatter.
                columns[col] = new SlotColumn(screen[col], Array.IndexOf(screen[col], scatter) >= 0);
            }
            return columns;
        }

        /// <summary>
        /// Cells are listed column by column, top row first, which Spin relies on to find the
        /// second scatter.
        /// </summary>
        private static List<GameWinCellRecord> Find(int[][] screen, int symbol)
        {
            var cells = new List<GameWinCellRecord>();
            for (int col = 0; col < screen.Length; col++)
            {
                for (int row = 0; row < GameMechanic.Rows; row++)
                {
                    if (screen[col][row] == symbol)
                    {
                        cells.Add(new GameWinCellRecord(col, row, true));
                    }
                }
            }
            return cells;
        }

        private GameClassWin WinClass(long win, long bet)
        {
            // With bet 10, big 10, extraBig 25 and ultraBig 50, a win of 300 is cwExtraBig and 120
            // is cwBig.
            if (win >= bet * settings.Value<long>("ultraBig"))
            {
                return GameClassWin.cwUltraBig;
            }
            if (win >= bet * settings.Value<long>("extraBig"))
            {
                return GameClassWin.cwExtraBig;
            }
            return win >= bet * settings.Value<long>("big") ? GameClassWin.cwBig : GameClassWin.cwNormal;
        }

        /// <summary>
        /// Angler: a landed wild stays frozen for the mechanic's stickySpins further spins. Starburst:
        /// a wild expands over its column, held while each spin adds a column. The line lists the
        /// frozen cells (Starburst: row 1 of each held column), or is null when none are left.
        /// </summary>
        private GameWinRecord UpdateFreeze(List<GameWinCellRecord> newWilds)
        {
            var cells = new List<GameWinCellRecord>();
            if (CurrentGameLogic == GameLogicList.glAngler)
            {
                // Iterates a copy because the loop removes keys. The count drops before new wilds
                // are set, so a cell set to n stays frozen for the next n spins.
                foreach (int cell in new List<int>(frozenCells.Keys))
                {
                    if (--frozenCells[cell] == 0)
                    {
                        frozenCells.Remove(cell);
                    }
                }
                foreach (var cell in newWilds)
                {
                    // A wild landing on a cell again is not possible while frozen, so this only
                    // starts new cells.
                    frozenCells[cell.col * GameMechanic.Rows + cell.row] = mechanic.stickySpins;
                }
                foreach (int cell in frozenCells.Keys)
                {
                    cells.Add(new GameWinCellRecord(cell / GameMechanic.Rows, cell % GameMechanic.Rows, true));
                }
            }
            else if (CurrentGameLogic == GameLogicList.glStarburst)
            {
                int held = heldColumns.Count;
                foreach (var cell in newWilds)
                {
                    if (!heldColumns.Contains(cell.col))
                    {
                        heldColumns.Add(cell.col);
                    }
                }
                // If no new column joined, the hold ends: held {1} plus a new wild in column 3
                // gives {1, 3}, and a later spin with no new column clears both.
                if (heldColumns.Count == held)
                {
                    heldColumns.Clear();
                }
                foreach (int col in heldColumns)
                {
                    // Row 1 is the middle of three rows.
                    cells.Add(new GameWinCellRecord(col, 1, true));
                }
            }
            return cells.Count > 0 ? new GameWinRecord(GameTypeWin.wtLine, GameClassWin.cwNormal, 0, cells.ToArray()) : null;
        }

        private int MaxBetLevel(int level)
        {
            int max = 0;
            // Stops at the first level not yet reached, so the entries must ascend for later ones
            // to count: betLevels {0, 2, 5} at level 3 gives 1.
            while (max + 1 < betLevels.Length && betLevels[max + 1] <= level)
            {
                max++;
            }
            return max;
        }

        private int CrystalRate(int level)
        {
            int rate = 0;
            // With crystalLevels {0, 10, 20}, level 15 gives 2. Below every entry the rate is 0,
            // so diamonds then give no experience.
            foreach (int from in crystalLevels)
            {
                if (from <= level)
                {
                    rate++;
                }
            }
            return rate;
        }

        private long CrystalPrice(int level)
        {
            // Uses the current bet level, not one tied to level: crystalExp 4 at bet level 1 and
            // rate 2 gives 16.
            return settings.Value<long>("crystalExp") * (betLevel + 1) * CrystalRate(level);
        }

        /// <summary>
        /// Reaching a level pays levelCoins times its 1-based number, and reports a higher max bet
        /// or diamond price when the level brings one.
        /// </summary>
        private void AddLevelBonus(int level)
        {
            // For example, levelCoins 100 at level 4 pays 500 and adds it to the balance at once.
            long levelCoins = settings.Value<long>("levelCoins") * (level + 1);
            coins += levelCoins;
            levelBonus.Add(new GameBonusRecord(GameClassBonus.cbCoins, levelCoins, 0));
            // level is at least 1 here, since Spin starts past the old level, so level - 1 is a
            // valid level.
            if (MaxBetLevel(level) > MaxBetLevel(level - 1))
            {
                levelBonus.Add(new GameBonusRecord(GameClassBonus.cbBigBetlevel, bets[MaxBetLevel(level)], bets[MaxBetLevel(level - 1)]));
            }
            if (CrystalRate(level) > CrystalRate(level - 1))
            {
                // Both prices use the current bet level, so the record shows the change the rate
                // step alone brings.
                levelBonus.Add(new GameBonusRecord(GameClassBonus.cbExp, CrystalPrice(level), CrystalPrice(level - 1)));
            }
        }
    }
}
