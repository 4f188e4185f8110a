//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //	<comment value="Point values which can be linked with a PointVQT by passing this flag bit value to the DumpPointsEx function" />

  public enum PointVQTFlags
  {
    /// <summary>
    /// Bit values meant to be ORed together.
    /// </summary>
    NAME = 0x0001,
    VALUE = 0x0002,
    QUALITY = 0x0004,
    TIMESTAMP = 0x0008,
    /// <summary>
    /// VQT is VALUE|QUALITY|TIMESTAMP = 0x0E and leaves NAME out.
    /// </summary>
    VQT = 0x000E,
    // The names PointVQT uses for the same bits; ValueTypeValid marks PointVQT.ValueType as set.
    None = 0,
    ValueValid = VALUE,
    QualityValid = QUALITY,
    TimestampValid = TIMESTAMP,
    ValueTypeValid = 0x0010
  }
  //////////////////////////////////////////////////////////////////////
}
