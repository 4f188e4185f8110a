using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// List wrapper for serialization of AzureAttribute format
  /// </summary>
  public class AzureAttributes {
    /// <summary>
    /// Initialized so that an Attributes element with no items reads back as empty, not null.
    /// </summary>
    public AzureAttributes() {
      // empty public constructor for XML serialization
      Items = new List<AzureAttribute>();
    }

    /// <summary>
    /// Items are repeated AzureAttribute siblings inside the Attributes element.
    /// </summary>
    [XmlElement("AzureAttribute")]
    public List<AzureAttribute> Items { get; set; }
  } // end AzureAttributes


} // end namespace
