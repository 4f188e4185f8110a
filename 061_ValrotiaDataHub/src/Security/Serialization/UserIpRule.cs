/*
 * Holds one IP pattern rule for a user, with an allow flag and the user's organization, as XML
 * attributes. It has a shallow copy and an event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class UserIpRule : ISignificantEventObject {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "UserId" )]
    public Guid UserId { get; set; }

    [XmlAttribute( "UserName" )]
    public string UserName { get; set; }

    [XmlAttribute( "IpPattern" )]
    public string IpPattern { get; set; }

    [XmlAttribute( "IsAllowed" )]
    public bool IsAllowed { get; set; }

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "OrganizationName" )]
    public string OrganizationName { get; set; }

    public UserIpRule Clone() {
      return (UserIpRule)this.MemberwiseClone();
    }

    public string GetEventData( bool includeSerializedObject ) {
      // Builds "Org/User:Pattern". IsAllowed is not shown, so an allow rule and a deny rule for
      // the same pattern give the same first line. The flag appends the serialized object after a
      // newline.
      return string.Format( "{0}/{1}:{2}", this.OrganizationName, this.UserName, this.IpPattern ) +
        ( includeSerializedObject ? string.Format( "\n{0}", DataHub.Serialization.SerializationHelper.SerializeObject( this ) ) : null );
    }
  }
}
