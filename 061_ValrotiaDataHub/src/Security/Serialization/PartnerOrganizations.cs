/*
 * Wraps a list of PartnerOrganization, each serialized as a sibling PartnerOrganization element.
 * Clone's copy shares the same list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class PartnerOrganizations {

    [XmlElement( "PartnerOrganization" )]
    public List<PartnerOrganization> Items { get; set; }

    public PartnerOrganizations() {
      this.Items = new List<PartnerOrganization>();
    }

    public PartnerOrganizations Clone() {
      return (PartnerOrganizations)this.MemberwiseClone();
    }
  }
}
