/*
 * Records one permission value for an application role within a data domain, with each related
 * entity carried by both id and name as XML attributes. Clone makes a shallow copy, and
 * GetEventData labels the record by organization, role and permission.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class ApplicationRoleDataPermission : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "ApplicationId" )]
    public Guid ApplicationId { get; set; }

    [XmlAttribute( "ApplicationName" )]
    public string ApplicationName { get; set; }

    [XmlAttribute( "ApplicationRoleId" )]
    public Guid ApplicationRoleId { get; set; }

    [XmlAttribute( "ApplicationRoleName" )]
    public string ApplicationRoleName { get; set; }
    /// <summary>
    /// The domain is held by id and by its DomainPattern text, so a reader does not need a separate
    /// DataDomain lookup to show it.
    /// </summary>
    [XmlAttribute( "DataDomainId" )]
    public Guid DataDomainId { get; set; }

    [XmlAttribute( "DomainPattern" )]
    public string DomainPattern { get; set; }

    [XmlAttribute( "PermissionId" )]
    public Guid PermissionId { get; set; }

    [XmlAttribute( "PermissionName" )]
    public string PermissionName { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    /// <summary>
    /// Value is kept as text whatever kind of value the permission holds. A null Value is left out
    /// of the XML by XmlSerializer rather than written as an empty attribute.
    /// </summary>
    [XmlAttribute( "Value" )]
    public string Value { get; set; }

    [XmlAttribute( "IsDefined" )]
    public bool IsDefined { get; set; }

    public ApplicationRoleDataPermission Clone() {
      return (ApplicationRoleDataPermission)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "Org/Role:Permission", for example "OrgA/Editor:Read". Neither the domain nor the
      // value is part of this first line. With the flag set, a newline and the serialized object
      // are appended.
      return string.Format( "{0}/{1}:{2}", this.OrganizationName, this.ApplicationRoleName, this.PermissionName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
