/*
 * Wraps a list of ApplicationRoleDataPermission, each written as a sibling
 * ApplicationRoleDataPermission element. The constructor starts an empty list, and Clone returns a
 * copy holding that same list object.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class ApplicationRolesDataPermissions {

    [XmlElement( "ApplicationRoleDataPermission" )]
    public List<ApplicationRoleDataPermission> Items { get; set; }

    public ApplicationRolesDataPermissions() {
      this.Items = new List<ApplicationRoleDataPermission>();
    }

    public ApplicationRolesDataPermissions Clone() {
      return (ApplicationRolesDataPermissions)this.MemberwiseClone();
    }
  }
}
