/*
 * Wraps a list of User written as repeated User elements. Clone shares the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class Users {

    [XmlElement( "User" )]
    public List<User> Items { get; set; }

    public Users() {
      this.Items = new List<User>();
    }

    public Users Clone() {
      return (Users)this.MemberwiseClone();
    }
  }
}
