using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Session messages are stored for each authenticated session that has traffic enabled
  /// associated with an organization for tracking and reporting purposes.
  /// </summary>
  public class SessionMessage {
    /// <summary>
    /// Request and Response are stored as raw strings; embedded XML is escaped as text, not nested.
    /// </summary>
    [XmlElement("Request")]
    public string Request { get; set; }

    [XmlElement("Response")]
    public string Response { get; set; }

    [XmlElement("SessionId")]
    public Guid SessionId { get; set; }

    [XmlElement("IpAddress")]
    public string IpAddress { get; set; }

    /// <summary>
    /// Prints only the Guid in braces and the IP, never the message bodies.
    /// </summary>
    public override string ToString() {
      return string.Format("{{{0}}} [{1}]", SessionId, IpAddress);
    }
  } // end SessionMessage
} // end namespace
