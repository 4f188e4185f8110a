/*
 * Groups ServiceExtension items under a named, sortable category for XML serialization, as the
 * organization-free counterpart of OrganizationServiceExtensionCategory. Each item is written as a
 * ServiceExtension element directly under the category.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a category of service extensions for Composite Data Services.
  /// </summary>
  public class ServiceExtensionCategory {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ServiceExtensionCategory() {
      this.Extensions = new List<ServiceExtension>();
    }

    [XmlElement("CategoryName")]
    public string CategoryName { get; set; }

    [XmlElement("CategoryLabel")]
    public string CategoryLabel { get; set; }

    [XmlElement("Description")]
    public string Description { get; set; }

    [XmlElement("SortIndex")]
    public int SortIndex { get; set; }

    [XmlElement("ServiceExtension")]
    public List<ServiceExtension> Extensions { get; set; }

    /// <summary>
    /// The suffix follows the count, giving "ServiceExtensionCategory: Tools (2 extensions)" or "(1
    /// extension)". Because Extensions starts as an empty list, the count reads 0 until items are
    /// added.
    /// </summary>
    public override string ToString() {
      return string.Format("{0}: {1} ({2} extension{3})",
        GetType().Name,
        CategoryName,
        this.Extensions.Count,
        (this.Extensions.Count == 1 ? "" : "s")
      );
    }

  } // end ServiceExtensionCategory

} // end namespace
