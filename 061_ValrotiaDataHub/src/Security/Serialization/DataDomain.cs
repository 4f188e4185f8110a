/*
 * Describes one data domain by its pattern text, a pattern-match flag and its owning organization,
 * all as XML attributes, with a shallow copy and a short event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class DataDomain : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "DomainPattern" )]
    public string DomainPattern { get; set; }

    [XmlAttribute( "UsePatternMatch" )]
    public bool UsePatternMatch{ get; set;}
    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    public DataDomain Clone() {
      return (DataDomain)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Returns the organization and DomainPattern separated by a slash. UsePatternMatch does not
      // appear in this label, so two domains that differ only in that flag read the same.
      return string.Format( "{0}/{1}", this.OrganizationName, this.DomainPattern ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
