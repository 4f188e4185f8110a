/*
 * Links a group to an application role, carrying the group, application, role and organization
 * each by id and name as XML attributes, together with an IsDefined flag. It offers a shallow copy
 * and an event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class GroupApplicationRole : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    /// <summary>
    /// Ids and names are set independently, so a maintainer filling one should fill its partner
    /// too, because the label reads only the names.
    /// </summary>
    [XmlAttribute( "GroupId" )]
    public Guid GroupId { get; set; }

    [XmlAttribute( "GroupName" )]
    public string GroupName { get; set; }

    [XmlAttribute( "ApplicationId" )]
    public Guid ApplicationId { get; set; }

    [XmlAttribute( "ApplicationName" )]
    public string ApplicationName { get; set; }

    [XmlAttribute( "ApplicationRoleId" )]
    public Guid ApplicationRoleId { get; set; }

    [XmlAttribute( "ApplicationRoleName" )]
    public string ApplicationRoleName { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "IsDefined" )]
    public bool IsDefined { get; set; }

    public GroupApplicationRole Clone() {
      return (GroupApplicationRole)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "Org/Application/Role", for example "OrgA/Portal/Editor". GroupName is not
      // included, so the same role linked to two groups gives the same first line. With the flag
      // set, the serialized object follows after a newline.
      return string.Format( "{0}/{1}/{2}", this.OrganizationName, this.ApplicationName, this.ApplicationRoleName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
