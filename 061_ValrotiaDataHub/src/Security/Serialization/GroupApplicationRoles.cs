/*
 * Wraps a list of GroupApplicationRole serialized as repeated GroupApplicationRole elements. The
 * constructor starts an empty list, and Clone's copy shares it.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security.Serialization {
  public class GroupApplicationRoles {
    [XmlElement( "GroupApplicationRole" )]
    public List<GroupApplicationRole> Items { get; set; }

    public GroupApplicationRoles() {
      this.Items = new List<GroupApplicationRole>();
    }

    public GroupApplicationRoles Clone() {
      return (GroupApplicationRoles)this.MemberwiseClone();
    }
  }
}
