namespace ElleLix.CloudHistorian.Contract
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  ///  Enumeration of data types for values.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "OKed")]
  public enum TagType
  {
    /// <summary>
    ///  Invalid data type.  Flag used within dotnet proxy only
    /// </summary>
    All = 0,

    /// <summary>
    ///  Analog data type
    /// </summary>
    Analog = 1,

    /// <summary>
    /// Discrete typed data
    /// </summary>
    Discrete = 2,

    /// <summary>
    ///  A standard string data type
    /// </summary>
    String = 3,

    /// <summary>
    ///  The complex data type
    /// </summary>
    Complex = 4,

    /// <summary>
    ///  The event data type
    /// </summary>
    Event = 5,

    /// <summary>
    ///  Quality string
    /// </summary>
    Quality = 6,

    /// <summary>
    ///  A BLOB type
    /// </summary>
    Blob = 7,
    /// <summary>
    ///  Utf-8 encoded string
    /// </summary>
    StringFixed = 8,

    /// <summary>
    ///  A non-existent tagname
    /// </summary>
    Nonexistent = 128
  }
}
