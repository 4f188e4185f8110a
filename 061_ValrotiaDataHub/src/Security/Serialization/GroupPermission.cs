/*
 * Records one permission value held by a group, with the group, organization, permission and its
 * category carried by id and name as XML attributes. Clone makes a shallow copy, and GetEventData
 * labels the record.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class GroupPermission : ISignificantEventObject {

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

    [XmlAttribute( "PermissionId" )]
    public Guid PermissionId { get; set; }

    [XmlAttribute( "PermissionName" )]
    public string PermissionName { get; set; }

    /// <summary>
    /// The category is copied onto each group permission by id and name, so a reader can show it
    /// without looking up the PermissionType.
    /// </summary>
    [XmlAttribute( "PermissionCategoryId" )]
    public Guid PermissionCategoryId { get; set; }

    [XmlAttribute( "PermissionCategoryName" )]
    public string PermissionCategoryName { get; set; }

    /// <summary>
    /// The value is stored as text. An unset Value stays null and produces no attribute when
    /// XmlSerializer writes the object.
    /// </summary>
    [XmlAttribute( "Value" )]
    public string Value { get; set; }

    [XmlAttribute( "IsDefined" )]
    public bool IsDefined { get; set; }

    public GroupPermission Clone() {
      return (GroupPermission)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "Org/Group:Permission", for example "OrgA/Admins:Export". Category and value are
      // left out. With the flag set, a newline and the serialized object follow.
      return string.Format( "{0}/{1}:{2}", this.OrganizationName, this.GroupName, this.PermissionName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
