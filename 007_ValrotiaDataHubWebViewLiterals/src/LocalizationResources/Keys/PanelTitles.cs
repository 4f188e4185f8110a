/*
 * Holds constant keys for panel titles in localization resources, each key prefixed with LABEL_.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
    public static class PanelTitles {
        public const string PageExplorer = "LABEL_PageExplorer";
        /// <summary>
        /// Key text differs from the constant name, so renaming the constant leaves the key
        /// unchanged.
        /// </summary>
        public const string Properties = "LABEL_PropertyExplorer";
        public const string Messages = "LABEL_MessageExplorer";
        public const string Controls = "LABEL_ControlExplorer";
        public const string Scripts = "LABEL_ScriptExplorer";
        public const string ScriptDebugWindow = "LABEL_ScriptDebugWindow";
    }
}
