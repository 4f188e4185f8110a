/*
 * Wraps a list of Organization written as sibling Organization elements. Clone returns a copy
 * sharing the same Items list.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security.Serialization {

  public class Organizations {

    [XmlElement( "Organization" )]
    public List<Organization> Items { get; set; }

    public Organizations() {
      this.Items = new List<Organization>();
    }

    public Organizations Clone() {
      return (Organizations)this.MemberwiseClone();
    }
  }
}
