/*
 * Holds one application's identity and its owning organization as XML attributes. It offers a
 * shallow copy and a one-line event summary that can carry the object's serialized form.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class Application : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "ApplicationName" )]
    public string ApplicationName { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    public Application Clone() {
      return (Application)this.MemberwiseClone();
    }

    /// <summary>
    /// Joins OrganizationName and ApplicationName with a slash, for example "OrgA/Portal". When the
    /// flag is set, a newline and SerializeObject's output follow. Otherwise null is appended,
    /// which adds nothing to the string.
    /// </summary>
    public string GetEventData( bool includeSerializedObject ) {
      return string.Format( "{0}/{1}", this.OrganizationName, this.ApplicationName ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
