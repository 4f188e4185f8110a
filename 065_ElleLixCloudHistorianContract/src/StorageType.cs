namespace ElleLix.CloudHistorian.Contract
{
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Enumeration of valid storage options.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "OKed")]
  public enum StorageType
  {
    /// <summary>
    /// Invalid storage mode for tag.
    /// </summary>
    Disabled = 0,

    /// <summary>
    /// Cyclic storage mode for tag, i.e. new value will overwrite old value in the year-long storage location.
    /// </summary>
    Cyclic = 1,

    /// <summary>
    /// Delta storage mode for tag, i.e. value is stored in the year-long storage location only when value changes.
    /// </summary>
    Delta = 2,

    /// <summary>
    /// Forced storage mode for tags, i.e. external values will be stored as is for tag in year-long storage
    /// location.
    /// </summary>
    Forced = 3,

    /// <summary>
    /// Maximum number of storage types.
    /// </summary>
    All = 256
  }
}
