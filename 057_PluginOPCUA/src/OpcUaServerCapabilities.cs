using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// A helper class to store server capability settings
    /// </summary>
    [DebuggerDisplay("MaxSessionCount = {MaxSessionCount}, MaxSubscriptionCount = {MaxSubscriptionCount}, MaxRequestAge = {MaxRequestAge}")]
    [Serializable]
    public class OpcUaServerCapabilities : IEquatable<OpcUaServerCapabilities>
    {
        /// <summary>
        /// Initialize a new instance of OpcUaServerCapabilities
        /// </summary>
        public OpcUaServerCapabilities()
        {
            // Defaults are applied here, so an XML load that leaves out an element keeps the
            // default value instead of zero or false.
            InitializeCapabilities();
        }

        /// <summary>
        /// XmlIgnore has no effect on a private static field, which XmlSerializer skips anyway.
        /// </summary>
        [XmlIgnore]
        private static readonly int DefaultMaxSessionCount = 200;

        [XmlIgnore]
        private static readonly int DefaultMaxSubscriptionCount = 200;

        /// <summary>
        /// Gets or sets a value indicating whether limiting the maximum number of sessions
        /// </summary>
        public bool MaxSessionCountEnabled { get; set; }

        /// <summary>
        /// Gets or sets maximum number of sessions
        /// </summary>
        public int MaxSessionCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether limiting the maximum number of subscriptions
        /// </summary>
        public bool MaxSubscriptionCountEnabled { get; set; }

        /// <summary>
        /// Gets or sets maximum number of subscriptions
        /// </summary>
        public int MaxSubscriptionCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether not validate timestamp of client requests
        /// </summary>
        public bool NotValidateTimeBetweenSystem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether allow client creating (adding) server nodes
        /// </summary>
        public bool AllowCreateNodes { get; set; }

        /// <summary>
        /// Clone this object to new instance
        /// </summary>
        /// <returns></returns>
        public OpcUaServerCapabilities Clone()
        {
            // A new instance runs InitializeCapabilities first, then every property is
            // overwritten, so the clone matches the source exactly.
            return new OpcUaServerCapabilities()
            {
                MaxSessionCountEnabled = this.MaxSessionCountEnabled,
                MaxSessionCount = this.MaxSessionCount,
                MaxSubscriptionCountEnabled = this.MaxSubscriptionCountEnabled,
                MaxSubscriptionCount = this.MaxSubscriptionCount,
                NotValidateTimeBetweenSystem = this.NotValidateTimeBetweenSystem,
                AllowCreateNodes = this.AllowCreateNodes
            };
        }

        /// <summary>
        /// Validate the equality of two OpcUaServerCapabilities objects
        /// </summary>
        /// <param name="other">another OpcUaServerCapabilities object</param>
        /// <returns>true when two OpcUaServerCapabilities objects are equal</returns>
        public bool Equals(OpcUaServerCapabilities other)
        {
            bool isTheSame = true;
            // All six settings must match. A null argument throws NullReferenceException.
            if (other.MaxSessionCountEnabled != this.MaxSessionCountEnabled ||
                other.MaxSessionCount != this.MaxSessionCount || 
                other.MaxSubscriptionCountEnabled != this.MaxSubscriptionCountEnabled ||
                other.MaxSubscriptionCount != this.MaxSubscriptionCount ||
                other.AllowCreateNodes != this.AllowCreateNodes ||
                other.NotValidateTimeBetweenSystem != this.NotValidateTimeBetweenSystem)
            {
                isTheSame = false;
            }

            return isTheSame;
        }

        /// <summary>
        /// Inisialize capabilities
        /// </summary>
        public void InitializeCapabilities()
        {
            this.MaxSessionCount = OpcUaServerCapabilities.DefaultMaxSessionCount;
            this.MaxSubscriptionCount = OpcUaServerCapabilities.DefaultMaxSubscriptionCount;
            this.NotValidateTimeBetweenSystem = true;
            this.AllowCreateNodes = true;
        }
    }
}
