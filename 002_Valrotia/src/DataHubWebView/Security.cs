/*
 * Holds a shared trace instance for script expressions, and a helper that splits an
 * "organization/user" identity string into its two parts.
 */
using System;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    internal static class ScriptExpressionTraceHelper
    {
        public static ManagedTrace Instance { get; private set; }
        static ScriptExpressionTraceHelper()
        {
            // Only warnings and errors are written, to both trace and output; verbose and
            // information messages are dropped.
            Instance = new ManagedTrace()
            {
                WriteVerboseToTrace = false,
                WriteVerboseToOutput = false,
                WriteInformationToTrace = false,
                WriteInformationToOutput = false,
                WriteWarningToTrace = true,
                WriteWarningToOutput = true,
                WriteErrorToTrace = true,
                WriteErrorToOutput = true
            };
        }
    }

    public static class SecurityHelper
    {
        /// <summary>
        /// Splits on every slash but keeps only the first two pieces: "a/b/c" gives organization
        /// "a" and user "b", and "/b" gives an empty organization. Without a slash both outputs are
        /// null and the method returns false.
        /// </summary>
        public static bool ParseOrganizationAndUser(string identity, out string organization, out string user)
        {
            if (identity.Contains("/"))
            {
                string[] parts = identity.Split(new string[] { "/" }, StringSplitOptions.None);

                organization = parts[0];
                user = parts[1];
                return true;
            }
            else
            {
                organization = null;
                user = null;
                return false;
            }
        }
    }
}
