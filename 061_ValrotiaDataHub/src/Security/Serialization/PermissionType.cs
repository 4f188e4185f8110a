/*
 * Describes one kind of permission as XML attributes: its category, value type, default value, how
 * values combine, an optional related permission, a data domain and a web path. Clone makes a
 * shallow copy.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization {

  public class PermissionType {

    [XmlAttribute( "Id" )]
    public Guid Id { get; set; }

    [XmlAttribute( "PermissionName" )]
    public string PermissionName { get; set; }

    [XmlAttribute( "PermissionCategoryId" )]
    public Guid PermissionCategoryId { get; set; }

    [XmlAttribute( "PermissionCategoryName" )]
    public string PermissionCategoryName { get; set; }

    /// <summary>
    /// DataType, DefaultValue and CombineType are plain strings that are not checked or parsed
    /// here, so any meaning they carry is applied by their readers.
    /// </summary>
    [XmlAttribute( "DataType" )]
    public string DataType { get; set; }

    [XmlAttribute( "DefaultValue" )]
    public string DefaultValue { get; set; }

    [XmlAttribute( "CombineType" )]
    public string CombineType { get; set; }

    /// <summary>
    /// When no related permission is set, this stays Guid.Empty, which XmlSerializer still writes
    /// as an attribute of zeros.
    /// </summary>
    [XmlAttribute( "AssignableWithPermissionId" )]
    public Guid AssignableWithPermissionId { get; set; }

    [XmlAttribute( "AssignableWithPermissionName" )]
    public string AssignableWithPermissionName { get; set; }

    [XmlAttribute( "Description" )]
    public string Description { get; set; }

    [XmlAttribute( "DataDomainId" )]
    public Guid DataDomainId { get; set; }

    /// <summary>
    /// This string property shares its name with the DataDomain class. Inside this class the name
    /// resolves to the property, so the class must be named by its full name here.
    /// </summary>
    [XmlAttribute( "DataDomain" )]
    public string DataDomain { get; set; }

    [XmlAttribute( "WebPath" )]
    public string WebPath { get; set; }

    public PermissionType Clone() {
      return (PermissionType)this.MemberwiseClone();
    }
  }
}
