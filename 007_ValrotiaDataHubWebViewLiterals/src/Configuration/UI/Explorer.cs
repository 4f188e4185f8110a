/*
 * Declares one part of the partial Explorer class: string keys for configuration icons, text
 * prefixes for property information messages, a tooltip length limit, and option fields for the
 * page, control and property explorers. Each option field carries an OptionAttribute category key,
 * and ShowHiddenParameters alone adds the permission string "CanTroubleshoot".
 */
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView.Literals.Configuration.UI
{
    public static partial class Explorer
    {
        /// <summary>
        /// The values are icon key strings and do not always match the member name; for example,
        /// ConfigurationErrorIcon holds "Warning".
        /// </summary>
        public const string ConfigurationReadOnlyIcon = "ReadOnly";
        public const string ConfigurationInformationIcon = "ToolTip";
        public const string ConfigurationErrorIcon = "Warning";
        public const string ConfigurationUnsupportedBehaviorIcon = "UnsupportedBehavior";
        public const string ConfigurationControlErrorIcon = "RedOnWhiteToolTip";
        public const string ConfigurationScriptErrorIcon = "ScriptError";

        /// <summary>
        /// Each prefix ends in a colon and a space so message text can follow directly;
        /// InformationPropertyUnsupportedBehavior has the same shape even though its name lacks
        /// Prefix.
        /// </summary>
        public const string InformationPropertyReadOnlyPrefix = "ReadOnly: ";
        public const string InformationPropertyErrorPrefix = "Error: ";
        public const string InformationPropertyUnsupportedBehavior = "UnsupportedBehavior: ";
        public const string InformationPropertyControlErrorPrefix = "ControlError: ";
        public const string InformationPropertyScriptErrorPrefix = "ScriptError: ";

        [Option("PageExplorer")]
        public static bool FilterPagesWithMatchCase = false;
        [Option("ControlExplorer")]
        public static bool FilterControlsWithMatchCase = false;

        [Option("PropertyExplorer")]
        public static bool ShowCommonParameters = true;
        [Option("PropertyExplorer")]
        public static bool ShowOnlyParametersWithErrors = false;
        [Option("PropertyExplorer")]
        public static bool ShowScriptParameters = false;
        [Option("PropertyExplorer", Permissions = "CanTroubleshoot")]
        public static bool ShowHiddenParameters = false;
        [Option("PropertyExplorer")]
        public static bool MaintainSortingAndGroupingForEachDynamicElement = true;
        [Option("PropertyExplorer")]
        public static bool ReselectRecentPropertyRowAndColumn = true;

        /// <summary>
        /// This is a const, so the 200-character limit is compiled into callers.
        /// </summary>
        public const int BindingToolTipMaxLength = 200;

        [Option("PropertyExplorer")]
        public static bool PreviewColorChangeOnSelectedObject = true;
        [Option("PropertyExplorer")]
        public static bool ApplyColorChangeWhenSelectionChanges = true;
        [Option("DesignModeExplorer")]
        public static bool UseSmartExplorerNavigation = true;
        [Option("PageExplorer")]
        public static bool ShowMyPagesWhenStarting = false;
        [Option("PropertyExplorer")]
        public static bool ShowPropertyExplorerGroupHeaderToolTips = true;
    }
}
