/*
 * Describes one application role as XML attributes, holding the role, its application and its
 * organization by both id and name. Clone makes a shallow copy, and GetEventData builds a short
 * label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class ApplicationRole : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "ApplicationRoleName" )]
    public string ApplicationRoleName { get; set; }

    /// <summary>
    /// The application is held twice, as ApplicationId and ApplicationName, and nothing here keeps
    /// the two in step.
    /// </summary>
    [XmlAttribute( "ApplicationId" )]
    public Guid ApplicationId { get; set; }

    [XmlAttribute( "ApplicationName" )]
    public string ApplicationName { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    public ApplicationRole Clone() {
      return (ApplicationRole)this.MemberwiseClone();
    }

    /// <summary>
    /// The label uses only OrganizationName and ApplicationRoleName, for example "OrgA/Editor", so
    /// roles with the same name under different applications give the same first line. With the
    /// flag set, the serialized object follows after a newline.
    /// </summary>
    public string GetEventData( bool includeSerializedObject ) {
      return string.Format( "{0}/{1}", this.OrganizationName, this.ApplicationRoleName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
