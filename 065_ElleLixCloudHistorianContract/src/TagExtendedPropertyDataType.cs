namespace ElleLix.CloudHistorian.Contract
{

  /// <summary>
  /// Data types of tag extended properties.
  /// </summary>
  public enum TagExtendedPropertyDataType
  {
    /// <summary>
    /// String Data Type (Up to 4000 Unicode Characters)
    /// </summary>
    String = 0,

    /// <summary>
    /// 16 bit Integer Data Type
    /// </summary>
    Int16 = 1,

    /// <summary>
    /// 32 bit Integer Data Type
    /// </summary>
    Int32 = 2,

    /// <summary>
    /// 64 bit Integer Data Type
    /// </summary>
    Int64 = 3,

    /// <summary>
    /// 64 bit Real Data Type
    /// </summary>
    Double = 4,

    /// <summary>
    /// Bit Data Type
    /// </summary>
    Boolean = 5,

    /// <summary>
    /// Date Time With Time Zone Offset (Format "YYYY - MM - DD hh:mm:ss +TZO") 
    /// </summary>
    DateTimeOffset = 6,

    /// <summary>
    /// Unique Identifier (Format "Hex Digit x32")
    /// </summary>
    Guid = 7,

    /// <summary>
    /// Geographic Spatial Data Type (WKT Format)
    /// </summary>
    Geography = 8,

    /// <summary>
    /// Geometric Spatial Data Type (WKT Format)
    /// </summary>
    Geometry = 9
  }
}
