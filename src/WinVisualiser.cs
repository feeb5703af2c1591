/*
 * Draws win feedback over the slot reels: coloured pay lines through the winning cards, frames
 * around cards, and card animations. The public getters build actions that run as coroutines on
 * this component. ShowAllLinesAction draws every shown line at once, grouping lines that share a
 * cell and spreading each group vertically. ShowSingleLineAction draws one line, or none for
 * special wins, with frames and animated cards. Lines and frames come from pools made in Awake and
 * go back when time runs out or on Terminate; line ends are stretched to the clip panel's edges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using UnityEngine;

public class WinVisualiser : MonoBehaviour
{
    [SerializeField]
    protected GameObject framesPanel;

    [SerializeField]
    protected GameObject linesPanel;

    [SerializeField]
    protected GameObject cardFrameLinePrefab;

    [SerializeField]
    protected float cardSize = 152f;

    [SerializeField]
    protected UIPanel clipPanel;

    [SerializeField]
    protected float drawLineTime = 4f;

    [SerializeField]
    protected GameObject[] payLinePrefabs;

    [SerializeField]
    protected float showFreezeLineTime = 5f;

    [SerializeField]
    protected float showLineTime = 5f;

    [SerializeField]
    protected SlotsController slotsController;

    private ClipPanelInformation clipInformation;
    private DiamondsController diamondsController;

    private float? frameSize;
    private Pool<Frame> framesPool;
    private Pool<Line> linesPool;

    /// <summary>
    /// Card size in world units, computed once on first read: a lossy x scale of 0.01 with cardSize
    /// 152 gives 1.52.
    /// </summary>
    public float ScaledFrameSize
    {
        get { return this.frameSize ?? (this.frameSize = this.transform.lossyScale.x * this.cardSize).Value; }
    }

    /// <summary>
    /// Clip region in world x: center = region.x * scale + panel x and halfSize = region.z * scale
    /// / 2, so a width of 1000 at scale 0.002 gives a half size of 1; computed once.
    /// </summary>
    private ClipPanelInformation ClipInformation
    {
        get
        {
            if (this.clipInformation == null)
            {
                Vector4 region = this.clipPanel.baseClipRegion;
                float currentScale = this.clipPanel.cachedTransform.lossyScale.x;
                float center = region.x * currentScale + this.clipPanel.cachedTransform.position.x;
                float halfSize = region.z * currentScale / 2;
                this.clipInformation = new ClipPanelInformation { center = center, halfSize = halfSize };
            }

            return this.clipInformation;
        }
    }

    protected void Awake()
    {
        // Every line and frame is taken from these pools, so they must exist before any action
        // runs.
        this.linesPool = new Pool<Line>(50);
        this.framesPool = new Pool<Frame>(15);
    }

    public ShowAllLinesAction GetShowAllLinesAction(SpinResult spinResult)
    {
        // Null unless at least two lines remain after filtering, so callers must handle a missing
        // action for a single win.
        List<GameWinRecord> payLines = this.GetPayLinesWithoutFreeSpins(spinResult.AllSimpleLines);
        return payLines.Count > 1 ? new ShowAllLinesAction(this, this.showLineTime, payLines, spinResult.CurrentWin) : null;
    }

    public ExecutingAction GetShowSingleLineAction(GameWinRecord winRecord, bool hide)
    {
        // Draws the pay line; hide decides whether the line and frames are removed at the end.
        return new ShowSingleLineAction(this, this.showLineTime, winRecord, hide, true);
    }

    public ExecutingAction GetShowSpecialLineAction(GameWinRecord winRecord)
    {
        // Special wins draw no line and no frames; only the cards animate.
        return new ShowSingleLineAction(this, this.showLineTime, winRecord, true, false);
    }

    public void Initialize(DiamondsController diamonds)
    {
        this.diamondsController = diamonds;
    }

    /// <summary>
    /// Experience wins, free spin wins and single-cell wins are left out of the all-lines display.
    /// </summary>
    private static bool NeedToShowLine(GameWinRecord winRecord)
    {
        return winRecord.type != GameTypeWin.wtExperience && winRecord.type != GameTypeWin.wtFreespin &&
               winRecord.cells.Length > 1;
    }

    private Frame AnimateCardFrame(Vector3 position, float time)
    {
        Frame frame = this.framesPool.GetObject(this.cardFrameLinePrefab.gameObject, this.framesPanel);
        frame.Draw(position, time);

        return frame;
    }

    private Line AnimateColorLine(Vector3[] positions, float time, int id, ShowLineMode mode, string text)
    {
        Line line = this.GetPayLine(id, mode);
        line.Draw(positions, time, text);

        return line;
    }

    /// <summary>
    /// Builds cards.Count + 2 points: the clip panel's left edge at the first card's height, each
    /// card's position, then the right edge at the last card's height. An empty list throws on
    /// cards[0].
    /// </summary>
    private List<Vector3> GetLinePositions(IList<Card> cards)
    {
        var list = new List<Vector3>(cards.Count);

        Vector3 pos = cards[0].CachedTransform.position;
        pos.x = this.ClipInformation.center - this.ClipInformation.halfSize;
        list.Add(pos);

        foreach (Card card in cards)
        {
            list.Add(card.CachedTransform.position);
        }

        pos = cards[cards.Count - 1].CachedTransform.position;
        pos.x = this.ClipInformation.center + this.ClipInformation.halfSize;
        list.Add(pos);

        return list;
    }

    private Line GetPayLine(int id, ShowLineMode mode)
    {
        // Prefab chosen by bet line id modulo the prefab count: id 7 with 5 prefabs uses prefab 2.
        GameObject prefab = this.payLinePrefabs[id % this.payLinePrefabs.Length];

        Line line = this.linesPool.GetObject(prefab, this.linesPanel);

        switch (mode)
        {
            case ShowLineMode.FromLeftToRight:
                line.Reverce = false;
                break;

            case ShowLineMode.FromRightToLeft:
                line.Reverce = true;
                break;

            default:
                throw new ArgumentOutOfRangeException("mode", mode, null);
        }

        return line;
    }

    private List<GameWinRecord> GetPayLinesWithoutFreeSpins(IEnumerable<GameWinRecord> allPayLines)
    {
        var result = new List<GameWinRecord>();
        foreach (GameWinRecord payLine in allPayLines)
        {
            if (NeedToShowLine(payLine))
            {
                result.Add(payLine);
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps only cells flagged as win, whereas ShowPayLine passes all of the record's cells to
    /// GetCards.
    /// </summary>
    private List<Card> GetWinCards(IEnumerable<GameWinCellRecord> indexes)
    {
        var list = new List<Card>();

        foreach (GameWinCellRecord record in indexes)
        {
            if (record.win)
            {
                Card card = this.slotsController.GetCard(record);
                list.Add(card);
            }
        }

        return list;
    }

    private Line ShowPayLine(GameWinRecord winRecord)
    {
        // Lines won from the right side are drawn reversed, right to left.
        ShowLineMode mode = winRecord.lineSide == GameWinSideLine.slRight ? ShowLineMode.FromRightToLeft : ShowLineMode.FromLeftToRight;
        IList<Card> cards = this.slotsController.GetCards(winRecord.cells);
        List<Vector3> positions = this.GetLinePositions(cards);
        return this.AnimateColorLine(positions.ToArray(), this.drawLineTime, winRecord.betline_id, mode, winRecord.value.ToString());
    }

    private class ClipPanelInformation
    {
        public float center;
        public float halfSize;
    }

    /// <summary>
    /// Shows every pay line at once for the given time, then frees them; the total win text goes on
    /// the line chosen as center.
    /// </summary>
    public class ShowAllLinesAction : CoroutineAction, ITerminated
    {
        private readonly IList<GameWinRecord> allPayLines;
        private readonly float time;
        private readonly long totalWin;
        private readonly WinVisualiser winVisualiser;

        private List<Line> lines;
        private bool terminated;

        public ShowAllLinesAction(WinVisualiser winVisualiser, float time, IList<GameWinRecord> allPayLines,
            long totalWin) : base(winVisualiser)
        {
            this.winVisualiser = winVisualiser;
            this.time = time;
            this.allPayLines = allPayLines;
            this.totalWin = totalWin;
            this.coroutine = this.ShowAllLinesCoroutine();
        }

        /// <summary>
        /// Stops every coroutine on the visualiser, not just this one, then frees the lines; the
        /// flag makes repeat calls do nothing and keeps the coroutine from hiding the lines again.
        /// </summary>
        public void Terminate()
        {
            if (!this.terminated)
            {
                this.winVisualiser.StopAllCoroutines();
                this.HideAllLines();
                this.terminated = true;
            }
        }

        private List<Line> CreatePayLines(IList<GameWinRecord> gameWinRecords)
        {
            this.lines = new List<Line>();

            LineInformation centerLine;
            var groups = this.GroupWinRecords(gameWinRecords, out centerLine);

            this.SortGroups(groups);

            // Each group is spread over a band two frames high.
            float bias = this.winVisualiser.ScaledFrameSize * 2;
            string lineValue = this.totalWin.ToString();

            foreach (List<LineInformation> group in groups)
            {
                float groupSize = group.Count;
                for (int i = 0; i < group.Count; i++)
                {
                    LineInformation lineInformation = group[i];
                    IList<Card> cards = this.winVisualiser.slotsController.GetCards(lineInformation.Cells);
                    List<Vector3> positions = this.winVisualiser.GetLinePositions(cards);

                    // Spreads a group evenly around the line's own height: for 3 lines, i = 0, 1,
                    // 2 give bias times 0.25, 0 and -0.25, so the first line sits highest; a lone
                    // line gets 0.
                    float offset = bias * (0.5f - (i + 1) / (groupSize + 1));
                    for (int j = 0; j < positions.Count; j++)
                    {
                        Vector3 position = positions[j];
                        position.y += offset;
                        positions[j] = position;
                    }

                    // Only the center line carries the total win text, and every line here is
                    // drawn left to right whatever its side.
                    string text = lineInformation == centerLine ? lineValue : null;
                    Line animateColorLine = this.winVisualiser.AnimateColorLine(positions.ToArray(), this.winVisualiser.drawLineTime,
                        lineInformation.Record.betline_id, ShowLineMode.FromLeftToRight, text);
                    this.lines.Add(animateColorLine);
                }
            }

            return this.lines;
        }

        /// <summary>
        /// Checks the middle cell of each line, index 2 of 5 cells: a row 1 middle returns at once,
        /// otherwise the last row 2 line, else the last row 0 line, else null.
        /// </summary>
        private LineInformation GetCenterLine(List<LineInformation> lineInformations)
        {
            LineInformation upperLine = null;
            LineInformation downLine = null;
            for (int i = 0; i < lineInformations.Count; i++)
            {
                LineInformation lineInformation = lineInformations[i];
                int mediumIndex = lineInformation.Cells.Length / 2;
                int row = lineInformation.Cells[mediumIndex].row;

                switch (row)
                {
                    case 0:
                        downLine = lineInformation;
                        break;
                    case 1:
                        return lineInformation;
                    case 2:
                        upperLine = lineInformation;
                        break;
                }
            }

            return (upperLine != null) ? upperLine : downLine;
        }

        private List<LineInformation> GetGroup(List<List<LineInformation>> groups, LineInformation line)
        {
            foreach (List<LineInformation> lines in groups)
            {
                if (lines.Contains(line))
                {
                    return lines;
                }
            }

            return null;
        }

        /// <summary>
        /// Puts lines that share any cell into one group and merges whole groups when a line links
        /// two, so each group is a connected set under the shared-cell relation. The center line is
        /// picked from all lines, not per group.
        /// </summary>
        private List<List<LineInformation>> GroupWinRecords(IList<GameWinRecord> records, out LineInformation centerLine)
        {
            var lines = LineInformation.Create(records);
            var result = new List<List<LineInformation>>();

            for (int i = 0; i < lines.Count; i++)
            {
                LineInformation lineInformation = lines[i];
                List<LineInformation> group = this.GetGroup(result, lineInformation);

                if (group == null)
                {
                    group = new List<LineInformation> { lineInformation };
                    result.Add(group);
                }

                for (int j = i; j < lines.Count; j++)
                {
                    LineInformation compareLine = lines[j];
                    if (lineInformation.Intersection(compareLine) && !group.Contains(compareLine))
                    {
                        var intersectedGroup = this.GetGroup(result, compareLine);
                        if (intersectedGroup != null)
                        {
                            group.AddRange(intersectedGroup);
                            result.Remove(intersectedGroup);
                        }
                        else
                        {
                            group.Add(compareLine);
                        }
                    }
                }
            }

            centerLine = this.GetCenterLine(lines);

            return result;
        }

        private void HideAllLines()
        {
            foreach (Line line in this.lines)
            {
                line.Free();
            }

            this.lines.Clear();
        }

        private IEnumerator ShowAllLinesCoroutine()
        {
            // After the wait the lines are freed unless Terminate already did it.
            if (!this.terminated)
            {
                this.lines = this.CreatePayLines(this.allPayLines);
                yield return new WaitForSeconds(this.time);

                if (!this.terminated)
                {
                    this.HideAllLines();
                }
            }
        }

        private void SortGroups(List<List<LineInformation>> groups)
        {
            // Higher weight comes first, so lines with higher row numbers get the top offsets in
            // their group.
            foreach (List<LineInformation> @group in groups)
            {
                @group.Sort(LineInformation.CompareRevers);
            }
        }

        /// <summary>
        /// Wraps a win record with its weight, the sum of its cells' row numbers: rows 0, 1, 2, 1,
        /// 0 weigh 4.
        /// </summary>
        public class LineInformation
        {
            public LineInformation(GameWinRecord record)
            {
                this.Record = record;
                foreach (GameWinCellRecord gameWinCellRecord in record.cells)
                {
                    this.Weight += gameWinCellRecord.row;
                }
            }

            public GameWinCellRecord[] Cells
            {
                get { return this.Record.cells; }
            }

            public GameWinRecord Record { get; private set; }
            public int Weight { get; private set; }

            public static int CompareRevers(LineInformation x, LineInformation y)
            {
                return y.Weight.CompareTo(x.Weight);
            }

            public static List<LineInformation> Create(IList<GameWinRecord> records)
            {
                var result = new List<LineInformation>();

                foreach (GameWinRecord winRecord in records)
                {
                    if (winRecord.cells.Length > 1)
                    {
                        var lineInformation = new LineInformation(winRecord);
                        result.Add(lineInformation);
                    }
                }

                return result;
            }

            /// <summary>
            /// True when the records share at least one cell, compared by column and row, checking
            /// every pair of cells.
            /// </summary>
            public bool Intersection(LineInformation other)
            {
                GameWinRecord otherRecord = other.Record;

                foreach (GameWinCellRecord cell in this.Record.cells)
                {
                    foreach (GameWinCellRecord otherCell in otherRecord.cells)
                    {
                        if (cell.col == otherCell.col && cell.row == otherCell.row)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Shows one win for the given time: a pay line with frames on the winning cards, or, for
    /// special wins, card animations only.
    /// </summary>
    public class ShowSingleLineAction : CoroutineAction, ITerminated
    {
        private readonly List<Frame> cardFrames;
        private readonly float time;
        private readonly GameWinRecord winRecord;
        private readonly WinVisualiser winVisualiser;
        private List<Card> animatedCards;
        private Line line;
        private bool terminated;

        public ShowSingleLineAction(WinVisualiser winVisualiser, float time, GameWinRecord winRecord, bool hide, bool drawLine) : base(winVisualiser)
        {
            this.winVisualiser = winVisualiser;
            this.winRecord = winRecord;
            this.time = time;
            // The list is assigned after the coroutine object is made, but the iterator body only
            // runs once the action starts.
            this.coroutine = drawLine ? this.ShowSingleLineCoroutine(hide) : this.ShowSpecialSingleLineCoroutine();
            this.cardFrames = new List<Frame>();
        }

        /// <summary>
        /// Stops every coroutine on the visualiser, frees the line, stops card animations and frees
        /// all frames.
        /// </summary>
        public void Terminate()
        {
            if (!this.terminated)
            {
                this.winVisualiser.StopAllCoroutines();

                if (this.line != null)
                {
                    this.line.Free();
                    this.line = null;
                }

                this.AnimateCards(this.animatedCards, false, true);

                this.terminated = true;
            }
        }

        /// <summary>
        /// Turning on with drawFrame puts a 0.5 s frame on each card; turning off with drawFrame
        /// frees every frame this action made, and without it the frames stay.
        /// </summary>
        private void AnimateCards(IEnumerable<Card> cards, bool animated, bool drawFrame)
        {
            foreach (Card card in cards)
            {
                card.Animated = animated;
                if (animated && drawFrame)
                {
                    Vector3 pos = card.CachedTransform.position;
                    this.cardFrames.Add(this.winVisualiser.AnimateCardFrame(pos, 0.5f));
                }
            }

            if (!animated && drawFrame)
            {
                foreach (Frame cardFrame in this.cardFrames)
                {
                    cardFrame.Free();
                }
                this.cardFrames.Clear();
            }
        }

        private IEnumerator ShowSingleLineCoroutine(bool hide)
        {
            if (!this.terminated)
            {
                this.line = this.winVisualiser.ShowPayLine(this.winRecord);
                this.animatedCards = this.winVisualiser.GetWinCards(this.winRecord.cells);

                this.AnimateCards(this.animatedCards, true, true);

                yield return new WaitForSeconds(this.time);

                if (!this.terminated)
                {
                    if (hide && this.line != null)
                    {
                        this.line.Free();
                        this.line = null;
                    }

                    // With hide false the line and frames stay on screen after the cards stop
                    // animating.
                    this.AnimateCards(this.animatedCards, false, hide);
                }
            }
        }

        private IEnumerator ShowSpecialSingleLineCoroutine()
        {
            if (!this.terminated)
            {
                // Diamond animations run only for experience wins.
                if (this.winRecord.type == GameTypeWin.wtExperience)
                {
                    this.winVisualiser.diamondsController.ShowCardsAnimations(this.winRecord);
                }

                this.animatedCards = this.winVisualiser.GetWinCards(this.winRecord.cells);

                this.AnimateCards(this.animatedCards, true, false);

                yield return new WaitForSeconds(this.time);

                if (!this.terminated)
                {
                    this.AnimateCards(this.animatedCards, false, false);
                }
            }
        }
    }

    private enum ShowLineMode
    {
        FromLeftToRight,
        FromRightToLeft
    }
}
