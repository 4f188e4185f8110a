using System;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// The gap to 0x100 leaves low bits free; NoLoginInfoUpdate shares its value with
    /// CreateDataHubPrincipalOptions.
    /// </summary>
    [Flags]
    public enum AuthenticateOptions
    {
        Normal              = 0x00000000,
        NoLoginInfoUpdate   = 0x00000100,
        // The security plugin's names for the same two.
        None                = Normal,
        SuppressRecordTimestamps = NoLoginInfoUpdate
    }
}
