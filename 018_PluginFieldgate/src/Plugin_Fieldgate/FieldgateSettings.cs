using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Plugin_Fieldgate
{
    /// <summary>
    /// The runtime settings object for this plugin.
    /// </summary>
    [XmlRoot("FieldgateSettings")]
    public class FieldgateSettings
    {
        private double _refreshRate = 1;    // refresh rate in minutes

        /// <summary>
        /// Refresh rate in minutes.
        /// </summary>
        [XmlAttribute("RefreshRate")]
        public double RefreshRate
        {
            get { return _refreshRate; }
            set { _refreshRate = value; }
        }

        /// <summary>
        /// A list of fieldgate servers to poll.
        /// </summary>
        [XmlElement("Server")]
        public List<Plugin_Fieldgate.FieldgateServerSpec> Servers
        {
            get { return _servers; }
            set { _servers = value; }
        }
        private List<Plugin_Fieldgate.FieldgateServerSpec> _servers = new List<Plugin_Fieldgate.FieldgateServerSpec>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FieldgateSettings()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="orig">object to copy from</param>
        public FieldgateSettings(FieldgateSettings orig)
        {
            CopyFrom(orig);
        }

        /// <summary>
        /// Copy from an original object.
        /// </summary>
        /// <param name="orig">object to copy from</param>
        public void CopyFrom(FieldgateSettings orig)
        {
            // copy scalars with default operator
            this._refreshRate = orig._refreshRate;
            // copy everything else with configurable copy operator

            this._servers.Clear();
            // Each server spec is deep-copied so the two settings objects never share a spec
            // instance, but the copy carries only configured fields, not DataSet, Devices or
            // LastReadSucceeded.
            foreach (FieldgateServerSpec infox in orig._servers)
            {
                this._servers.Add(new FieldgateServerSpec(infox));
            }
        }

        /// <summary>
        /// Copy from an original object, configurable properties only.
        /// </summary>
        /// <param name="orig">object to copy from</param>
        public void CopyConfigFrom(FieldgateSettings orig)
        {
            // Same as CopyFrom, since every field here is configurable.
            CopyFrom(orig);
        }

        /// <summary>
        /// Compare with another object for equality.
        /// </summary>
        /// <param name="orig">object to compare with</param>
        /// <returns>zero if equal, non-zero if not</returns>
        public int CompareTo(FieldgateSettings orig)
        {
            // Exact double comparison: a refresh rate that differs only by rounding counts as a
            // change.
            if (this._refreshRate != orig._refreshRate)
                return 1;

            // Servers are compared by position, so the same servers in a different order count as
            // different.
            if (this._servers.Count != orig._servers.Count)
                return 1;

            int i;
            for (i = 0; i < this._servers.Count; i++)
            {
                // A nonzero result encodes which server differed: index 0 returns 2, index 1
                // returns 3, and so on; 1 is kept for scalar or count differences.
                if (this._servers[i].CompareTo(orig._servers[i]) != 0)
                    return i + 2;
            }

            // Zero means equal in every compared field; callers should test only for zero versus
            // nonzero.
            return 0;
        }
    }
}
