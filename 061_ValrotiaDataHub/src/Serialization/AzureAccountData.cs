using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Serialization of AzureAccountData format
  /// </summary>
  public class AzureAccountData {

    /// <summary>
    /// A flat record of requested account values; nothing here validates them.
    /// </summary>
    [XmlElement("HostName")]
    public string HostName { get; set; }

    /// <summary>
    /// Requested new account organization name
    /// </summary>
    [XmlElement("RequestedOrganizationName")]
    public string RequestedOrganizationName { get; set; }

    /// <summary>
    /// Optional short name for new account
    /// </summary>
    [XmlElement("RequestedShortName")]
    public string RequestedShortName { get; set; }

    /// <summary>
    /// Deployment location on which this organization resides
    /// </summary>
    [XmlElement("Location")]
    public string Location { get; set; }

    [XmlElement("UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// Carries the value as given; this type neither encrypts nor decrypts it.
    /// </summary>
    [XmlElement("EncryptedPassword")]
    public string EncryptedPassword { get; set; }

    [XmlElement("EmailAddress")]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Additional account attributes - see AzureAttribute
    /// </summary>
    [XmlElement("Attributes")]
    public AzureAttributes Attributes { get; set; }
  } // end AzureAccountData


} // end namespace
