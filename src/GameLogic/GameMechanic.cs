using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameLogic
{
    /// <summary>
    /// One mechanic's reel strips, pay lines and pay table, read from its config.
    /// </summary>
    public class GameMechanic
    {
        public const int Rows = 3;

        public readonly int stickySpins;
        private readonly int[][] reels;
        private readonly int[][] lines;
        private readonly Dictionary<int, long[]> pays;
        private readonly bool bothWays;

        /// <summary>
        /// reels: a strip of symbol ids per reel; lines: the row (0 is the bottom) on each reel;
        /// pays: per symbol id, the line-bet multiple for each count of a kind; bothWays: lines also
        /// pay from the right; stickySpins: spins an Angler wild stays frozen.
        /// </summary>
        public GameMechanic(JObject config)
        {
            reels = config["reels"].ToObject<int[][]>();
            lines = config["lines"].ToObject<int[][]>();
            pays = config["pays"].ToObject<Dictionary<int, long[]>>();
            bothWays = config.Value<bool>("bothWays");
            stickySpins = config.Value<int>("stickySpins");
        }

        public int LineCount
        {
            get { return lines.Length; }
        }

        /// <summary>
        /// The visible symbols of each reel, bottom to top, from a random stop of its strip.
        /// </summary>
        public int[][] Screen(Random random)
        {
            var screen = new int[reels.Length][];
            for (int col = 0; col < reels.Length; col++)
            {
                var strip = reels[col];
                int stop = random.Next(strip.Length);
                screen[col] = new int[Rows];
                for (int row = 0; row < Rows; row++)
                {
                    screen[col][row] = strip[(stop + row) % strip.Length];
                }
            }
            return screen;
        }

        /// <summary>
        /// Lines with a paying symbol on consecutive reels (wild substitutes for it), from the left
        /// and, when the mechanic pays both ways and the left count is short of all reels, from the
        /// right.
        /// </summary>
        public List<GameWinRecord> LineWins(int[][] screen, int wild, long lineBet)
        {
            var wins = new List<GameWinRecord>();
            for (int id = 0; id < lines.Length; id++)
            {
                if (AddLineWin(wins, screen, id, wild, lineBet, false) < screen.Length && bothWays)
                {
                    AddLineWin(wins, screen, id, wild, lineBet, true);
                }
            }
            return wins;
        }

        private int AddLineWin(List<GameWinRecord> wins, int[][] screen, int id, int wild, long lineBet, bool fromRight)
        {
            var line = lines[id];
            int n = screen.Length;
            int symbol = wild;
            int count = 0;
            for (; count < n; count++)
            {
                int col = fromRight ? n - 1 - count : count;
                int current = screen[col][line[col]];
                if (current == wild || current == symbol)
                {
                    continue;
                }
                if (symbol != wild || !pays.ContainsKey(current))
                {
                    break;
                }
                symbol = current;
            }

            long[] table;
            if (!pays.TryGetValue(symbol, out table) || table[count] == 0)
            {
                return count;
            }

            var cells = new GameWinCellRecord[n];
            for (int col = 0; col < n; col++)
            {
                cells[col] = new GameWinCellRecord(col, line[col], fromRight ? col >= n - count : col < count);
            }
            var record = new GameWinRecord(GameTypeWin.wtLine, count == n ? GameClassWin.cw5OfKind : GameClassWin.cwNormal,
                                           table[count] * lineBet, cells);
            record.lineSide = fromRight ? GameWinSideLine.slRight : GameWinSideLine.slLeft;
            record.betline_id = id;
            wins.Add(record);
            return count;
        }
    }
}
