using System;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A value, quality and timestamp of a point as a DataPoint last received it.
    /// </summary>
    public class VQT : IVqt
    {
        public object Value { get; private set; }
        public int Quality { get; private set; }
        public double Timestamp { get; private set; }
        public string PointName { get; private set; }

        public VQT(DataHubPoint point, object value, int quality, double timestamp)
        {
            PointName = point != null ? point.Name : null;
            Value = value;
            Quality = quality;
            Timestamp = timestamp;
        }

        public DateTime TimestampAsLocalTime
        {
            get { return DataHubPoint.TimestampToDateTime(Timestamp).ToLocalTime(); }
        }

        /// <summary>
        /// Formatted by DataPoint.VQT_FormatString: value, quality name, local time.
        /// </summary>
        public override string ToString()
        {
            return string.Format(DataPoint.VQT_FormatString, Value, DataHubPoint.getQualityString(Quality), TimestampAsLocalTime);
        }
    }
}
