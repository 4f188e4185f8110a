using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Storage of settings for one UA server.
    /// </summary>
    [Serializable, DebuggerDisplay("IsEnabled = {IsEnabled}, ServerName = {ServerName}, Endpoints = {Endpoints.Count}")]
    public class OpcUaServer : IEquatable<OpcUaServer>
    {
        /// <summary>
        /// Null means no name has been set yet; the getter then derives one from the thread's
        /// product name.
        /// </summary>
        string _ServerName = null;
        OpcUaServerThread _myThread = null;

        /// <summary>
        /// Create a new instance of the OpcUaServer class with default settings
        /// </summary>
        public OpcUaServer()
        {
            // These are the defaults for a new server: enabled, diagnostics and alarm server on,
            // untrusted certificates not auto-accepted, and registration with a discovery server
            // on opc.tcp port 4840, the standard local discovery port.
            IsEnabled = true;
            DiagnosticsEnabled = true;
            AutoAcceptUntrustedCertificate = false;
            // DomainName starts from OpcUaUtils.GetHostName(null); a value from stored XML
            // overwrites it during deserialization.
            DomainName = OpcUaUtils.GetHostName(null);
            AlarmDomains = new List<string>();
            IsAlarmServerEnabled = true;
            Endpoints = new List<OpcUaServerEndpoint>();
            ServerCapabilities = new OpcUaServerCapabilities();
            DiscoveryServerURL = "opc.tcp://localhost:4840/";
            UserGroups = new List<OpcUaUserGroup>();
            RegisterToLds = true;
        }

        /// <summary>
        /// Gets or sets the OPCUA server enable.
        /// </summary>
        /// <value>The pcua server enable.</value>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the domain name.
        /// </summary>
        /// <value>
        /// The domain name of this machine.
        /// </value>
        public string DomainName { get; set; }

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName
        {
            get
            {
                // The default name is computed on first read once MyThread is set, then cached in
                // the field, so later product name changes no longer affect it. Example: product
                // name "My Product" gives "MyProduct/DataAccessServer".
                if (_ServerName == null && MyThread != null)
                {
                    _ServerName = OpcUaServerEndpoint.GetDefaultServerName(MyThread.ProductName);
                }
                // Never returns null. With no stored name and no thread it returns an empty
                // string.
                return _ServerName ?? "";
            }
            set
            {
                _ServerName = value;
            }
        }
        /// <summary>
        /// Gets or sets the user groups.
        /// </summary>
        [XmlArrayItem("UserGroup", typeof(OpcUaUserGroup))]
        public List<OpcUaUserGroup> UserGroups { get; set; }
        /// <summary>
        /// Gets or sets the server endpoints.
        /// </summary>
        [XmlArrayItem("endpoint", typeof(OpcUaServerEndpoint))]
        public List<OpcUaServerEndpoint> Endpoints { get; set; }

        /// <summary>
        /// Auto accept untrusted certificate.
        /// </summary>
        public bool AutoAcceptUntrustedCertificate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [diagnostics enable].
        /// </summary>
        /// <value><c>true</c> if [diagnostics enable]; otherwise, <c>false</c>.</value>
        public bool DiagnosticsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the server capabilities.
        /// </summary>
        /// <value>The server capabilities.</value>
        public OpcUaServerCapabilities ServerCapabilities { get; set; }

        /// <summary>
        /// Gets or sets the discovery server URL.
        /// </summary>
        /// <value>The discovery server URL.</value>
        public string DiscoveryServerURL { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [register to LDS].
        /// </summary>
        /// <value><c>true</c> if [register to LDS]; otherwise, <c>false</c>.</value>
        public bool RegisterToLds { get; set; }

        /// <summary>
        /// Is alarm server enable.
        /// </summary>
        public bool IsAlarmServerEnabled { get; set; }

        /// <summary>
        /// Alarm Server domain names.
        /// </summary>
        [XmlArrayItem("AlarmDomain", typeof(string))]
        public List<string> AlarmDomains { get; set; }

        /// <summary>
        /// Unknown Elements.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] UnknownElements { get; set; }

        /// <summary>
        /// Unknown attributes.
        /// </summary>
        [XmlAnyAttribute]
        public XmlAttribute[] UnknownAttributes { get; set; }

        /// <summary>
        /// Gets or sets my thread.
        /// </summary>
        /// <value>My thread.</value>
        [XmlIgnore]
        public OpcUaServerThread MyThread
        {
            get
            {
                return _myThread;
            }
            set
            {
                _myThread = value;
            }
        }

        /// <summary>
        /// Creates a deep copy of the current instance of the OpcUaServer class.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public OpcUaServer Clone()
        {
            OpcUaServer clone = new OpcUaServer();
            clone.IsEnabled = IsEnabled;
            clone.DomainName = DomainName;
            // Reading ServerName here may compute and cache the default name on this instance
            // first, so the clone always receives an explicit name.
            clone.ServerName = ServerName;
            clone.AutoAcceptUntrustedCertificate = AutoAcceptUntrustedCertificate;
            // The thread reference is shared, not cloned, so both instances point at the same
            // server thread.
            clone.MyThread = MyThread;
            clone.DiagnosticsEnabled = DiagnosticsEnabled;
            clone.ServerCapabilities = ServerCapabilities.Clone();
            clone.DiscoveryServerURL = DiscoveryServerURL;
            clone.RegisterToLds = RegisterToLds;
            clone.IsAlarmServerEnabled = IsAlarmServerEnabled;


            foreach (var point in Endpoints)
            {
                clone.Endpoints.Add(point.Clone());
            }

            foreach (var group in UserGroups)
            {
                clone.UserGroups.Add(group.Clone());
            }

            // The strings are copied into the clone's own list, so either list can change without
            // affecting the other.
            clone.AlarmDomains.Clear();
            clone.AlarmDomains.AddRange(AlarmDomains);
            return clone;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, <c>false</c>.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(OpcUaServer other)
        {
            bool result = true;

            // A difference in this first group returns false without a trace. The branches after
            // it log why the server needs a restart.
            if (other.IsEnabled != IsEnabled
                || other.AutoAcceptUntrustedCertificate != AutoAcceptUntrustedCertificate
                || other.DiagnosticsEnabled != DiagnosticsEnabled
                || other.RegisterToLds != RegisterToLds
                || other.DiscoveryServerURL != DiscoveryServerURL
                || other.IsAlarmServerEnabled != IsAlarmServerEnabled
                || !other.AlarmDomains.SequenceEqual(AlarmDomains)
                )
            {
                return false;
            }
            else if (other.DomainName != DomainName)
            {
                result = false;
                // The log text treats this instance as the new settings and other as the old ones.
                Utils.Trace(Utils.TraceMasks.Information, "Restart UA server because domain name was changed. New name='{0}', Old name='{1}'",
                    DomainName, other.DomainName);
            }
            else if (other.ServerName != ServerName)
            {
                // Both ServerName reads above go through the getter, so an unset name compares as
                // its computed default or as an empty string.
                result = false;
                Utils.Trace(Utils.TraceMasks.Information, "Restart UA server because server name was changed. New name='{0}', Old name='{1}'",
                    ServerName, other.ServerName);
            }
            else if (other.Endpoints.Count != Endpoints.Count)
            {
                result = false;
                Utils.Trace(Utils.TraceMasks.Information, "Restart UA server because the endpoints was changed.");
            }
            else
            {
                // Endpoints are compared by position. The first differing endpoint returns at
                // once, and only its own Equals writes a trace.
                for (int i = 0; i < Endpoints.Count; i++)
                {
                    if (!Endpoints[i].Equals(other.Endpoints[i]))
                    {
                        result = false;
                        return result;
                    }
                }
                // User groups are compared only when every endpoint matched, also by position.
                if (UserGroups.Count != other.UserGroups.Count)
                {
                    result = false;
                    Utils.Trace(Utils.TraceMasks.Information, "Restart UA server because user group permissions were changed.");
                    return result;
                }
                else
                {
                    for (int i = 0; i < UserGroups.Count; i++)
                    {
                        if (!UserGroups[i].Equals(other.UserGroups[i]))
                        {
                            result = false;
                            Utils.Trace(Utils.TraceMasks.Information, "Restart UA server because user group permissions were changed.");
                            return result;
                        }
                    }
                }
                // Server capabilities are compared last; a difference returns false without a
                // trace line from this method.
                if (!ServerCapabilities.Equals(other.ServerCapabilities))
                {
                    return false;
                }
            }
            return result;
        }
    }
}
