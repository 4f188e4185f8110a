/*
 * The root group, which also keeps any XML elements the serializer does not recognize.
 */
using System.Xml;
using System.Xml.Serialization;

namespace WebApplicationManager
{
    [XmlRoot]
    public class ConfigurationSet : ConfigurationGroup
    {
        [XmlAnyElement]
        public XmlElement[] UnrecognizedMembers;

        public ConfigurationSet()
        {

        }
    }
}
