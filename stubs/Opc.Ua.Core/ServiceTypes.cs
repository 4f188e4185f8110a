// Stand-in for the service data types of the OPC UA .NET stack (not served): the requests and
// results of the read, write, browse, history, subscription and discovery services, and the
// structures (ranges, units, time zones, server status) that the OPC UA plugin (057) passes
// through them. They hold the values they are given.
using System;
using System.Collections.Generic;

namespace Opc.Ua
{
    public class ReadValueId
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
        public NumericRange ParsedIndexRange { get; set; } = NumericRange.Empty;
        public object Handle { get; set; }
        public bool Processed { get; set; }
    }

    public class WriteValue
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public string IndexRange { get; set; }
        public DataValue Value { get; set; }
        public NumericRange ParsedIndexRange { get; set; } = NumericRange.Empty;
        public object Handle { get; set; }
        public bool Processed { get; set; }
    }

    public class ViewDescription
    {
        public NodeId ViewId { get; set; }
        public static bool IsDefault(ViewDescription view) => view == null || NodeId.IsNull(view.ViewId);
    }

    public class BrowseDescription
    {
        public NodeId NodeId { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; } = (uint)BrowseResultMask.All;
        public object Handle { get; set; }
    }

    /// <summary>
    /// A reference found by browsing, with the attributes of its target.
    /// </summary>
    public class ReferenceDescription : IEncodeable
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }
        public bool Unfiltered { get; set; }

        public virtual ExpandedNodeId TypeId => DataTypeIds.ReferenceDescription;
        public virtual ExpandedNodeId BinaryEncodingId => new NodeId(520u);
        public virtual ExpandedNodeId XmlEncodingId => new NodeId(519u);

        public void SetReferenceType(BrowseResultMask resultMask, NodeId referenceTypeId, bool isForward)
        {
            ReferenceTypeId = (resultMask & BrowseResultMask.ReferenceTypeId) != 0 ? referenceTypeId : null;
            IsForward = (resultMask & BrowseResultMask.IsForward) != 0 && isForward;
        }

        public void SetTargetAttributes(BrowseResultMask resultMask, NodeClass nodeClass, QualifiedName browseName, LocalizedText displayName, ExpandedNodeId typeDefinition)
        {
            NodeClass = (resultMask & BrowseResultMask.NodeClass) != 0 ? nodeClass : NodeClass.Unspecified;
            BrowseName = (resultMask & BrowseResultMask.BrowseName) != 0 ? browseName : null;
            DisplayName = (resultMask & BrowseResultMask.DisplayName) != 0 ? displayName : null;
            TypeDefinition = (resultMask & BrowseResultMask.TypeDefinition) != 0 ? typeDefinition : null;
        }

        public override string ToString() => DisplayName != null ? DisplayName.Text : (BrowseName != null ? BrowseName.Name : base.ToString());
    }

    public class BrowseResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();
    }

    public class RelativePathElement
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsInverse { get; set; }
        public bool IncludeSubtypes { get; set; } = true;
        public QualifiedName TargetName { get; set; }
    }

    public class RelativePath
    {
        public RelativePath() { }

        /// <summary>
        /// A path of one hierarchical step to the named target.
        /// </summary>
        public RelativePath(QualifiedName browseName)
        {
            Elements.Add(new RelativePathElement { ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences, IncludeSubtypes = true, TargetName = browseName });
        }

        public List<RelativePathElement> Elements { get; set; } = new List<RelativePathElement>();
    }

    public class BrowsePath
    {
        public NodeId StartingNode { get; set; }
        public RelativePath RelativePath { get; set; } = new RelativePath();
        public object Handle { get; set; }
    }

    public class BrowsePathTarget
    {
        public ExpandedNodeId TargetId { get; set; }
        public uint RemainingPathIndex { get; set; } = uint.MaxValue;
    }

    public class BrowsePathResult
    {
        public StatusCode StatusCode { get; set; }
        public List<BrowsePathTarget> Targets { get; set; } = new List<BrowsePathTarget>();
    }

    public class HistoryReadValueId
    {
        public NodeId NodeId { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public NumericRange ParsedIndexRange { get; set; } = NumericRange.Empty;
        public object Handle { get; set; }
        public bool Processed { get; set; }
    }

    public class HistoryReadResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ExtensionObject HistoryData { get; set; }
    }

    public class HistoryReadDetails { }

    public class ReadRawModifiedDetails : HistoryReadDetails
    {
        public bool IsReadModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public uint NumValuesPerNode { get; set; }
        public bool ReturnBounds { get; set; }
    }

    public class ReadProcessedDetails : HistoryReadDetails
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public double ProcessingInterval { get; set; }
        public List<NodeId> AggregateType { get; set; } = new List<NodeId>();
        public AggregateConfiguration AggregateConfiguration { get; set; } = new AggregateConfiguration();
    }

    public class ReadAtTimeDetails : HistoryReadDetails
    {
        public List<DateTime> ReqTimes { get; set; } = new List<DateTime>();
        public bool UseSimpleBounds { get; set; }
    }

    /// <summary>
    /// How an aggregate treats bad and uncertain values and sloped interpolation.
    /// </summary>
    public class AggregateConfiguration
    {
        public bool UseServerCapabilitiesDefaults { get; set; } = true;
        public bool TreatUncertainAsBad { get; set; } = true;
        public byte PercentDataBad { get; set; } = 100;
        public byte PercentDataGood { get; set; } = 100;
        public bool UseSlopedExtrapolation { get; set; }
    }

    public class HistoryData
    {
        public DataValueCollection DataValues { get; set; } = new DataValueCollection();
    }

    public class MonitoringParameters
    {
        public uint ClientHandle { get; set; }
        public double SamplingInterval { get; set; }
        public ExtensionObject Filter { get; set; }
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; } = true;
    }

    public class MonitoredItemCreateRequest
    {
        public ReadValueId ItemToMonitor { get; set; } = new ReadValueId();
        public MonitoringMode MonitoringMode { get; set; } = MonitoringMode.Reporting;
        public MonitoringParameters RequestedParameters { get; set; } = new MonitoringParameters();
        public bool Processed { get; set; }
    }

    public class MonitoringFilterResult { }

    public class MonitoredItemNotification
    {
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    public class DataChangeNotification
    {
        public List<MonitoredItemNotification> MonitoredItems { get; set; } = new List<MonitoredItemNotification>();
    }

    public class NotificationMessage
    {
        public uint SequenceNumber { get; set; }
        public DateTime PublishTime { get; set; }
        public List<ExtensionObject> NotificationData { get; set; } = new List<ExtensionObject>();
    }

    public class RequestHeader
    {
        public uint ReturnDiagnostics { get; set; }
        public NodeId AuthenticationToken { get; set; }
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
        public uint RequestHandle { get; set; }
        public uint TimeoutHint { get; set; }
    }

    public class ResponseHeader
    {
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
        public uint RequestHandle { get; set; }
        public StatusCode ServiceResult { get; set; }
        public DiagnosticInfo ServiceDiagnostics { get; set; } = new DiagnosticInfo();
        public StringCollection StringTable { get; set; } = new StringCollection();
    }

    public interface IServiceResponse
    {
        ResponseHeader ResponseHeader { get; }
    }

    public class WriteResponse : IServiceResponse
    {
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; } = new DiagnosticInfoCollection();
    }

    public class ApplicationDescription
    {
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public LocalizedText ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string GatewayServerUri { get; set; }
        public string DiscoveryProfileUri { get; set; }
        public StringCollection DiscoveryUrls { get; set; } = new StringCollection();
    }

    public class UserTokenPolicy
    {
        public UserTokenPolicy() { }
        public UserTokenPolicy(UserTokenType tokenType) { TokenType = tokenType; PolicyId = tokenType.ToString(); }

        public string PolicyId { get; set; }
        public UserTokenType TokenType { get; set; }
        public string IssuedTokenType { get; set; }
        public string IssuerEndpointUrl { get; set; }
        public string SecurityPolicyUri { get; set; }
    }

    public class UserTokenPolicyCollection : List<UserTokenPolicy> { }

    /// <summary>
    /// Where and how a server can be reached.
    /// </summary>
    public class EndpointDescription
    {
        public EndpointDescription() { }
        public EndpointDescription(string endpointUrl) { EndpointUrl = endpointUrl; }

        public string EndpointUrl { get; set; }
        public ApplicationDescription Server { get; set; } = new ApplicationDescription();
        public byte[] ServerCertificate { get; set; }
        public MessageSecurityMode SecurityMode { get; set; } = MessageSecurityMode.None;
        public string SecurityPolicyUri { get; set; } = SecurityPolicies.None;
        public UserTokenPolicyCollection UserIdentityTokens { get; set; } = new UserTokenPolicyCollection();
        public string TransportProfileUri { get; set; } = Profiles.UaTcpTransport;
        public byte SecurityLevel { get; set; }

        public UserTokenPolicy FindUserTokenPolicy(UserTokenType tokenType, string issuedTokenType)
        {
            foreach (var policy in UserIdentityTokens)
                if (policy.TokenType == tokenType && (issuedTokenType == null || policy.IssuedTokenType == issuedTokenType)) return policy;
            return null;
        }
    }

    public class UserIdentityToken
    {
        public string PolicyId { get; set; }
    }

    public class AnonymousIdentityToken : UserIdentityToken { }

    public class UserNameIdentityToken : UserIdentityToken
    {
        public string UserName { get; set; }
        public byte[] Password { get; set; }
        public string DecryptedPassword { get; set; }
        public string EncryptionAlgorithm { get; set; }
    }

    public class X509IdentityToken : UserIdentityToken
    {
        public byte[] CertificateData { get; set; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; set; }
    }

    public class BuildInfo
    {
        public string ProductUri { get; set; }
        public string ManufacturerName { get; set; }
        public string ProductName { get; set; }
        public string SoftwareVersion { get; set; }
        public string BuildNumber { get; set; }
        public DateTime BuildDate { get; set; }
    }

    public class ServerStatusDataType
    {
        public DateTime StartTime { get; set; }
        public DateTime CurrentTime { get; set; }
        public ServerState State { get; set; } = ServerState.Shutdown;
        public BuildInfo BuildInfo { get; set; } = new BuildInfo();
        public uint SecondsTillShutdown { get; set; }
        public LocalizedText ShutdownReason { get; set; }
    }

    /// <summary>
    /// An engineering unit: its display name and the namespace that defines it.
    /// </summary>
    public class EUInformation : IEncodeable
    {
        public EUInformation() { }

        public EUInformation(string shortName, string namespaceUri)
        {
            DisplayName = new LocalizedText(shortName);
            Description = new LocalizedText(shortName);
            NamespaceUri = namespaceUri;
            UnitId = -1;
        }

        public EUInformation(string shortName, string longName, string namespaceUri) : this(shortName, namespaceUri)
        {
            Description = new LocalizedText(longName);
        }

        public string NamespaceUri { get; set; }
        public int UnitId { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }

        public ExpandedNodeId TypeId => DataTypeIds.EUInformation;
        public ExpandedNodeId BinaryEncodingId => new NodeId(889u);
        public ExpandedNodeId XmlEncodingId => new NodeId(888u);

        public override bool Equals(object obj)
        {
            var other = obj as EUInformation;
            return other != null && other.NamespaceUri == NamespaceUri && other.UnitId == UnitId && other.DisplayName == DisplayName && other.Description == Description;
        }

        public override int GetHashCode() => (NamespaceUri ?? "").GetHashCode() ^ UnitId;
    }

    /// <summary>
    /// A range from Low to High.
    /// </summary>
    public class Range : IEncodeable
    {
        public Range() { }
        public Range(double high, double low) { High = high; Low = low; }

        public double Low { get; set; }
        public double High { get; set; }
        public double Magnitude => Math.Abs(High - Low);

        public ExpandedNodeId TypeId => DataTypeIds.Range;
        public ExpandedNodeId BinaryEncodingId => new NodeId(886u);
        public ExpandedNodeId XmlEncodingId => new NodeId(885u);

        public override bool Equals(object obj)
        {
            var other = obj as Range;
            return other != null && other.High == High && other.Low == Low;
        }

        public override int GetHashCode() => High.GetHashCode() ^ Low.GetHashCode();
    }

    /// <summary>
    /// A time zone: the offset from UTC in minutes and whether daylight saving applies.
    /// </summary>
    public class TimeZoneDataType : IEncodeable
    {
        public short Offset { get; set; }
        public bool DaylightSavingInOffset { get; set; }

        public ExpandedNodeId TypeId => DataTypeIds.TimeZoneDataType;
        public ExpandedNodeId BinaryEncodingId => new NodeId(8917u);
        public ExpandedNodeId XmlEncodingId => new NodeId(8913u);

        public override bool Equals(object obj)
        {
            var other = obj as TimeZoneDataType;
            return other != null && other.Offset == Offset && other.DaylightSavingInOffset == DaylightSavingInOffset;
        }

        public override int GetHashCode() => Offset;
    }

    public static partial class Utils
    {
        /// <summary>
        /// The local time zone as it stands now.
        /// </summary>
        public static TimeZoneDataType GetTimeZoneInfo()
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            return new TimeZoneDataType
            {
                Offset = (short)zone.GetUtcOffset(DateTime.Now).TotalMinutes,
                DaylightSavingInOffset = zone.IsDaylightSavingTime(DateTime.Now)
            };
        }
    }

    public class StringCollection : List<string>
    {
        public StringCollection() { }
        public StringCollection(IEnumerable<string> items) : base(items) { }
    }

    public class ReadValueIdCollection : List<ReadValueId> { public ReadValueIdCollection() { } public ReadValueIdCollection(IEnumerable<ReadValueId> items) : base(items) { } }
    public class DataValueCollection : List<DataValue> { public DataValueCollection() { } public DataValueCollection(IEnumerable<DataValue> items) : base(items) { } }
    public class WriteValueCollection : List<WriteValue> { public WriteValueCollection() { } public WriteValueCollection(IEnumerable<WriteValue> items) : base(items) { } }
    public class ReferenceDescriptionCollection : List<ReferenceDescription> { public ReferenceDescriptionCollection() { } public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> items) : base(items) { } }
    public class BrowseDescriptionCollection : List<BrowseDescription> { public BrowseDescriptionCollection() { } public BrowseDescriptionCollection(IEnumerable<BrowseDescription> items) : base(items) { } }
    public class BrowseResultCollection : List<BrowseResult> { }
    public class DiagnosticInfoCollection : List<DiagnosticInfo> { }
    public class StatusCodeCollection : List<StatusCode> { }
    public class EndpointDescriptionCollection : List<EndpointDescription> { public EndpointDescriptionCollection() { } public EndpointDescriptionCollection(IEnumerable<EndpointDescription> items) : base(items) { } }
    public class BrowsePathCollection : List<BrowsePath> { public BrowsePathCollection() { } public BrowsePathCollection(IEnumerable<BrowsePath> items) : base(items) { } }
    public class ByteStringCollection : List<byte[]> { public ByteStringCollection() { } public ByteStringCollection(IEnumerable<byte[]> items) : base(items) { } }
    public class BrowsePathResultCollection : List<BrowsePathResult> { }
    public class ApplicationDescriptionCollection : List<ApplicationDescription> { }
}
