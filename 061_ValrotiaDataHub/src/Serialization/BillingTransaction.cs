/*
 * Holds one billing transaction record as a plain property bag that XmlSerializer maps to and from
 * XML. It has no behavior, so every rule about its values lives in the code that fills or reads
 * it. Id is written as an attribute of the root element, and every other property is written as a
 * child element.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// A BillingTransaction object stores a record of an attempt by Valrotia to add new cloud service charges.
  /// </summary>
  public class BillingTransaction {
    [XmlAttribute("Id")]
    public Guid Id { get; set; }

    [XmlElement("OrganizationId")]
    public Guid OrganizationId { get; set; }

    [XmlElement("OrganizationName")]
    public string OrganizationName { get; set; }

    /// <summary>
    /// This is nullable so a record can exist without a payment provider; OrganizationId, by
    /// contrast, is a plain Guid and reads as Guid.Empty when never set.
    /// </summary>
    [XmlElement("PaymentProviderId")]
    public Guid? PaymentProviderId { get; set; }

    [XmlElement("PaymentProviderName")]
    public string PaymentProviderName { get; set; }

    [XmlElement("PaymentBatchId")]
    public string PaymentBatchId { get; set; }

    [XmlElement("IsSandbox")]
    public bool IsSandbox { get; set; }

    [XmlElement("Command")]
    public string Command { get; set; }

    /// <summary>
    /// A nullable decimal, so a missing amount stays distinguishable from an amount of zero.
    /// </summary>
    [XmlElement("Amount")]
    public decimal? Amount { get; set; }

    [XmlElement("Invoice")]
    public string Invoice { get; set; }

    [XmlElement("AuthCode")]
    public string AuthCode { get; set; }

    [XmlElement("ResultCode")]
    public string ResultCode { get; set; }

    [XmlElement("Result")]
    public string Result { get; set; }

    [XmlElement("AvsResultCode")]
    public string AvsResultCode { get; set; }

    [XmlElement("AvsResult")]
    public string AvsResult { get; set; }

    [XmlElement("Cvv2ResultCode")]
    public string Cvv2ResultCode { get; set; }

    [XmlElement("Cvv2Result")]
    public string Cvv2Result { get; set; }

    [XmlElement("RefNum")]
    public string RefNum { get; set; }

    [XmlElement("ResultRefNum")]
    public string ResultRefNum { get; set; }

    [XmlElement("ErrorCode")]
    public string ErrorCode { get; set; }

    [XmlElement("ErrorMessage")]
    public string ErrorMessage { get; set; }

    [XmlElement("Comments")]
    public string Comments { get; set; }

    /// <summary>
    /// Also nullable, so an unset timestamp is null rather than DateTime.MinValue.
    /// </summary>
    [XmlElement("Timestamp")]
    public DateTime? Timestamp { get; set; }
  } // end BillingTransaction
} // end namespace
