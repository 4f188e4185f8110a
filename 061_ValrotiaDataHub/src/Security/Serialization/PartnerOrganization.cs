/*
 * Links an organization to a partner organization by id and name, with an IsDefined flag, as XML
 * attributes. It provides a shallow copy and a short event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class PartnerOrganization : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "PartnerOrganizationId" )]
    public Guid PartnerOrganizationId { get; set; }

    [XmlAttribute( "PartnerOrganizationName" )]
    public string PartnerOrganizationName { get; set; }

    [XmlAttribute( "IsDefined" )]
    public bool IsDefined { get; set; }

    public PartnerOrganization Clone() {
      return (PartnerOrganization)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "Org=>Partner", for example "OrgA=>OrgB", so the direction of the link reads left
      // to right. With the flag set, a newline and the serialized object are appended.
      return string.Format( "{0}=>{1}", this.OrganizationName, this.PartnerOrganizationName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
