/*
 * Power-of-two flags; None is 0 and combines with nothing.
 */
using System;

namespace Valrotia.DataHubWebView
{
    [Flags]
    public enum ScriptMessageType
    {
        None            = 0,
        Starting        = 1,
        Completed       = 2,
        CompileError    = 4,
        RunTimeError    = 8,
        DebugMessage    = 16,

        /// <summary>
        /// Equal to 1|2|4|8|16, which is 31; add any new flag here as well.
        /// </summary>
        All             = Starting | Completed | CompileError | RunTimeError | DebugMessage
    }
}
