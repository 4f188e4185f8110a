using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Account inquiry messages are stored for each authenticated session that has traffic enabled
  /// associated with an organization for tracking and reporting purposes.
  /// </summary>
  public class AccountInquiryMessage {
    /// <summary>
    /// Same shape as SessionMessage but with no ToString, so the default type name is printed.
    /// </summary>
    [XmlElement("Request")]
    public string Request { get; set; }

    [XmlElement("Response")]
    public string Response { get; set; }

    [XmlElement("SessionId")]
    public Guid SessionId { get; set; }

    [XmlElement("IpAddress")]
    public string IpAddress { get; set; }
  } // end AccountInquiryMessage
} // end namespace
