/*
 * Binds a data point to its screen objects (a ZedGraph curve, label, tree node and grid row) and
 * to a PointConfig. The class keeps the capacity of the curve's rolling point list in step with
 * the configured buffer size. Assigning Config records the previous one and grows the buffer if
 * needed. MergeHistory splices a history buffer into the plotted points. ShiftOffset and
 * RescaleCurve convert the plotted Y values to a new offset or scale, and they read the old offset
 * and scale from Config.
 */
using System.Windows.Forms;
using ZedGraph;

namespace Plugin_QuickTrend
{
    public class MyPoint : Valrotia.DataPoint
    {
        private Label labelWindowLabel;
        private LineItem _myCurve;
        private TreeNode _treeNode;
        private DataGridViewRow _gridRow;
        private bool _changedDuringTick;
        private bool _extend;
        private double _historyLastTime;
        private int _actualBufferSize;
        private bool _hasSelectedChild;
        private PointConfig _config;
        private PointConfig _lastConfig;

        /// <summary>
        /// ActualBufferSize starts at 0, so the first config with a positive buffer size always
        /// triggers a resize.
        /// </summary>
        public MyPoint() : base() {
            ChangedDuringTick = false;
            ActualBufferSize = 0;
        }

        public MyPoint(string name) : this() {
            Init(name);
        }

        public Label WindowLabel {
            get { return labelWindowLabel; }
            set { labelWindowLabel = value; }
        }

        public LineItem GraphCurve {
            get { return _myCurve; }
            set { _myCurve = value; }
        }

        public TreeNode treeNode {
            get { return _treeNode; }
            set { _treeNode = value; }
        }

        public DataGridViewRow gridRow {
            get { return _gridRow; }
            set { _gridRow = value; }
        }

        public bool ChangedDuringTick {
            get { return _changedDuringTick; }
            set { _changedDuringTick = value; }
        }

        public bool Extended {
            get { return _extend;  }
            set { _extend = value; }
        }

        public double HistoryLastTime {
            //get x of graph, used in clearing buffers
            get { return _historyLastTime; }
            set { _historyLastTime = value; }
        }

        /// <summary>
        /// Holds the capacity last given to the curve's rolling list. It is updated even when no
        /// curve is attached.
        /// </summary>
        public int ActualBufferSize {
            get { return _actualBufferSize; }
            private set { _actualBufferSize = value; }
        }

        public bool HasSelectedChild {
            get { return _hasSelectedChild; }
            set { _hasSelectedChild = value; }
        }

        public PointConfig LastConfig {
            get { return _lastConfig; }
        }

        public PointConfig Config {
            get { return _config; }
            set {
                // Assigning the same object does nothing. Assigning null keeps the old config in
                // LastConfig and does not resize the buffer.
                if (_config != value) {
                    if (_config != null) _lastConfig = _config;
                    _config = value;
                    if (_config != null) ApplyBufferSize(_config.BufferSize);
                }
            }
        }

        /// <summary>
        /// Writes i into the config but only grows the buffer. For example, with ActualBufferSize
        /// 500, i = 200 just records 200, while i = 800 resizes to 800.
        /// </summary>
        internal void ApplyBufferSize(int i) {
            if (this.Config != null) {
                if (this.Config.BufferSize != i) {
                    this.Config.BufferSize = i;
                }
                if (ActualBufferSize < this.Config.BufferSize) {
                    ResizeBuffer(this.Config.BufferSize);
                }
            }
        }

        /// <summary>
        /// Rebuilds the curve's points in a new rolling list of capacity i, copying the current
        /// points. If there is no curve yet, only the recorded size changes.
        /// </summary>
        internal void ResizeBuffer(int i) {
            if (ActualBufferSize != i) {
                if (this.GraphCurve != null) {
                    IPointList ipl = this.GraphCurve.Points;
                    RollingPointPairList rpp = new RollingPointPairList(i);
                    rpp.Add(ipl);
                    this.GraphCurve.Points = rpp;
                }
                ActualBufferSize = i;
            }
        }

        internal void MergeHistory(Valrotia.HistoryBuffer b) {
            // The whole merge runs only when this check returns true. An empty history buffer also
            // leaves the curve unchanged.
            if (ResourceKeys.StringTable.WCpAQwbjvH(4)) {
                if (b.Count > 0) {
                    int cLoc = 0, cRoll = 0, negFiller = 0;
                    int ptsCount = GraphCurve.Points.Count;
                    double startTime = Valrotia.DataPointBase.UnixTimeToWindowsTime(b.Values[0].XAxis), endTime = Valrotia.DataPointBase.UnixTimeToWindowsTime(b.Values[b.Count - 1].XAxis);
                    PointPairList ppl = new PointPairList(), pplEnd = new PointPairList(), newbuf = new PointPairList();
                    //begin extracting graph buffer information that is out of bounds of history buffer
                    int j;
                    // Keeps the leading run of curve points that come strictly before the first
                    // history time; the loop stops at the first point that does not.
                    for (j = 0; j < ptsCount; j++) {
                        if (!(GraphCurve.Points[j].X < startTime)) break;
                        ppl.Add(GraphCurve.Points[j]);
                        cLoc++;
                    }
                    // Walks back to the last point at or before endTime, and j++ then steps to the
                    // first point after it. For curve X values 1 to 5 and history times 2 to 3.5,
                    // the points 2 and 3 are dropped, leaving ppl = {1} and pplEnd = {4, 5}.
                    for (j = ptsCount - 1; j >= 0; j--) {
                        if (GraphCurve.Points[j].X <= endTime) break;//intentially go past one
                    }
                    j++;
                    for (; j < ptsCount; j++) {
                        pplEnd.Add(GraphCurve.Points[j]);
                        cRoll++;
                    }
                    
                    // contruct new buffer from pieces
                    negFiller = b.Count;
                    // Square curves can add one extra step point for each history value, so the
                    // estimate is doubled.
                    if (this.Config.IsSquare) negFiller *= 2;
                    Valrotia.HistoryValue previous = null;
                    if (ppl.Count > 0) {
                        // The last kept point is converted back from plotted units, (Y - Offset) /
                        // Scale, because the loop applies scale and offset again when it writes
                        // the step.
                        previous = new Valrotia.HistoryValue(ppl[ppl.Count - 1].Y, ppl[ppl.Count - 1].X);//filter one
                        if (Config.Scale != 0) previous.Value = (previous.Value - Config.Offset) / Config.Scale;
                    }
                    foreach (Valrotia.HistoryValue hv in b.Values) {
                        // Square step: with a previous value of 2 and a new value of 5 at t = 10
                        // (Scale 1, Offset 0), the points (10, 2) and (10, 5) are added.
                        if (previous != null && this.Config.IsSquare) {
                            newbuf.Add(Valrotia.DataPointBase.UnixTimeToWindowsTime(hv.XAxis), previous.Value * Config.Scale + Config.Offset);
                        }
                        newbuf.Add(Valrotia.DataPointBase.UnixTimeToWindowsTime(hv.XAxis), hv.Value * Config.Scale + Config.Offset);
                        previous = hv;
                    }
                    // Closes the step up to the first trailing point. Its Y value is already in
                    // plotted units, so it is used as it is.
                    if (previous != null && this.Config.IsSquare && pplEnd.Count > 0) {
                        newbuf.Add(Valrotia.DataPointBase.UnixTimeToWindowsTime(previous.XAxis), pplEnd[0].Y);
                    }
                    if (newbuf.Count > 0 && this.Config.IsExtend && pplEnd.Count == 0) {
                        newbuf.Add(newbuf[newbuf.Count - 1].X, newbuf[newbuf.Count - 1].Y);
                    }
                    // Takes 110% of the point count, then raises it to at least the current and
                    // configured sizes. For example, 10 + 5 + 200 = 215 points give a capacity of
                    // 236.
                    int buffersize = (int)((ppl.Count + pplEnd.Count + negFiller) * 1.1);
                    if (buffersize < this.ActualBufferSize) buffersize = this.ActualBufferSize;
                    if (buffersize < this.Config.BufferSize) buffersize = this.Config.BufferSize;
                    RollingPointPairList rpplist = new RollingPointPairList(buffersize);
                    rpplist.Add(ppl);
                    rpplist.Add(newbuf);
                    rpplist.Add(pplEnd);
                    this.GraphCurve.Points = rpplist;
                    // Uses the capacity, so a later ApplyBufferSize only grows the list beyond it.
                    this.ActualBufferSize = buffersize;
                    // Records the X value of the last merged point, or 0 if nothing was merged.
                    if (newbuf.Count > 0) {
                        this.HistoryLastTime = newbuf[newbuf.Count - 1].X;
                    } else {
                        this.HistoryLastTime = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Config.Offset must still hold the old offset. Every Y value moves by newoffset minus
        /// that offset, so with 5 and 8, Y = 12 becomes 15.
        /// </summary>
        internal void ShiftOffset(double offset, double newoffset) {
            if (Config != null && Config.Offset != newoffset) {
                offset = Config.Offset;
                if (this.GraphCurve != null) {
                    for (int i = 0; i < this.GraphCurve.Points.Count; i++) {
                        PointPair pt = this.GraphCurve.Points[i];
                        pt.Y = pt.Y - offset + newoffset;
                    }
                }
            }
        }

        /// <summary>
        /// The scale is applied around the current offset. With Offset 1, old Scale 2 and newscale
        /// 4, Y = 7 becomes (6 / 2) × 4 + 1 = 13.
        /// </summary>
        internal void RescaleCurve(double scale, double newscale) {
            if (Config != null && Config.Scale != newscale) {
                scale = Config.Scale;
                if (this.GraphCurve != null) {
                    for (int i = 0; i < this.GraphCurve.Points.Count; i++) {
                        PointPair pt = this.GraphCurve.Points[i];
                        pt.Y = (pt.Y - Config.Offset) / scale * newscale + Config.Offset;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ApplyBufferSize, this can shrink the buffer. It needs a non-null Config.
        /// </summary>
        internal void ResizeToConfig() {
            this.ResizeBuffer(this.Config.BufferSize);
        }
    }
}
