/*
 * Each flag is a power of two, so severities combine with the | operator.
 */
using System;

namespace Valrotia.DataHubWebView
{
    [Flags]
    public enum ScriptMessageSeverity
    {
        None        = 0,
        Verbose     = 1,
        Information = 2,
        Warning     = 4,
        Error       = 8
    }
}
