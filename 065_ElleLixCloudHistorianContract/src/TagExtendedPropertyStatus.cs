namespace ElleLix.CloudHistorian.Contract
{

  /// <summary>
  /// Status of a tag extended property operation.
  /// </summary>
  public enum TagExtendedPropertyStatus
  {
    /// <summary>
    /// Unknown Status ( Don't call methods until you receive a status back )
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Success ( All Rows ( Tags + Properties ) )
    /// </summary>
    Success = 1,

    /// <summary>
    /// Partially Success ( Not All Rows ( Tags + Properties ) )
    /// </summary>
    PartiallySucceeded = 2,

    /// <summary>
    /// Failed
    /// </summary>
    Failed = 3
  }
}
