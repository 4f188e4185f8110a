using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // A point parameter whose value can be retrieved to provide the value of various
  // pieces of a point configuration.
  [Flags]
  public enum MetadataFlags
  {
	  //Used in <see cref="DataPointBase.readMetadata(PointVQT, MetadataFlags)"/>
	  None = 0,
    /// <summary>
    /// Bit values that can be combined to ask for several metadata fields at once; None asks for
    /// nothing.
    /// </summary>
    Eu = 0x0001,
    Description = 0x0002,
    EuLow = 0x0004,
    EuHigh = 0x0008,
    InstrLow = 0x0010,
    InstrHigh = 0x0020,
    Open = 0x0040,
    Close = 0x0080
  }
  //////////////////////////////////////////////////////////////////////
}
