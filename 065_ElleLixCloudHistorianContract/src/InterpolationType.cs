namespace ElleLix.CloudHistorian.Contract
{
  /// <summary>
  /// Valid interpolation types.
  /// Values are in base 10.
  /// </summary>
  public enum InterpolationType
  {
    /// <summary>
    /// Stair-step interpolation.
    /// </summary>
    StairStep = 0,

    /// <summary>
    /// Linear interpolation.
    /// </summary>
    Linear = 1,

    /// <summary>
    /// System default
    /// </summary>
    SystemDefault = 254,

    /// <summary>
    /// No Interpolation. Internally represents Unknown
    /// </summary>
    None = 0xFF,
  }
}
