/*
 * Models a category of service extensions for one organization, and the extensions it contains, as
 * XmlSerializer-ready classes. OrganizationServiceExtensionCategory holds a list of
 * OrganizationServiceExtension items. They are serialized as repeated OrganizationServiceExtension
 * elements directly under the category, with no wrapping list element. Both types override
 * ToString to give a one-line summary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a service category for service extensions for Composite Data Services for an organization.
  /// </summary>
  public class OrganizationServiceExtensionCategory {
    /// <summary>
    /// Default constructor
    /// </summary>
    public OrganizationServiceExtensionCategory() {
      // Starting with an empty list lets ToString read Extensions.Count without a null check, as
      // long as no caller later sets Extensions to null.
      this.Extensions = new List<OrganizationServiceExtension>();
    }

    [XmlElement("CategoryName")]
    public string CategoryName { get; set; }

    [XmlElement("CategoryLabel")]
    public string CategoryLabel { get; set; }

    [XmlElement("Description")]
    public string Description { get; set; }

    [XmlElement("SortIndex")]
    public int SortIndex { get; set; }

    [XmlElement("OrganizationServiceExtension")]
    public List<OrganizationServiceExtension> Extensions { get; set; }

    /// <summary>
    /// The suffix follows the count: one item gives "OrganizationServiceExtensionCategory: Sales (1
    /// extension)", while zero or three give "(0 extensions)" or "(3 extensions)".
    /// </summary>
    public override string ToString() {
      return string.Format("{0}: {1} ({2} extension{3})",
        GetType().Name,
        CategoryName,
        this.Extensions.Count,
        (this.Extensions.Count == 1 ? "" : "s")
      );
    }
  } // end OrganizationServiceExtensionCategory

  /// <summary>
  /// Represents a service extension for Composite Data Services for an organization.
  /// </summary>
  public class OrganizationServiceExtension {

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
    /// With IsActive false, IsInitiallyActive true and RemoteConfigModuleName "M" this yields
    /// "OrganizationServiceExtension: Maps [not active, initially active] (module:M)". The module
    /// part is dropped when that name is null or empty.
    /// </summary>
    public override string ToString() {
      return GetType().Name + ": " + ExtensionName + " [" + (IsActive ? "" : "not ") + "active" + (IsInitiallyActive ? ", initially active" : "") + "]" +
        (string.IsNullOrEmpty(RemoteConfigModuleName) ? "" : (" (module:" + RemoteConfigModuleName + ")"));
    }
  } // end OrganizationServiceExtension

} // end namespace
