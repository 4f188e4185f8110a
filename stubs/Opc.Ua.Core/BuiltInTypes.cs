// Stand-in for the built-in data types of the OPC UA .NET stack (not served): node ids, names,
// texts, status codes, values and variants, as the OPC UA plugin (057) and 028 call them. They
// hold the values they are given; the text forms follow the OPC UA notation ("ns=2;s=Name").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Opc.Ua
{
    public enum IdType
    {
        Numeric = 0,
        String = 1,
        Guid = 2,
        Opaque = 3
    }

    public enum BuiltInType
    {
        Null = 0,
        Boolean = 1,
        SByte = 2,
        Byte = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Float = 10,
        Double = 11,
        String = 12,
        DateTime = 13,
        Guid = 14,
        ByteString = 15,
        XmlElement = 16,
        NodeId = 17,
        ExpandedNodeId = 18,
        StatusCode = 19,
        QualifiedName = 20,
        LocalizedText = 21,
        ExtensionObject = 22,
        DataValue = 23,
        Variant = 24,
        DiagnosticInfo = 25,
        Number = 26,
        Integer = 27,
        UInteger = 28,
        Enumeration = 29
    }

    /// <summary>
    /// Identifies a node: a namespace index and a numeric, string, Guid or opaque identifier.
    /// </summary>
    public class NodeId : IComparable, IFormattable
    {
        ushort m_namespaceIndex;
        object m_identifier;

        public NodeId() { m_identifier = 0u; }
        public NodeId(uint value) : this(value, 0) { }
        public NodeId(uint value, ushort namespaceIndex) { m_identifier = value; m_namespaceIndex = namespaceIndex; }
        public NodeId(string value, ushort namespaceIndex) { m_identifier = value; m_namespaceIndex = namespaceIndex; }
        public NodeId(Guid value, ushort namespaceIndex) { m_identifier = value; m_namespaceIndex = namespaceIndex; }
        public NodeId(byte[] value, ushort namespaceIndex) { m_identifier = value; m_namespaceIndex = namespaceIndex; }

        /// <summary>
        /// An id from a number (of any integer type), a string, a Guid or a byte string.
        /// </summary>
        public NodeId(object value, ushort namespaceIndex)
        {
            m_namespaceIndex = namespaceIndex;
            if (value is string || value is Guid || value is byte[]) m_identifier = value;
            else if (value != null && value.GetType().IsPrimitive) m_identifier = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
            else throw new ArgumentException("A node id is a number, a string, a Guid or a byte string.", nameof(value));
        }
        public NodeId(NodeId value)
        {
            if (value != null) { m_identifier = value.m_identifier; m_namespaceIndex = value.m_namespaceIndex; }
            else m_identifier = 0u;
        }

        /// <summary>
        /// Parses the text form ("ns=2;s=Name", "i=85", "g=...", "b=base64").
        /// </summary>
        public NodeId(string text)
        {
            NodeId parsed = Parse(text);
            m_identifier = parsed.m_identifier;
            m_namespaceIndex = parsed.m_namespaceIndex;
        }

        public static NodeId Null => new NodeId();

        public ushort NamespaceIndex => m_namespaceIndex;
        public object Identifier => m_identifier;

        public IdType IdType
        {
            get
            {
                if (m_identifier is string) return IdType.String;
                if (m_identifier is Guid) return IdType.Guid;
                if (m_identifier is byte[]) return IdType.Opaque;
                return IdType.Numeric;
            }
        }

        public bool IsNullNodeId
        {
            get
            {
                if (m_namespaceIndex != 0) return false;
                switch (IdType)
                {
                    case IdType.Numeric: return Convert.ToUInt32(m_identifier) == 0;
                    case IdType.String: return string.IsNullOrEmpty((string)m_identifier);
                    case IdType.Guid: return (Guid)m_identifier == Guid.Empty;
                    default: return ((byte[])m_identifier).Length == 0;
                }
            }
        }

        public static bool IsNull(NodeId nodeId) => ReferenceEquals(nodeId, null) || nodeId.IsNullNodeId;
        public static bool IsNull(ExpandedNodeId nodeId) => ReferenceEquals(nodeId, null) || nodeId.IsNull;

        public static NodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            ushort ns = 0;
            string rest = text.Trim();
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                int semi = rest.IndexOf(';');
                if (semi < 0) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid NodeId: " + text);
                ns = ushort.Parse(rest.Substring(3, semi - 3), CultureInfo.InvariantCulture);
                rest = rest.Substring(semi + 1);
            }
            if (rest.Length < 2 || rest[1] != '=')
                throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid NodeId: " + text);
            string id = rest.Substring(2);
            switch (rest[0])
            {
                case 'i': return new NodeId(uint.Parse(id, CultureInfo.InvariantCulture), ns);
                case 's': return new NodeId(id, ns);
                case 'g': return new NodeId(new Guid(id), ns);
                case 'b': return new NodeId(Convert.FromBase64String(id), ns);
            }
            throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid NodeId: " + text);
        }

        public static implicit operator NodeId(uint value) => new NodeId(value);
        public static explicit operator uint(NodeId value) => value != null && value.IdType == IdType.Numeric ? (uint)value.Identifier : throw new InvalidCastException("The node id is not numeric.");
        public static implicit operator NodeId(string text) => Parse(text);

        public override string ToString() => Format(m_namespaceIndex, m_identifier);
        public string ToString(string format, IFormatProvider formatProvider) => ToString();

        internal static string Format(ushort namespaceIndex, object identifier)
        {
            var buffer = new StringBuilder();
            if (namespaceIndex != 0) buffer.Append("ns=").Append(namespaceIndex.ToString(CultureInfo.InvariantCulture)).Append(';');
            if (identifier is string) buffer.Append("s=").Append((string)identifier);
            else if (identifier is Guid) buffer.Append("g=").Append(((Guid)identifier).ToString());
            else if (identifier is byte[]) buffer.Append("b=").Append(Convert.ToBase64String((byte[])identifier));
            else buffer.Append("i=").Append(Convert.ToString(identifier, CultureInfo.InvariantCulture));
            return buffer.ToString();
        }

        internal static bool IdentifiersEqual(object x, object y)
        {
            if (x is byte[] && y is byte[])
            {
                var a = (byte[])x; var b = (byte[])y;
                if (a.Length != b.Length) return false;
                for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
                return true;
            }
            if (x is uint || y is uint) return x is uint && y is uint && (uint)x == (uint)y;
            return Equals(x, y);
        }

        public override bool Equals(object obj)
        {
            if (obj is ExpandedNodeId)
            {
                var expanded = (ExpandedNodeId)obj;
                if (expanded.IsAbsolute) return false;
                obj = expanded.InnerNodeId;
            }
            var other = obj as NodeId;
            if (ReferenceEquals(other, null)) return IsNullNodeId && obj == null;
            return m_namespaceIndex == other.m_namespaceIndex && IdentifiersEqual(m_identifier, other.m_identifier);
        }

        public override int GetHashCode()
        {
            object id = m_identifier;
            int hash = id is byte[] ? Convert.ToBase64String((byte[])id).GetHashCode() : id.GetHashCode();
            return hash ^ (m_namespaceIndex << 16);
        }

        public int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj == null ? "" : obj.ToString());

        public static bool operator ==(NodeId x, NodeId y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return y.IsNullNodeId;
            if (ReferenceEquals(y, null)) return x.IsNullNodeId;
            return x.Equals(y);
        }

        public static bool operator !=(NodeId x, NodeId y) => !(x == y);
    }

    /// <summary>
    /// A node id that may also name its namespace by URI and its server by index.
    /// </summary>
    public class ExpandedNodeId : IComparable, IFormattable
    {
        NodeId m_nodeId;

        public ExpandedNodeId() { m_nodeId = new NodeId(); }
        public ExpandedNodeId(NodeId nodeId) { m_nodeId = nodeId ?? new NodeId(); }
        public ExpandedNodeId(uint value) { m_nodeId = new NodeId(value); }
        public ExpandedNodeId(string text)
        {
            ExpandedNodeId parsed = Parse(text);
            m_nodeId = parsed.m_nodeId;
            NamespaceUri = parsed.NamespaceUri;
            ServerIndex = parsed.ServerIndex;
        }
        public ExpandedNodeId(object identifier, ushort namespaceIndex, string namespaceUri, uint serverIndex)
        {
            if (identifier is uint) m_nodeId = new NodeId((uint)identifier, namespaceIndex);
            else if (identifier is Guid) m_nodeId = new NodeId((Guid)identifier, namespaceIndex);
            else if (identifier is byte[]) m_nodeId = new NodeId((byte[])identifier, namespaceIndex);
            else m_nodeId = new NodeId(Convert.ToString(identifier, CultureInfo.InvariantCulture), namespaceIndex);
            NamespaceUri = namespaceUri;
            ServerIndex = serverIndex;
        }

        public static ExpandedNodeId Null => new ExpandedNodeId();

        internal NodeId InnerNodeId => m_nodeId;
        public ushort NamespaceIndex => m_nodeId.NamespaceIndex;
        public object Identifier => m_nodeId.Identifier;
        public IdType IdType => m_nodeId.IdType;
        public string NamespaceUri { get; private set; }
        public uint ServerIndex { get; private set; }

        /// <summary>
        /// True when the id names its namespace by URI or lives on another server.
        /// </summary>
        public bool IsAbsolute => !string.IsNullOrEmpty(NamespaceUri) || ServerIndex > 0;
        public bool IsNull => string.IsNullOrEmpty(NamespaceUri) && ServerIndex == 0 && m_nodeId.IsNullNodeId;

        public static ExpandedNodeId Parse(string text)
        {
            var result = new ExpandedNodeId();
            if (string.IsNullOrEmpty(text)) return result;
            string rest = text;
            if (rest.StartsWith("svr=", StringComparison.Ordinal))
            {
                int semi = rest.IndexOf(';');
                result.ServerIndex = uint.Parse(rest.Substring(4, semi - 4), CultureInfo.InvariantCulture);
                rest = rest.Substring(semi + 1);
            }
            if (rest.StartsWith("nsu=", StringComparison.Ordinal))
            {
                int semi = rest.IndexOf(';');
                result.NamespaceUri = rest.Substring(4, semi - 4);
                rest = rest.Substring(semi + 1);
            }
            result.m_nodeId = NodeId.Parse(rest);
            return result;
        }

        /// <summary>
        /// The local node id, with a namespace URI turned into its index in the table; null when
        /// the id is on another server or its namespace is not in the table.
        /// </summary>
        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable namespaceTable)
        {
            if (ReferenceEquals(nodeId, null)) return null;
            if (nodeId.ServerIndex != 0) return null;
            if (string.IsNullOrEmpty(nodeId.NamespaceUri)) return nodeId.m_nodeId;
            int index = namespaceTable == null ? -1 : namespaceTable.GetIndex(nodeId.NamespaceUri);
            if (index < 0) return null;
            return CopyWithIndex(nodeId.m_nodeId, (ushort)index);
        }

        static NodeId CopyWithIndex(NodeId id, ushort index)
        {
            object identifier = id.Identifier;
            if (identifier is string) return new NodeId((string)identifier, index);
            if (identifier is Guid) return new NodeId((Guid)identifier, index);
            if (identifier is byte[]) return new NodeId((byte[])identifier, index);
            return new NodeId(Convert.ToUInt32(identifier), index);
        }

        public static implicit operator ExpandedNodeId(NodeId nodeId) => new ExpandedNodeId(nodeId);
        public static implicit operator ExpandedNodeId(uint value) => new ExpandedNodeId(value);
        public static implicit operator ExpandedNodeId(string text) => Parse(text);
        public static explicit operator ExpandedNodeId(byte[] value) => new ExpandedNodeId(new NodeId(value, 0));
        public static explicit operator NodeId(ExpandedNodeId nodeId) => nodeId == null ? null : nodeId.m_nodeId;

        public override string ToString()
        {
            var buffer = new StringBuilder();
            if (ServerIndex != 0) buffer.Append("svr=").Append(ServerIndex).Append(';');
            if (!string.IsNullOrEmpty(NamespaceUri)) buffer.Append("nsu=").Append(NamespaceUri).Append(';');
            buffer.Append(m_nodeId.ToString());
            return buffer.ToString();
        }

        public string ToString(string format, IFormatProvider formatProvider) => ToString();

        public override bool Equals(object obj)
        {
            if (obj is NodeId) return !IsAbsolute && m_nodeId.Equals(obj);
            var other = obj as ExpandedNodeId;
            if (ReferenceEquals(other, null)) return IsNull && obj == null;
            return other.NamespaceUri == NamespaceUri && other.ServerIndex == ServerIndex && m_nodeId.Equals(other.m_nodeId);
        }

        public override int GetHashCode() => m_nodeId.GetHashCode() ^ (NamespaceUri ?? "").GetHashCode();
        public int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj == null ? "" : obj.ToString());

        public static bool operator ==(ExpandedNodeId x, ExpandedNodeId y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return y.IsNull;
            if (ReferenceEquals(y, null)) return x.IsNull;
            return x.Equals(y);
        }

        public static bool operator !=(ExpandedNodeId x, ExpandedNodeId y) => !(x == y);
    }

    /// <summary>
    /// A browse name: a name in a namespace.
    /// </summary>
    public class QualifiedName : IFormattable
    {
        public QualifiedName() { }
        public QualifiedName(string name) : this(name, 0) { }
        public QualifiedName(string name, ushort namespaceIndex) { Name = name; NamespaceIndex = namespaceIndex; }

        public ushort NamespaceIndex { get; private set; }
        public string Name { get; private set; }

        public static bool IsNull(QualifiedName value) => ReferenceEquals(value, null) || (value.NamespaceIndex == 0 && string.IsNullOrEmpty(value.Name));

        /// <summary>
        /// Parses "2:Name" or "Name".
        /// </summary>
        public static QualifiedName Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return new QualifiedName();
            int colon = text.IndexOf(':');
            ushort ns;
            if (colon > 0 && ushort.TryParse(text.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out ns))
                return new QualifiedName(text.Substring(colon + 1), ns);
            return new QualifiedName(text);
        }

        public static implicit operator QualifiedName(string name) => new QualifiedName(name);

        public override string ToString() => NamespaceIndex == 0 ? Name : NamespaceIndex.ToString(CultureInfo.InvariantCulture) + ":" + Name;
        public string ToString(string format, IFormatProvider formatProvider) => ToString();

        public override bool Equals(object obj)
        {
            var other = obj as QualifiedName;
            if (ReferenceEquals(other, null)) return obj is string ? NamespaceIndex == 0 && Name == (string)obj : false;
            return other.NamespaceIndex == NamespaceIndex && other.Name == Name;
        }

        public override int GetHashCode() => (Name ?? "").GetHashCode() ^ NamespaceIndex;

        public static bool operator ==(QualifiedName x, QualifiedName y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return IsNull(y);
            if (ReferenceEquals(y, null)) return IsNull(x);
            return x.Equals(y);
        }

        public static bool operator !=(QualifiedName x, QualifiedName y) => !(x == y);
    }

    /// <summary>
    /// A text with its locale.
    /// </summary>
    public class LocalizedText : IFormattable
    {
        public LocalizedText() { }
        public LocalizedText(string text) { Text = text; }
        public LocalizedText(string locale, string text) { Locale = locale; Text = text; }

        public string Locale { get; private set; }
        public string Text { get; private set; }

        public static bool IsNullOrEmpty(LocalizedText value) => ReferenceEquals(value, null) || string.IsNullOrEmpty(value.Text);
        public static LocalizedText ToLocalizedText(string text) => new LocalizedText(text);
        public static implicit operator LocalizedText(string text) => new LocalizedText(text);

        public override string ToString() => Text;
        public string ToString(string format, IFormatProvider formatProvider) => Text;

        public override bool Equals(object obj)
        {
            if (obj is string) return Text == (string)obj;
            var other = obj as LocalizedText;
            return !ReferenceEquals(other, null) && other.Text == Text && other.Locale == Locale;
        }

        public override int GetHashCode() => (Text ?? "").GetHashCode();

        public static bool operator ==(LocalizedText x, LocalizedText y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return IsNullOrEmpty(y);
            if (ReferenceEquals(y, null)) return IsNullOrEmpty(x);
            return x.Equals(y);
        }

        public static bool operator !=(LocalizedText x, LocalizedText y) => !(x == y);
    }

    /// <summary>
    /// The bits that say how an aggregate value was produced.
    /// </summary>
    [Flags]
    public enum AggregateBits
    {
        Raw = 0,
        Calculated = 1,
        Interpolated = 2,
        DataSourceMask = 3,
        Partial = 4,
        ExtraData = 8,
        MultipleValues = 16
    }

    /// <summary>
    /// A 32-bit status code: the top two bits give the severity (good, uncertain, bad).
    /// </summary>
    public struct StatusCode : IComparable, IFormattable
    {
        const uint SeverityMask = 0xC0000000;
        const uint InfoTypeDataValue = 0x00000400;
        const uint AggregateMask = 0x0000001F;

        public StatusCode(uint code) { Code = code; }

        public uint Code { get; set; }

        public AggregateBits AggregateBits
        {
            get { return (Code & InfoTypeDataValue) == 0 ? AggregateBits.Raw : (AggregateBits)(Code & AggregateMask); }
            set { Code = (Code & ~AggregateMask) | InfoTypeDataValue | ((uint)value & AggregateMask); }
        }

        public static bool IsGood(StatusCode code) => (code.Code & SeverityMask) == 0;
        public static bool IsNotGood(StatusCode code) => (code.Code & SeverityMask) != 0;
        public static bool IsUncertain(StatusCode code) => (code.Code & SeverityMask) == StatusCodes.Uncertain;
        public static bool IsBad(StatusCode code) => (code.Code & StatusCodes.Bad) != 0;
        public static bool IsNotBad(StatusCode code) => (code.Code & StatusCodes.Bad) == 0;

        public static implicit operator StatusCode(uint code) => new StatusCode(code);
        public static explicit operator uint(StatusCode code) => code.Code;

        public override string ToString()
        {
            string name = StatusCodes.GetBrowseName(Code & 0xFFFF0000);
            return string.IsNullOrEmpty(name) ? string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", Code) : name;
        }

        public string ToString(string format, IFormatProvider formatProvider) => ToString();
        public int CompareTo(object obj) => obj is StatusCode ? Code.CompareTo(((StatusCode)obj).Code) : 1;
        public override bool Equals(object obj) => obj is StatusCode && ((StatusCode)obj).Code == Code || obj is uint && (uint)obj == Code;
        public override int GetHashCode() => Code.GetHashCode();
        public static bool operator ==(StatusCode x, StatusCode y) => x.Code == y.Code;
        public static bool operator !=(StatusCode x, StatusCode y) => x.Code != y.Code;
        public static bool operator ==(StatusCode x, uint y) => x.Code == y;
        public static bool operator !=(StatusCode x, uint y) => x.Code != y;
    }

    /// <summary>
    /// The data type, array rank and built-in type of a value.
    /// </summary>
    public class TypeInfo
    {
        public TypeInfo(BuiltInType builtInType, int valueRank) { BuiltInType = builtInType; ValueRank = valueRank; }

        public static readonly TypeInfo Unknown = new TypeInfo(BuiltInType.Null, ValueRanks.Any);

        public BuiltInType BuiltInType { get; private set; }
        public int ValueRank { get; private set; }

        static readonly Dictionary<Type, BuiltInType> s_types = new Dictionary<Type, BuiltInType>
        {
            { typeof(bool), BuiltInType.Boolean }, { typeof(sbyte), BuiltInType.SByte }, { typeof(byte), BuiltInType.Byte },
            { typeof(short), BuiltInType.Int16 }, { typeof(ushort), BuiltInType.UInt16 }, { typeof(int), BuiltInType.Int32 },
            { typeof(uint), BuiltInType.UInt32 }, { typeof(long), BuiltInType.Int64 }, { typeof(ulong), BuiltInType.UInt64 },
            { typeof(float), BuiltInType.Float }, { typeof(double), BuiltInType.Double }, { typeof(string), BuiltInType.String },
            { typeof(DateTime), BuiltInType.DateTime }, { typeof(Guid), BuiltInType.Guid }, { typeof(byte[]), BuiltInType.ByteString },
            { typeof(XmlElement), BuiltInType.XmlElement }, { typeof(NodeId), BuiltInType.NodeId },
            { typeof(ExpandedNodeId), BuiltInType.ExpandedNodeId }, { typeof(StatusCode), BuiltInType.StatusCode },
            { typeof(QualifiedName), BuiltInType.QualifiedName }, { typeof(LocalizedText), BuiltInType.LocalizedText },
            { typeof(ExtensionObject), BuiltInType.ExtensionObject }, { typeof(DataValue), BuiltInType.DataValue },
            { typeof(Variant), BuiltInType.Variant }, { typeof(DiagnosticInfo), BuiltInType.DiagnosticInfo },
            { typeof(decimal), BuiltInType.Double }
        };

        /// <summary>
        /// The type of a value: its built-in type and its array rank (scalar, one dimension, or the
        /// rank of a Matrix).
        /// </summary>
        public static TypeInfo Construct(object value)
        {
            if (value == null) return Unknown;
            if (value is Matrix) return new TypeInfo(((Matrix)value).TypeInfo.BuiltInType, ((Matrix)value).Dimensions.Length);
            if (value is Variant) return Construct(((Variant)value).Value);
            Type type = value.GetType();
            if (type != typeof(byte[]) && type.IsArray)
                return new TypeInfo(GetBuiltInType(type.GetElementType()), type.GetArrayRank() == 1 ? ValueRanks.OneDimension : type.GetArrayRank());
            if (value is IEncodeable) return new TypeInfo(BuiltInType.ExtensionObject, ValueRanks.Scalar);
            if (type.IsEnum) return new TypeInfo(BuiltInType.Int32, ValueRanks.Scalar);
            return new TypeInfo(GetBuiltInType(type), ValueRanks.Scalar);
        }

        public static BuiltInType GetBuiltInType(Type type)
        {
            BuiltInType builtInType;
            if (type == null) return BuiltInType.Null;
            if (s_types.TryGetValue(type, out builtInType)) return builtInType;
            if (type.IsEnum) return BuiltInType.Enumeration;
            if (typeof(IEncodeable).IsAssignableFrom(type)) return BuiltInType.ExtensionObject;
            if (type == typeof(object)) return BuiltInType.Variant;
            return BuiltInType.Null;
        }

        /// <summary>
        /// The built-in type behind a data type id; subtypes of the numeric types are not known
        /// here and give Null.
        /// </summary>
        public static BuiltInType GetBuiltInType(NodeId datatypeId)
        {
            if (datatypeId == null || datatypeId.NamespaceIndex != 0 || datatypeId.IdType != IdType.Numeric) return BuiltInType.Null;
            uint id = (uint)datatypeId.Identifier;
            if (id <= (uint)BuiltInType.DiagnosticInfo) return (BuiltInType)id;
            switch (id)
            {
                case DataTypes.Number: return BuiltInType.Number;
                case DataTypes.Integer: return BuiltInType.Integer;
                case DataTypes.UInteger: return BuiltInType.UInteger;
                case DataTypes.Enumeration: return BuiltInType.Enumeration;
                case DataTypes.Structure: return BuiltInType.ExtensionObject;
                case DataTypes.BaseDataType: return BuiltInType.Variant;
            }
            return BuiltInType.ExtensionObject;
        }

        public static BuiltInType GetBuiltInType(NodeId datatypeId, object typeTree) => GetBuiltInType(datatypeId);

        /// <summary>
        /// The data type id of a CLR type (the built-in type's id).
        /// </summary>
        public static NodeId GetDataTypeId(Type type)
        {
            BuiltInType builtInType = GetBuiltInType(type);
            if (builtInType == BuiltInType.Null && type != null && type.IsArray) builtInType = GetBuiltInType(type.GetElementType());
            return GetDataTypeId(builtInType);
        }

        public static NodeId GetDataTypeId(object value)
        {
            if (value == null) return NodeId.Null;
            if (value is Type) return GetDataTypeId((Type)value);
            return GetDataTypeId(Construct(value));
        }

        public static NodeId GetDataTypeId(TypeInfo typeInfo) => GetDataTypeId(typeInfo.BuiltInType);

        public static NodeId GetDataTypeId(BuiltInType builtInType)
        {
            switch (builtInType)
            {
                case BuiltInType.Null: return NodeId.Null;
                case BuiltInType.Variant: return DataTypeIds.BaseDataType;
                case BuiltInType.ExtensionObject: return DataTypeIds.Structure;
                case BuiltInType.Number: return new NodeId(DataTypes.Number);
                case BuiltInType.Integer: return new NodeId(DataTypes.Integer);
                case BuiltInType.UInteger: return new NodeId(DataTypes.UInteger);
                case BuiltInType.Enumeration: return new NodeId(DataTypes.Enumeration);
            }
            return new NodeId((uint)builtInType);
        }

        /// <summary>
        /// The type of the value when it fits the expected data type and value rank, else null.
        /// A null value fits as the expected type.
        /// </summary>
        public static TypeInfo IsInstanceOfDataType(object value, NodeId expectedDataTypeId, int expectedValueRank, NamespaceTable namespaceUris, object typeTree)
        {
            BuiltInType expected = GetBuiltInType(expectedDataTypeId);
            if (value == null) return new TypeInfo(expected, expectedValueRank);
            TypeInfo info = Construct(value);
            if (expectedValueRank == ValueRanks.Scalar && info.ValueRank != ValueRanks.Scalar) return null;
            if (expectedValueRank >= ValueRanks.OneDimension && info.ValueRank == ValueRanks.Scalar) return null;
            bool fits = expected == BuiltInType.Null || expected == BuiltInType.Variant || expected == info.BuiltInType
                || (expected == BuiltInType.Number && info.BuiltInType >= BuiltInType.SByte && info.BuiltInType <= BuiltInType.Double)
                || (expected == BuiltInType.Integer && info.BuiltInType >= BuiltInType.SByte && info.BuiltInType <= BuiltInType.UInt64)
                || (expected == BuiltInType.Enumeration && info.BuiltInType == BuiltInType.Int32);
            return fits ? info : null;
        }

        public override string ToString() => ValueRank == ValueRanks.Scalar ? BuiltInType.ToString() : BuiltInType + "[]";
    }

    /// <summary>
    /// A value of any built-in type.
    /// </summary>
    public struct Variant : IFormattable
    {
        object m_value;
        TypeInfo m_typeInfo;

        public Variant(object value)
        {
            m_value = value is Variant ? ((Variant)value).Value : value;
            m_typeInfo = TypeInfo.Construct(m_value);
        }

        public Variant(object value, TypeInfo typeInfo)
        {
            m_value = value;
            m_typeInfo = typeInfo;
        }

        public static readonly Variant Null = new Variant(null);

        public object Value
        {
            get { return m_value; }
            set { m_value = value; m_typeInfo = TypeInfo.Construct(value); }
        }

        public TypeInfo TypeInfo => m_typeInfo ?? TypeInfo.Unknown;

        public override string ToString() => m_value == null ? "(null)" : Convert.ToString(m_value, CultureInfo.InvariantCulture);
        public string ToString(string format, IFormatProvider formatProvider) => ToString();
        public override bool Equals(object obj) => obj is Variant && Utils.IsEqual(m_value, ((Variant)obj).m_value);
        public override int GetHashCode() => m_value == null ? 0 : m_value.GetHashCode();
        public static bool operator ==(Variant x, Variant y) => x.Equals(y);
        public static bool operator !=(Variant x, Variant y) => !x.Equals(y);
    }

    /// <summary>
    /// A value with its status and timestamps.
    /// </summary>
    public class DataValue
    {
        public DataValue() { }
        public DataValue(Variant value) { WrappedValue = value; }
        public DataValue(StatusCode statusCode) { StatusCode = statusCode; }
        public DataValue(Variant value, StatusCode statusCode) : this(value) { StatusCode = statusCode; }
        public DataValue(Variant value, StatusCode statusCode, DateTime sourceTimestamp) : this(value, statusCode) { SourceTimestamp = sourceTimestamp; }
        public DataValue(Variant value, StatusCode statusCode, DateTime sourceTimestamp, DateTime serverTimestamp) : this(value, statusCode, sourceTimestamp) { ServerTimestamp = serverTimestamp; }

        public Variant WrappedValue { get; set; }

        public object Value
        {
            get { return WrappedValue.Value; }
            set { WrappedValue = new Variant(value); }
        }

        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }
        public ushort SourcePicoseconds { get; set; }
        public ushort ServerPicoseconds { get; set; }

        public static bool IsGood(DataValue value) => value != null && StatusCode.IsGood(value.StatusCode);
        public static bool IsBad(DataValue value) => value == null || StatusCode.IsBad(value.StatusCode);

        public override string ToString() => WrappedValue.ToString();
    }

    /// <summary>
    /// A structured value: its encoding id and either the decoded object or its encoded body.
    /// </summary>
    public class ExtensionObject
    {
        public ExtensionObject() { TypeId = ExpandedNodeId.Null; }
        public ExtensionObject(ExpandedNodeId typeId) { TypeId = typeId; }
        public ExtensionObject(ExpandedNodeId typeId, object body) { TypeId = typeId; Body = body; }
        public ExtensionObject(object body)
        {
            Body = body;
            var encodeable = body as IEncodeable;
            TypeId = encodeable != null ? encodeable.TypeId : ExpandedNodeId.Null;
        }

        public ExpandedNodeId TypeId { get; set; }
        public object Body { get; set; }

        public ExtensionObjectEncoding Encoding
        {
            get
            {
                if (Body is byte[]) return ExtensionObjectEncoding.Binary;
                if (Body is XmlElement) return ExtensionObjectEncoding.Xml;
                if (Body is IEncodeable) return ExtensionObjectEncoding.EncodeableObject;
                return ExtensionObjectEncoding.None;
            }
        }

        public static bool IsNull(ExtensionObject value) => value == null || (NodeId.IsNull(value.TypeId) && value.Body == null);

        public static object ToEncodeable(ExtensionObject value) => value == null ? null : value.Body as IEncodeable;

        public override bool Equals(object obj)
        {
            var other = obj as ExtensionObject;
            return other != null && other.TypeId == TypeId && Utils.IsEqual(other.Body, Body);
        }

        public override int GetHashCode() => TypeId == null ? 0 : TypeId.GetHashCode();
        public override string ToString() => Body == null ? "(null)" : Body.ToString();
    }

    public enum ExtensionObjectEncoding
    {
        None = 0,
        Binary = 1,
        Xml = 2,
        EncodeableObject = 3
    }

    /// <summary>
    /// A Guid as the stack decodes it from a message.
    /// </summary>
    public struct Uuid
    {
        readonly Guid m_guid;

        public Uuid(Guid guid) { m_guid = guid; }

        public static implicit operator Uuid(Guid guid) => new Uuid(guid);
        public static implicit operator Guid(Uuid uuid) => uuid.m_guid;

        public override string ToString() => m_guid.ToString();
    }

    /// <summary>
    /// A multi-dimensional array held as its flat elements and its dimensions.
    /// </summary>
    public class Matrix
    {
        public Matrix(Array elements, BuiltInType builtInType, params int[] dimensions)
        {
            Elements = elements;
            Dimensions = dimensions;
            TypeInfo = new TypeInfo(builtInType, dimensions.Length);
        }

        public Array Elements { get; private set; }
        public int[] Dimensions { get; private set; }
        public TypeInfo TypeInfo { get; private set; }

        /// <summary>
        /// The elements as a CLR array of the matrix's rank.
        /// </summary>
        public Array ToArray()
        {
            Array result = Array.CreateInstance(Elements.GetType().GetElementType(), Dimensions);
            int[] index = new int[Dimensions.Length];
            for (int ii = 0; ii < Elements.Length; ii++)
            {
                int remainder = ii;
                for (int d = Dimensions.Length - 1; d >= 0; d--)
                {
                    index[d] = remainder % Dimensions[d];
                    remainder /= Dimensions[d];
                }
                result.SetValue(Elements.GetValue(ii), index);
            }
            return result;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Matrix;
            return other != null && Utils.IsEqual(other.Elements, Elements) && Utils.IsEqual(other.Dimensions, Dimensions);
        }

        public override int GetHashCode() => Elements.Length;
    }

    /// <summary>
    /// Extra information about an error.
    /// </summary>
    public class DiagnosticInfo
    {
        public int SymbolicId { get; set; } = -1;
        public int NamespaceUri { get; set; } = -1;
        public int LocalizedText { get; set; } = -1;
        public string AdditionalInfo { get; set; }
        public StatusCode InnerStatusCode { get; set; }
        public DiagnosticInfo InnerDiagnosticInfo { get; set; }
    }

    /// <summary>
    /// An index range into an array ("1:3") or into a string.
    /// </summary>
    public struct NumericRange : IFormattable
    {
        public NumericRange(int begin) { Begin = begin; End = -1; m_subRanges = null; }
        public NumericRange(int begin, int end) { Begin = begin; End = end; m_subRanges = null; }

        NumericRange[] m_subRanges;

        public int Begin { get; set; }
        public int End { get; set; }
        public NumericRange[] SubRanges { get { return m_subRanges; } set { m_subRanges = value; } }

        public static NumericRange Empty => new NumericRange(-1, -1);

        /// <summary>
        /// The number of dimensions the range has (0 when empty).
        /// </summary>
        public int Dimensions => IsEmpty ? 0 : (m_subRanges == null ? 1 : m_subRanges.Length);

        public bool IsEmpty => Begin == -1 && End == -1;
        public int Count => Begin == -1 ? 0 : (End == -1 ? 1 : End - Begin + 1);

        public static NumericRange Parse(string text)
        {
            NumericRange range;
            ServiceResult result = Validate(text, out range);
            if (ServiceResult.IsBad(result)) throw new ServiceResultException(result.Code, "Invalid index range: " + text);
            return range;
        }

        /// <summary>
        /// Parses "n", "n:m" and comma separated ranges for several dimensions.
        /// </summary>
        public static ServiceResult Validate(string text, out NumericRange range)
        {
            range = Empty;
            if (string.IsNullOrEmpty(text)) return ServiceResult.Good;
            string[] dimensions = text.Split(',');
            var ranges = new List<NumericRange>();
            foreach (string dimension in dimensions)
            {
                int begin, end = -1;
                string[] parts = dimension.Split(':');
                if (parts.Length > 2 || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out begin))
                    return new ServiceResult(StatusCodes.BadIndexRangeInvalid);
                if (parts.Length == 2 && (!int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out end) || end <= begin))
                    return new ServiceResult(StatusCodes.BadIndexRangeInvalid);
                ranges.Add(new NumericRange(begin, end));
            }
            range = ranges[0];
            if (ranges.Count > 1) range.SubRanges = ranges.ToArray();
            return ServiceResult.Good;
        }

        /// <summary>
        /// Replaces the value with the part of it inside the range (arrays and strings).
        /// </summary>
        public StatusCode ApplyRange(ref object value)
        {
            if (IsEmpty || value == null) return StatusCodes.Good;
            if (value is string)
            {
                var text = (string)value;
                if (Begin >= text.Length) { value = null; return StatusCodes.BadIndexRangeNoData; }
                value = text.Substring(Begin, Math.Min(Count, text.Length - Begin));
                return StatusCodes.Good;
            }
            var array = value as Array;
            if (array == null || array.Rank != 1) return StatusCodes.BadIndexRangeInvalid;
            if (Begin >= array.Length) { value = null; return StatusCodes.BadIndexRangeNoData; }
            int count = Math.Min(Count, array.Length - Begin);
            Array part = Array.CreateInstance(array.GetType().GetElementType(), count);
            Array.Copy(array, Begin, part, 0, count);
            value = part;
            return StatusCodes.Good;
        }

        /// <summary>
        /// Writes the source elements into the range of the destination array.
        /// </summary>
        public StatusCode UpdateRange(ref object dst, object src)
        {
            var target = dst as Array;
            var source = src as Array;
            if (target == null || source == null) return StatusCodes.BadIndexRangeInvalid;
            if (Begin + source.Length > target.Length || (End != -1 && source.Length != Count)) return StatusCodes.BadIndexRangeNoData;
            Array copy = (Array)target.Clone();
            Array.Copy(source, 0, copy, Begin, source.Length);
            dst = copy;
            return StatusCodes.Good;
        }

        public override string ToString()
        {
            if (IsEmpty) return string.Empty;
            if (m_subRanges != null)
            {
                var parts = new List<string>();
                foreach (var sub in m_subRanges) parts.Add(sub.ToString());
                return string.Join(",", parts);
            }
            return End == -1 ? Begin.ToString(CultureInfo.InvariantCulture) : Begin.ToString(CultureInfo.InvariantCulture) + ":" + End.ToString(CultureInfo.InvariantCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider) => ToString();
        public override bool Equals(object obj) => obj is NumericRange && ((NumericRange)obj).ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
        public static bool operator ==(NumericRange x, NumericRange y) => x.Equals(y);
        public static bool operator !=(NumericRange x, NumericRange y) => !x.Equals(y);
    }

    /// <summary>
    /// An ordered table of namespace URIs whose index is the namespace index of a node id.
    /// </summary>
    public class StringTable
    {
        readonly List<string> m_strings = new List<string>();

        public StringTable() { }
        public StringTable(IEnumerable<string> strings) { m_strings.AddRange(strings); }

        public int Count { get { lock (m_strings) return m_strings.Count; } }

        public string GetString(uint index)
        {
            lock (m_strings) return index < m_strings.Count ? m_strings[(int)index] : null;
        }

        public int GetIndex(string value)
        {
            lock (m_strings) return m_strings.IndexOf(value);
        }

        public ushort GetIndexOrAppend(string value)
        {
            lock (m_strings)
            {
                int index = m_strings.IndexOf(value);
                if (index < 0) { m_strings.Add(value); index = m_strings.Count - 1; }
                return (ushort)index;
            }
        }

        public int Append(string value)
        {
            lock (m_strings) { m_strings.Add(value); return m_strings.Count - 1; }
        }

        public void Update(IEnumerable<string> strings)
        {
            lock (m_strings) { m_strings.Clear(); m_strings.AddRange(strings); }
        }

        public string[] ToArray()
        {
            lock (m_strings) return m_strings.ToArray();
        }
    }

    public class NamespaceTable : StringTable
    {
        public NamespaceTable() { Append(Namespaces.OpcUa); }
        public NamespaceTable(IEnumerable<string> namespaceUris) : base(namespaceUris) { }
    }
}
