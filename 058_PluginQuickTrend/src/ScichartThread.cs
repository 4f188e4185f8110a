/*
 * Worker thread that shows a ScichartWindow and feeds it live values. Points are created through a
 * per-thread cache of SciChartPoint objects, and Run registers two fixed point names. Each added
 * point gets its change event routed to the window and a history requester bound to this thread.
 * Closing the window terminates the thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Valrotia;

namespace Plugin_QuickTrend {
    internal class ScichartThread : ThreadClass {
        private delegate void RaiseDialogDelegate();
        /// <summary>
        /// Name-keyed cache, so repeated lookups of a name return the same SciChartPoint.
        /// </summary>
        private PointCache<SciChartPoint> m_PointCache { get; set; }
        private ScichartWindow ChartDialog { get; set; }

        public ScichartThread() {
            m_PointCache = new PointCache<SciChartPoint>();
        }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null) {
            return m_PointCache.LookupOrCreate(name, referencePoints);
        }

        public override DataPoint LookupExistingPoint(string name) {
            return m_PointCache.Lookup(name);
        }

        /// <summary>
        /// Called from any thread. Off the window's UI thread it re-invokes itself there through
        /// Invoke. Toggling TopMost on and then off brings the window to the front without leaving
        /// it pinned on top.
        /// </summary>
        public void RaiseDialog() {
            if (ChartDialog != null) {
                if (ChartDialog.InvokeRequired) {
                    ChartDialog.Invoke(new RaiseDialogDelegate(RaiseDialog), null);
                } else {
                    ChartDialog.WindowState = FormWindowState.Normal;
                    ChartDialog.TopMost = true;
                    ChartDialog.TopMost = false;
                    ChartDialog.Activate();
                }
            }
        }

        public override void Run() {
            System.Threading.Thread.CurrentThread.SetApartmentState(ApartmentState.STA);
            base.Run();
            // The window is created after base.Run, and AddPoint depends on ChartDialog being set.
            ChartDialog = new ScichartWindow();
            ChartDialog.FormClosed += new FormClosedEventHandler(ChartDialog_FormClosed);
            ChartDialog.Show();
            AddPoint("DataPid:PID1.Pv");
            AddPoint("DataPid:PID1.Mv");
        }

        private void AddPoint(string pointname) {
            SciChartPoint sciPoint = RegisterPoint(pointname) as SciChartPoint;
            // Points already on the chart are skipped. The unsubscribe-then-subscribe pair leaves
            // exactly one OnChanged handler even if a point is added twice.
            if (!ChartDialog.IsPlottingPoint(sciPoint)) {
                sciPoint.OnChanged -= new DataPointBase.OnChangeDelegate(DataPoint_OnChanged);
                sciPoint.OnChanged += new DataPointBase.OnChangeDelegate(DataPoint_OnChanged);
                // Uses the thread-based requester, so history queries run through this thread's
                // historian calls.
                sciPoint.SetHistoryRequester(this);
                ChartDialog.AddPoint(sciPoint);
            }
        }

        /// <summary>
        /// Forwards each value change straight to the window, which does the chart update.
        /// </summary>
        private void DataPoint_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags) {
            SciChartPoint sciPoint = point as SciChartPoint;
            ChartDialog.UpdatePoint(sciPoint);
        }

        void ChartDialog_FormClosed(object sender, FormClosedEventArgs e) {
            SelfTerminate();
        }
    }
}
