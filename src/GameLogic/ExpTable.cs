/*
 * Maps experience to levels. edges[i] is the total experience needed to reach level i, built as
 * running sums of the spans, and levels past the table are extrapolated linearly.
 */
using System;

namespace GameLogic
{
    /// <summary>
    /// Experience of each zero-based level. Levels past the table keep the last level's span.
    /// </summary>
    public class ExpTable
    {
        private readonly long[] spans;
        private readonly long[] edges;

        public ExpTable(long[] spans)
        {
            this.spans = spans;
            edges = new long[spans.Length];
            for (int i = 1; i < spans.Length; i++)
            {
                edges[i] = edges[i - 1] + spans[i - 1];
            }
        }

        public long getEdgeExpOfLevel(int level)
        {
            int last = spans.Length - 1;
            // With spans {10, 20}, edges is {0, 10}, so level 3 starts at 10 + (3 - 1) * 20 = 50.
            return level <= last ? edges[level] : edges[last] + (level - last) * spans[last];
        }

        public long getExpOfLevel(int level)
        {
            return spans[Math.Min(level, spans.Length - 1)];
        }

        public int getLevelOfExp(long exp)
        {
            int level = 0;
            // Experience exactly on an edge counts as the higher level: with edges {0, 10}, 10
            // experience gives level 1.
            while (exp >= getEdgeExpOfLevel(level + 1))
            {
                level++;
            }
            return level;
        }
    }
}
