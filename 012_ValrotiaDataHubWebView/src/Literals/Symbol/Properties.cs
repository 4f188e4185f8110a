/*
 * String constants that name symbol properties, each value spelled the same as its field, so code
 * can share one spelling of these keys instead of repeating literals.
 */
namespace Valrotia.DataHubWebView.Literals.Symbol
{
    public static class Properties
    {
        public const string SymbolSet = "SymbolSet";
        public const string SymbolCategoryFilter = "SymbolCategoryFilter";
        public const string SelectedSymbolID = "SelectedSymbolID";
        public const string SelectedSymbolVersion = "SelectedSymbolVersion";
        public const string XamlFilename = "XamlFilename";
        public const string XamlStyle = "XamlStyle";

        // The symbol
        public const string SymbolID = "SymbolID";
        public const string SymbolVersion = "SymbolVersion";

        public const string AutoUpgradeSymbolVersion = "AutoUpgradeSymbolVersion";
        public const string PreferredSymbolVersion = "PreferredSymbolVersion";

        /// <summary>
        /// These two names reuse the XamlFilename and XamlStyle names above, with an UpgradeFrom
        /// prefix.
        /// </summary>
        public const string UpgradeFromXamlFilename = "UpgradeFromXamlFilename";
        public const string UpgradeFromXamlStyle = "UpgradeFromXamlStyle";
        
        public const string UpgradeInstructions = "UpgradeInstructions";
    }
}
