using System;
using System.Xml.Serialization;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Permissions are stored per identity (username or role name). 
  /// Each permission object stores a name, value, permission type, and other optional attributes describing aspects of the permission.
  /// </summary>
  public class Permission : IEquatable<Permission> {
    #region Constructor

    /// <summary>
    /// The serializer needs a parameterless public constructor; every property stays null until it
    /// is read in.
    /// </summary>
    public Permission() {
      // empty public constructor for XML serialization
    }

    /// <summary>
    /// Copies the eight descriptive fields one by one. A null argument throws
    /// NullReferenceException on the first line.
    /// </summary>
    public Permission(IPermission permission) {
      Name = permission.Name;
      PermissionType = permission.PermissionType;
      Description = permission.Description;
      DataType = permission.DataType;
      Value = permission.Value;
      Category = permission.Category;
      DataDomain = permission.DataDomain;
      WebPath = permission.WebPath;
    }
    #endregion

    #region XML attributes

    /// <summary>
    /// Unique name within the permission type
    /// </summary>
    [XmlAttribute("Name")]
    public string Name { get; set; }

    /// <summary>
    /// One of: DataHub (service-specific), Data (data), Web (web page)
    /// </summary>
    [XmlAttribute("PermissionType")]
    public string PermissionType { get; set; }

    /// <summary>
    /// XML attribute with optional description
    /// </summary>
    [XmlAttribute("Description")]
    public string Description { get; set; }

    /// <summary>
    /// XML attribute - should be one of: String, Int, Int32, Integer, Bool, Boolean
    /// </summary>
    [XmlAttribute("DataType")]
    public string DataType { get; set; }

    /// <summary>
    /// Attribute value
    /// </summary>
    [XmlAttribute("Value")]
    public string Value { get; set; }

    /// <summary>
    /// Used when the PermissionType is DataHub, categorizes this permission within a service type
    /// </summary>
    [XmlAttribute("Category")]
    public string Category { get; set; }

    /// <summary>
    /// Used when the PermissionType is Data, categorizes this permission set within the overall data hub
    /// </summary>
    [XmlAttribute("DataDomain")]
    public string DataDomain { get; set; }

    /// <summary>
    /// Used when the PermissionType is Web, categorizes this permission set within the overall data hub
    /// </summary>
    [XmlAttribute("WebPath")]
    public string WebPath { get; set; }
    #endregion

    #region Key, rights and equality (the client's permission cache)

    /// <summary>
    /// Set by the hub on a permission it has just changed.
    /// </summary>
    [XmlAttribute("IsUpdated")]
    public bool IsUpdated { get; set; }

    /// <summary>
    /// "Type|path|Name": the path is DataDomain for Data, WebPath for Web, empty otherwise, so
    /// "Data|D|N" or "Web||N" when WebPath is null. Throws where PermissionTypeAsEnum does.
    /// </summary>
    public string Key {
      get {
        PermissionType type = PermissionTypeAsEnum;
        string path = type == Valrotia.DataHub.Security.PermissionType.Data ? DataDomain : type == Valrotia.DataHub.Security.PermissionType.Web ? WebPath : null;
        return string.Format("{0}|{1}|{2}", PermissionType, path, Name);
      }
    }

    /// <summary>
    /// Parsed ignoring case; throws when PermissionType does not parse.
    /// </summary>
    public PermissionType PermissionTypeAsEnum {
      get {
        PermissionType parsedPType;
        if (!Enum.TryParse<PermissionType>(PermissionType, true, out parsedPType)) {
          throw new Exception(string.Format("PermissionType '{0}' is not recognized.", PermissionType));
        }
        return parsedPType;
      }
    }

    public static string GetKey(PermissionType permissionType, string dataDomain, string webPath, string permissionName) {
      return new Permission { PermissionType = permissionType.ToString(), DataDomain = dataDomain, WebPath = webPath, Name = permissionName }.Key;
    }

    /// <summary>
    /// Any leading part of "true" ignoring case ("t", "TRUE"), or a non-zero integer; null,
    /// blank and any other text are denied.
    /// </summary>
    public bool IsPermitted {
      get {
        string value = Value == null ? null : Value.Trim();
        if (String.IsNullOrEmpty(value)) {
          return false;
        }
        if (value.ToLower() == bool.TrueString.ToLower().Substring(0, Math.Min(value.Length, bool.TrueString.Length))) {
          return true;
        }
        int integerValue;
        return int.TryParse(value, out integerValue) && integerValue != 0;
      }
    }

    /// <summary>
    /// Keys compared ignoring case; Category, DataType, Description and Value only where this side
    /// has them set (so not symmetric); then what the values mean (IsPermitted).
    /// </summary>
    public bool Equals(Permission other) {
      if (other == null || !Key.Equals(other.Key, StringComparison.InvariantCultureIgnoreCase)) {
        return false;
      }
      if ((Category != null && !Category.Equals(other.Category, StringComparison.InvariantCultureIgnoreCase))
          || (DataType != null && !DataType.Equals(other.DataType, StringComparison.InvariantCultureIgnoreCase))
          || (Description != null && !Description.Equals(other.Description, StringComparison.InvariantCultureIgnoreCase))
          || (Value != null && (other.Value == null || !Value.Equals(other.Value, StringComparison.InvariantCultureIgnoreCase)))) {
        return false;
      }
      return IsPermitted == other.IsPermitted;
    }
    #endregion

    #region ToString

    /// <summary>
    /// Always includes the permission type, for example "[Data] Sales Read = true".
    /// </summary>
    public override string ToString() {
      return ToString(true);
    }

    /// <summary>
    /// The type comparisons are case-sensitive. For a known type with includePermissionType false,
    /// the brackets remain empty: "[] Sales Read = true".
    /// </summary>
    public string ToString(bool includePermissionType) {
      string format = "[{0}] {1} {2} = {3}";
      string error = "Unexpected PermissionType! (" + format + ")";
      string categoryOrDomain = null;
      if (PermissionType == "DataHub") {
        categoryOrDomain = Category;
      }
      else if (PermissionType == "Data") {
        categoryOrDomain = DataDomain;
      }
      else if (PermissionType == "Web") {
        categoryOrDomain = WebPath;
      }
      else {
        // For an unknown type, the output is wrapped in an error text and the type is always
        // shown, so the bad value is visible.
        format = error;
        includePermissionType = true;
      }

      // Trim removes only outer whitespace, for example the trailing space when Value is null.
      return string.Format(format, includePermissionType ? PermissionType : null, categoryOrDomain, Name, Value).Trim();
    }
    #endregion
  } // end class Permission
} // end namespace
