/*
 * Wraps a list of DataDomain serialized as repeated DataDomain elements. Clone shares the list
 * with the original.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class DataDomains {

    [XmlElement( "DataDomain" )]
    public List<DataDomain> Items { get; set; }

    public DataDomains() {
      this.Items = new List<DataDomain>();
    }

    public DataDomains Clone() {
      return (DataDomains)this.MemberwiseClone();
    }
  }
}
