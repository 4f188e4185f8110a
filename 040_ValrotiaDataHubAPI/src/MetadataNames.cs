using System;
using System.Collections.Generic;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// String constants for metadata names understood by the DataHub.
  /// </summary>
  public static class MetadataNames
  {
    /// <summary>
    /// These strings are the names written by PointMetaInfo.ToString. Changing one changes the text
    /// sent for that field.
    /// </summary>
    public const string Eu = "eu";                 // Engineering eu
    public const string Description = "desc";      // Description
    public const string EuLow = "eulo";            // Engineering eu min
    public const string EuHigh = "euhi";           // Engineering eu max
    public const string InstrLow = "inslo";        // Instrument eu min
    public const string InstrHigh = "inshi";       // Instrument eu max
    public const string Open = "open";             // String for int 0 value
    public const string Close = "close";           // String for int 1 value

    /// <summary>
    /// Throws KeyNotFoundException for any value that is not one of the eight single flags,
    /// including None and combined flags.
    /// </summary>
    public static string Get(MetadataFlags index)
    {
      return (FlagToNameMap[index]);
    }

    /// <summary>
    /// One entry per single flag. A combination such as Eu | Description is not a key.
    /// </summary>
    public static Dictionary<MetadataFlags, string> FlagToNameMap = new()
    {
      { MetadataFlags.Eu, Eu }, { MetadataFlags.Description, Description }, { MetadataFlags.EuLow, EuLow },
        { MetadataFlags.EuHigh, EuHigh }, { MetadataFlags.InstrLow, InstrLow }, { MetadataFlags.InstrHigh, InstrHigh },
        { MetadataFlags.Open, Open }, { MetadataFlags.Close, Close }
    };
  }
}
