/*
 * Holds a postal address as seven optional strings that XmlSerializer writes as child elements.
 * BillingInvoiceInfo and RegistrationRequest nest it as their MailingAddress element, and nothing
 * here validates or requires any field.
 */
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a mailing address record
  /// </summary>
  public class MailingAddress {
    [XmlElement("FullName")]
    public string FullName { get; set; }

    [XmlElement("AddressLine1")]
    public string AddressLine1 { get; set; }

    [XmlElement("AddressLine2")]
    public string AddressLine2 { get; set; }

    [XmlElement("City")]
    public string City { get; set; }

    [XmlElement("Region")]
    public string Region { get; set; }

    [XmlElement("PostalCode")]
    public string PostalCode { get; set; }

    [XmlElement("Country")]
    public string Country { get; set; }
  } // end MailingAddress
} // end namespace
