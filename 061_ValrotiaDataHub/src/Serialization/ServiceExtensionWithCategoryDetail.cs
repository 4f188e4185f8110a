/*
 * Holds one flattened category-and-extension record and splits it into a ServiceExtensionCategory
 * and a ServiceExtension. The two factory methods each copy a separate set of fields into a new
 * object and do not connect the results. Grouping is left to the caller, who must add each result
 * of CreateServiceExtension to the right category's Extensions.
 */
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Contains data from a single row returned from a join of the service extension and category tables.
  /// </summary>
  public class ServiceExtensionWithCategoryDetail {

    [XmlElement("CategoryName")]
    public string CategoryName { get; set; }

    [XmlElement("CategoryLabel")]
    public string CategoryLabel { get; set; }

    /// <summary>
    /// This maps to the category's Description; the Description further down is the extension's
    /// own.
    /// </summary>
    [XmlElement("CategoryDescription")]
    public string CategoryDescription { get; set; }

    [XmlElement("CategorySortIndex")]
    public int CategorySortIndex { get; set; }

    [XmlElement("ExtensionName")]
    public string ExtensionName { get; set; }

    [XmlElement("ExtensionLabel")]
    public string ExtensionLabel { get; set; }

    [XmlElement("Description")]
    public string Description { get; set; }

    [XmlElement("RemoteConfigModuleName")]
    public string RemoteConfigModuleName { get; set; }

    [XmlElement("SortIndex")]
    public int SortIndex { get; set; }

    [XmlElement("IsAvailable")]
    public bool IsAvailable { get; set; }

    [XmlElement("IsInitiallyActive")]
    public bool IsInitiallyActive { get; set; }

    [XmlElement("CanUserActivate")]
    public bool CanUserActivate { get; set; }

    [XmlElement("MoreInfoUrl")]
    public string MoreInfoUrl { get; set; }

    /// <summary>
    /// Returns a fresh category on each call, with an empty Extensions list, so two records of the
    /// same category produce two separate category objects.
    /// </summary>
    public ServiceExtensionCategory CreateServiceExtensionCategory() {
      return new ServiceExtensionCategory() {
        CategoryName = this.CategoryName,
        CategoryLabel = this.CategoryLabel,
        Description = this.CategoryDescription,
        SortIndex = this.CategorySortIndex
      };
    }

    /// <summary>
    /// The result carries no organization name; passing it through
    /// CreateOrganizationServiceExtension attaches one.
    /// </summary>
    public ServiceExtension CreateServiceExtension() {
      return new ServiceExtension() {
        ExtensionName = this.ExtensionName,
        ExtensionLabel = this.ExtensionLabel,
        Description = this.Description,
        RemoteConfigModuleName = this.RemoteConfigModuleName,
        SortIndex = this.SortIndex,
        IsAvailable = this.IsAvailable,
        IsInitiallyActive = this.IsInitiallyActive,
        CanUserActivate = this.CanUserActivate,
        MoreInfoUrl = this.MoreInfoUrl
      };
    }
  } // end ServiceExtensionWithCategoryDetail

} // end namespace
