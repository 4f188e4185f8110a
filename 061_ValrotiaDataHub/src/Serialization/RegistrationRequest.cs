using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Collects sign-up data across several steps. Plans, regions, payment methods and languages are
  /// referenced by name, not by id.
  /// </summary>
  public class RegistrationRequest {
    /// <summary>
    /// For non-registered user sessions, guarantees a single active registration request
    /// </summary>
    [XmlElement("TrackingId")]
    public Guid TrackingId { get; set; }

    /// <summary>
    /// User name
    /// </summary>
    [XmlElement("UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// User's first name
    /// </summary>
    [XmlElement("FirstName")]
    public string FirstName { get; set; }

    [XmlElement("LastName")]
    public string LastName { get; set; }

    [XmlElement("Phone")]
    public string Phone { get; set; }

    [XmlElement("EmailAddress")]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Reuses the MailingAddress shape, so its child elements match those in BillingInvoiceInfo.
    /// </summary>
    [XmlElement("MailingAddress")]
    public MailingAddress MailingAddress { get; set; }
    /// <summary>
    /// Cloud service type by name
    /// </summary>
    [XmlElement("ServiceType")]
    public string ServiceType { get; set; }

    /// <summary>
    /// Cloud service region by name
    /// </summary>
    [XmlElement("ServiceRegion")]
    public string ServiceRegion { get; set; }

    /// <summary>
    /// Payment method by name
    /// </summary>
    [XmlElement("PaymentMethod")]
    public string PaymentMethod { get; set; }

    /// <summary>
    /// Language name
    /// </summary>
    [XmlElement("Language")]
    public string Language { get; set; }

    /// <summary>
    /// Kept as an opaque string; this type neither creates it nor checks it.
    /// </summary>
    [XmlElement("ValidationToken")]
    public string ValidationToken { get; set; }

    /// <summary>
    /// Always written; until it is set, the request reads back as not finished.
    /// </summary>
    [XmlElement("IsFinished")]
    public bool IsFinished { get; set; }

    /// <summary>
    /// If not completed, the name of the step in the registration process last completed
    /// </summary>
    [XmlElement("ProgressThroughStep")]
    public string ProgressThroughStep { get; set; }
  } // end class RegistrationRequest
} // end namespace
