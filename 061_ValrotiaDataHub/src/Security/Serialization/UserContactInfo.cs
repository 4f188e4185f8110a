/*
 * Holds a user's contact details, with every field written as a child element rather than an
 * attribute. Clone makes a shallow copy, and the class has no event label.
 */
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class UserContactInfo {

    [XmlElement( "UserName" )]
    public string UserName { get; set; }

    [XmlElement( "OrganizationName" )]
    public string OrganizationName { get; set; }

    [XmlElement( "FirstName" )]
    public string FirstName { get; set; }

    [XmlElement( "LastName" )]
    public string LastName { get; set; }

    [XmlElement( "EmailAddress" )]
    public string EmailAddress { get; set; }

    [XmlElement( "Phone" )]
    public string Phone { get; set; }

    /// <summary>
    /// FullUserName and FullName are stored as given. Nothing here builds them from UserName,
    /// FirstName or LastName.
    /// </summary>
    [XmlElement( "FullUserName" )]
    public string FullUserName { get; set; }

    [XmlElement( "FullName" )]
    public string FullName { get; set; }

    public UserContactInfo Clone() {
      return (UserContactInfo)this.MemberwiseClone();
    }
  }
}
