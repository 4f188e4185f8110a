/*
 * Plain XML-serializable record for one language; all four string properties are written as
 * attributes of its element, and a null one is simply left out.
 */
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    public class Language
    {
        [XmlAttribute("Code")]
        public string Code { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("LocalizedName")]
        public string LocalizedName { get; set; }
        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }
    }
}
