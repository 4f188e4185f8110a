/*
 * Wraps a list of OrganizationAttribute serialized as repeated OrganizationAttribute elements. The
 * constructor starts an empty list, and Clone's copy shares it.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security.Serialization {
  public class OrganizationAttributes {

    [XmlElement( "OrganizationAttribute" )]
    public List<OrganizationAttribute> Items { get; set; }

    public OrganizationAttributes() {
      this.Items = new List<OrganizationAttribute>();
    }

    public OrganizationAttributes Clone() {
      return (OrganizationAttributes)this.MemberwiseClone();
    }
  }
}
