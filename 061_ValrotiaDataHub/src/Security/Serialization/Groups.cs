/*
 * Wraps a list of Group serialized as repeated Group elements. Clone shares the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class Groups {

    [XmlElement( "Group" )]
    public List<Group> Items { get; set; }

    public Groups() {
      this.Items = new List<Group>();
    }

    public Groups Clone() {
      return (Groups)this.MemberwiseClone();
    }
  }
}
