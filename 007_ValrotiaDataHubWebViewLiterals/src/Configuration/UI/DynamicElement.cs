namespace Valrotia.DataHubWebView.Literals.Configuration.UI
{
    /// <summary>
    /// Sizes, switches and image keys for the icons, rectangles and tooltips drawn over dynamic
    /// elements. The const members are compiled into each caller, so changing one needs a rebuild
    /// of everything that uses it; the static members can be changed while running. Each
    /// AdorningIconImageSource string must match a key in the XAML resource. Several error states
    /// share the key "Warning", so they show the same image; giving one of them its own image means
    /// adding a new key in the resource as well as changing the string here.
    /// </summary>
    public static class DynamicElement
    {
        /// <summary>
        /// Size of the adorning icon.  The image is displayed stretched to fill a
        /// square that is this size in logical pixels.
        /// </summary>
        public const int AdorningIconSize = 16;

        /// <summary>
        /// In mouse over mode, the height of the text under the adorning icon's image.
        /// </summary>
        public const int AdorningTextHeight = 24;

        /// <summary>
        /// Thickness of the adorning rectangle border if it is one logical pixel wide.
        /// </summary>
        public const int AdorningRectangleThickness_Thin = 1;

        /// <summary>
        /// Thickness of the adorning rectangle border if it is two logical pixels wide.
        /// </summary>
        public const int AdorningRectangleThickness_Thick = 2;

        /// <summary>
        /// Size of the databinding icon in logical pixels.
        /// </summary>
        public const int DataBindingIconSize = 16;

        /// <summary>
        /// Starts out false, so adorning icons are drawn without a shadow unless switched on. It is
        /// tagged with the PageEditingDynamicElementAdornments option, like the other adornment
        /// switches below.
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowAdorningIconShadow = false;

        /// <summary>
        /// When in single select mode, should the adorning icon be shown?
        /// This controls selection mode of course, not whether a control is selected.
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowAdorningIconWhenSelectionIsSingle = false;

        /// <summary>
        /// When in multiple select mode, should the adorning icon be shown?
        /// This controls selection mode of course, not whether a control is selected.
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowAdorningIconWhenSelectionIsMultiple = true;

        /// <summary>
        /// When a control is a child of a group, should an adorning icon be overlayed to indicate this?
        /// </summary>
        public static bool ShowAdorningIconWhenSelectionIsGroup = false;

        /// <summary>
        /// When a control is a size-and-position-locked, should an adorning icon be overlayed to indicate this?
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowSizeAndPositionLockedAdorningIcon = true;

        /// <summary>
        /// When a control has a parameter error, should an adorning icon be overlayed to indicate this?
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowParameterErrorAdorningIcon = true;

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// selection mode is single and the control is selected.
        /// </summary>
        public const string AdorningIconImageSource_Selected
            = "Selected";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control is a child of a group.
        /// </summary>
        public const string AdorningIconImageSource_ChildOfGroup
            = "Group";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control is locked.
        /// </summary>
        public const string AdorningIconImageSource_Locked
            = "Locked";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control has a parameter error.
        /// </summary>
        public const string AdorningIconImageSource_ParameterBindingError
            = "Warning";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control has a configuration error (typically parameter definition or
        /// parameter count error).
        /// </summary>
        public const string AdorningIconImageSource_ConfigurationError
            = "Warning";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control has a XAML parse error.
        /// </summary>
        public const string AdorningIconImageSource_XamlError
            = "Warning";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control has a script compilation error.
        /// </summary>
        public const string AdorningIconImageSource_ScriptError
            = "ScriptError";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// the target of a control cannot be found.
        /// </summary>
        public const string AdorningIconImageSource_UriTargetNotFound
            = "Warning";

        /// <summary>
        /// The string identifier used in the XAML resource to figure out which image to use when
        /// a control is marked as not supported on one of the platforms.
        /// </summary>
        public const string AdorningIconImageSource_PlatformSupportError
            = "Warning";

        /// <summary>
        /// When in mouse over mode, should a border be drawn around the control 
        /// that the adorning icon and its text describes?
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowBorderWhenHoveringOverElement = true;

        /// <summary>
        /// When in mouse over mode, should the glass brush effect be applied to 
        /// the control that the adorning icon and its text describes?
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowGlassyEffectWhenHoveringOverElement = false;

        /// <summary>
        /// When in mouse over mode, should a tooltip be shown for the text under the adorning icon?
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowToolTipWhenHoveringOverAdorningIcon = true;

        /// <summary>
        /// When in mouse over mode, should a rectangle always be shown around the adorning icon and its text?
        /// </summary>
        [Option("PageEditingDynamicElementAdornments")]
        public static bool ShowAdorningRectangleWhenHoveringOverAdorningIcon = true;

        /// <summary>
        /// Should an icon (if the control has a databinding) ALSO be shown on the control.
        /// </summary>
        public static bool ShowDataBindingIcon = true;

        /// <summary>
        /// If showing databinging state icon, should it be shown even if quality is good?
        /// </summary>
        public static bool ShowDataBindingIconForGoodDataQuality = false;

        /// <summary>
        /// If showing databinging state icon, should tooltip be shown describing quality?
        /// </summary>
        public static bool ShowDataBindingIconToolTip = true;

        /// <summary>
        /// If showing databinging state icon TOOLTIP, should timestamps be included?
        /// </summary>
        public static bool IncludeTimestampsInDataBindingIconToolTip = true;

        /// <summary>
        /// If showing databinging state icon TOOLTIP, should parameter information be included?
        /// </summary>
        public static bool IncludeParametersInDataBindingIconToolTip = true;

        /// <summary>
        /// The string identifier format used in the XAML resource to figure out which image to use when
        /// a databinding has bad quality.  Actually a prefix, which will be put together with the
        /// quality itemid's value to figure out what to use.
        /// </summary>
        public const string DataBindingIconImageSource_DataBindingStatePrefix
            = "DataQuality_";

        /// <summary>
        /// Written out in full rather than built from the prefix: "DataQuality_" followed by "Good"
        /// gives this value. If DataBindingIconImageSource_DataBindingStatePrefix changes, this
        /// string and its XAML resource key must change with it to stay in step.
        /// </summary>
        public const string DataBindingIconImageSource_Quality_Good
            = "DataQuality_Good";

        /// <summary>
        /// The same rule as the good-quality key applies: "DataQuality_" plus "Bad". Keep it
        /// matching both the prefix and the XAML resource key.
        /// </summary>
        public const string DataBindingIconImageSource_Quality_Bad
            = "DataQuality_Bad";

        /// <summary>
        /// When true, will automatically update parameter binding expressions in other parts of a page when
        /// a dynamic content element is renamed.
        /// </summary>
        public static bool? UpdateParameterBindingExpressionsWhenElementIsRenamed
            = true;

        /// <summary>
        /// If true (production) work will be sent to work queue, for slight background loading.
        /// If false (debug) work will be done inline with UI thread, for easier development.
        /// </summary>
        public static bool UseWorkQueueWhenLoading
            = true;
    }
}
