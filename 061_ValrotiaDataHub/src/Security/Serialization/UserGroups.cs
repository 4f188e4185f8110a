/*
 * Wraps a list of UserGroup written as repeated UserGroup elements. Clone shares the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class UserGroups {

    [XmlElement( "UserGroup" )]
    public List<UserGroup> Items { get; set; }

    public UserGroups() {
      this.Items = new List<UserGroup>();
    }

    public UserGroups Clone() {
      return (UserGroups)this.MemberwiseClone();
    }
  }
}
