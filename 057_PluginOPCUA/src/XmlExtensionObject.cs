/*
 * Wraps an ExtensionObject together with its binary type description so both can be written as one
 * XML text and read back. EncodeToXml serializes the object with XmlSerializer and strips the XML
 * declaration. DecodeFromXml deserializes such text and rebuilds FieldValues, which is never
 * written to XML, by passing the structured type and extension object to ExDecoder.Decode.
 */
namespace Plugin_OPCUA {
    using Opc.Ua;
    using Opc.Ua.Client;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Linq;

    [Serializable]
    [XmlRoot]
    public class XmlExtensionObject {
        [XmlElement]
        public ExtensionObject ExtensionObject;
        [XmlIgnore]
        public List<FieldValue> FieldValues;
        [XmlElement]
        public Opc.Ua.Schema.Binary.TypeDescription TypeDescription;

        public XmlExtensionObject() {
            FieldValues = new List<FieldValue>();
        }

        public static XmlExtensionObject DecodeFromXml(Session session, string xml) {
            XmlExtensionObject xmlExtensionObject = null;
            // Any text not beginning with this root element tag yields null without decoding.
            if (xml.StartsWith("<XmlExtensionObject")) {
                var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(XmlExtensionObject));
                xmlExtensionObject = (XmlExtensionObject)xmlSerializer.Deserialize(memoryStream);
                // The as cast gives null when the description is not a StructuredType.
                xmlExtensionObject.FieldValues = ExDecoder.Decode(session, xmlExtensionObject.TypeDescription as Opc.Ua.Schema.Binary.StructuredType, xmlExtensionObject.ExtensionObject).ToList();
            }
            return xmlExtensionObject;
        }

        public string EncodeToXml(Session session) {
            Type type = GetType();

            var memoryStream = new MemoryStream();
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(type);
            var textWriter = new StreamWriter(memoryStream);
            xmlSerializer.Serialize(textWriter, this);
            var arrays = new byte[memoryStream.Length];
            memoryStream.Position = 0;
            memoryStream.Read(arrays, 0, (int)memoryStream.Length);
            string xml = Encoding.UTF8.GetString(arrays);
            textWriter.Close();
            // Removes each processing instruction and the whitespace after it, so the result
            // starts with the root element tag that DecodeFromXml checks for.
            return Regex.Replace(xml, "<\\?[^\\?]+\\?>[ \\t\\n\\r]*", "");
        }
    }
}
