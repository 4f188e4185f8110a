using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Class which save UA server node.
    /// XmlSerializer is used for update the plugin settings
    /// We need default constructor for XmlSerializer
    /// </summary>
    [Serializable, DebuggerDisplay("Name = {Name}, IsEnabled = {IsEnabled}")]
    public class OpcUaClientConnection : IEquatable<OpcUaClientConnection>
    {
        /// <summary>
        /// Create a new instance with default settings.
        /// </summary>
        public OpcUaClientConnection()
        {
            IsEnabled = false;
            Certificate = new CertificateIdentifier();
            CertificateValidation = new CertificateValidation();
            Nodes = new List<DACNode>();
            SubscriptionSamplingInterval = 1000;
            PublishingInterval = 1000;
            ReconnectPeriod = 5000;
            KeepAliveTimeout = 5000;
            PublishingEnabled = true;
            Protocols = new List<string>();
        }

        /// <summary>
        /// Is this configuration enabled.
        /// </summary>
        /// <value>True when this configuration enabled, false otherwise.</value>
        [XmlAttribute]
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Connection display name.
        /// </summary>
        /// <value>The name of the connection display.</value>
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Distination UA Server URL.
        /// </summary>
        /// <value>Server URL of the distination UA server.</value>
        public string ServerUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Create Subscription Sampling Interval.
        /// </summary>
        /// <value>The subscription sampling interval in milliseconds.</value>
        [XmlElement("SubscriptionSamplingInterval")]
        public int SubscriptionSamplingInterval
        {
            get;
            set;
        }

        /// <summary>
        /// Create Subscription Publishing Interval.
        /// </summary>
        /// <value>The subscription publishing interval in milliseconds.</value>
        [XmlElement("PublishingInterval")]
        public int PublishingInterval
        {
            get;
            set;
        }

        /// <summary>
        /// Create Session Keep Alive Interval.
        /// </summary>
        /// <value>The session keep alive timeout in milliseconds.</value>
        [XmlElement("KeepAliveTimeout")]
        public int KeepAliveTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Reconnect time period in mil seconds.
        /// </summary>
        /// <value>Reconnect time.</value>
        [XmlElement("ReconnectPeriod")]
        public int ReconnectPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// Value which set of UA Client to active publishing mode.
        /// </summary>
        /// <value><c>true</c> if publishing enabled; otherwise, <c>false</c>.</value>
        [XmlElement("PublishingEnabled")]
        public bool PublishingEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the client certificate.
        /// </summary>
        /// <value>The certificate.</value>
        [XmlElement("ClientCertificate")]
        public CertificateIdentifier Certificate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the certificate validation.
        /// </summary>
        [XmlElement("CertificateValidation")]
        public CertificateValidation CertificateValidation
        {
            get;
            set;
        }

        /// <summary>
        /// A collection of nodes which will store in the UA Client cache.
        /// </summary>
        [XmlArrayItem("dacNode", typeof(DACNode))]
        public List<DACNode> Nodes
        {
            get;
            set;
        }

        public List<string> Protocols
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a deep copy of the current instance of the OpcUaClientConnection class.
        /// </summary>
        /// <returns>A clone of this OpcUaConnection object.</returns>
        public OpcUaClientConnection Clone()
        {
            OpcUaClientConnection clone = new OpcUaClientConnection();
            clone.Name = Name;
            clone.ServerUrl = ServerUrl;
            clone.IsEnabled = IsEnabled;
            clone.SubscriptionSamplingInterval = SubscriptionSamplingInterval;
            clone.PublishingInterval = PublishingInterval;
            clone.KeepAliveTimeout = KeepAliveTimeout;
            clone.ReconnectPeriod = ReconnectPeriod;
            clone.PublishingEnabled = PublishingEnabled;
            foreach (var p in Protocols)
            {
                clone.Protocols.Add(p);
            }
            foreach (var node in Nodes)
            {
                clone.Nodes.Add(node.Clone());
            }
            clone.Certificate = Certificate.Clone();
            clone.CertificateValidation = CertificateValidation.Clone();
            return clone;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, <c>false</c>.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(OpcUaClientConnection other)
        {
            bool result = true;

            if (IsEnabled != other.IsEnabled
                || Name != other.Name
                || ServerUrl != other.ServerUrl
                || SubscriptionSamplingInterval != other.SubscriptionSamplingInterval
                || PublishingInterval != other.PublishingInterval
                || KeepAliveTimeout != other.KeepAliveTimeout
                || ReconnectPeriod != other.ReconnectPeriod
                || PublishingEnabled != other.PublishingEnabled
                || Nodes.Count != other.Nodes.Count
                || !Certificate.Equals(other.Certificate)
                || !CertificateValidation.Equals(other.CertificateValidation)
                || Protocols.Count != other.Protocols.Count)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    if (!Nodes[i].Equals(other.Nodes[i]))
                    {
                        result = false;
                        break;
                    }
                }
                for (int i = 0; result && i < Protocols.Count; i++)
                {
                    if (Protocols[i] != other.Protocols[i])
                    {
                        result = false;
                    }
                }
            }

            return result; 
        }
    }
}
