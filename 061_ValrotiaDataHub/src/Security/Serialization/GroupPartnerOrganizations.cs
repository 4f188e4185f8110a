/*
 * Wraps a list of GroupPartnerOrganization, each written as a sibling GroupPartnerOrganization
 * element. The constructor starts an empty list, and Clone returns a copy that shares it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class GroupPartnerOrganizations {

    [XmlElement( "GroupPartnerOrganization" )]
    public List<GroupPartnerOrganization> Items { get; set; }

    public GroupPartnerOrganizations() {
      this.Items = new List<GroupPartnerOrganization>();
    }

    public GroupPartnerOrganizations Clone() {
      return (GroupPartnerOrganizations)this.MemberwiseClone();
    }
  }
}
