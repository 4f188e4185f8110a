using System.Collections.Generic;
using System.Xml.Serialization;

namespace Plugin_Fieldgate
{
    /// <summary>
    /// Fieldgate server information.
    /// </summary>
    [XmlRoot("FieldgateServer")]
    public class FieldgateServerSpec
    {
        private string _url;
        private string _branch;
        private bool _enabled;
        private string _username;
        private string _password;
        private string _domain;

        /// <summary>
        /// DataSet, Devices and LastReadSucceeded are runtime state, skipped by XML serialization
        /// and by CopyFrom, so a copied spec starts with no data set, no devices and false.
        /// </summary>
        private FieldgateData _dataSet;
        private Dictionary<string, FieldgateDevice> _devices = new Dictionary<string, FieldgateDevice>();
        private bool _lastReadSucceeded;

        /// <summary>
        /// M2401 Url.
        /// </summary>
        [XmlAttribute("Url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// M2401 domain.
        /// </summary>
        [XmlAttribute("Domain")]
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// Polling enabled if true.
        /// </summary>
        [XmlAttribute("Enabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Username for the M2401 server.
        /// </summary>
        [XmlAttribute("Username")]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// Password for the M2401 server.
        /// </summary>
        [XmlAttribute("Password")]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Branch to read from, default "main."
        /// </summary>
        [XmlAttribute("Branch")]
        public string Branch
        {
            get { return _branch; }
            set { _branch = value; }
        }

        /// <summary>
        /// The data set associated with this server.
        /// </summary>
        [XmlIgnore]
        public FieldgateData DataSet
        {
            get { return _dataSet; }
            set { _dataSet = value; }
        }

        /// <summary>
        /// The device dictionary for this server.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, FieldgateDevice> Devices
        {
            get { return _devices; }
            set { _devices = value; }
        }

        /// <summary>
        /// True if the last read cycle resulted in a successful connection.
        /// </summary>
        [XmlIgnore]
        public bool LastReadSucceeded
        {
            get { return _lastReadSucceeded; }
            set { _lastReadSucceeded = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FieldgateServerSpec()
        {
            // Branch defaults to "main" here; a serialized Branch attribute overwrites it on load.
            _branch = "main";
        }

        /// <summary>
        /// Constructor with settings.
        /// </summary>
        public FieldgateServerSpec(string url, string domain)
        {
            _url = url;
            _domain = domain;
            _branch = "main";
        }


        /// <summary>
        /// Copy constructor.
        /// </summary>
        public FieldgateServerSpec(FieldgateServerSpec orig)
        {
            // The runtime fields are not copied: a copy starts with no data set and no devices.
            CopyFrom(orig);
        }

        /// <summary>
        /// Copy from original object.
        /// </summary>
        /// <param name="orig">object to copy from</param>
        public void CopyFrom(FieldgateServerSpec orig)
        {
            // copy scalars with default operator
            this._url = orig._url;
            this._branch = orig._branch;
            this._enabled = orig._enabled;
            this._username = orig._username;
            this._password = orig._password;
            this._domain = orig._domain;
            // copy everything else with configurable copy operator
        }

        /// <summary>
        /// Compare with another object for equality.
        /// </summary>
        public int CompareTo(FieldgateServerSpec orig)
        {
            // String comparisons are ordinal and case-sensitive; null and empty count as
            // different.
            if (this.Url != orig.Url)
                return 1;
            if (this.Branch != orig.Branch)
                return 1;
            if (this.Enabled != orig.Enabled)
                return 1;
            if (this.Username != orig.Username)
                return 1;
            // The password is part of equality, so changing only the credentials marks the spec as
            // changed.
            if (this.Password != orig.Password)
                return 1;
            if (this.Domain != orig.Domain)
                return 1;

            return 0;
        }

        /// <summary>
        /// Compare read targets with another object for equality.
        /// </summary>
        public int CompareTargets(FieldgateServerSpec orig)
        {
            // This currently checks the same fields as CompareTo, so the two always agree.
            if (this.Url != orig.Url)
                return 1;
            if (this.Branch != orig.Branch)
                return 1;
            if (this.Enabled != orig.Enabled)
                return 1;
            if (this.Username != orig.Username)
                return 1;
            if (this.Password != orig.Password)
                return 1;
            if (this.Domain != orig.Domain)
                return 1;

            return 0;
        }
    }
}
