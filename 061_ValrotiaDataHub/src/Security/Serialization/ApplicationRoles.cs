/*
 * Wraps a list of ApplicationRole whose items serialize as repeated ApplicationRole elements with
 * no wrapping element. Clone's copy shares the same Items list with the original.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class ApplicationRoles {

    [XmlElement( "ApplicationRole" )]
    public List<ApplicationRole> Items { get; set; }

    public ApplicationRoles() {
      this.Items = new List<ApplicationRole>();
    }

    public ApplicationRoles Clone() {
      return (ApplicationRoles)this.MemberwiseClone();
    }
  }
}
