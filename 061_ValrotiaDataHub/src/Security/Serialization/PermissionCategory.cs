/*
 * Holds one permission category's id, name and description as XML attributes. Clone makes a
 * shallow copy, and the class has no event label.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class PermissionCategory {
    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "PermissionCategoryName" )]
    public string PermissionCategoryName { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    public PermissionCategory Clone() {
      return (PermissionCategory)this.MemberwiseClone();
    }
  }
}
