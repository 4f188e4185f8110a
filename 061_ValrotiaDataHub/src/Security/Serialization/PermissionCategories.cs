/*
 * Wraps a list of PermissionCategory written as repeated PermissionCategory elements. The
 * constructor starts an empty list, and Clone shares it.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security.Serialization {
  public class PermissionCategories {

    [XmlElement( "PermissionCategory" )]
    public List<PermissionCategory> Items { get; set; }

    public PermissionCategories() {
      this.Items = new List<PermissionCategory>();
    }

    public PermissionCategories Clone() {
      return (PermissionCategories)this.MemberwiseClone();
    }
  }
}
