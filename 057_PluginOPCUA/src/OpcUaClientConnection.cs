/*
 * Holds the settings of one OPC UA client connection as an XML-serializable object, plus a few
 * runtime-only members that are excluded from serialization. The constructor fills defaults. Clone
 * copies the settings into a new instance, deep-copying the selected nodes while sharing the
 * namespace objects and the thread reference. Equals compares every serialized setting, the
 * transport quotas, and both lists element by element in order. The namespace helpers keep a list
 * of URI-to-Id pairs: lookups go by Id or by URI, and a new URI gets the list's current count plus
 * one as its Id.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using Opc.Ua;

namespace Plugin_OPCUA
{
    [DebuggerDisplay("IsEnabled = {IsEnabled}, ConnectionName = {ConnectionName}, EndpointURI = {EndpointURI}")]
    [Serializable]
    public class OpcUaClientConnection : IEquatable<OpcUaClientConnection>
    {
        /// <summary>
        /// Sets defaults for everything except DiscoveryServerURI, EndpointURI, IsLoadMetadata,
        /// IsAcceptIncompleteAck and AcceptInvalidServerCert, which keep null or false. The two
        /// lists and TransportQuotas start non-null here, and Clone and Equals rely on that because
        /// they dereference them without checks.
        /// </summary>
        public OpcUaClientConnection()
        {
            this.IsEnabled = false;
            this.ConnectionName = string.Empty;
            this.ProtocolType = ProtocolType.TCP;
            this.Encoding = ExtensionObjectEncoding.None;
            this.SecurityPolicy = string.Empty;
            this.UserTokenType = UserTokenType.Anonymous;
            this.UserTokenKey = string.Empty;
            this.UserTokenValue = string.Empty;
            this.DataDomain = "default";
            this.AlarmDataDomain = "OPCAE";
            this.IsSelectAllVariableNodes = false;
            this.IsManuallySelectNodes = true;
            this.ReadAlarms = false;
            this.IsTransmitOnlyGood = false;
            this.IgnoreServerState = false;
            this.NotReceiveNullValue = false;
            this.MaximumUpdateRate = 1000;
            this.QueueSize = 1;
            this.WriteBehaviorType = OpcUaBehaviorType.SyncBehavior;
            this.ReadBehaviorType = OpcUaReadBehaviorType.Subscription;
            this.ManuallySelectNodes = new List<OpcUaClientManuallySelectNode>();
            this.Namespaces = new List<OpcUaNamespace>();
            this.ValidationOptions = 1;
            this.MaxRequestItemCount = 500;
            UseMultipleSubscriptions = true;
            TransportQuotas = new TransportQuotas();
            this.MaximumBrowseNodes = 200000;
            this.IsReadOnly = false;
            this.WaitForRunningMs = 0;
            this.PauseBeforeReadingMs = 0;
            this.ModelPropsAsValues = false;
        }

        /// <summary>
        /// Runs the default constructor first so that TransportQuotas exists. It then passes that
        /// object and otherQuotas to MainThread.CopyFromTransportQuotas.
        /// </summary>
        public OpcUaClientConnection(TransportQuotas otherQuotas) : this()
        {
            MainThread.CopyFromTransportQuotas(TransportQuotas, otherQuotas);
        }

        public bool IsEnabled { get; set; }

        public ProtocolType ProtocolType { get; set; }

        public ExtensionObjectEncoding Encoding { get; set; }

        public string SecurityPolicy { get; set; }

        public UserTokenType UserTokenType { get; set; }

        public string ConnectionName { get; set; }

        public string DiscoveryServerURI { get; set; }

        public string EndpointURI { get; set; }

        public bool IsSelectAllVariableNodes { get; set; }

        public bool IsManuallySelectNodes { get; set; }

        public string UserTokenKey { get; set; }

        public string UserTokenValue { get; set; }
        public string DataDomain { get; set; }
        public bool IsTransmitOnlyGood { get; set; }

        public bool IsLoadMetadata { get; set; }
        public bool IsAcceptIncompleteAck { get; set; }
        public bool IgnoreServerState { get; set; }

        public bool NotReceiveNullValue { get; set; }

        public int MaximumUpdateRate { get; set; }

        public System.UInt32 QueueSize { get; set; }

        public OpcUaReadBehaviorType ReadBehaviorType { get; set; }

        public OpcUaBehaviorType WriteBehaviorType { get; set; }

        public int ValidationOptions { get; set; }

        public int MaximumBrowseNodes { get; set; }

        public bool IsReadOnly { get; set; }

        public int WaitForRunningMs { get; set; }

        public int PauseBeforeReadingMs { get; set; }

        //export model properties as variables values
        public bool ModelPropsAsValues { get; set; }

        [XmlArrayItem("selectnode", typeof(OpcUaClientManuallySelectNode))]
        public List<OpcUaClientManuallySelectNode> ManuallySelectNodes { get; set; }

        public bool AcceptInvalidServerCert { get; set; }

        [XmlArrayItem("namespace", typeof(OpcUaNamespace))]
        public List<OpcUaNamespace> Namespaces { get; set; }


        public System.UInt32 MaxRequestItemCount { get; set; }
        public bool UseMultipleSubscriptions { get; set; }
        public bool ReadAlarms { get; set; }
        public string AlarmDataDomain { get; set; }

        [XmlElement]
        public TransportQuotas TransportQuotas { get; set; }

        /// <summary>
        /// On load, XmlSerializer collects here any XML element with no matching member, and it
        /// writes them back on save, so unknown settings survive a round trip. Clone and Equals
        /// ignore this array.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] UnrecognizedElements;
        /// <summary>
        /// The members from here down are XmlIgnore runtime state. Clone carries over MyThread (the
        /// same object) and PreviousDataDomain, while IsFound and RetryCount start again at false
        /// and 0 in a clone.
        /// </summary>
        [XmlIgnore]
        public OpcUaClientThread MyThread { get; set; }

        [XmlIgnore]
        internal bool IsFound { get; set; }

        [XmlIgnore]
        public string PreviousDataDomain { get; set; }

        [XmlIgnore]
        public int RetryCount { get; set; } = 0;

        /// <summary>
        /// The initializer copies the scalar settings. TransportQuotas is taken from
        /// MainThread.CopyTransportQuotas instead of assigning this instance's object directly.
        /// </summary>
        public OpcUaClientConnection Clone()
        {
            OpcUaClientConnection clone = new OpcUaClientConnection()
            {
                IsEnabled = this.IsEnabled,
                ConnectionName = this.ConnectionName,
                DiscoveryServerURI = this.DiscoveryServerURI,
                EndpointURI = this.EndpointURI,
                Encoding = this.Encoding,
                DataDomain = this.DataDomain,
                AlarmDataDomain = this.AlarmDataDomain,
                ReadAlarms = this.ReadAlarms,
                IsSelectAllVariableNodes = this.IsSelectAllVariableNodes,
                IsManuallySelectNodes = this.IsManuallySelectNodes,
                IsTransmitOnlyGood = this.IsTransmitOnlyGood,
                IsLoadMetadata = this.IsLoadMetadata,
                IsAcceptIncompleteAck = this.IsAcceptIncompleteAck,
                IgnoreServerState = this.IgnoreServerState,
                NotReceiveNullValue = this.NotReceiveNullValue,
                UseMultipleSubscriptions = this.UseMultipleSubscriptions,
                MaximumUpdateRate = this.MaximumUpdateRate,
                ProtocolType = this.ProtocolType,
                SecurityPolicy = this.SecurityPolicy,
                UserTokenKey = this.UserTokenKey,
                UserTokenValue = this.UserTokenValue,
                UserTokenType = this.UserTokenType,
                WriteBehaviorType = this.WriteBehaviorType,
                ReadBehaviorType = this.ReadBehaviorType,
                QueueSize = this.QueueSize,
                MyThread = this.MyThread,
                PreviousDataDomain = this.PreviousDataDomain,
                AcceptInvalidServerCert = this.AcceptInvalidServerCert,
                ValidationOptions = this.ValidationOptions,
                MaxRequestItemCount = this.MaxRequestItemCount,
                TransportQuotas = MainThread.CopyTransportQuotas(this.TransportQuotas),
                MaximumBrowseNodes = this.MaximumBrowseNodes,
                IsReadOnly = this.IsReadOnly,
                WaitForRunningMs = this.WaitForRunningMs,
                PauseBeforeReadingMs = this.PauseBeforeReadingMs,
                ModelPropsAsValues = this.ModelPropsAsValues,
            };
            // Anonymous clones drop any stored credentials. For example, an Anonymous original
            // whose UserTokenKey is "k" yields a clone with an empty key, so
            // original.Equals(clone) returns false.
            if (clone.UserTokenType == UserTokenType.Anonymous)
            {
                clone.UserTokenKey = "";
                clone.UserTokenValue = "";
            }
            // Each selected node is rebuilt through its own Clone, so the clone's list holds new
            // node objects.
            clone.ManuallySelectNodes = new List<OpcUaClientManuallySelectNode>();
            foreach (var v in this.ManuallySelectNodes)
            {
                clone.ManuallySelectNodes.Add(v.Clone());
            }
            // Only the list is new: both connections hold the same OpcUaNamespace objects, so
            // changing an Id or Uri through one connection shows in the other.
            clone.Namespaces = new List<OpcUaNamespace>();
            foreach (var v in this.Namespaces)
            {
                clone.Namespaces.Add(v);
            }
            return clone;
        }

        /// <summary>
        /// Compares the eight quota values one by one; both arguments must be non-null.
        /// </summary>
        private bool TransportQuotasEqual(TransportQuotas tc1, TransportQuotas tc2)
        {
            return
                tc1.ChannelLifetime == tc2.ChannelLifetime &&
                tc1.MaxArrayLength == tc2.MaxArrayLength &&
                tc1.MaxBufferSize == tc2.MaxBufferSize &&
                tc1.MaxByteStringLength == tc2.MaxByteStringLength &&
                tc1.MaxMessageSize == tc2.MaxMessageSize &&
                tc1.MaxStringLength == tc2.MaxStringLength &&
                tc1.OperationTimeout == tc2.OperationTimeout &&
                tc1.SecurityTokenLifetime == tc2.SecurityTokenLifetime;
        }
        /// <summary>
        /// Returns false for null, then for any differing setting or list count, and then walks
        /// both lists by index, so the same items in another order count as different. MyThread,
        /// IsFound, PreviousDataDomain, RetryCount and UnrecognizedElements are not compared.
        /// Calling the selected nodes' Equals can fill in an empty Name and NamespaceId on this
        /// connection's nodes from their last path element.
        /// </summary>
        public bool Equals(OpcUaClientConnection other)
        {
            bool isTheSame = true;
            if (other == null)
            {
                isTheSame = false;
                return isTheSame;
            }

            // The list counts are checked here so the index loops below can read other's lists at
            // every index of this instance's lists.
            if (other.IsEnabled != this.IsEnabled ||
                other.ProtocolType != this.ProtocolType ||
                other.Encoding != this.Encoding ||
                other.SecurityPolicy != this.SecurityPolicy ||
                other.UserTokenType != this.UserTokenType ||
                other.ConnectionName != this.ConnectionName ||
                other.DiscoveryServerURI != this.DiscoveryServerURI ||
                other.EndpointURI != this.EndpointURI ||
                other.IsSelectAllVariableNodes != this.IsSelectAllVariableNodes ||
                other.IsManuallySelectNodes != this.IsManuallySelectNodes ||
                other.UserTokenKey != this.UserTokenKey ||
                other.UserTokenValue != this.UserTokenValue ||
                other.DataDomain != this.DataDomain ||
                other.AlarmDataDomain != this.AlarmDataDomain ||
                other.ReadAlarms != this.ReadAlarms ||
                other.IsTransmitOnlyGood != this.IsTransmitOnlyGood ||
                other.IsLoadMetadata != this.IsLoadMetadata ||
                other.IsAcceptIncompleteAck != this.IsAcceptIncompleteAck ||
                other.IgnoreServerState != this.IgnoreServerState ||
                other.NotReceiveNullValue != this.NotReceiveNullValue ||
                other.UseMultipleSubscriptions != this.UseMultipleSubscriptions ||
                other.QueueSize != this.QueueSize ||
                other.ReadBehaviorType != this.ReadBehaviorType ||
                other.WriteBehaviorType != this.WriteBehaviorType ||
                other.MaximumUpdateRate != this.MaximumUpdateRate ||
                other.ManuallySelectNodes.Count != this.ManuallySelectNodes.Count ||
                other.AcceptInvalidServerCert != this.AcceptInvalidServerCert ||
                other.Namespaces.Count != this.Namespaces.Count ||
                other.ValidationOptions != this.ValidationOptions ||
                other.MaxRequestItemCount != this.MaxRequestItemCount ||
                other.MaximumBrowseNodes != this.MaximumBrowseNodes ||
                other.IsReadOnly != this.IsReadOnly ||
                other.WaitForRunningMs != this.WaitForRunningMs ||
                other.PauseBeforeReadingMs != this.PauseBeforeReadingMs ||
                other.ModelPropsAsValues != this.ModelPropsAsValues ||
                !TransportQuotasEqual(this.TransportQuotas, other.TransportQuotas)
                )
            {
                isTheSame = false;
                return isTheSame;
            }
            for (int index = 0; index < this.ManuallySelectNodes.Count; index++)
            {
                if (!this.ManuallySelectNodes[index].Equals(other.ManuallySelectNodes[index]))
                {
                    isTheSame = false;
                    return isTheSame;
                }
            }
            for (int index = 0; index < this.Namespaces.Count; index++)
            {
                if (!this.Namespaces[index].Equals(other.Namespaces[index]))
                {
                    isTheSame = false;
                    return isTheSame;
                }
            }
            return isTheSame;
        }

        /// <summary>
        /// For a connection named "Line1" on host "host1" this returns "host1:Line1". If
        /// Dns.GetHostName throws, the exception is swallowed and only the connection name is
        /// returned.
        /// </summary>
        public string GetConnectionNameWithComputerName()
        {
            try
            {
                return Dns.GetHostName() + ":" + ConnectionName;
            }
            catch
            {
            }

            return ConnectionName;
        }

        /// <summary>
        /// Returns the first namespace entry whose Id matches. A negative Id, or no match, returns
        /// null.
        /// </summary>
        public OpcUaNamespace GetNamespaceString(int id)
        {
            if (id >= 0)
            {
                for (int i = 0; i < Namespaces.Count; i++)
                {
                    if (Namespaces[i].Id == id)
                    {
                        return Namespaces[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the stored Id of the first entry whose Uri matches exactly, not its position in
        /// the list. Null, empty or unknown URIs give -1.
        /// </summary>
        public int GetNamespaceIndex(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return -1;
            }
            for (int i = 0; i < Namespaces.Count; i++)
            {
                if (Namespaces[i].Uri == value)
                {
                    return Namespaces[i].Id;
                }
            }
            return -1;
        }

        public OpcUaNamespace AddToNamespaces(string uri)
        {
            int index = GetNamespaceIndex(uri);
            // Both -1 (not found) and a found Id of 0 take this branch, so an entry with Id 0 is
            // never returned and its URI is appended again.
            if (index <= 0)
            {
                // Ids follow the current count: with two entries in the list, the new one gets Id
                // 3, and an empty list starts at 1.
                OpcUaNamespace namepsace = new OpcUaNamespace() { Uri = uri, Id = Namespaces.Count + 1 };
                Namespaces.Add(namepsace);
                return namepsace;
            }
            else
            {
                // Looks the entry up again by the Id just found.
                return GetNamespaceString(index);
            }
        }
    }
}
