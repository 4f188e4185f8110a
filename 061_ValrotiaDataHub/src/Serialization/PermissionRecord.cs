using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Each PermissionRecord object stores an identity (role or user name) and a list of Permission objects.
  /// </summary>
  public class PermissionRecord {
    /// <summary>
    /// The list is created here so that a record with no Permission elements reads back as empty,
    /// not null.
    /// </summary>
    public PermissionRecord() {
      // empty public constructor for XML serialization
      Permissions = new List<Permission>();
    }

    /// <summary>
    /// XML attribute containing an Active Directory security group name or a username (formatted with 'DOMAIN\' prefix, if needed)
    /// </summary>
    [XmlAttribute("Identity")]
    public string Identity { get; set; }

    /// <summary>
    /// List of permissions (types: DataHub, Data, Web)
    /// </summary>
    [XmlElement("Permission")]
    public List<Permission> Permissions { get; set; }
  } // end class PermissionRecord
} // end namespace
