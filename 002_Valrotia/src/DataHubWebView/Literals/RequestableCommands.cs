/*
 * Command name strings grouped by area in nested classes. Every value is CommandPrefix followed by
 * the constant's own name, so StartsWith(CommandPrefix) holds for each one. The nested class names
 * only organise the constants and never appear in the strings.
 */
using System;

namespace Valrotia.DataHubWebView.Literals
{
    public static class RequestableCommands
    {
        /// <summary>
        /// The constants below repeat this prefix literally rather than concatenating it, so
        /// changing the prefix means editing every value.
        /// </summary>
        public const String CommandPrefix = @"COMMAND_";

        public const String ShowControlSpecificContextMenu = @"COMMAND_ShowControlSpecificContextMenu";

        public static class Diagnostics
        {
            public const String ToggleScriptDebugWindow = @"COMMAND_ToggleScriptDebugWindow";
        }

        public static class EditorMode
        {
            public const String EnterRunMode    = @"COMMAND_EnterRunMode";
            public const String ExitRunMode     = @"COMMAND_ExitRunMode";
            public const String ToggleKioskView = @"COMMAND_ToggleKioskView";
            public const String SecurityLogout  = @"COMMAND_SecurityLogout";
            /// <summary>
            /// Exit is a separate command from ExitRunMode, with its own string.
            /// </summary>
            public const String Exit            = @"COMMAND_Exit";
        }

        public static class Help
        {
            public const String NavigateToUrl = @"COMMAND_NavigateToUrl";
        }

        public static class HtmlPage
        {
            public const String RunJavascript = @"COMMAND_RunJavascript";
        }

        public static class Miscellaneous
        {
            public const String CancelPendingOperation = @"COMMAND_CancelPendingOperation";
        }

        /// <summary>
        /// This nested Options class is distinct from Literals.Options.KnownCategories.Options,
        /// which holds option names rather than commands.
        /// </summary>
        public static class Options
        {
            public const String ChangeLanguage = @"COMMAND_ChangeLanguage";
        }

        public static class Pages
        {
            public const String OpenPage            = @"COMMAND_OpenPage";
            public const String PrintPage           = @"COMMAND_PrintPage";
            public const String OpenDefaultPage     = @"COMMAND_OpenDefaultPage";
        }

        public static class Zoom
        {
            public const String ZoomBestFit     = @"COMMAND_ZoomBestFit";
            public const String ZoomIn          = @"COMMAND_ZoomIn";
            public const String ZoomOut         = @"COMMAND_ZoomOut";
            public const String Zoom100         = @"COMMAND_Zoom100";
            /// <summary>
            /// ZoomPercent carries no number in its name, unlike Zoom100, whose level is fixed by
            /// the name alone.
            /// </summary>
            public const String ZoomPercent     = @"COMMAND_ZoomPercent";
        }
    }
}
