/*
 * Holds one key and value pair attached to an organization, with a shallow copy.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class OrganizationAttribute {

    [XmlAttribute( "OrganizationId" )]
    public Guid OrganizationId { get; set; }

    [XmlAttribute( "Key" )]
    public string Key { get; set; }

    /// <summary>
    /// Unlike OrganizationId and Key, which are attributes, Value is written as the text of a child
    /// Value element.
    /// </summary>
    [XmlElement( "Value" )]
    public string Value { get; set; }

    public OrganizationAttribute Clone() {
      return (OrganizationAttribute)this.MemberwiseClone();
    }
  }
}
