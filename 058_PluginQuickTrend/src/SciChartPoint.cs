/*
 * Chart-side data point that carries its SciChart data series and renderable series, the window
 * plotting it, and one history requester. RequestHistory forwards an axis range to the requester
 * with the point's current series as user data. When data arrives, it is merged into that series
 * through the owning window.
 */
using System;
using System.Windows.Threading;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Valrotia;

namespace Plugin_QuickTrend {
    public class SciChartPoint : Valrotia.DataPoint {
        public IDataSeries<DateTime, double> Series { get; set; }

        public IRenderableSeries RenderableSeries { get; set; }

        public HistoryRequester HistoryRequester { get; private set; }

        public ScichartWindow OwningWindow { get; set; }

        public SciChartPoint()
            : base() {
        }

        /// <summary>
        /// Unboxes the range bounds as DateTime, so an axis range of any other type throws
        /// InvalidCastException.
        /// </summary>
        public void RequestHistory(IRange xrange) {
            DateTime min = (DateTime)xrange.Min;
            DateTime max = (DateTime)xrange.Max;
            if (HistoryRequester != null) {
                // Passing Series as user data ties the reply to the series that was current at
                // request time, even if Series is replaced before the reply comes back.
                HistoryRequester.RequestHistory(this, min, max, this.Series);
            }
        }

        /// <summary>
        /// Only the first call on a point takes effect. Later calls, with either overload, keep the
        /// existing requester and subscription.
        /// </summary>
        public void SetHistoryRequester(ThreadClass thread) {
            if (HistoryRequester == null) {
                HistoryRequester = new ThreadHistoryRequester(thread);
                HistoryRequester.DataReceived += new HistoryRequester.DataReceivedEvent(HistoryRequester_DataReceived);
            }
        }

        public void SetHistoryRequester(Dispatcher dispatcher) {
            if (HistoryRequester == null) {
                HistoryRequester = new HttpHistoryRequester(dispatcher);
                HistoryRequester.DataReceived += new HistoryRequester.DataReceivedEvent(HistoryRequester_DataReceived);
            }
        }

        /// <summary>
        /// Failed queries are dropped without notice. When the user data is not a series, the
        /// point's current Series is used instead.
        /// </summary>
        private void HistoryRequester_DataReceived(object sender, DataReceivedEventArgs args) {
            if (args.Error == null) {
                IDataSeries<DateTime, double> dataSeries = args.UserData as IDataSeries<DateTime, double>;
                if (dataSeries == null) {
                    dataSeries = args.Point.Series;
                }
                OwningWindow.MergeHistoricalData(args.Point, dataSeries, args.History);
            }
        }
    }
}
