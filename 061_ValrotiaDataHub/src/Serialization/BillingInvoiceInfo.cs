using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents stored information about how to invoice an organization for cloud services.
  /// </summary>
  public class BillingInvoiceInfo {
    [XmlElement("ContactName")]
    public string ContactName { get; set; }

    [XmlElement("ContactEmailAddress")]
    public string ContactEmailAddress { get; set; }

    [XmlElement("ContactPhone")]
    public string ContactPhone { get; set; }

    [XmlElement("PurchaseOrder")]
    public string PurchaseOrder { get; set; }

    [XmlElement("DeliveryEmailAddress")]
    public string DeliveryEmailAddress { get; set; }

    /// <summary>
    /// Nested as a child element; a null address writes no MailingAddress element.
    /// </summary>
    [XmlElement("MailingAddress")]
    public MailingAddress MailingAddress { get; set; }
  } // end BillingInvoiceInfo
} // end namespace
