namespace Valrotia.DataHubWebView.Resources {
    public partial class TextStrings {
        
        public static string EDITORPARAMETER_UseRenderTransformForStaticRotation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETER_UseRenderTransformForStaticRotation", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETER_UseRenderTransformForStaticRotation_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETER_UseRenderTransformForStaticRotation_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETER_VisibleInRunMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETER_VisibleInRunMode", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETER_VisibleInRunMode_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETER_VisibleInRunMode_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonBackgroundAndBorder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonBackgroundAndBorder", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonBackgroundAndBorder_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonBackgroundAndBorder_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonBackgroundImage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonBackgroundImage", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonBackgroundImage_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonBackgroundImage_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonContentAnimation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonContentAnimation", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonContentAnimation_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonContentAnimation_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonContentPositionAndSize {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonContentPositionAndSize", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonContentPositionAndSize_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonContentPositionAndSize_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonContentRendering {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonContentRendering", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonContentRendering_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonContentRendering_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonDataBinding {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonDataBinding", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonDataBinding_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonDataBinding_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonEvents {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonEvents", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonEvents_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonEvents_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonPlatformSupport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonPlatformSupport", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonPlatformSupport_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonPlatformSupport_ToolTip", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonToolTipAndTags {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonToolTipAndTags", resourceCulture);
            }
        }
        
        public static string EDITORPARAMETERCATEGORY_CommonToolTipAndTags_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EDITORPARAMETERCATEGORY_CommonToolTipAndTags_ToolTip", resourceCulture);
            }
        }
        
        public static string EX_DeprecatedStartupParameter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_DeprecatedStartupParameter", resourceCulture);
            }
        }
        
        public static string EX_EnvironmentSettingsNotInitialized {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_EnvironmentSettingsNotInitialized", resourceCulture);
            }
        }
        
        public static string EX_ExceptionTypeAndMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_ExceptionTypeAndMessage", resourceCulture);
            }
        }
        
        public static string EX_InitializationModeShouldNotBeRequested {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_InitializationModeShouldNotBeRequested", resourceCulture);
            }
        }
        
        public static string EX_InvalidOrEmptyInitParams {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_InvalidOrEmptyInitParams", resourceCulture);
            }
        }
        
        public static string EX_JavascriptUnhandledError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_JavascriptUnhandledError", resourceCulture);
            }
        }
        
        public static string EX_MissingTag {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_MissingTag", resourceCulture);
            }
        }
        
        public static string EX_ParameterNotInitialized {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_ParameterNotInitialized", resourceCulture);
            }
        }
        
        public static string EX_TraceFileStoreNotCreated {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_TraceFileStoreNotCreated", resourceCulture);
            }
        }
        
        public static string EX_TraceNotInitalized {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_TraceNotInitalized", resourceCulture);
            }
        }
        
        public static string EX_UnexpectedStartupParameter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_UnexpectedStartupParameter", resourceCulture);
            }
        }
        
        public static string EX_UnexpectedStartupParameterValue {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_UnexpectedStartupParameterValue", resourceCulture);
            }
        }
        
        public static string EX_UnexpectedSwitchValue {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EX_UnexpectedSwitchValue", resourceCulture);
            }
        }
        
        public static string FILEOPERATION_InProgress_Delete {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FILEOPERATION_InProgress_Delete", resourceCulture);
            }
        }
        
        public static string FILEOPERATION_InProgress_Move {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FILEOPERATION_InProgress_Move", resourceCulture);
            }
        }
        
        public static string FILEOPERATION_InProgress_Open {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FILEOPERATION_InProgress_Open", resourceCulture);
            }
        }
        
        public static string FILEOPERATION_InProgress_Rename {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FILEOPERATION_InProgress_Rename", resourceCulture);
            }
        }
        
        public static string FILEOPERATION_InProgress_Save {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FILEOPERATION_InProgress_Save", resourceCulture);
            }
        }
        
        public static string FILEOPERATION_InProgrss_Copy {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FILEOPERATION_InProgrss_Copy", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_ControlExplorerAddControlButtonToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_ControlExplorerAddControlButtonToolTip", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_DialogTitleTraceHistory {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_DialogTitleTraceHistory", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_ExplorerErrorIndicatorToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_ExplorerErrorIndicatorToolTip", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_InvalidTcpConnectionPort {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_InvalidTcpConnectionPort", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_IsolatedStorageIncreaseRequired {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_IsolatedStorageIncreaseRequired", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_MessageBoxTitleErrorMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_MessageBoxTitleErrorMessage", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_PageExplorerOpenPageButtonToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_PageExplorerOpenPageButtonToolTip", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_TraceLoggingEnabledOrDisabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_TraceLoggingEnabledOrDisabled", resourceCulture);
            }
        }
        
        public static string FORMATSTRING_TraceMessageWhileTraceLoggingDisabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FORMATSTRING_TraceMessageWhileTraceLoggingDisabled", resourceCulture);
            }
        }
        
        public static string KEYWORD_Administrator {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Administrator", resourceCulture);
            }
        }
        
        public static string KEYWORD_Apply {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Apply", resourceCulture);
            }
        }
        
        public static string KEYWORD_Cancel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Cancel", resourceCulture);
            }
        }
        
        public static string KEYWORD_Check {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Check", resourceCulture);
            }
        }
        
        public static string KEYWORD_Connected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Connected", resourceCulture);
            }
        }
        
        public static string KEYWORD_Control {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Control", resourceCulture);
            }
        }
        
        public static string KEYWORD_Controls {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Controls", resourceCulture);
            }
        }
        
        public static string KEYWORD_Designer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Designer", resourceCulture);
            }
        }
        
        public static string KEYWORD_Disable {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Disable", resourceCulture);
            }
        }
        
        public static string KEYWORD_Disabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Disabled", resourceCulture);
            }
        }
        
        public static string KEYWORD_Disconnected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Disconnected", resourceCulture);
            }
        }
        
        public static string KEYWORD_Enable {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Enable", resourceCulture);
            }
        }
        
        public static string KEYWORD_Enabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Enabled", resourceCulture);
            }
        }
        
        public static string KEYWORD_ExecuteNow {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_ExecuteNow", resourceCulture);
            }
        }
        
        public static string KEYWORD_History {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_History", resourceCulture);
            }
        }
        
        public static string KEYWORD_MyPages {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_MyPages", resourceCulture);
            }
        }
        
        public static string KEYWORD_OK {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_OK", resourceCulture);
            }
        }
        
        public static string KEYWORD_Operator {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Operator", resourceCulture);
            }
        }
        
        public static string KEYWORD_Options {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Options", resourceCulture);
            }
        }
        
        public static string KEYWORD_Organization {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Organization", resourceCulture);
            }
        }
        
        public static string KEYWORD_Page {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Page", resourceCulture);
            }
        }
        
        public static string KEYWORD_Pages {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Pages", resourceCulture);
            }
        }
        
        public static string KEYWORD_PermissionContext {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_PermissionContext", resourceCulture);
            }
        }
        
        public static string KEYWORD_Properties {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Properties", resourceCulture);
            }
        }
        
        public static string KEYWORD_Property {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Property", resourceCulture);
            }
        }
        
        public static string KEYWORD_Revert {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Revert", resourceCulture);
            }
        }
        
        public static string KEYWORD_Root {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Root", resourceCulture);
            }
        }
        
        public static string KEYWORD_Shared {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_Shared", resourceCulture);
            }
        }
        
        public static string KEYWORD_StatusHistory {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_StatusHistory", resourceCulture);
            }
        }
        
        public static string KEYWORD_User {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KEYWORD_User", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_BackgroundColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_BackgroundColor", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_CanSelectChild {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_CanSelectChild", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_CanUngroup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_CanUngroup", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_ForegroundColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_ForegroundColor", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_Scaling {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_Scaling", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_ShowDesignTimeBorder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_ShowDesignTimeBorder", resourceCulture);
            }
        }
        
        public static string KNOWNOPTION_TextColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTION_TextColor", resourceCulture);
            }
        }
        
        public static string KNOWNOPTIONCATEGORY_ColorPreferences {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTIONCATEGORY_ColorPreferences", resourceCulture);
            }
        }
        
        public static string KNOWNOPTIONCATEGORY_ControlsContainers {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTIONCATEGORY_ControlsContainers", resourceCulture);
            }
        }
        
        public static string KNOWNOPTIONCATEGORY_ScriptCookies {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("KNOWNOPTIONCATEGORY_ScriptCookies", resourceCulture);
            }
        }
        
        public static string LABEL_About_AllOtherTrademarks {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_AllOtherTrademarks", resourceCulture);
            }
        }
        
        public static string LABEL_About_ContainsSoftware {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_ContainsSoftware", resourceCulture);
            }
        }
        
        public static string LABEL_About_CopyrightNotice {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_CopyrightNotice", resourceCulture);
            }
        }
        
        public static string LABEL_About_LegalButtonText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_LegalButtonText", resourceCulture);
            }
        }
        
        public static string LABEL_About_PatentNotice {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_PatentNotice", resourceCulture);
            }
        }
        
        public static string LABEL_About_Trademarks {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_Trademarks", resourceCulture);
            }
        }
        
        public static string LABEL_About_Version {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_Version", resourceCulture);
            }
        }
        
        public static string LABEL_About_VersionDate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_VersionDate", resourceCulture);
            }
        }
        
        public static string LABEL_About_Warning {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_About_Warning", resourceCulture);
            }
        }
        
        public static string LABEL_AddRemove_AllPages {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_AddRemove_AllPages", resourceCulture);
            }
        }
        
        public static string LABEL_ApplicationTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_ApplicationTitle", resourceCulture);
            }
        }
        
        public static string LABEL_BackgroundBar_Grid {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_BackgroundBar_Grid", resourceCulture);
            }
        }
        
        public static string LABEL_BackgroundBar_H {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_BackgroundBar_H", resourceCulture);
            }
        }
    }
}
