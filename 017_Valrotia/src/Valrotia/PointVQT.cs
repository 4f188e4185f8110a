using System;

namespace Valrotia
{
    /// <summary>
    /// Holds a point's value, quality and time together in one object, as passed to RunOnChange and
    /// FireOnPointChange. MarshalByRefObject lets it cross AppDomains by proxy.
    /// </summary>
    public class PointVQT : MarshalByRefObject
    {
        string m_name;
        object m_value;
        PointQuality m_quality;
        double m_timestamp;
        PointVQTFlags m_flags;
        public PointVQT(string name, object value, PointQuality quality, double timestamp, PointVQTFlags flags)
        {
        }

        /// <summary>
        /// Same as the five-argument constructor, but takes no flags.
        /// </summary>
        public PointVQT(string name, object value, PointQuality quality, double timestamp)
        {
        }

        public string Name
        {get { return null; } set { }}

        public object Value
        {get { return null; } set { }}

        public PointQuality Quality
        {get { return default(PointQuality); } set { }}

        public double Timestamp
        {get { return 0; } set { }}

        public PointVQTFlags Flags
        {get { return default(PointVQTFlags); } set { }}
    }
}
