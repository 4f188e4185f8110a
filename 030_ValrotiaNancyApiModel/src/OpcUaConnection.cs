using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
 using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes the different parameters that are required to connect to an OPC-UA server
    /// </summary>
    [DataContract]
    public class OpcUaConnection : IEquatable<OpcUaConnection>, IValidatableObject, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Null means not set and is distinct from false. With EmitDefaultValue=false a null is
        /// left out of the serialized form, while false is written.
        /// </summary>
        private bool? _IsEnabled;
        /// <summary>
        /// Indicates whether the current connection is enabled or not
        /// </summary>
        /// <value>Indicates whether the current connection is enabled or not</value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get {
                return this._IsEnabled;
            }
            set {
                // With two arguments this resolves to the static object.Equals. Two nulls count as
                // equal, and otherwise the stored value's own Equals decides. Setting true twice
                // in a row raises one event, not two.
                if (Equals(this._IsEnabled, value)) {
                    return;
                }

                // The field is stored before listeners are told, so a handler reads the new value.
                // If a handler throws, the exception reaches the caller with the new value already
                // in place.
                this._IsEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// This enum is not nullable, so EmitDefaultValue=false leaves it out of the serialized
        /// form whenever it holds the member whose numeric value is zero. The parameterless
        /// constructor also leaves it at that member, which need not be the TCP default of the
        /// other constructor.
        /// </summary>
        private OpcUaProtocolType _ProtocolType;
        /// <summary>
        /// A value that indicates which OPC-UA transport to use
        /// </summary>
        /// <value>A value that indicates which OPC-UA transport to use</value>
        [DataMember(Name="ProtocolType", EmitDefaultValue=false)]
        public OpcUaProtocolType ProtocolType
        {
            get {
                return this._ProtocolType;
            }
            set {
                if (Equals(this._ProtocolType, value)) {
                    return;
                }

                this._ProtocolType = value;
                this.OnPropertyChanged("ProtocolType");
            }
        }

        private OpcUaEncodingType _Encoding;
        /// <summary>
        /// A value that indicates which encoding to use for messages
        /// </summary>
        /// <value>A value that indicates which encoding to use for messages</value>
        [DataMember(Name="Encoding", EmitDefaultValue=false)]
        public OpcUaEncodingType Encoding
        {
            get {
                return this._Encoding;
            }
            set {
                if (Equals(this._Encoding, value)) {
                    return;
                }

                this._Encoding = value;
                this.OnPropertyChanged("Encoding");
            }
        }

        private string _SecurityPolicy;
        /// <summary>
        /// The OPC-UA security policy to use for the connection
        /// </summary>
        /// <value>The OPC-UA security policy to use for the connection</value>
        [DataMember(Name="SecurityPolicy", EmitDefaultValue=false)]
        public string SecurityPolicy
        {
            get {
                return this._SecurityPolicy;
            }
            set {
                if (Equals(this._SecurityPolicy, value)) {
                    return;
                }

                this._SecurityPolicy = value;
                this.OnPropertyChanged("SecurityPolicy");
            }
        }

        private OpcUaUserTokenType _UserTokenType;
        /// <summary>
        /// The type of user token used to authenticate the session
        /// </summary>
        /// <value>The type of user token used to authenticate the session</value>
        [DataMember(Name="UserTokenType", EmitDefaultValue=false)]
        public OpcUaUserTokenType UserTokenType
        {
            get {
                return this._UserTokenType;
            }
            set {
                if (Equals(this._UserTokenType, value)) {
                    return;
                }

                this._UserTokenType = value;
                this.OnPropertyChanged("UserTokenType");
            }
        }

        private string _ConnectionName;
        /// <summary>
        /// Name of the connection
        /// </summary>
        /// <value>Name of the connection</value>
        [DataMember(Name="ConnectionName", EmitDefaultValue=false)]
        public string ConnectionName
        {
            get {
                return this._ConnectionName;
            }
            set {
                if (Equals(this._ConnectionName, value)) {
                    return;
                }

                this._ConnectionName = value;
                this.OnPropertyChanged("ConnectionName");
            }
        }

        private string _DiscoveryServerURI;
        /// <summary>
        /// The URI of the discovery server
        /// </summary>
        /// <value>The URI of the discovery server</value>
        [DataMember(Name="DiscoveryServerURI", EmitDefaultValue=false)]
        public string DiscoveryServerURI
        {
            get {
                return this._DiscoveryServerURI;
            }
            set {
                if (Equals(this._DiscoveryServerURI, value)) {
                    return;
                }

                this._DiscoveryServerURI = value;
                this.OnPropertyChanged("DiscoveryServerURI");
            }
        }

        private string _EndpointURI;
        /// <summary>
        /// The OPC-UA endpoint URI which indicates how to reach the OPC server
        /// </summary>
        /// <value>The OPC-UA endpoint URI which indicates how to reach the OPC server</value>
        [DataMember(Name="EndpointURI", EmitDefaultValue=false)]
        public string EndpointURI
        {
            get {
                return this._EndpointURI;
            }
            set {
                if (Equals(this._EndpointURI, value)) {
                    return;
                }

                this._EndpointURI = value;
                this.OnPropertyChanged("EndpointURI");
            }
        }

        private bool? _IsSelectAllVariableNodes;
        /// <summary>
        /// Indicates whether all variable nodes should be selected
        /// </summary>
        /// <value>Indicates whether all variable nodes should be selected</value>
        [DataMember(Name="IsSelectAllVariableNodes", EmitDefaultValue=false)]
        public bool? IsSelectAllVariableNodes
        {
            get {
                return this._IsSelectAllVariableNodes;
            }
            set {
                if (Equals(this._IsSelectAllVariableNodes, value)) {
                    return;
                }

                this._IsSelectAllVariableNodes = value;
                this.OnPropertyChanged("IsSelectAllVariableNodes");
            }
        }

        private bool? _IsManuallySelectNodes;
        /// <summary>
        /// Indicates whether nodes are selected manually
        /// </summary>
        /// <value>Indicates whether nodes are selected manually</value>
        [DataMember(Name="IsManuallySelectNodes", EmitDefaultValue=false)]
        public bool? IsManuallySelectNodes
        {
            get {
                return this._IsManuallySelectNodes;
            }
            set {
                if (Equals(this._IsManuallySelectNodes, value)) {
                    return;
                }

                this._IsManuallySelectNodes = value;
                this.OnPropertyChanged("IsManuallySelectNodes");
            }
        }

        private string _UserTokenKey;
        /// <summary>
        /// The key of the user token, such as a user name
        /// </summary>
        /// <value>The key of the user token, such as a user name</value>
        [DataMember(Name="UserTokenKey", EmitDefaultValue=false)]
        public string UserTokenKey
        {
            get {
                return this._UserTokenKey;
            }
            set {
                if (Equals(this._UserTokenKey, value)) {
                    return;
                }

                this._UserTokenKey = value;
                this.OnPropertyChanged("UserTokenKey");
            }
        }

        private string _UserTokenValue;
        /// <summary>
        /// The value of the user token, such as a password
        /// </summary>
        /// <value>The value of the user token, such as a password</value>
        [DataMember(Name="UserTokenValue", EmitDefaultValue=false)]
        public string UserTokenValue
        {
            get {
                return this._UserTokenValue;
            }
            set {
                if (Equals(this._UserTokenValue, value)) {
                    return;
                }

                this._UserTokenValue = value;
                this.OnPropertyChanged("UserTokenValue");
            }
        }

        private string _DataDomain;
        /// <summary>
        /// The data domain used for the values of this connection
        /// </summary>
        /// <value>The data domain used for the values of this connection</value>
        [DataMember(Name="DataDomain", EmitDefaultValue=false)]
        public string DataDomain
        {
            get {
                return this._DataDomain;
            }
            set {
                if (Equals(this._DataDomain, value)) {
                    return;
                }

                this._DataDomain = value;
                this.OnPropertyChanged("DataDomain");
            }
        }

        private bool? _IsTransmitOnlyGood;
        /// <summary>
        /// Indicates whether only values with a good status should be transmitted
        /// </summary>
        /// <value>Indicates whether only values with a good status should be transmitted</value>
        [DataMember(Name="IsTransmitOnlyGood", EmitDefaultValue=false)]
        public bool? IsTransmitOnlyGood
        {
            get {
                return this._IsTransmitOnlyGood;
            }
            set {
                if (Equals(this._IsTransmitOnlyGood, value)) {
                    return;
                }

                this._IsTransmitOnlyGood = value;
                this.OnPropertyChanged("IsTransmitOnlyGood");
            }
        }

        private bool? _IsLoadMetadata;
        /// <summary>
        /// Indicates whether the metadata of nodes should be loaded
        /// </summary>
        /// <value>Indicates whether the metadata of nodes should be loaded</value>
        [DataMember(Name="IsLoadMetadata", EmitDefaultValue=false)]
        public bool? IsLoadMetadata
        {
            get {
                return this._IsLoadMetadata;
            }
            set {
                if (Equals(this._IsLoadMetadata, value)) {
                    return;
                }

                this._IsLoadMetadata = value;
                this.OnPropertyChanged("IsLoadMetadata");
            }
        }

        private bool? _UseMultipleSubscriptions;
        /// <summary>
        /// Indicates whether multiple subscriptions should be used
        /// </summary>
        /// <value>Indicates whether multiple subscriptions should be used</value>
        [DataMember(Name="UseMultipleSubscriptions", EmitDefaultValue=false)]
        public bool? UseMultipleSubscriptions
        {
            get {
                return this._UseMultipleSubscriptions;
            }
            set {
                if (Equals(this._UseMultipleSubscriptions, value)) {
                    return;
                }

                this._UseMultipleSubscriptions = value;
                this.OnPropertyChanged("UseMultipleSubscriptions");
            }
        }

        private bool? _IgnoreServerState;
        /// <summary>
        /// Indicates whether the state of the server should be ignored
        /// </summary>
        /// <value>Indicates whether the state of the server should be ignored</value>
        [DataMember(Name="IgnoreServerState", EmitDefaultValue=false)]
        public bool? IgnoreServerState
        {
            get {
                return this._IgnoreServerState;
            }
            set {
                if (Equals(this._IgnoreServerState, value)) {
                    return;
                }

                this._IgnoreServerState = value;
                this.OnPropertyChanged("IgnoreServerState");
            }
        }

        private bool? _NotReceiveNullValue;
        /// <summary>
        /// Indicates whether null values should not be received
        /// </summary>
        /// <value>Indicates whether null values should not be received</value>
        [DataMember(Name="NotReceiveNullValue", EmitDefaultValue=false)]
        public bool? NotReceiveNullValue
        {
            get {
                return this._NotReceiveNullValue;
            }
            set {
                if (Equals(this._NotReceiveNullValue, value)) {
                    return;
                }

                this._NotReceiveNullValue = value;
                this.OnPropertyChanged("NotReceiveNullValue");
            }
        }

        /// <summary>
        /// The setter enforces no range; zero, negatives and null are all stored as given.
        /// </summary>
        private int? _MaximumUpdateRate;
        /// <summary>
        /// The maximum update rate requested for monitored nodes
        /// </summary>
        /// <value>The maximum update rate requested for monitored nodes</value>
        [DataMember(Name="MaximumUpdateRate", EmitDefaultValue=false)]
        public int? MaximumUpdateRate
        {
            get {
                return this._MaximumUpdateRate;
            }
            set {
                if (Equals(this._MaximumUpdateRate, value)) {
                    return;
                }

                this._MaximumUpdateRate = value;
                this.OnPropertyChanged("MaximumUpdateRate");
            }
        }

        private int? _QueueSize;
        /// <summary>
        /// The queue size requested for monitored items
        /// </summary>
        /// <value>The queue size requested for monitored items</value>
        [DataMember(Name="QueueSize", EmitDefaultValue=false)]
        public int? QueueSize
        {
            get {
                return this._QueueSize;
            }
            set {
                if (Equals(this._QueueSize, value)) {
                    return;
                }

                this._QueueSize = value;
                this.OnPropertyChanged("QueueSize");
            }
        }

        private OpcUaReadBehaviourType _ReadBehaviorType;
        /// <summary>
        /// Indicates how nodes on the server should be read
        /// </summary>
        /// <value>Indicates how nodes on the server should be read</value>
        [DataMember(Name="ReadBehaviorType", EmitDefaultValue=false)]
        public OpcUaReadBehaviourType ReadBehaviorType
        {
            get {
                return this._ReadBehaviorType;
            }
            set {
                if (Equals(this._ReadBehaviorType, value)) {
                    return;
                }

                this._ReadBehaviorType = value;
                this.OnPropertyChanged("ReadBehaviorType");
            }
        }

        private OpcUaWriteBehaviourType _WriteBehaviorType;
        /// <summary>
        /// Indicates how values should be written to the server
        /// </summary>
        /// <value>Indicates how values should be written to the server</value>
        [DataMember(Name="WriteBehaviorType", EmitDefaultValue=false)]
        public OpcUaWriteBehaviourType WriteBehaviorType
        {
            get {
                return this._WriteBehaviorType;
            }
            set {
                if (Equals(this._WriteBehaviorType, value)) {
                    return;
                }

                this._WriteBehaviorType = value;
                this.OnPropertyChanged("WriteBehaviorType");
            }
        }

        private int? _ValidationOptions;
        /// <summary>
        /// Options for validating the connection settings
        /// </summary>
        /// <value>Options for validating the connection settings</value>
        [DataMember(Name="ValidationOptions", EmitDefaultValue=false)]
        public int? ValidationOptions
        {
            get {
                return this._ValidationOptions;
            }
            set {
                if (Equals(this._ValidationOptions, value)) {
                    return;
                }

                this._ValidationOptions = value;
                this.OnPropertyChanged("ValidationOptions");
            }
        }

        private bool? _AcceptInvalidServerCert;
        /// <summary>
        /// Indicates whether an invalid server certificate is accepted
        /// </summary>
        /// <value>Indicates whether an invalid server certificate is accepted</value>
        [DataMember(Name="AcceptInvalidServerCert", EmitDefaultValue=false)]
        public bool? AcceptInvalidServerCert
        {
            get {
                return this._AcceptInvalidServerCert;
            }
            set {
                if (Equals(this._AcceptInvalidServerCert, value)) {
                    return;
                }

                this._AcceptInvalidServerCert = value;
                this.OnPropertyChanged("AcceptInvalidServerCert");
            }
        }

        private bool? _AcceptExpiredServerCert;
        /// <summary>
        /// Indicates whether an expired server certificate is accepted
        /// </summary>
        /// <value>Indicates whether an expired server certificate is accepted</value>
        [DataMember(Name="AcceptExpiredServerCert", EmitDefaultValue=false)]
        public bool? AcceptExpiredServerCert
        {
            get {
                return this._AcceptExpiredServerCert;
            }
            set {
                if (Equals(this._AcceptExpiredServerCert, value)) {
                    return;
                }

                this._AcceptExpiredServerCert = value;
                this.OnPropertyChanged("AcceptExpiredServerCert");
            }
        }

        private int? _MaxRequestItemCount;
        /// <summary>
        /// The maximum number of items in a single request
        /// </summary>
        /// <value>The maximum number of items in a single request</value>
        [DataMember(Name="MaxRequestItemCount", EmitDefaultValue=false)]
        public int? MaxRequestItemCount
        {
            get {
                return this._MaxRequestItemCount;
            }
            set {
                if (Equals(this._MaxRequestItemCount, value)) {
                    return;
                }

                this._MaxRequestItemCount = value;
                this.OnPropertyChanged("MaxRequestItemCount");
            }
        }

        private string _Status;
        /// <summary>
        /// The status of the connection
        /// </summary>
        /// <value>The status of the connection</value>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public string Status
        {
            get {
                return this._Status;
            }
            set {
                if (Equals(this._Status, value)) {
                    return;
                }

                this._Status = value;
                this.OnPropertyChanged("Status");
            }
        }

        private string _AlarmDataDomain;
        /// <summary>
        /// The data domain used for the alarms of this connection
        /// </summary>
        /// <value>The data domain used for the alarms of this connection</value>
        [DataMember(Name="AlarmDataDomain", EmitDefaultValue=false)]
        public string AlarmDataDomain
        {
            get {
                return this._AlarmDataDomain;
            }
            set {
                if (Equals(this._AlarmDataDomain, value)) {
                    return;
                }

                this._AlarmDataDomain = value;
                this.OnPropertyChanged("AlarmDataDomain");
            }
        }

        private bool? _ReadAlarms;
        /// <summary>
        /// Indicates whether the connection should read alarms
        /// </summary>
        /// <value>Indicates whether the connection should read alarms</value>
        [DataMember(Name="ReadAlarms", EmitDefaultValue=false)]
        public bool? ReadAlarms
        {
            get {
                return this._ReadAlarms;
            }
            set {
                if (Equals(this._ReadAlarms, value)) {
                    return;
                }

                this._ReadAlarms = value;
                this.OnPropertyChanged("ReadAlarms");
            }
        }

        private bool? _IsAcceptIncompleteAck;
        /// <summary>
        /// Indicates whether incomplete acknowledgements are accepted
        /// </summary>
        /// <value>Indicates whether incomplete acknowledgements are accepted</value>
        [DataMember(Name="IsAcceptIncompleteAck", EmitDefaultValue=false)]
        public bool? IsAcceptIncompleteAck
        {
            get {
                return this._IsAcceptIncompleteAck;
            }
            set {
                if (Equals(this._IsAcceptIncompleteAck, value)) {
                    return;
                }

                this._IsAcceptIncompleteAck = value;
                this.OnPropertyChanged("IsAcceptIncompleteAck");
            }
        }

        /// <summary>
        /// CopyFrom copies this value through a Copy() method found at run time, not by sharing the
        /// reference.
        /// </summary>
        private OpcUaTransportQuotas _TransportQuotas;
        /// <summary>
        /// The quotas of the transport layer
        /// </summary>
        /// <value>The quotas of the transport layer</value>
        [DataMember(Name="TransportQuotas", EmitDefaultValue=false)]
        public OpcUaTransportQuotas TransportQuotas
        {
            get {
                return this._TransportQuotas;
            }
            set {
                if (Equals(this._TransportQuotas, value)) {
                    return;
                }

                this._TransportQuotas = value;
                this.OnPropertyChanged("TransportQuotas");
            }
        }

        /// <summary>
        /// The setter compares collections by reference, so assigning a different collection with
        /// the same items still raises PropertyChanged. Adding or removing items raises only the
        /// collection's own CollectionChanged, not PropertyChanged on this object.
        /// </summary>
        private ObservableCollection<OpcUaNamespace> _Namespaces;
        /// <summary>
        /// The namespaces of the server
        /// </summary>
        /// <value>The namespaces of the server</value>
        [DataMember(Name="Namespaces", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaNamespace> Namespaces
        {
            get {
                return this._Namespaces;
            }
            set {
                if (Equals(this._Namespaces, value)) {
                    return;
                }

                this._Namespaces = value;
                this.OnPropertyChanged("Namespaces");
            }
        }

        /// <summary>
        /// As with Namespaces, only replacing the whole collection raises PropertyChanged here.
        /// </summary>
        private ObservableCollection<OpcUaManualNode> _ManuallySelectNodes;
        /// <summary>
        /// The manually selected nodes
        /// </summary>
        /// <value>The manually selected nodes</value>
        [DataMember(Name="ManuallySelectNodes", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaManualNode> ManuallySelectNodes
        {
            get {
                return this._ManuallySelectNodes;
            }
            set {
                if (Equals(this._ManuallySelectNodes, value)) {
                    return;
                }

                this._ManuallySelectNodes = value;
                this.OnPropertyChanged("ManuallySelectNodes");
            }
        }

        private int? _MaximumBrowseNodes;
        /// <summary>
        /// The maximum number of nodes to browse
        /// </summary>
        /// <value>The maximum number of nodes to browse</value>
        [DataMember(Name="MaximumBrowseNodes", EmitDefaultValue=false)]
        public int? MaximumBrowseNodes
        {
            get {
                return this._MaximumBrowseNodes;
            }
            set {
                if (Equals(this._MaximumBrowseNodes, value)) {
                    return;
                }

                this._MaximumBrowseNodes = value;
                this.OnPropertyChanged("MaximumBrowseNodes");
            }
        }

        private bool? _IsReadOnly;
        /// <summary>
        /// Indicates whether the connection is read only
        /// </summary>
        /// <value>Indicates whether the connection is read only</value>
        [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
        public bool? IsReadOnly
        {
            get {
                return this._IsReadOnly;
            }
            set {
                if (Equals(this._IsReadOnly, value)) {
                    return;
                }

                this._IsReadOnly = value;
                this.OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Null and zero differ here. Null is left out of the serialized form, while zero is
        /// written because the default of int? is null.
        /// </summary>
        private int? _WaitForRunningMs;
        /// <summary>
        /// Time in milliseconds to wait for the connection to be running
        /// </summary>
        /// <value>Time in milliseconds to wait for the connection to be running</value>
        [DataMember(Name="WaitForRunningMs", EmitDefaultValue=false)]
        public int? WaitForRunningMs
        {
            get {
                return this._WaitForRunningMs;
            }
            set {
                if (Equals(this._WaitForRunningMs, value)) {
                    return;
                }

                this._WaitForRunningMs = value;
                this.OnPropertyChanged("WaitForRunningMs");
            }
        }

        private int? _PauseBeforeReadingMs;
        /// <summary>
        /// Time in milliseconds to pause before reading
        /// </summary>
        /// <value>Time in milliseconds to pause before reading</value>
        [DataMember(Name="PauseBeforeReadingMs", EmitDefaultValue=false)]
        public int? PauseBeforeReadingMs
        {
            get {
                return this._PauseBeforeReadingMs;
            }
            set {
                if (Equals(this._PauseBeforeReadingMs, value)) {
                    return;
                }

                this._PauseBeforeReadingMs = value;
                this.OnPropertyChanged("PauseBeforeReadingMs");
            }
        }

        private bool? _ModelPropsAsValues;
        /// <summary>
        /// Indicates whether model properties are sent as values
        /// </summary>
        /// <value>Indicates whether model properties are sent as values</value>
        [DataMember(Name="ModelPropsAsValues", EmitDefaultValue=false)]
        public bool? ModelPropsAsValues
        {
            get {
                return this._ModelPropsAsValues;
            }
            set {
                if (Equals(this._ModelPropsAsValues, value)) {
                    return;
                }

                this._ModelPropsAsValues = value;
                this.OnPropertyChanged("ModelPropsAsValues");
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConnection" /> class.
        /// </summary>
        public OpcUaConnection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConnection" /> class.
        /// </summary>
        public OpcUaConnection(bool? IsEnabled = default(bool?), OpcUaProtocolType ProtocolType = OpcUaProtocolType.TCP, OpcUaEncodingType Encoding = OpcUaEncodingType.Unknown, string SecurityPolicy = default(string), OpcUaUserTokenType UserTokenType = OpcUaUserTokenType.Unknown, string ConnectionName = default(string), string DiscoveryServerURI = default(string), string EndpointURI = default(string), bool? IsSelectAllVariableNodes = default(bool?), bool? IsManuallySelectNodes = default(bool?), string UserTokenKey = default(string), string UserTokenValue = default(string), string DataDomain = default(string), bool? IsTransmitOnlyGood = default(bool?), bool? IsLoadMetadata = default(bool?), bool? UseMultipleSubscriptions = default(bool?), bool? IgnoreServerState = default(bool?), bool? NotReceiveNullValue = default(bool?), int? MaximumUpdateRate = default(int?), int? QueueSize = default(int?), OpcUaReadBehaviourType ReadBehaviorType = OpcUaReadBehaviourType.Subscription, OpcUaWriteBehaviourType WriteBehaviorType = OpcUaWriteBehaviourType.SyncBehavior, int? ValidationOptions = default(int?), bool? AcceptInvalidServerCert = default(bool?), bool? AcceptExpiredServerCert = default(bool?), int? MaxRequestItemCount = default(int?), string Status = default(string), string AlarmDataDomain = default(string), bool? ReadAlarms = default(bool?), bool? IsAcceptIncompleteAck = default(bool?), OpcUaTransportQuotas TransportQuotas = default(OpcUaTransportQuotas), ObservableCollection<OpcUaNamespace> Namespaces = default(ObservableCollection<OpcUaNamespace>), ObservableCollection<OpcUaManualNode> ManuallySelectNodes = default(ObservableCollection<OpcUaManualNode>), int? MaximumBrowseNodes = default(int?), bool? IsReadOnly = default(bool?), int? WaitForRunningMs = default(int?), int? PauseBeforeReadingMs = default(int?), bool? ModelPropsAsValues = default(bool?))
        {
            // The this. prefix separates each property from the parameter of the same name;
            // without it each parameter would be assigned to itself. The setters run, but no
            // listener can be attached yet, so no events are raised.
            this.IsEnabled = IsEnabled;
            this.ProtocolType = ProtocolType;
            this.Encoding = Encoding;
            this.SecurityPolicy = SecurityPolicy;
            this.UserTokenType = UserTokenType;
            this.ConnectionName = ConnectionName;
            this.DiscoveryServerURI = DiscoveryServerURI;
            this.EndpointURI = EndpointURI;
            this.IsSelectAllVariableNodes = IsSelectAllVariableNodes;
            this.IsManuallySelectNodes = IsManuallySelectNodes;
            this.UserTokenKey = UserTokenKey;
            this.UserTokenValue = UserTokenValue;
            this.DataDomain = DataDomain;
            this.IsTransmitOnlyGood = IsTransmitOnlyGood;
            this.IsLoadMetadata = IsLoadMetadata;
            this.UseMultipleSubscriptions = UseMultipleSubscriptions;
            this.IgnoreServerState = IgnoreServerState;
            this.NotReceiveNullValue = NotReceiveNullValue;
            this.MaximumUpdateRate = MaximumUpdateRate;
            this.QueueSize = QueueSize;
            this.ReadBehaviorType = ReadBehaviorType;
            this.WriteBehaviorType = WriteBehaviorType;
            this.ValidationOptions = ValidationOptions;
            this.AcceptInvalidServerCert = AcceptInvalidServerCert;
            this.AcceptExpiredServerCert = AcceptExpiredServerCert;
            this.MaxRequestItemCount = MaxRequestItemCount;
            this.Status = Status;
            this.AlarmDataDomain = AlarmDataDomain;
            this.ReadAlarms = ReadAlarms;
            this.IsAcceptIncompleteAck = IsAcceptIncompleteAck;
            this.TransportQuotas = TransportQuotas;
            this.Namespaces = Namespaces;
            this.ManuallySelectNodes = ManuallySelectNodes;
            this.MaximumBrowseNodes = MaximumBrowseNodes;
            this.IsReadOnly = IsReadOnly;
            this.WaitForRunningMs = WaitForRunningMs;
            this.PauseBeforeReadingMs = PauseBeforeReadingMs;
            this.ModelPropsAsValues = ModelPropsAsValues;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcUaConnection {\n");
            // StringBuilder.Append writes nothing for null. An unset value prints as "  IsEnabled:
            // " and true prints as "  IsEnabled: True".
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  ProtocolType: ").Append(ProtocolType).Append("\n");
            sb.Append("  Encoding: ").Append(Encoding).Append("\n");
            sb.Append("  SecurityPolicy: ").Append(SecurityPolicy).Append("\n");
            sb.Append("  UserTokenType: ").Append(UserTokenType).Append("\n");
            sb.Append("  ConnectionName: ").Append(ConnectionName).Append("\n");
            sb.Append("  DiscoveryServerURI: ").Append(DiscoveryServerURI).Append("\n");
            sb.Append("  EndpointURI: ").Append(EndpointURI).Append("\n");
            sb.Append("  IsSelectAllVariableNodes: ").Append(IsSelectAllVariableNodes).Append("\n");
            sb.Append("  IsManuallySelectNodes: ").Append(IsManuallySelectNodes).Append("\n");
            sb.Append("  UserTokenKey: ").Append(UserTokenKey).Append("\n");
            sb.Append("  UserTokenValue: ").Append(UserTokenValue).Append("\n");
            sb.Append("  DataDomain: ").Append(DataDomain).Append("\n");
            sb.Append("  IsTransmitOnlyGood: ").Append(IsTransmitOnlyGood).Append("\n");
            sb.Append("  IsLoadMetadata: ").Append(IsLoadMetadata).Append("\n");
            sb.Append("  UseMultipleSubscriptions: ").Append(UseMultipleSubscriptions).Append("\n");
            sb.Append("  IgnoreServerState: ").Append(IgnoreServerState).Append("\n");
            sb.Append("  NotReceiveNullValue: ").Append(NotReceiveNullValue).Append("\n");
            sb.Append("  MaximumUpdateRate: ").Append(MaximumUpdateRate).Append("\n");
            sb.Append("  QueueSize: ").Append(QueueSize).Append("\n");
            sb.Append("  ReadBehaviorType: ").Append(ReadBehaviorType).Append("\n");
            sb.Append("  WriteBehaviorType: ").Append(WriteBehaviorType).Append("\n");
            sb.Append("  ValidationOptions: ").Append(ValidationOptions).Append("\n");
            sb.Append("  AcceptInvalidServerCert: ").Append(AcceptInvalidServerCert).Append("\n");
            sb.Append("  AcceptExpiredServerCert: ").Append(AcceptExpiredServerCert).Append("\n");
            sb.Append("  MaxRequestItemCount: ").Append(MaxRequestItemCount).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  AlarmDataDomain: ").Append(AlarmDataDomain).Append("\n");
            sb.Append("  ReadAlarms: ").Append(ReadAlarms).Append("\n");
            sb.Append("  IsAcceptIncompleteAck: ").Append(IsAcceptIncompleteAck).Append("\n");
            sb.Append("  TransportQuotas: ").Append(TransportQuotas).Append("\n");
            // ObservableCollection does not override ToString, so collections print their full
            // type name rather than their items.
            sb.Append("  Namespaces: ").Append(Namespaces).Append("\n");
            sb.Append("  ManuallySelectNodes: ").Append(ManuallySelectNodes).Append("\n");
            sb.Append("  MaximumBrowseNodes: ").Append(MaximumBrowseNodes).Append("\n");
            sb.Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n");
            sb.Append("  WaitForRunningMs: ").Append(WaitForRunningMs).Append("\n");
            sb.Append("  PauseBeforeReadingMs: ").Append(PauseBeforeReadingMs).Append("\n");
            sb.Append("  ModelPropsAsValues: ").Append(ModelPropsAsValues).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET honours the DataContract attributes: only DataMember properties are
            // written, under the names given. EmitDefaultValue=false leaves out nulls and enums at
            // their zero member. The PropertyChanged event is never written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // An argument that is not an OpcUaConnection, including null, becomes null here and
            // compares unequal.
            return Equals(obj as OpcUaConnection);
        }

        /// <summary>
        /// Returns true if OpcUaConnection instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaConnection to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaConnection other)
        {
            if (other == null)
                return false;

            // This is object.Equals, so equality is reference identity. Two instances with
            // identical settings compare unequal, and the result of Copy() never equals its
            // source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The object hash agrees with the reference equality above and does not change when
            // properties change, so an edited instance stays findable as a dictionary key.
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            // Null references and nullable values without a value pass through as null, with no
            // Copy() call.
            if (other == null) 
                return other;
            
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            
            // Primitives, enums and strings are returned as they are, because they are values or
            // immutable. Anything else goes to a Copy() call bound at run time, so a property type
            // without a public Copy() method fails with a RuntimeBinderException only when it is
            // copied, not at compile time. Types such as decimal, DateTime or Guid are not
            // primitive, so they would also take that path.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // Anything that isn't a primive, enum or string is assumed to be 'deep copyable'
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Every assignment goes through its property setter, so PropertyChanged is raised for each
        /// property whose value differs, in the order below. A handler that reads other properties
        /// during one of these events sees the earlier ones already copied and the later ones still
        /// old. A null argument throws NullReferenceException on the first assignment.
        /// Reference-typed values other than strings are replaced by the results of their Copy()
        /// methods, not shared with the source.
        /// </summary>
        public virtual void CopyFrom(OpcUaConnection other)
        {
            IsEnabled = this.CopyProperty(other.IsEnabled);
            ProtocolType = this.CopyProperty(other.ProtocolType);
            Encoding = this.CopyProperty(other.Encoding);
            SecurityPolicy = this.CopyProperty(other.SecurityPolicy);
            UserTokenType = this.CopyProperty(other.UserTokenType);
            ConnectionName = this.CopyProperty(other.ConnectionName);
            DiscoveryServerURI = this.CopyProperty(other.DiscoveryServerURI);
            EndpointURI = this.CopyProperty(other.EndpointURI);
            IsSelectAllVariableNodes = this.CopyProperty(other.IsSelectAllVariableNodes);
            IsManuallySelectNodes = this.CopyProperty(other.IsManuallySelectNodes);
            UserTokenKey = this.CopyProperty(other.UserTokenKey);
            UserTokenValue = this.CopyProperty(other.UserTokenValue);
            DataDomain = this.CopyProperty(other.DataDomain);
            IsTransmitOnlyGood = this.CopyProperty(other.IsTransmitOnlyGood);
            IsLoadMetadata = this.CopyProperty(other.IsLoadMetadata);
            UseMultipleSubscriptions = this.CopyProperty(other.UseMultipleSubscriptions);
            IgnoreServerState = this.CopyProperty(other.IgnoreServerState);
            NotReceiveNullValue = this.CopyProperty(other.NotReceiveNullValue);
            MaximumUpdateRate = this.CopyProperty(other.MaximumUpdateRate);
            QueueSize = this.CopyProperty(other.QueueSize);
            ReadBehaviorType = this.CopyProperty(other.ReadBehaviorType);
            WriteBehaviorType = this.CopyProperty(other.WriteBehaviorType);
            ValidationOptions = this.CopyProperty(other.ValidationOptions);
            AcceptInvalidServerCert = this.CopyProperty(other.AcceptInvalidServerCert);
            AcceptExpiredServerCert = this.CopyProperty(other.AcceptExpiredServerCert);
            MaxRequestItemCount = this.CopyProperty(other.MaxRequestItemCount);
            Status = this.CopyProperty(other.Status);
            AlarmDataDomain = this.CopyProperty(other.AlarmDataDomain);
            ReadAlarms = this.CopyProperty(other.ReadAlarms);
            IsAcceptIncompleteAck = this.CopyProperty(other.IsAcceptIncompleteAck);
            TransportQuotas = this.CopyProperty(other.TransportQuotas);
            // The collection already held here is reused: it is cleared and refilled. Listeners on
            // its CollectionChanged see a reset followed by one add per item, and no
            // PropertyChanged is raised for Namespaces. Only when it is null is a new collection
            // assigned, and that assignment raises PropertyChanged before any items are added.
            var __Namespaces = Namespaces;
            if(__Namespaces == null) Namespaces = __Namespaces = new ObservableCollection<OpcUaNamespace>(); 
            __Namespaces.Clear();
            // A null source collection leaves this side with an empty collection rather than null.
            // The copy then serializes an empty array where the source left the field out. Each
            // item is copied through its own Copy(), so a null item in the source throws.
            if(other.Namespaces != null)
                foreach (var item in other.Namespaces)
                    __Namespaces.Add(item.Copy());
            // Same rule as for Namespaces: the held collection is cleared and refilled, and a new
            // one is created only when none exists.
            var __ManuallySelectNodes = ManuallySelectNodes;
            if(__ManuallySelectNodes == null) ManuallySelectNodes = __ManuallySelectNodes = new ObservableCollection<OpcUaManualNode>(); 
            __ManuallySelectNodes.Clear();
            if(other.ManuallySelectNodes != null)
                foreach (var item in other.ManuallySelectNodes)
                    __ManuallySelectNodes.Add(item.Copy());
            MaximumBrowseNodes = this.CopyProperty(other.MaximumBrowseNodes);
            IsReadOnly = this.CopyProperty(other.IsReadOnly);
            WaitForRunningMs = this.CopyProperty(other.WaitForRunningMs);
            PauseBeforeReadingMs = this.CopyProperty(other.PauseBeforeReadingMs);
            ModelPropsAsValues = this.CopyProperty(other.ModelPropsAsValues);
        }

        /// <summary>
        /// The new instance has no listeners yet, so filling it raises no events. Subscribers to
        /// this instance's PropertyChanged are not carried over.
        /// </summary>
        public virtual OpcUaConnection Copy()
        {
            // This binds to the parameterless constructor, because overload resolution prefers a
            // candidate that needs no default arguments. Enum properties therefore start at their
            // zero members until CopyFrom overwrites them.
            var ret = new OpcUaConnection();
            ret.CopyFrom(this);
            return ret;
        }
        /// <summary>
        /// The event is not a DataMember, so it is not serialized, and CopyFrom and Copy do not
        /// carry it over.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The method is virtual, so a subclass can intercept or add notifications; every setter in
        /// this class routes through it.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
    	    // The handler list is read once into a local, so an unsubscribe on another thread
    	    // between the check and the call cannot leave a null delegate to invoke.
    	    var eve = PropertyChanged;
    	    if (eve != null)
    	    {
                // Handlers run synchronously on the thread that set the property, before the
                // setter returns.
                eve(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are yielded, so DataAnnotations validation of this type reports no errors
            // for any combination of values.
            yield break;
        }
    }
}
