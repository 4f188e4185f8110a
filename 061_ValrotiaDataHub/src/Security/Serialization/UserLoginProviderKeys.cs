/*
 * Wraps a list of UserLoginProviderKey, each written as a sibling UserLoginProviderKey element.
 * The constructor starts an empty list, and Clone's copy shares it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class UserLoginProviderKeys {

    [XmlElement( "UserLoginProviderKey" )]
    public List<UserLoginProviderKey> Items { get; set; }

    public UserLoginProviderKeys() {
      this.Items = new List<UserLoginProviderKey>();
    }

    public UserLoginProviderKeys Clone() {
      return (UserLoginProviderKeys)this.MemberwiseClone();
    }
  }
}
