/*
 * Describes a service extension independent of any organization, in a form XmlSerializer can read
 * and write. It can turn itself into an organization-specific OrganizationServiceExtension, and
 * ToString gives a one-line summary.
 */
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a service extension for Composite Data Services.
  /// </summary>
  public class ServiceExtension {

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
    /// Same shape as OrganizationServiceExtension.ToString but reports availability. For example,
    /// IsAvailable true, IsInitiallyActive false and no module name give "ServiceExtension: X
    /// [available]".
    /// </summary>
    public override string ToString() {
      return GetType().Name + ": " + ExtensionName + " [" + (IsAvailable ? "" : "not ") + "available" + (IsInitiallyActive ? ", initially active" : "") + "]" +
        (string.IsNullOrEmpty(RemoteConfigModuleName) ? "" : (" (module:" + RemoteConfigModuleName + ")"));
    }

    /// <summary>
    /// Copies every field and adds the given organization name. IsAvailable is carried into
    /// IsActive, so an available extension starts active for the organization whatever
    /// IsInitiallyActive holds; IsInitiallyActive itself is copied across unchanged.
    /// </summary>
    public OrganizationServiceExtension CreateOrganizationServiceExtension(string organizationName) {
      return new OrganizationServiceExtension() {
        OrganizationName = organizationName,
        ExtensionName = this.ExtensionName,
        ExtensionLabel = this.ExtensionLabel,
        Description = this.Description,
        RemoteConfigModuleName = this.RemoteConfigModuleName,
        SortIndex = this.SortIndex,
        IsActive = this.IsAvailable,
        IsInitiallyActive = this.IsInitiallyActive,
        CanUserActivate = this.CanUserActivate,
        MoreInfoUrl = this.MoreInfoUrl
      };
    }
  } // end ServiceExtension

} // end namespace
