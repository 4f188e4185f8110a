/*
 * Provides one shared ManagedTrace instance, created in the static constructor, set so that only
 * warnings and errors go to the trace and nothing goes to the output.
 */
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
    internal static class DynamicElementTraceHelper
    {
        public static Diagnostics.ManagedTrace Instance { get; private set; }

        static DynamicElementTraceHelper()
        {
            DynamicElementTraceHelper.Instance = new Diagnostics.ManagedTrace()
            {
                WriteVerboseToTrace = false,
                WriteVerboseToOutput = false,
                WriteInformationToTrace = false,
                WriteInformationToOutput = false,
                WriteWarningToTrace = true,
                WriteWarningToOutput = false,
                WriteErrorToTrace = true,
                WriteErrorToOutput = false
            };
        }
    }
}
