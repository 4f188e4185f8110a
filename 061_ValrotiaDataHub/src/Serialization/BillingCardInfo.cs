using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents stored information about a billing card associated with an Organization.
  /// </summary>
  public class BillingCardInfo {
    /// <summary>
    /// Attribute names fix the XML element names, so renaming a property keeps stored documents
    /// readable only if the name string stays.
    /// </summary>
    [XmlElement("CardType")]
    public string CardType { get; set; }

    [XmlElement("CardNumber")]
    public string CardNumber { get; set; }

    [XmlElement("CardToken")]
    public string CardToken { get; set; }
  } // end BillingCardInfo
} // end namespace
