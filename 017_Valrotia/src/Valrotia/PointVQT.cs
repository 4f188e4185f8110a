/*
 * Holds a snapshot of one named point's value, quality and timestamp; this is the form in which a
 * point change carries its previous state. The shorter constructors chain to the full one, filling
 * in the current UTC time and zero flags. The DataPoint constructor copies the point's current
 * name, value, quality and timestamp. The read-only helpers reuse DataPointBase's conversions, so
 * a snapshot reads its value exactly as a point would.
 */
using System;

namespace Valrotia
{
    public class PointVQT : MarshalByRefObject
    {
        string m_name;
        object m_value;
        PointQuality m_quality;
        double m_timestamp;
        PointVQTFlags m_flags;
        public PointVQT()
        {
        }

        public PointVQT(string name, object value, PointQuality quality, double timestamp, PointVQTFlags flags)
        {
            m_name = name;
            // The value reference is stored as given, so a snapshot taken from a point refers to
            // the same value object the point held.
            m_value = value;
            m_quality = quality;
            m_timestamp = timestamp;
            m_flags = flags;
        }

        public PointVQT(string name, object value, PointQuality quality, double timestamp)
            : this(name, value, quality, timestamp, default(PointVQTFlags))
        {
        }

        /// <summary>
        /// Timestamped now.
        /// </summary>
        public PointVQT(string name, object value, PointQuality quality)
            : this(name, value, quality, DateTime.UtcNow.ToOADate())
        {
        }

        /// <summary>
        /// The point's current name, value, quality and time.
        /// </summary>
        public PointVQT(DataPoint point)
            : this(point.Name, point.Value, point.Quality, point.Timestamp)
        {
        }

        public string Name
        {get { return m_name; } set { m_name = value; }}

        public object Value
        {get { return m_value; } set { m_value = value; }}

        public PointQuality Quality
        {get { return m_quality; } set { m_quality = value; }}

        public double Timestamp
        {get { return m_timestamp; } set { m_timestamp = value; }}

        // The aliases and derived values below stay out of JSON, which carries a VQT as its name,
        // value, quality, time and flags.
        [Newtonsoft.Json.JsonIgnore]
        public string PointName
        {get { return m_name; } set { m_name = value; }}

        [Newtonsoft.Json.JsonIgnore]
        public object PointValue
        {get { return m_value; } set { m_value = value; }}

        [Newtonsoft.Json.JsonIgnore]
        public PointQuality PointQuality
        {get { return m_quality; } set { m_quality = value; }}

        public PointVQTFlags Flags
        {get { return m_flags; } set { m_flags = value; }}

        /// <summary>
        /// The timestamp (a UTC OLE Automation date) as a UTC DateTime.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTime DateTime
        {get { return DateTime.SpecifyKind(DateTimeHelper.FromOADatePrecise(m_timestamp), DateTimeKind.Utc); }}

        /// <summary>
        /// The timestamp as ISO-8601 text in UTC.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string IsoTimestamp
        {get { return DateTime.ToString("o", System.Globalization.CultureInfo.InvariantCulture); }}

        /// <summary>
        /// For example "2.5" reads as 2 here, since Convert.ToInt32 rounds halves to even after
        /// DoubleValueOf parses the text; failures read as 0.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int IntVal
        {get { return DataPointBase.IntValueOf(m_value); }}

        [Newtonsoft.Json.JsonIgnore]
        public double DblVal
        {get { return DataPointBase.DoubleValueOf(m_value); }}

        [Newtonsoft.Json.JsonIgnore]
        public string StrVal
        {get { return DataPointBase.StringValueOf(m_value); }}

        /// <summary>
        /// Whole numbers of any integral width report INT64, and non-string values outside the
        /// numeric types report STRING, following DataPointBase.ValueTypeOf.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public PointType ValueType
        {get { return DataPointBase.ValueTypeOf(m_value); }}
    }
}
