/*
 * Links a user to a group and also carries a user IP rule's id, pattern and allow flag. Both the
 * user's organization and the group's organization are held by id and name as XML attributes. It
 * has a shallow copy and an event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class UserGroup : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "UserId" )]
    public Guid UserId { get; set; }

    [XmlAttribute( "UserName" )]
    public string UserName { get; set; }

    /// <summary>
    /// These three IP rule fields sit beside the group link, and the event label reads none of
    /// them.
    /// </summary>
    [XmlAttribute( "UserIpRuleId" )]
    public Guid UserIpRuleId { get; set; }

    [XmlAttribute( "IpPattern" )]
    public string IpPattern { get; set; }

    [XmlAttribute( "IsAllowed" )]
    public bool IsAllowed { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "GroupId" )]
    public Guid GroupId { get; set; }

    [XmlAttribute( "GroupName" )]
    public string GroupName { get; set; }

    /// <summary>
    /// The group's organization is kept apart from the user's OrganizationId, so a user can be
    /// linked to a group owned by a different organization.
    /// </summary>
    [XmlAttribute( "GroupOrganizationId" )]
    public Guid GroupOrganizationId { get; set; }

    [XmlAttribute( "GroupOrganizationName" )]
    public string GroupOrganizationName { get; set; }

    [XmlAttribute( "IsDefined" )]
    public bool IsDefined { get; set; }

    public UserGroup Clone(){
      return (UserGroup)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "UserOrg/User:GroupOrg/Group", for example "OrgA/user1:OrgB/Admins". With the flag
      // set, a newline and the serialized object follow.
      return string.Format( "{0}/{1}:{2}/{3}", this.OrganizationName, this.UserName, this.GroupOrganizationName, this.GroupName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
