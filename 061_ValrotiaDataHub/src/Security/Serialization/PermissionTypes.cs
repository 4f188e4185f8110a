/*
 * Wraps a list of PermissionType serialized as repeated PermissionType elements. Clone's copy
 * shares the list.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security.Serialization {

  public class PermissionTypes {

    [XmlElement( "PermissionType" )]
    public List<PermissionType> Items { get; set; }

    public PermissionTypes() {
      this.Items = new List<PermissionType>();
    }

    public PermissionTypes Clone() {
      return (PermissionTypes)this.MemberwiseClone();
    }
  }
}
