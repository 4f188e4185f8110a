/*
 * Describes one group in an organization, with its flags and description as XML attributes. Clone
 * makes a shallow copy, and GetEventData gives a short label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class Group : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "GroupName" )]
    public string GroupName { get; set; }
    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    /// <summary>
    /// IsPublic, IsTemplate and IncludeAllUsers are plain flags that XmlSerializer writes as "true"
    /// or "false". Nothing in this class checks how they combine.
    /// </summary>
    [XmlAttribute( "IsPublic" )]
    public bool IsPublic { get; set; }

    [XmlAttribute( "IsTemplate" )]
    public bool IsTemplate { get; set; }

    [XmlAttribute( "IncludeAllUsers" )]
    public bool IncludeAllUsers { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    public Group Clone() {
      return (Group)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Produces "Org/Group", for example "OrgA/Admins", with the serialized object on a new line
      // when requested. None of the flags are shown.
      return string.Format( "{0}/{1}", this.OrganizationName, this.GroupName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
