using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Represents a list of available cloud service type configurations
  /// </summary>
  public class CloudServiceTypeFeatureSets {
    /// <summary>
    /// The list is created here so that a document with no CloudServiceType elements reads back as
    /// an empty list, not null.
    /// </summary>
    public CloudServiceTypeFeatureSets() {
      ServiceTypes = new List<CloudServiceType>();
    }
    /// <summary>
    /// XmlElement on a list writes each item as a repeated sibling with no wrapper element, so the
    /// document holds a flat run of CloudServiceType elements.
    /// </summary>
    [XmlElement("CloudServiceType")]
    public List<CloudServiceType> ServiceTypes { get; set; }
  } // end class CloudServiceTypeFeatureSets

  /// <summary>
  /// Represents a cloud service type and collection of features
  /// </summary>
  public class CloudServiceType {
    /// <summary>
    /// Creating the list up front means a type with no features reads back as an empty list, not
    /// null.
    /// </summary>
    public CloudServiceType() {
      Features = new List<CloudServiceTypeFeature>();
    }
    /// <summary>
    /// XML attribute
    /// </summary>
    [XmlAttribute("ServiceTypeName")]
    public string ServiceTypeName { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>
    [XmlAttribute("ServiceTypeLabel")]
    public string ServiceTypeLabel { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>
    [XmlAttribute("ServiceTypeIndex")]
    public int ServiceTypeIndex { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>
    [XmlAttribute("IconId")]
    public string IconId { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>
    [XmlAttribute("IsAvailable")]
    public bool IsAvailable { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>
    [XmlAttribute("IsDefault")]
    public bool IsDefault { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>    
    [XmlAttribute("IsBillable")]
    public bool IsBillable { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>    
    [XmlAttribute("IsHidden")]
    public bool IsHidden { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>    
    [XmlAttribute("IsInitializer")]
    public bool IsInitializer { get; set; }

    /// <summary>
    /// XML element
    /// </summary>
    [XmlElement("Description")]
    public string Description { get; set; }

    /// <summary>
    /// XML attribute
    /// </summary>    
    [XmlAttribute("BaseMonthlyPrice")]
    public decimal BaseMonthlyPrice { get; set; }

    /// <summary>
    /// XML elements containing a list of CloudServiceTypeFeature
    /// </summary>
    [XmlElement("CloudServiceTypeFeature")]
    public List<CloudServiceTypeFeature> Features { get; set; }

    /// <summary>
    /// XML element
    /// </summary>
    [XmlElement("DeploymentProviderName")]
    public string DeploymentProviderName { get; set; }

    /// <summary>
    /// XML element
    /// </summary>
    [XmlElement("DeploymentProviderLabel")]
    public string DeploymentProviderLabel { get; set; }
  } // end class CloudServiceType

  /// <summary>
  /// Represents a cloud service datacenter deployment location
  /// </summary>
  public class CloudServiceRegion {
    /// <summary>
    /// Unlike CloudServiceType, every field here is a child element, and the flags are always
    /// written.
    /// </summary>
    [XmlElement("ServiceRegion")]
    public string ServiceRegion { get; set; }

    [XmlElement("Description")]
    public string Description { get; set; }

    [XmlElement("IsAvailable")]
    public bool IsAvailable { get; set; }

    [XmlElement("IsDefault")]
    public bool IsDefault { get; set; }
  } // end class CloudServiceRegion
} // end namespace
