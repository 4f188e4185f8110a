/*
 * Names of upgrade instructions, plus a message template.
 */
namespace Valrotia.DataHubWebView.Literals.Symbol.VersionSupport
{
    public static class UpgradeInstructions
    {
        public const string InitializeUsingSymbolID    = "InitializeUsingSymbolID";
        public const string InitializeUsingXamlStyle   = "InitializeUsingXamlStyle";
		
        /// <summary>
        /// A format string whose {0} takes one argument, so formatting it with X gives "Converted
        /// to X".
        /// </summary>
        public const string ConvertedTo               = "Converted to {0}";
    }
}
