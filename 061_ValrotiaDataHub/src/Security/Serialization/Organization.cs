/*
 * Describes one organization, with its names, flags, login provider, website and description as
 * XML attributes. It has a shallow copy, a read-only OrganizationId that mirrors Id, and an event
 * label that shows the name with the id.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class Organization : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "ShortName" )]
    public string ShortName { get; set; }

    [XmlAttribute( "DisplayName" )]
    public string DisplayName { get; set; }

    [XmlAttribute( "IsSpecial" )]
    public bool IsSpecial { get; set; }

    [XmlAttribute( "RegisterDns" )]
    public bool RegisterDns { get; set; }

    [XmlAttribute( "ProhibitDelete" )]
    public bool ProhibitDelete { get; set; }

    [XmlAttribute( "DefaultLoginProvider" )]
    public string DefaultLoginProvider { get; set; }

    [XmlAttribute( "Website" )]
    public string Website { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    [XmlAttribute( "IsActive" )]
    public bool IsActive { get; set; }

    public Organization Clone() {
      return (Organization)this.MemberwiseClone();
    }

    /// <summary>
    /// Returns Id under the name that the other entity classes use for their owning organization.
    /// Because it has no setter, XmlSerializer does not write it, and Id alone carries the value in
    /// XML.
    /// </summary>
    public Guid OrganizationId {
      get {
        return this.Id;
      }
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Shows the name and the id in brackets. The Guid uses its default hyphenated format, for
      // example "OrgA [" followed by 32 hex digits in 8-4-4-4-12 groups and "]". With the flag
      // set, the serialized object follows on a new line.
      return string.Format( "{0} [{1}]", this.OrganizationName, this.OrganizationId ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
