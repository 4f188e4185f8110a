/*
 * Flattens one category-plus-extension record into a single XML-serializable object and splits it
 * back into the two nested types. CreateServiceExtensionCategory copies the Category fields into a
 * new OrganizationServiceExtensionCategory. CreateOrganizationServiceExtension copies the
 * remaining fields into a new OrganizationServiceExtension. Neither call links the two, so a
 * caller grouping many such records must add each extension to the matching category's Extensions
 * list itself.
 */
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Contains data from a single row returned from a join of the service category, service extension, and organization service extension tables.
  /// </summary>
  public class OrganizationServiceExtensionWithCategoryDetail {

    [XmlElement("CategoryName")]
    public string CategoryName { get; set; }

    [XmlElement("CategoryLabel")]
    public string CategoryLabel { get; set; }

    /// <summary>
    /// This becomes the category's Description; the plain Description further down belongs to the
    /// extension.
    /// </summary>
    [XmlElement("CategoryDescription")]
    public string CategoryDescription { get; set; }

    [XmlElement("CategorySortIndex")]
    public int CategorySortIndex { get; set; }

    [XmlElement("OrganizationName")]
    public string OrganizationName { get; set; }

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

    [XmlElement("IsActive")]
    public bool IsActive { get; set; }

    [XmlElement("IsInitiallyActive")]
    public bool IsInitiallyActive { get; set; }

    [XmlElement("CanUserActivate")]
    public bool CanUserActivate { get; set; }

    [XmlElement("MoreInfoUrl")]
    public string MoreInfoUrl { get; set; }

    /// <summary>
    /// Each call returns a new category with an empty Extensions list. Repeated calls for records
    /// of the same category therefore yield separate objects rather than one shared category.
    /// </summary>
    public OrganizationServiceExtensionCategory CreateServiceExtensionCategory() {
      return new OrganizationServiceExtensionCategory() {
        CategoryName = this.CategoryName,
        CategoryLabel = this.CategoryLabel,
        Description = this.CategoryDescription,
        SortIndex = this.CategorySortIndex
      };
    }

    public OrganizationServiceExtension CreateOrganizationServiceExtension() {
      return new OrganizationServiceExtension() {
        OrganizationName = this.OrganizationName,
        ExtensionName = this.ExtensionName,
        ExtensionLabel = this.ExtensionLabel,
        Description = this.Description,
        RemoteConfigModuleName = this.RemoteConfigModuleName,
        SortIndex = this.SortIndex,
        IsActive = this.IsActive,
        IsInitiallyActive = this.IsInitiallyActive,
        CanUserActivate = this.CanUserActivate,
        MoreInfoUrl = this.MoreInfoUrl
      };
    }

  } // end OrganizationServiceExtensionWithCategoryDetail

} // end namespace
