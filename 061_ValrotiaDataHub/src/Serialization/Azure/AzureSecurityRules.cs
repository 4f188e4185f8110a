/*
 * Defines XML-serializable Azure network security rule records: a container for a list of rules,
 * each with name, priority, protocol, direction, access, and port and address ranges. An attribute
 * tags each range property with an edit flag name. The single-value ranges stay out of XML, while
 * their list forms are written as wrapped arrays.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Azure
{
    public class AzureSecurityRules
    {
        /// <summary>
        /// XmlElement on a list writes each rule as a repeated AzureSecurityRule element directly
        /// under the root, with no wrapping element.
        /// </summary>
        [XmlElement("AzureSecurityRule")]
        public List<AzureSecurityRule> Items { get; set; }

        public AzureSecurityRules()
        {
            Items = new List<AzureSecurityRule>();
        }
    }

    public class AzureSecurityRule
    {
        /// <summary>
        /// EditFlags is written as an XML attribute of the rule element. The properties below carry
        /// flag names through AzureSecurityRuleEditFlagAttribute.
        /// </summary>
        [XmlAttribute("EditFlags")]
        public int EditFlags { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("Priority")]
        public int Priority { get; set; }
        [XmlElement("Protocol")]
        public string Protocol { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
        [XmlElement("Direction")]
        public string Direction { get; set; }
        [XmlElement("Access")]
        public string Access { get; set; }

        /// <summary>
        /// The single-value range and prefix properties are XmlIgnore, so they are never written to
        /// or read from XML.
        /// </summary>
        [XmlIgnore]
        [AzureSecurityRuleEditFlag("IsDestinationPortEditable")]
        public string DestinationPortRange { get; set; }
        [XmlIgnore]
        [AzureSecurityRuleEditFlag("IsDestinationAddressEditable")]
        public string DestinationAddressPrefix { get; set; }
        [XmlIgnore]
        [AzureSecurityRuleEditFlag("IsSourcePortEditable")]
        public string SourcePortRange { get; set; }
        [XmlIgnore]
        [AzureSecurityRuleEditFlag("IsSourceAddressEditable")]
        public string SourceAddressPrefix { get; set; }

        /// <summary>
        /// Written as a DestinationPortRanges element with one string child per entry. It shares
        /// its edit flag name with the singular DestinationPortRange.
        /// </summary>
        [XmlArray(ElementName = "DestinationPortRanges")]
        [XmlArrayItem("string")]
        [AzureSecurityRuleEditFlag("IsDestinationPortEditable")]
        public List<string> DestinationPortRanges { get; set; }
        [XmlArray(ElementName = "DestinationAddressPrefixes")]
        [XmlArrayItem("string")]
        [AzureSecurityRuleEditFlag("IsDestinationAddressEditable")]
        public List<string> DestinationAddressPrefixes { get; set; }
        [XmlArray(ElementName = "SourcePortRanges")]
        [XmlArrayItem("string")]
        [AzureSecurityRuleEditFlag("IsSourcePortEditable")]
        public List<string> SourcePortRanges { get; set; }
        [XmlArray(ElementName = "SourceAddressPrefixes")]
        [XmlArrayItem("string")]
        [AzureSecurityRuleEditFlag("IsSourceAddressEditable")]
        public List<string> SourceAddressPrefixes { get; set; }

        /// <summary>
        /// The four lists start empty, so a rule built in code, or deserialized without those
        /// elements, never has null lists.
        /// </summary>
        public AzureSecurityRule()
        {
            DestinationPortRanges = new List<string>();
            DestinationAddressPrefixes = new List<string>();
            SourcePortRanges = new List<string>();
            SourceAddressPrefixes = new List<string>();
        }

        public override string ToString()
        {
            return "AzureSecurityRule: " + Name;
        }
    }

    /// <summary>
    /// Limited to properties. It stores a flag name that reflection can read back through Flag.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class AzureSecurityRuleEditFlagAttribute : System.Attribute
    {
        private readonly string _flag;

        public string Flag
        {
            get { return _flag; }
        }

        /// <summary>
        /// The parameterless form leaves Flag null.
        /// </summary>
        public AzureSecurityRuleEditFlagAttribute() : this(null)
        {
        }

        public AzureSecurityRuleEditFlagAttribute(string flag)
        {
            _flag = flag;
        }

        public override string ToString()
        {
            return "AzureSecurityRuleEditFlagAttribute: " + Flag;
        }
    }
}
