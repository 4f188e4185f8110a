using System;
using System.Xml.Serialization;

using Aga.Controls.Tree;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Storage of settings for OPC UA plugin.
    /// </summary>
    [Serializable]
    public class OpcUaConfiguration : IEquatable<OpcUaConfiguration>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Plugin_OPCUA.OpcUaConfiguration"/> class.
        /// </summary>
        public OpcUaConfiguration()
        {
            // All three parts are created up front so Clone and Equals can call into them without
            // null checks on an instance built here.
            SecurityConfiguration = new CustomSecurityConfiguration();
            OpcUaServer = new OpcUaServer();
            OpcUaClient = new OpcUaClient();
        }

        /// <summary>
        /// Gets or sets the security configuration.
        /// </summary>
        /// <value>The security configuration.</value>
        public CustomSecurityConfiguration SecurityConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the UA server configuration.
        /// </summary>
        /// <value>The UA server configuration.</value>
        public OpcUaServer OpcUaServer { get; set; }

        /// <summary>
        /// Gets or sets the OPC UA client connection configuration.
        /// </summary>
        public OpcUaClient OpcUaClient { get; set; }

        /// <summary>
        /// Save the plugin version for update options.
        /// </summary>
        [XmlAttribute("SchemaVersion")]
        public double SchemaVersion = 1;

        /// <summary>
        /// Creates a deep copy of the current instance of the OpcUaConfiguration class.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public OpcUaConfiguration Clone()
        {
            // The clone starts from fresh defaults, and each part is then replaced with a deep
            // copy.
            OpcUaConfiguration clone = new OpcUaConfiguration();
            clone.OpcUaServer = OpcUaServer.Clone();
            clone.OpcUaClient = OpcUaClient.Clone();
            clone.SecurityConfiguration = SecurityConfiguration.Clone();
            return clone;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, <c>false</c>.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(OpcUaConfiguration other)
        {
            bool result = true;
            // All three comparisons run before the result is decided. The server and endpoint
            // comparisons can therefore write their restart trace lines even when another part
            // already differs.
            bool isServerEqual = this.OpcUaServer.Equals(other.OpcUaServer);
            bool isClientEqual = this.OpcUaClient.Equals(other.OpcUaClient);
            bool isSecurityEqual = SecurityConfiguration.Equals(other.SecurityConfiguration);
            if (!isServerEqual || !isClientEqual || !isSecurityEqual)
            {
                result = false;
            }

            return result;
        }
    }
}
