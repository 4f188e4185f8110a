/*
 * Wraps a list of UserIpRule serialized as repeated UserIpRule elements. Clone's copy shares the
 * list.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security.Serialization {
  public class UserIpRules {

    [XmlElement( "UserIpRule" )]
    public List<UserIpRule> Items { get; set; }

    public UserIpRules() {
      this.Items = new List<UserIpRule>();
    }

    public UserIpRules Clone() {
      return (UserIpRules)this.MemberwiseClone();
    }
  }
}
