// Stand-in for the OPC binary type dictionary classes of the OPC UA .NET stack (not served): the
// XML schema that describes the fields of a server's structures, as the OPC UA plugin's structure
// expanders (057) read it. They are plain XML-serializable data classes.
using System.Xml;
using System.Xml.Serialization;

namespace Opc.Ua.Schema.Binary
{
    public class Documentation
    {
        [XmlText] public string[] Text { get; set; }
        [XmlAnyElement] public XmlElement[] Any { get; set; }
    }

    public enum SwitchOperand { Equals, GreaterThan, LessThan, GreaterThanOrEqual, LessThanOrEqual, NotEqual }

    [XmlRoot("TypeDictionary", Namespace = "http://opcfoundation.org/BinarySchema/")]
    public class TypeDictionary
    {
        [XmlElement("Documentation")] public Documentation Documentation { get; set; }
        [XmlElement("OpaqueType", typeof(OpaqueType))]
        [XmlElement("EnumeratedType", typeof(EnumeratedType))]
        [XmlElement("StructuredType", typeof(StructuredType))]
        public TypeDescription[] Items { get; set; }
        [XmlAttribute] public string TargetNamespace { get; set; }
        [XmlAttribute] public string DefaultByteOrder { get; set; }
    }

    public class TypeDescription
    {
        [XmlElement("Documentation")] public Documentation Documentation { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAnyAttribute] public XmlAttribute[] AnyAttr { get; set; }
    }

    public class OpaqueType : TypeDescription
    {
        [XmlAttribute] public int LengthInBits { get; set; }
        [XmlIgnore] public bool LengthInBitsSpecified { get; set; }
    }

    public class EnumeratedValue
    {
        [XmlElement("Documentation")] public Documentation Documentation { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int Value { get; set; }
        [XmlIgnore] public bool ValueSpecified { get; set; }
    }

    public class EnumeratedType : OpaqueType
    {
        [XmlElement("EnumeratedValue")] public EnumeratedValue[] EnumeratedValue { get; set; }
    }

    public class StructuredType : TypeDescription
    {
        [XmlElement("Field")] public FieldType[] Field { get; set; }
    }

    /// <summary>
    /// One field of a structure: its name, type, and the length, switch and terminator rules
    /// that decide how it is encoded.
    /// </summary>
    public class FieldType
    {
        [XmlElement("Documentation")] public Documentation Documentation { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public XmlQualifiedName TypeName { get; set; }
        [XmlAttribute] public uint Length { get; set; }
        [XmlIgnore] public bool LengthSpecified { get; set; }
        [XmlAttribute] public string LengthField { get; set; }
        [XmlAttribute] public bool IsLengthInBytes { get; set; }
        [XmlAttribute] public string SwitchField { get; set; }
        [XmlAttribute] public uint SwitchValue { get; set; }
        [XmlIgnore] public bool SwitchValueSpecified { get; set; }
        [XmlAttribute] public SwitchOperand SwitchOperand { get; set; }
        [XmlIgnore] public bool SwitchOperandSpecified { get; set; }
        [XmlAttribute(DataType = "hexBinary")] public byte[] Terminator { get; set; }
        [XmlAnyAttribute] public XmlAttribute[] AnyAttr { get; set; }
    }
}
