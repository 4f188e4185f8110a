// Stand-in for the constant tables of the OPC UA .NET stack (not served): the standard node ids,
// browse names, status codes, attribute ids and enumerations that the OPC UA plugin (057) names.
// The numbers are the ones the OPC UA specification publishes for these nodes and codes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Opc.Ua
{
    public enum NodeClass
    {
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }

    public enum BrowseDirection { Forward = 0, Inverse = 1, Both = 2 }

    [Flags]
    public enum BrowseResultMask : uint
    {
        None = 0,
        ReferenceTypeId = 1,
        IsForward = 2,
        NodeClass = 4,
        BrowseName = 8,
        DisplayName = 16,
        TypeDefinition = 32,
        All = 63
    }

    public enum TimestampsToReturn { Source = 0, Server = 1, Both = 2, Neither = 3 }
    public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }
    public enum UserTokenType { Anonymous = 0, UserName = 1, Certificate = 2, IssuedToken = 3, Invalid = 4 }
    public enum ServerState { Running = 0, Failed = 1, NoConfiguration = 2, Suspended = 3, Shutdown = 4, Test = 5, CommunicationFault = 6, Unknown = 7 }
    public enum MonitoringMode { Disabled = 0, Sampling = 1, Reporting = 2 }
    public enum ApplicationType { Server = 0, Client = 1, ClientAndServer = 2, DiscoveryServer = 3 }
    public enum EncodingType { Binary, Xml }

    /// <summary>
    /// When a variable copies the value it is given or hands out.
    /// </summary>
    public enum VariableCopyPolicy { CopyOnRead, CopyOnWrite, Always, Never }

    [Flags]
    public enum DiagnosticsMasks
    {
        None = 0,
        ServiceSymbolicId = 1,
        ServiceLocalizedText = 2,
        ServiceAdditionalInfo = 4,
        ServiceInnerStatusCode = 8,
        ServiceInnerDiagnostics = 16,
        ServiceAll = 31,
        All = ServiceAll
    }

    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint WriteMask = 6;
        public const uint UserWriteMask = 7;
        public const uint EventNotifier = 12;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
        public const uint ArrayDimensions = 16;
        public const uint AccessLevel = 17;
        public const uint UserAccessLevel = 18;
        public const uint MinimumSamplingInterval = 19;
        public const uint Historizing = 20;
    }

    public static class AccessLevels
    {
        public const byte None = 0;
        public const byte CurrentRead = 1;
        public const byte CurrentWrite = 2;
        public const byte CurrentReadOrWrite = 3;
        public const byte HistoryRead = 4;
        public const byte HistoryWrite = 8;
        public const byte StatusWrite = 32;
        public const byte TimestampWrite = 64;
    }

    public static class ValueRanks
    {
        public const int ScalarOrOneDimension = -3;
        public const int Any = -2;
        public const int Scalar = -1;
        public const int OneOrMoreDimensions = 0;
        public const int OneDimension = 1;
        public const int TwoDimensions = 2;
    }

    public static class EventNotifiers
    {
        public const byte None = 0;
        public const byte SubscribeToEvents = 1;
    }

    public static class Namespaces
    {
        public const string OpcUa = "http://opcfoundation.org/UA/";
    }

    public static class Profiles
    {
        public const string UaTcpTransport = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary";
    }

    public static class SecurityPolicies
    {
        public const string BaseUri = "http://opcfoundation.org/UA/SecurityPolicy#";
        public const string None = BaseUri + "None";
        public const string Basic128Rsa15 = BaseUri + "Basic128Rsa15";
        public const string Basic256 = BaseUri + "Basic256";
        public const string Basic256Sha256 = BaseUri + "Basic256Sha256";

        /// <summary>
        /// The short name of a policy URI ("Basic256"); null for an unknown URI.
        /// </summary>
        public static string GetDisplayName(string policyUri)
        {
            if (policyUri == null || !policyUri.StartsWith(BaseUri, StringComparison.Ordinal)) return null;
            return policyUri.Substring(BaseUri.Length);
        }
    }

    /// <summary>
    /// Numeric ids of the standard data types.
    /// </summary>
    public static class DataTypes
    {
        public const uint Boolean = 1, SByte = 2, Byte = 3, Int16 = 4, UInt16 = 5, Int32 = 6, UInt32 = 7, Int64 = 8, UInt64 = 9;
        public const uint Float = 10, Double = 11, String = 12, DateTime = 13, ByteString = 15, XmlElement = 16, LocalizedText = 21;
        public const uint Structure = 22, BaseDataType = 24, Number = 26, Integer = 27, UInteger = 28, Enumeration = 29, Image = 30;
        public const uint ImageBMP = 2000, ImageGIF = 2001, ImageJPG = 2002, ImagePNG = 2003;
        public const uint ReferenceDescription = 518, Range = 884, EUInformation = 887, TimeZoneDataType = 8912;
        public const uint OptionSet = 12755, Union = 12756;
    }

    public static class DataTypeIds
    {
        public static readonly NodeId BaseDataType = new NodeId(DataTypes.BaseDataType);
        public static readonly NodeId Byte = new NodeId(DataTypes.Byte);
        public static readonly NodeId ByteString = new NodeId(DataTypes.ByteString);
        public static readonly NodeId String = new NodeId(DataTypes.String);
        public static readonly NodeId UInt32 = new NodeId(DataTypes.UInt32);
        public static readonly NodeId Structure = new NodeId(DataTypes.Structure);
        public static readonly NodeId XmlElement = new NodeId(DataTypes.XmlElement);
        public static readonly NodeId Union = new NodeId(DataTypes.Union);
        public static readonly NodeId ReferenceDescription = new NodeId(DataTypes.ReferenceDescription);
        public static readonly NodeId Range = new NodeId(DataTypes.Range);
        public static readonly NodeId EUInformation = new NodeId(DataTypes.EUInformation);
        public static readonly NodeId TimeZoneDataType = new NodeId(DataTypes.TimeZoneDataType);
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = new NodeId(31u);
        public static readonly NodeId HierarchicalReferences = new NodeId(33u);
        public static readonly NodeId Organizes = new NodeId(35u);
        public static readonly NodeId HasEventSource = new NodeId(36u);
        public static readonly NodeId HasEncoding = new NodeId(38u);
        public static readonly NodeId HasDescription = new NodeId(39u);
        public static readonly NodeId HasTypeDefinition = new NodeId(40u);
        public static readonly NodeId HasSubtype = new NodeId(45u);
        public static readonly NodeId HasProperty = new NodeId(46u);
        public static readonly NodeId HasComponent = new NodeId(47u);
        public static readonly NodeId HasNotifier = new NodeId(48u);

        /// <summary>
        /// The hierarchical reference types (the subtypes of HierarchicalReferences).
        /// </summary>
        internal static bool IsHierarchical(NodeId referenceTypeId)
        {
            return referenceTypeId == HierarchicalReferences || referenceTypeId == Organizes || referenceTypeId == HasEventSource ||
                referenceTypeId == HasSubtype || referenceTypeId == HasProperty || referenceTypeId == HasComponent || referenceTypeId == HasNotifier;
        }

        /// <summary>
        /// True when the reference type is the wanted one or, with subtypes, one of its subtypes.
        /// </summary>
        internal static bool Matches(NodeId wanted, bool includeSubtypes, NodeId referenceTypeId)
        {
            if (NodeId.IsNull(wanted) || wanted == References) return true;
            if (wanted == referenceTypeId) return true;
            if (!includeSubtypes) return false;
            if (wanted == HierarchicalReferences) return IsHierarchical(referenceTypeId);
            if (wanted == HasEventSource) return referenceTypeId == HasNotifier;
            return false;
        }
    }

    public static class ReferenceTypes
    {
        public const uint HasNotifier = 48;
    }

    public static class ObjectIds
    {
        public static readonly NodeId RootFolder = new NodeId(84u);
        public static readonly NodeId ObjectsFolder = new NodeId(85u);
        public static readonly NodeId TypesFolder = new NodeId(86u);
        public static readonly NodeId OPCBinarySchema_TypeSystem = new NodeId(93u);
        public static readonly NodeId Server = new NodeId(2253u);
        public static readonly NodeId HistoryServerCapabilities = new NodeId(11192u);
        public static readonly NodeId AggregateFunction_Interpolative = new NodeId(2341u);
        public static readonly NodeId AggregateFunction_Average = new NodeId(2342u);
        public static readonly NodeId AggregateFunction_TimeAverage = new NodeId(2343u);
        public static readonly NodeId AggregateFunction_Total = new NodeId(2344u);
        public static readonly NodeId AggregateFunction_Minimum = new NodeId(2346u);
        public static readonly NodeId AggregateFunction_Maximum = new NodeId(2347u);
        public static readonly NodeId AggregateFunction_MinimumActualTime = new NodeId(2348u);
        public static readonly NodeId AggregateFunction_MaximumActualTime = new NodeId(2349u);
        public static readonly NodeId AggregateFunction_Range = new NodeId(2350u);
        public static readonly NodeId AggregateFunction_AnnotationCount = new NodeId(2351u);
        public static readonly NodeId AggregateFunction_Count = new NodeId(2352u);
        public static readonly NodeId AggregateFunction_NumberOfTransitions = new NodeId(2355u);
        public static readonly NodeId AggregateFunction_Start = new NodeId(2357u);
        public static readonly NodeId AggregateFunction_End = new NodeId(2358u);
        public static readonly NodeId AggregateFunction_Delta = new NodeId(2359u);
        public static readonly NodeId AggregateFunction_DurationGood = new NodeId(2360u);
        public static readonly NodeId AggregateFunction_DurationBad = new NodeId(2361u);
        public static readonly NodeId AggregateFunction_PercentGood = new NodeId(2362u);
        public static readonly NodeId AggregateFunction_PercentBad = new NodeId(2363u);
        public static readonly NodeId AggregateFunction_WorstQuality = new NodeId(2364u);
        public static readonly NodeId AggregateFunction_TimeAverage2 = new NodeId(11285u);
        public static readonly NodeId AggregateFunction_Minimum2 = new NodeId(11286u);
        public static readonly NodeId AggregateFunction_Maximum2 = new NodeId(11287u);
        public static readonly NodeId AggregateFunction_Range2 = new NodeId(11288u);
        public static readonly NodeId AggregateFunction_WorstQuality2 = new NodeId(11292u);
        public static readonly NodeId AggregateFunction_Total2 = new NodeId(11304u);
        public static readonly NodeId AggregateFunction_MinimumActualTime2 = new NodeId(11305u);
        public static readonly NodeId AggregateFunction_MaximumActualTime2 = new NodeId(11306u);
        public static readonly NodeId AggregateFunction_DurationInStateZero = new NodeId(11307u);
        public static readonly NodeId AggregateFunction_DurationInStateNonZero = new NodeId(11308u);
        public static readonly NodeId AggregateFunction_StandardDeviationSample = new NodeId(11426u);
        public static readonly NodeId AggregateFunction_StandardDeviationPopulation = new NodeId(11427u);
        public static readonly NodeId AggregateFunction_VarianceSample = new NodeId(11428u);
        public static readonly NodeId AggregateFunction_VariancePopulation = new NodeId(11429u);
        public static readonly NodeId AggregateFunction_StartBound = new NodeId(11505u);
        public static readonly NodeId AggregateFunction_EndBound = new NodeId(11506u);
        public static readonly NodeId AggregateFunction_DeltaBounds = new NodeId(11507u);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId BaseObjectType = new NodeId(58u);
        public static readonly NodeId FolderType = new NodeId(61u);
        public static readonly NodeId DataTypeEncodingType = new NodeId(76u);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId BaseVariableType = new NodeId(62u);
        public static readonly NodeId BaseDataVariableType = new NodeId(63u);
        public static readonly NodeId PropertyType = new NodeId(68u);
        public static readonly NodeId DataTypeDescriptionType = new NodeId(69u);
        public static readonly NodeId DataTypeDictionaryType = new NodeId(72u);
        public static readonly NodeId ServerVendorCapabilityType = new NodeId(2137u);
        public static readonly NodeId ServerStatusType = new NodeId(2138u);
        public static readonly NodeId ServerDiagnosticsSummaryType = new NodeId(2150u);
        public static readonly NodeId SamplingIntervalDiagnosticsArrayType = new NodeId(2164u);
        public static readonly NodeId SamplingIntervalDiagnosticsType = new NodeId(2165u);
        public static readonly NodeId SubscriptionDiagnosticsArrayType = new NodeId(2171u);
        public static readonly NodeId SubscriptionDiagnosticsType = new NodeId(2172u);
        public static readonly NodeId SessionDiagnosticsArrayType = new NodeId(2196u);
        public static readonly NodeId SessionDiagnosticsVariableType = new NodeId(2197u);
        public static readonly NodeId SessionSecurityDiagnosticsArrayType = new NodeId(2243u);
        public static readonly NodeId SessionSecurityDiagnosticsType = new NodeId(2244u);
        public static readonly NodeId DataItemType = new NodeId(2365u);
        public static readonly NodeId AnalogItemType = new NodeId(2368u);
        public static readonly NodeId DiscreteItemType = new NodeId(2372u);
        public static readonly NodeId TwoStateDiscreteType = new NodeId(2373u);
        public static readonly NodeId MultiStateDiscreteType = new NodeId(2376u);
        public static readonly NodeId ProgramDiagnosticType = new NodeId(2380u);
        public static readonly NodeId StateVariableType = new NodeId(2755u);
        public static readonly NodeId FiniteStateVariableType = new NodeId(2760u);
        public static readonly NodeId TransitionVariableType = new NodeId(2762u);
        public static readonly NodeId FiniteTransitionVariableType = new NodeId(2767u);
        public static readonly NodeId BuildInfoType = new NodeId(3051u);
        public static readonly NodeId TwoStateVariableType = new NodeId(8995u);
        public static readonly NodeId ConditionVariableType = new NodeId(9002u);
        public static readonly NodeId MultiStateValueDiscreteType = new NodeId(11238u);
        public static readonly NodeId OptionSetType = new NodeId(11487u);
        public static readonly NodeId ArrayItemType = new NodeId(12021u);
        public static readonly NodeId YArrayItemType = new NodeId(12029u);
        public static readonly NodeId XYArrayItemType = new NodeId(12038u);
        public static readonly NodeId ImageItemType = new NodeId(12047u);
        public static readonly NodeId CubeItemType = new NodeId(12057u);
        public static readonly NodeId NDimensionArrayItemType = new NodeId(12068u);
    }

    public static class BrowseNames
    {
        public const string ActiveState = "ActiveState";
        public const string AxisDefinition = "AxisDefinition";
        public const string EURange = "EURange";
        public const string EnabledState = "EnabledState";
        public const string EngineeringUnits = "EngineeringUnits";
        public const string EnumStrings = "EnumStrings";
        public const string FalseState = "FalseState";
        public const string InstrumentRange = "InstrumentRange";
        public const string Title = "Title";
        public const string TrueState = "TrueState";
        public const string XAxisDefinition = "XAxisDefinition";
        public const string YAxisDefinition = "YAxisDefinition";
        public const string ZAxisDefinition = "ZAxisDefinition";
    }

    /// <summary>
    /// The status codes: the top two bits are the severity, the next fourteen the code.
    /// </summary>
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Uncertain = 0x40000000;
        public const uint Bad = 0x80000000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadInternalError = 0x80020000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadEncodingError = 0x80060000;
        public const uint BadDecodingError = 0x80070000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadServiceUnsupported = 0x800B0000;
        public const uint BadServerHalted = 0x800E0000;
        public const uint BadNothingToDo = 0x800F0000;
        public const uint BadCertificateTimeInvalid = 0x80140000;
        public const uint BadCertificateIssuerTimeInvalid = 0x80150000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadCertificateRevocationUnknown = 0x801B0000;
        public const uint BadCertificateIssuerRevocationUnknown = 0x801C0000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadIdentityTokenInvalid = 0x80200000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadSecureChannelIdInvalid = 0x80220000;
        public const uint BadInvalidTimestamp = 0x80230000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadSessionNotActivated = 0x80270000;
        public const uint BadSubscriptionIdInvalid = 0x80280000;
        public const uint BadTooManySessions = 0x80560000;
        public const uint BadWaitingForInitialData = 0x80320000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadMethodInvalid = 0x80750000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadIndexRangeInvalid = 0x80360000;
        public const uint BadIndexRangeNoData = 0x80370000;
        public const uint BadDataEncodingInvalid = 0x80380000;
        public const uint BadDataEncodingUnsupported = 0x80390000;
        public const uint BadNotReadable = 0x803A0000;
        public const uint BadNotWritable = 0x803B0000;
        public const uint BadOutOfRange = 0x803C0000;
        public const uint BadNotSupported = 0x803D0000;
        public const uint BadMonitoredItemIdInvalid = 0x80420000;
        public const uint BadStructureMissing = 0x80460000;
        public const uint BadNoContinuationPoints = 0x804B0000;
        public const uint BadContinuationPointInvalid = 0x804A0000;
        public const uint BadTooManySubscriptions = 0x80770000;
        public const uint BadNoMatch = 0x806F0000;
        public const uint BadHistoryOperationUnsupported = 0x80720000;
        public const uint BadWriteNotSupported = 0x80730000;
        public const uint BadTypeMismatch = 0x80740000;
        public const uint BadTcpEndpointUrlInvalid = 0x80830000;
        public const uint BadConfigurationError = 0x80890000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadDeviceFailure = 0x808B0000;
        public const uint BadSensorFailure = 0x808C0000;
        public const uint BadOutOfService = 0x808D0000;
        public const uint BadEventIdUnknown = 0x809A0000;
        public const uint BadNoData = 0x809B0000;
        public const uint BadAggregateNotSupported = 0x80D50000;
        public const uint UncertainReferenceOutOfServer = 0x406C0000;
        public const uint UncertainNoCommunicationLastUsableValue = 0x408F0000;
        public const uint UncertainLastUsableValue = 0x40900000;
        public const uint UncertainSubstituteValue = 0x40910000;
        public const uint UncertainInitialValue = 0x40920000;
        public const uint UncertainSensorNotAccurate = 0x40930000;
        public const uint UncertainEngineeringUnitsExceeded = 0x40940000;
        public const uint UncertainSubNormal = 0x40950000;
        public const uint UncertainDataSubNormal = 0x40A20000;
        public const uint UncertainReferenceNotDeleted = 0x40BC0000;
        public const uint UncertainNotAllNodesAvailable = 0x40C00000;
        public const uint GoodLocalOverride = 0x00960000;
        public const uint GoodNoData = 0x00A50000;

        static Dictionary<uint, string> s_names;

        /// <summary>
        /// The name of a code ("BadNodeIdUnknown"); empty for an unknown code.
        /// </summary>
        public static string GetBrowseName(uint code)
        {
            if (s_names == null)
            {
                var names = new Dictionary<uint, string>();
                foreach (FieldInfo field in typeof(StatusCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.IsLiteral && field.FieldType == typeof(uint)) names[(uint)field.GetValue(null)] = field.Name;
                s_names = names;
            }
            string name;
            return s_names.TryGetValue(code, out name) ? name : string.Empty;
        }
    }
}
