/*
 * Holds UI constants for opacities and for icon, image and cursor sizes, next to mutable static
 * option fields grouped by OptionAttribute category keys such as StatusBars, RunMode, Audio and
 * Animation. The constants are fixed at compile time, while the tagged fields can be changed at
 * run time; EnableUndoSupport at the end is the only mutable field here without an attribute.
 */
using System;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView.Literals.Configuration.UI
{
    public static class DataHubWebViewMain
    {
        /// <summary>
        /// Opacity runs from 0.0 to 1.0, so enabled items are fully opaque and disabled ones are at
        /// 65 percent.
        /// </summary>
        public const double EnabledMenuItemOpacity = 1.00;
        public const double DisabledMenuItemOpacity = 0.65;
        public const int FrameworkElementIconSize = 16;
        public const int PropertyExplorerToolbarIconSize = 24;
        public const int DefaultControlToolbarIconSize = 16;
        public const int ButtonMinusIconDelta = 6;
        public const int DialogIconSize = 48;
        public const int DesignTimeControlImageSize = 48;
        public const int CustomCursorSize = 48;
        public const int ZoomFocalPointAnimationSize = 24;
        public const int StatusIndicatorHeaderIconSize = 48;
        public const int StatusIndicatorDetailIconSize = 16;

        [Option("StatusBars")]
        public static bool ShowConnectionStatusText = false;
        /// <summary>
        /// These delays are in whole seconds, five for application status and ten for connection
        /// status; the property explorer delay below is in milliseconds.
        /// </summary>
        [Option("StatusBars")]
        public static int SecondsBeforeClearingApplicationStatusText = 5;
        [Option("StatusBars")]
        public static int SecondsBeforeClearingConnectionStatusText = 10;
        [Option("DesignModePerformance")]
        public static int MillisecondsBeforeUpdatingPropertyExplorer = 10;

        /// <summary>
        /// The .NET custom numeric format "0" rounds to an integer with no decimals, so 12.6 prints
        /// as "13".
        /// </summary>
        public const String InfoBarPositionAndSizeFormatString = "0";

        [Option("StatusBars")]
        public static bool DisplayMenuItemToolTipsInStatusBar = true;
        [Option("Warnings")]
        public static bool DisplayMessageWhenTogglingEditorModes = false;
        [Option("RunMode")]
        public static bool RunSilentlyInRunMode = true;
        [Option("RunMode")]
        public static bool HideLoadingPageMessageInRunMode = false;
        [Option("RunMode")]
        public static bool ForceNonInteractiveDialogsInRunMode = false;
        [Option("RunMode")]
        public static bool FreezeScreenWhileLoadingPageInRunMode = true;
        [Option("RunMode")]
        public static bool UseTransparentOverlayWhileLoadingPageInRunMode = false;
        [Option("Audio")]
        public static bool PlaySounds = true;
        [Option("Animation")]
        public static bool PlayAnimationsInDesignMode = true;
        [Option("Animation")]
        public static bool PlayEnhancedAnimationsInRunMode = false;
        public static bool EnableUndoSupport = false;
    }
}
