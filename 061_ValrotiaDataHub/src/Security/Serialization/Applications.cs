/*
 * Wraps a list of Application written as repeated Application elements. Clone's copy refers to the
 * same Items list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {
  public class Applications {

    [XmlElement( "Application" )]
    public List<Application> Items { get; set; }

    public Applications() {
      this.Items = new List<Application>();
    }

    public Applications Clone() {
      return (Applications)this.MemberwiseClone();
    }
  }
}
