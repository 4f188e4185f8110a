/*
 * Wraps a list of GroupPermission written as repeated GroupPermission elements. Clone's copy
 * shares the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class GroupPermissions {

    [XmlElement( "GroupPermission" )]
    public List<GroupPermission> Items { get; set; }

    public GroupPermissions() {
      this.Items = new List<GroupPermission>();
    }

    public GroupPermissions Clone() {
      return (GroupPermissions)this.MemberwiseClone();
    }
  }
}
