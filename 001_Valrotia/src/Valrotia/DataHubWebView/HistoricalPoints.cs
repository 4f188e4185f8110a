using System;
using System.Collections.Generic;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A point's history as the hub returns it (DataHubHelper.QueryHistory): its samples. The reply
    /// does not name the point; the designer sets PointName on each sample.
    /// </summary>
    public class HistoricalPoints
    {
        public List<HistoricalPoint> Points = new List<HistoricalPoint>();
    }

    /// <summary>
    /// One sample of a point's history.
    /// </summary>
    public class HistoricalPoint : IVqt
    {
        public object Value { get; set; }
        public int Quality { get; set; }
        public double Timestamp { get; set; }
        public string PointName { get; set; }

        public DateTime TimestampAsLocalTime
        {
            get { return DataHubPoint.TimestampToDateTime(Timestamp).ToLocalTime(); }
        }
    }
}
