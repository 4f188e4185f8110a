/*
 * Links a group to a partner organization, holding the group, the owning organization and the
 * partner organization by id and name, plus an IsDefined flag, as XML attributes. It has a shallow
 * copy and an event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class GroupPartnerOrganization : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "GroupId" )]
    public Guid GroupId { get; set; }

    [XmlAttribute( "GroupName" )]
    public string GroupName { get; set; }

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

    public GroupPartnerOrganization Clone() {
      return (GroupPartnerOrganization)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "Org=>Partner/Group", for example "OrgA=>OrgB/Admins", so the owning organization
      // comes first and the group name last. With the flag set, a newline and the serialized
      // object are appended.
      return string.Format( "{0}=>{1}/{2}", this.OrganizationName, this.PartnerOrganizationName, this.GroupName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
