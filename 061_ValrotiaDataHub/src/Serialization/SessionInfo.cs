/*
 * Holds one authenticated session record for XML serialization, with SessionId as an attribute and
 * every other field as an element. ToString gives a one-line summary.
 * SessionInfoWithLastTransaction repeats these fields and adds last-transaction data.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Session information is stored for each authenticated session
  /// associated with an organization for tracking and reporting purposes.
  /// </summary>
  public class SessionInfo {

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

    /// <summary>
    /// A non-nullable DateTime, so a session with no close date reads as DateTime.MinValue rather
    /// than null.
    /// </summary>
    [XmlElement("DateClosed")]
    public DateTime DateClosed { get; set; }

    [XmlElement("OriginalSessionId")]
    public Guid OriginalSessionId { get; set; }

    [XmlElement("Timeout")]
    public int Timeout { get; set; }
    #endregion

    /// <summary>
    /// Doubled braces put literal braces around the Guid, and DateCreated is cut to the minute in
    /// yyyy-MM-dd HH:mm form. DateClosed, Timeout, LoginProvider, SessionName and OriginalSessionId
    /// are left out.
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
  } // end SessionInfo
} // end namespace
