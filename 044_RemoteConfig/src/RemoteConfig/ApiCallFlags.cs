/*
 * Bit flags a caller ORs together to set how an API call runs, e.g. WaitCursor | NoLog is 0x0005.
 */
using System;
using System.Windows.Threading;
using System.Windows;
using Valrotia.NancyApi.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RemoteConfig
{
    [Flags] public enum ApiCallFlags
    {
        None = 0x0000,
        WaitCursor = 0x0001,
        ThrowError = 0x0002,
        NoLog = 0x0004,
    }
}
