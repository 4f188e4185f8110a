/*
 * Extends DataPoint with links to its UI objects (label, graph curve, tree node, grid row) and
 * keeps the curve's rolling point buffer sized to the point's configuration. Setting Config keeps
 * the previous config in LastConfig and grows the buffer through ApplyBufferSize and ResizeBuffer,
 * which copy the curve's points into a new RollingPointPairList of the new capacity. MergeHistory
 * splices a buffer of historical values between the curve points that fall before and after the
 * history's time span. ShiftCurveOffset and ScaleCurveValues rewrite the plotted Y values in place
 * and read the old offset or scale from Config, so they must run before Config is updated.
 */
namespace Plugin_QuickTrend
{
    using System.Windows.Forms;
    using Valrotia;

    /// <summary>
    /// Enhances PointConfig so that it is a meaningful structure and knows how to draw itself.
    /// </summary>
    public class MyPoint : DataPoint
    {
        public Label WindowLabel { get; set; }
        public ZedGraph.LineItem GraphCurve { get; set; }
        public TreeNode treeNode { get; set; }
        public DataGridViewRow gridRow { get; set; }
        public bool ChangedDuringTick { get; set; }
        public bool Extended { get; set; }
        public double HistoryLastTime { get; set; }
        private PointConfig cfg = null;
        /// <summary>
        /// Capacity last given to the curve's rolling list by this class; 0 until a resize happens.
        /// </summary>
        private int actualBufferSize = 0;
        /// <summary>
        /// Only set when a non-null config is replaced, so clearing Config to null does not
        /// overwrite it.
        /// </summary>
        private PointConfig lastConfig = null;
        public bool HasSelectedChild { get; set; }

        public MyPoint()
            :base()
        {
            this.ChangedDuringTick = false;
            this.ActualBufferSize = 0;
        }

        public MyPoint(string name)
            : this()
        {
            base.Init(name);
        }

        public int ActualBufferSize
        {
            get { return this.actualBufferSize; }
            private set { this.actualBufferSize = value; }
        }

        public PointConfig LastConfig
        {
            get { return this.lastConfig; }
        }

        public PointConfig Config 
        { 
            get { return this.cfg; }
            set
            {
                // Assigning the same instance does nothing; assigning null keeps the buffer as it
                // is.
                if (this.cfg != value)
                {
                    if (this.cfg != null)
                    {
                        this.lastConfig = this.cfg;
                    }
                    this.cfg = value;
                    if (this.cfg != null)
                        this.ApplyBufferSize(cfg.BufferSize);
                }
            }
        }

        /// <summary>
        /// Stores c in Config.BufferSize, but the buffer only ever grows here: with an actual size
        /// of 500 and c = 200, the config becomes 200 while the buffer stays at 500.
        /// </summary>
        internal void ApplyBufferSize(int c)
        {
            if (Config != null)
            {
                if (Config.BufferSize != c)
                {
                    Config.BufferSize = c;
                }
                if (this.ActualBufferSize < Config.BufferSize)
                {
                    ResizeBuffer(Config.BufferSize);
                }
            }
        }

        /// <summary>
        /// Unlike ApplyBufferSize this accepts any differing size, including a smaller one; without
        /// a curve it only records the new size.
        /// </summary>
        internal void ResizeBuffer(int c)
        {
            if (this.ActualBufferSize != c)
            {
                if (this.GraphCurve != null)
                {
                    ZedGraph.IPointList existing = this.GraphCurve.Points;
                    ZedGraph.RollingPointPairList ng = new ZedGraph.RollingPointPairList(c);
                    ng.Add(existing);
                    this.GraphCurve.Points = ng;
                }
                this.ActualBufferSize = c;
            }
        }

        /// <summary>
        /// Runs only when feature flag 1 &lt;&lt; 2 is set and the history is non-empty. It needs
        /// GraphCurve and Config to be set and takes the first and last history entries as the
        /// earliest and latest times.
        /// </summary>
        internal void MergeHistory(HistoryBuffer history)
        {
            if (Features.FeatureChecks.FlagIsSet(1 << 2))
            {
                if (history.Count > 0)
                {
                    int leftCount = 0;
                    int rightCount = 0;
                    int historyCount = 0;
                    int points = GraphCurve.Points.Count;
                    double minHistoryTime = DataPoint.UnixTimeToWindowsTime(history.Values[0].XAxis);
                    double maxHistoryTime = DataPoint.UnixTimeToWindowsTime(history.Values[history.Count - 1].XAxis);
                    ZedGraph.PointPairList left = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList right = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList history2 = new ZedGraph.PointPairList();

                    int i;
                    // Collects the curve points that lie before the history span, assuming the
                    // curve's X values ascend.
                    for (i = 0; i < points; i++)
                    {
                        if (GraphCurve.Points[i].X >= minHistoryTime) { break; }
                        left.Add(GraphCurve.Points[i]);
                        leftCount++;
                    }
                    // Walks back to the last point at or before the history's end, and i++ steps
                    // to the first point after it. For X = 1, 2, 5, 6 and a span of 3..4, left is
                    // 1, 2 and right is 5, 6; points inside the span are dropped.
                    for (i = points - 1; i >= 0; i--)
                    {
                        if (GraphCurve.Points[i].X <= maxHistoryTime) { break; }
                    }
                    i++;
                    for (; i < points; i++)
                    {
                        right.Add(GraphCurve.Points[i]);
                        rightCount++;
                    }

                    historyCount = history.Count;
                    // In square mode each history value adds an extra step point, so the count
                    // doubles.
                    if (Config.IsSquare)
                        historyCount *= 2;

                    HistoryValue last = null;
                    if (left.Count > 0)
                    {
                        last = new HistoryValue(left[left.Count - 1].Y, left[left.Count - 1].X);
                        // Converts the plotted Y back to a raw value so that it can be rescaled in
                        // the loop below; with a zero scale it is left unchanged.
                        if (Config.Scale != 0.0) last.Value = (last.Value - Config.Offset) / Config.Scale;
                    }
                    foreach (HistoryValue q in history.Values)
                    {
                        // Repeats the previous value at the new time before adding the new value,
                        // which draws a square step.
                        if (last != null && Config.IsSquare)
                        {
                            history2.Add(DataPoint.UnixTimeToWindowsTime(q.XAxis), last.Value * Config.Scale + Config.Offset);
                        }
                        history2.Add(DataPoint.UnixTimeToWindowsTime(q.XAxis), q.Value * Config.Scale + Config.Offset);
                        last = q;
                    }
                    if (last != null && Config.IsSquare)
                    {
                        // Closes the last step into the right segment at the last history time,
                        // using the first right-hand Y.
                        if (right.Count > 0)
                        {
                            history2.Add(DataPoint.UnixTimeToWindowsTime(last.XAxis), right[0].Y);
                        }
                    }
                    // With no later curve data, a copy of the last point is appended.
                    if (history2.Count != 0 && Config.IsExtend && right.Count == 0)
                    {
                        history2.Add(history2[history2.Count - 1].X, history2[history2.Count - 1].Y);
                    }
                    // Adds 10% headroom and never goes below the current or configured size: left
                    // 10, right 5, 20 square values give 40, so (55 × 1.1) → 60; if
                    // ActualBufferSize is 500, 500 is used.
                    int count = (int)((left.Count + right.Count + historyCount) * 1.1);
                    if (count < ActualBufferSize) count = ActualBufferSize;
                    if (count < Config.BufferSize) count = Config.BufferSize;
                    ZedGraph.RollingPointPairList newCollection = new ZedGraph.RollingPointPairList(count);
                    newCollection.Add(left);
                    newCollection.Add(history2);
                    newCollection.Add(right);
                    GraphCurve.Points = newCollection;
                    ActualBufferSize = count;
                    if (history2.Count > 0)
                        this.HistoryLastTime = history2[history2.Count - 1].X;
                    else
                        this.HistoryLastTime = 0;
                }
            }
        }

        internal void ShiftCurveOffset(double oldoffset, double newoffset)
        {
            // The oldoffset argument is replaced by Config.Offset, so Config must still hold the
            // old offset. For example, y = 15 with an offset moving from 5 to 8 becomes 18.
            if (Config != null && Config.Offset != newoffset)
            {
                oldoffset = Config.Offset;
                if (GraphCurve != null)
                {
                    for (int i = 0; i < GraphCurve.Points.Count; i++)
                    {
                        ZedGraph.PointPair q = GraphCurve.Points[i];
                        q.Y = q.Y - oldoffset + newoffset;
                    }
                }
            }
        }

        internal void ScaleCurveValues(double oldscale, double newscale)
        {
            // Skipped when feature flag 1 << 3 is set; like ShiftCurveOffset, it reads the old
            // scale from Config.
            if (Features.FeatureChecks.FlagIsSet(1 << 3)) return;
            if (Config != null && Config.Scale != newscale)
            {
                oldscale = Config.Scale;
                if (GraphCurve != null)
                {
                    for (int i = 0; i < GraphCurve.Points.Count; i++)
                    {
                        ZedGraph.PointPair q = GraphCurve.Points[i];
                        // Removes the offset, rescales and then restores it: with offset 2 and
                        // scale 2 → 4, y = 10 becomes (10 − 2) / 2 × 4 + 2 = 18.
                        q.Y = (q.Y - Config.Offset) / oldscale * newscale + Config.Offset;
                    }
                }
            }
        }

        /// <summary>
        /// Resizes straight to Config.BufferSize, so unlike ApplyBufferSize it can shrink the
        /// buffer; Config must not be null.
        /// </summary>
        internal void ExtendX()
        {
            ResizeBuffer(Config.BufferSize);
        }
    }
}
