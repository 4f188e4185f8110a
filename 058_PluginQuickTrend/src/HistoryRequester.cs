/*
 * Fetches trend history for a chart point and reports it back through events rather than return
 * values. RequestHistory and GetFullRangeSampledHistory call the virtual StartGetHistory and
 * StartGetTimeRange hooks. Subclasses finish each request by calling TriggerDataReceived or
 * TriggerTimeRangeReceived, which clear the outstanding flag and raise the event. A full-range
 * request is chained: a time-range query runs first, then its handler issues a normal history
 * query over the returned span.
 */
using System;
using System.Linq;
using Abt.Controls.SciChart.Model.DataSeries;
using Valrotia;
using System.Windows.Threading;

namespace Plugin_QuickTrend {
    /// <summary>
    /// Result of a history query. Error is non-null when the query produced nothing, and UserData
    /// is whatever the caller passed into the request.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs {
        public SciChartPoint Point { get; private set; }
        public HistoryBuffer History { get; private set; }
        public Exception Error { get; private set; }
        public object UserData { get; private set; }

        public DataReceivedEventArgs(SciChartPoint point, HistoryBuffer history, object userData, Exception exception) {
            Point = point;
            History = history;
            Error = exception;
            UserData = userData;
        }
    }

    /// <summary>
    /// Result of a time-span query. MinTime and MaxTime bound the stored history for Point.
    /// </summary>
    public class TimeRangeReceivedEventArgs : EventArgs {
        public SciChartPoint Point { get; private set; }
        public Exception Error { get; private set; }
        public DateTime MinTime { get; private set; }
        public DateTime MaxTime { get; private set; }
        public object UserData { get; private set; }

        public TimeRangeReceivedEventArgs(SciChartPoint point, DateTime minTime, DateTime maxTime, object userData, Exception exception) {
            Point = point;
            MinTime = minTime;
            MaxTime = maxTime;
            Error = exception;
            UserData = userData;
        }
    }

    /// <summary>
    /// Base requester whose Start hooks do nothing and return false. Subclasses supply the actual
    /// query.
    /// </summary>
    public class HistoryRequester {
        public delegate void DataReceivedEvent(object sender, DataReceivedEventArgs args);
        public delegate void TimeRangeReceivedEvent(object sender, TimeRangeReceivedEventArgs args);
        
        /// <summary>
        /// Blocks a new RequestHistory while a previous one has not reported back. It is cleared
        /// only by the two Trigger methods.
        /// </summary>
        private bool IsRequestOutstanding { get; set; }
        public event DataReceivedEvent DataReceived;
        public event TimeRangeReceivedEvent TimeRangeReceived;
        
        public HistoryRequester() {
        }

        /// <summary>
        /// A call made while a request is outstanding is dropped, not queued. The flag is set to
        /// whatever StartGetHistory returns, so a hook that reports synchronously and returns false
        /// leaves it clear.
        /// </summary>
        public bool RequestHistory(SciChartPoint point, DateTime xmin, DateTime xmax, object userData) {
            bool rangeChanged = false;
            if (!IsRequestOutstanding) {
                IsRequestOutstanding = StartGetHistory(point, xmin, xmax, userData);
            }
            return rangeChanged;
        }

        /// <summary>
        /// The flag is cleared before listeners run, so a handler may immediately issue the next
        /// RequestHistory.
        /// </summary>
        public void TriggerDataReceived(DataReceivedEventArgs args) {
            IsRequestOutstanding = false;
            if (DataReceived != null) {
                DataReceived(this, args);
            }
        }

        public void TriggerTimeRangeReceived(TimeRangeReceivedEventArgs args) {
            IsRequestOutstanding = false;
            if (TimeRangeReceived != null) {
                TimeRangeReceived(this, args);
            }
        }

        /// <summary>
        /// Subscribes the internal handler before starting the query, so a time range delivered
        /// synchronously is still caught. Any external TimeRangeReceived subscribers are notified
        /// as well.
        /// </summary>
        public bool GetFullRangeSampledHistory(SciChartPoint point, int nBuckets, object userData) {
            TimeRangeReceived += new TimeRangeReceivedEvent(HistoryRequester_TimeRangeReceived);
            StartGetTimeRange(point, userData);
            return true;
        }

        void HistoryRequester_TimeRangeReceived(object sender, TimeRangeReceivedEventArgs args) {
            // unregister event and revert to normal data request
            TimeRangeReceived -= new TimeRangeReceivedEvent(HistoryRequester_TimeRangeReceived);
            StartGetHistory(args.Point, args.MinTime, args.MaxTime, args.UserData);
        }

        protected virtual bool StartGetHistory(SciChartPoint point, DateTime xmin, DateTime xmax, object userData) {
            return false;
        }

        protected virtual bool StartGetTimeRange(SciChartPoint point, object userData) {
            return false;
        }
    }

    public class ThreadHistoryRequester : HistoryRequester {
        private ThreadClass OwningThread { get; set; }

        public ThreadHistoryRequester(ThreadClass owningThread)
            : base() {
            OwningThread = owningThread;
        }

        /// <summary>
        /// Asks the owning thread for a "MinMax" statistic split into 1024 periods. For example, a
        /// 3600 s span gives a period of about 3.52 s. A reversed or empty range is floored to a
        /// 0.01 s span.
        /// </summary>
        protected override bool StartGetHistory(SciChartPoint point, DateTime xmin, DateTime xmax, object userData) {
            bool rangeChanged = false;
            double xmin_unix = Valrotia.DataPointBase.WindowsTimeToUnixTime(xmin.ToOADate());
            double xmax_unix = Valrotia.DataPointBase.WindowsTimeToUnixTime(xmax.ToOADate());
            double duration_secs = Math.Max((xmax_unix - xmin_unix), 0.01);
            double calculationPeriod = duration_secs / 1024;
            HistoryBuffer history = null;
            OwningThread.RunInThread(() => {
                history = OwningThread.HistorianQueryStatistic("MinMax", point.Name, xmin.ToOADate(), duration_secs, calculationPeriod);
            });
            // A null history is reported through the event's Error rather than thrown, and the
            // event is raised before this method returns.
            TriggerDataReceived(new DataReceivedEventArgs(point, history, userData, history == null ? new Exception("History request returned no result") : null));
            return rangeChanged;
        }

        protected override bool StartGetTimeRange(SciChartPoint point, object userData) {
            bool rangeChanged = false;
            HistoryBuffer history = null;
            OwningThread.RunInThread(() => {
                history = OwningThread.HistorianQuerySpan(point.Name);
            });
            // The span query must yield exactly two values: the first is taken as the earliest
            // time and the second as the latest. Anything else is reported as an error with both
            // times set to now.
            if (history != null && history.Count == 2) {
                TriggerTimeRangeReceived(new TimeRangeReceivedEventArgs(point, history.Values[0].DateTime, history.Values[1].DateTime, userData, null));
            } else {
                TriggerTimeRangeReceived(new TimeRangeReceivedEventArgs(point, DateTime.Now, DateTime.Now, userData, new Exception("History request returned no result")));
            }
            return rangeChanged;
        }
    }

    /// <summary>
    /// Keeps the dispatcher it is given. Its history hook returns false without raising
    /// DataReceived.
    /// </summary>
    public class HttpHistoryRequester : HistoryRequester {
        private Dispatcher Dispatcher { get; set; }

        public HttpHistoryRequester(Dispatcher receivingDispatcher)
            : base() {
            Dispatcher = receivingDispatcher;
        }

        protected override bool StartGetHistory(SciChartPoint point, DateTime xmin, DateTime xmax, object userData) {
            return false;
        }
    }
}
