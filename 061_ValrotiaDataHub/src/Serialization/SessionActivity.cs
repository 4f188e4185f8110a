/*
 * Holds one session activity record as an XmlSerializer-ready object. SessionId is written as an
 * attribute and every other field as a child element.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a row from the SessionActivity table.
  /// </summary>
  public class SessionActivity {

    [XmlAttribute("SessionId")]
    public Guid SessionId { get; set; }

    [XmlElement("IpAddress")]
    public string IpAddress { get; set; }

    [XmlElement("Activity")]
    public string Activity { get; set; }

    [XmlElement("ActivityNamespace")]
    public string ActivityNamespace { get; set; }

    [XmlElement("ActivityType")]
    public string ActivityType { get; set; }

    [XmlElement("ActivitySeverity")]
    public string ActivitySeverity { get; set; }

    [XmlElement("ActivityResult")]
    public string ActivityResult { get; set; }

    [XmlElement("ActivityDate")]
    public DateTime ActivityDate { get; set; }

    public override string ToString() {
      return string.Format("{0}:{1} {{{2}}} [{3}]", ActivityNamespace, Activity, SessionId, IpAddress);
    }
  } // end SessionActivity
} // end namespace
