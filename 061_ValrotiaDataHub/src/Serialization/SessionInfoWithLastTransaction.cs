/*
 * Carries the same session fields as SessionInfo, plus UserIsSpecial and details of the session's
 * last transaction. It is a separate class rather than a subclass, so a field change in one must
 * be copied into the other by hand. ToString matches SessionInfo's format exactly and ignores the
 * added fields.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Session information is stored for each authenticated session
  /// associated with an organization for tracking and reporting purposes.
  /// </summary>
  public class SessionInfoWithLastTransaction {

    # region XML attributes

    [XmlAttribute("SessionId")]
    public Guid SessionId { get; set; }

    [XmlElement("IpAddress")]
    public string IpAddress { get; set; }

    [XmlElement("OrganizationName")]
    public string OrganizationName { get; set; }

    [XmlElement("UserName")]
    public string UserName { get; set; }

    [XmlElement("LoginProvider")]
    public string LoginProvider { get; set; }

    [XmlElement("SessionName")]
    public string SessionName { get; set; }

    [XmlElement("SessionType")]
    public string SessionType { get; set; }

    [XmlElement("SessionStatus")]
    public string SessionStatus { get; set; }

    [XmlElement("DateCreated")]
    public DateTime DateCreated { get; set; }

    [XmlElement("DateClosed")]
    public DateTime DateClosed { get; set; }

    [XmlElement("OriginalSessionId")]
    public Guid OriginalSessionId { get; set; }

    [XmlElement("Timeout")]
    public int Timeout { get; set; }

    [XmlElement("UserIsSpecial")]
    public bool UserIsSpecial { get; set; }

    /// <summary>
    /// A plain int and DateTime, so a session with no recorded transaction reads as 0 and
    /// DateTime.MinValue rather than null.
    /// </summary>
    [XmlElement("LastTransactionId")]
    public int LastTransactionId { get; set; }

    [XmlElement("LastTransactionTimestamp")]
    public DateTime LastTransactionTimestamp { get; set; }
    #endregion

    /// <summary>
    /// The output is identical to SessionInfo.ToString for the same values; UserIsSpecial and the
    /// last-transaction fields do not appear in it.
    /// </summary>
    public override string ToString() {
      return string.Format("{0}:{1} ({2}/{3} [{4}]) {{{5}}} {6}",
        SessionType,
        SessionStatus,
        OrganizationName,
        UserName,
        IpAddress,
        SessionId,
        DateCreated.ToString("yyyy-MM-dd HH:mm")
      );
    }
  } // end SessionInfoWithLastTransaction
} // end namespace
