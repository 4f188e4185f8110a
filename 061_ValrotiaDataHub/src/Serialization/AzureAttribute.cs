using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Key/value pair serialization of AzureAttribute format
  /// </summary>
  public class AzureAttribute {

    /// <summary>
    /// Key is written as an attribute and Value as a child element, unlike KeyValue.
    /// </summary>
    [XmlAttribute("Key")]
    public string Key { get; set; }

    [XmlElement("Value")]
    public string Value { get; set; }
  } // end AzureAttribute


} // end namespace
