using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a generic key/value pair
  /// </summary>
  public class KeyValue {
    /// <summary>
    /// Key and Value are both child elements. AzureAttribute, by contrast, writes its key as an
    /// attribute.
    /// </summary>
    [XmlElement("Key")]
    public string Key { get; set; }

    [XmlElement("Value")]
    public string Value { get; set; }
  } // end class KeyValue
} // end namespace
