/*
 * Flags for creating a principal. They can combine, for example SystemAccount with
 * NoLoginInfoUpdate gives 0x101.
 */
using System;

namespace Valrotia.DataHub.Security
{
    [Flags]
    public enum CreateDataHubPrincipalOptions
    {
        Normal              = 0x00000000,
        SystemAccount       = 0x00000001,
        NoLoginInfoUpdate   = 0x00000100
    }
}
