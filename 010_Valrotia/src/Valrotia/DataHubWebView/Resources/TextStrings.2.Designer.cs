namespace Valrotia.DataHubWebView.Resources {
    public partial class TextStrings {

        public static string EDITORPARAMETER_BackgroundImageOpacity_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageOpacity_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageSource {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageSource", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageSource_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageSource_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageStaticRotation {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageStaticRotation", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageStaticRotation_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageStaticRotation_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageWidth {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageWidth", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageWidth_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageWidth_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageXAxisFlip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageXAxisFlip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageXAxisFlip_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageXAxisFlip_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageYAxisFlip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageYAxisFlip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BackgroundImageYAxisFlip_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BackgroundImageYAxisFlip_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BadDataAdornment {
            get { return ResourceManager.GetString("EDITORPARAMETER_BadDataAdornment", resourceCulture); }
        }

        public static string EDITORPARAMETER_BadDataAdornment_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BadDataAdornment_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BorderBrush {
            get { return ResourceManager.GetString("EDITORPARAMETER_BorderBrush", resourceCulture); }
        }

        public static string EDITORPARAMETER_BorderBrush_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BorderBrush_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BorderCornerRadius {
            get { return ResourceManager.GetString("EDITORPARAMETER_BorderCornerRadius", resourceCulture); }
        }

        public static string EDITORPARAMETER_BorderCornerRadius_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BorderCornerRadius_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_BorderThickness {
            get { return ResourceManager.GetString("EDITORPARAMETER_BorderThickness", resourceCulture); }
        }

        public static string EDITORPARAMETER_BorderThickness_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_BorderThickness_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ClipContent {
            get { return ResourceManager.GetString("EDITORPARAMETER_ClipContent", resourceCulture); }
        }

        public static string EDITORPARAMETER_ClipContent_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ClipContent_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentHeight {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentHeight", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentHeight_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentHeight_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentMargin {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentMargin", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentMargin_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentMargin_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentOpacity {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentOpacity", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentOpacity_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentOpacity_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentRotationStoryboardIsRunning {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentRotationStoryboardIsRunning", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentRotationStoryboardIsRunning_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentRotationStoryboardIsRunning_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentRotationStoryboardRPM {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentRotationStoryboardRPM", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentRotationStoryboardRPM_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentRotationStoryboardRPM_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentStaticRotation {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentStaticRotation", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentStaticRotation_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentStaticRotation_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentWidth {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentWidth", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentWidth_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentWidth_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentX {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentX", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentX_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentX_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentXAxisFlip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentXAxisFlip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentXAxisFlip_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentXAxisFlip_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentY {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentY", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentY_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentY_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentYAxisFlip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentYAxisFlip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentYAxisFlip_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentYAxisFlip_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentZ {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentZ", resourceCulture); }
        }

        public static string EDITORPARAMETER_ContentZ_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ContentZ_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ControlDisposed {
            get { return ResourceManager.GetString("EDITORPARAMETER_ControlDisposed", resourceCulture); }
        }

        public static string EDITORPARAMETER_ControlDisposed_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ControlDisposed_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ControlInitialized {
            get { return ResourceManager.GetString("EDITORPARAMETER_ControlInitialized", resourceCulture); }
        }

        public static string EDITORPARAMETER_ControlInitialized_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ControlInitialized_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_Cursor {
            get { return ResourceManager.GetString("EDITORPARAMETER_Cursor", resourceCulture); }
        }

        public static string EDITORPARAMETER_Cursor_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_Cursor_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingIconAlignment {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingIconAlignment", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingIconAlignment_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingIconAlignment_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingQualityString {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingQualityString", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingStateString_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingStateString_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingSummary {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingSummary", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingSummary_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingSummary_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_DataBindingUnauthorizedData {
            get { return ResourceManager.GetString("EDITORPARAMETER_DataBindingUnauthorizedData", resourceCulture); }
        }

        public static string EDITORPARAMETER_FitPage {
            get { return ResourceManager.GetString("EDITORPARAMETER_FitPage", resourceCulture); }
        }

        public static string EDITORPARAMETER_FitPage_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_FitPage_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_InnerBorderBrush {
            get { return ResourceManager.GetString("EDITORPARAMETER_InnerBorderBrush", resourceCulture); }
        }

        public static string EDITORPARAMETER_InnerBorderBrush_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_InnerBorderBrush_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_InnerBorderCornerRadius {
            get { return ResourceManager.GetString("EDITORPARAMETER_InnerBorderCornerRadius", resourceCulture); }
        }

        public static string EDITORPARAMETER_InnerBorderCornerRadius_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_InnerBorderCornerRadius_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_InnerBorderThickness {
            get { return ResourceManager.GetString("EDITORPARAMETER_InnerBorderThickness", resourceCulture); }
        }

        public static string EDITORPARAMETER_InnerBorderThickness_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_InnerBorderThickness_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_LockSizeAndPosition {
            get { return ResourceManager.GetString("EDITORPARAMETER_LockSizeAndPosition", resourceCulture); }
        }

        public static string EDITORPARAMETER_LockSizeAndPosition_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_LockSizeAndPosition_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseEnter {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseEnter", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseEnter_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseEnter_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseLeave {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseLeave", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseLeave_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseLeave_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseLeftButtonDown {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseLeftButtonDown", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseLeftButtonDown_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseLeftButtonDown_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseLeftButtonUp {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseLeftButtonUp", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseLeftButtonUp_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseLeftButtonUp_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseMove {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseMove", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseMove_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseMove_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseWheel {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseWheel", resourceCulture); }
        }

        public static string EDITORPARAMETER_MouseWheel_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_MouseWheel_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ShortcutKeyPatternHandledHere {
            get { return ResourceManager.GetString("EDITORPARAMETER_ShortcutKeyPatternHandledHere", resourceCulture); }
        }

        public static string EDITORPARAMETER_ShortcutKeyPatternHandledHere_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ShortcutKeyPatternHandledHere_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ShortcutKeyPressed {
            get { return ResourceManager.GetString("EDITORPARAMETER_ShortcutKeyPressed", resourceCulture); }
        }

        public static string EDITORPARAMETER_ShortcutKeyPressed_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ShortcutKeyPressed_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ShowOpaqueOnHoverInRunMode {
            get { return ResourceManager.GetString("EDITORPARAMETER_ShowOpaqueOnHoverInRunMode", resourceCulture); }
        }

        public static string EDITORPARAMETER_ShowOpaqueOnHoverInRunMode_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ShowOpaqueOnHoverInRunMode_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_SomeDataIsBad {
            get { return ResourceManager.GetString("EDITORPARAMETER_SomeDataIsBad", resourceCulture); }
        }

        public static string EDITORPARAMETER_SomeDataIsBad_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_SomeDataIsBad_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_SomeDataIsUnauthorized {
            get { return ResourceManager.GetString("EDITORPARAMETER_SomeDataIsUnauthorized", resourceCulture); }
        }

        public static string EDITORPARAMETER_Tags {
            get { return ResourceManager.GetString("EDITORPARAMETER_Tags", resourceCulture); }
        }

        public static string EDITORPARAMETER_Tags_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_Tags_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_TargetPlatforms {
            get { return ResourceManager.GetString("EDITORPARAMETER_TargetPlatforms", resourceCulture); }
        }

        public static string EDITORPARAMETER_TargetPlatforms_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_TargetPlatforms_ToolTip", resourceCulture); }
        }

        public static string EDITORPARAMETER_ToolTipText {
            get { return ResourceManager.GetString("EDITORPARAMETER_ToolTipText", resourceCulture); }
        }

        public static string EDITORPARAMETER_ToolTipText_ToolTip {
            get { return ResourceManager.GetString("EDITORPARAMETER_ToolTipText_ToolTip", resourceCulture); }
        }
    }
}
