namespace Valrotia.DataHubWebView.Resources {
    
    
    public partial class TextStrings {
        
        public static string OPTION_ShowPropertyExplorerEditorTypeColumns {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerEditorTypeColumns", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertyExplorerErrorIndicator {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerErrorIndicator", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertyExplorerGroupHeaderToolTips {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerGroupHeaderToolTips", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertyExplorerParameterNameAndTargetPathColumns {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerParameterNameAndTargetPathColumns", resourceCulture);
            }
        }
        
        public static string OPTION_ShowScriptParameters {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowScriptParameters", resourceCulture);
            }
        }
        
        public static string OPTION_ShowScriptsTabInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowScriptsTabInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_ShowSizeAndPositionLockedAdorningIcon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowSizeAndPositionLockedAdorningIcon", resourceCulture);
            }
        }
        
        public static string OPTION_ShowToolTipWhenHoveringOverAdorningIcon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowToolTipWhenHoveringOverAdorningIcon", resourceCulture);
            }
        }
        
        public static string OPTION_ShowTroubleshootingTools {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowTroubleshootingTools", resourceCulture);
            }
        }
        
        public static string OPTION_ShowWaitDialogOnConnectionFailure {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowWaitDialogOnConnectionFailure", resourceCulture);
            }
        }
        
        public static string OPTION_SymbolAutoVersionUpgradeIsEnabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_SymbolAutoVersionUpgradeIsEnabled", resourceCulture);
            }
        }
        
        public static string OPTION_UpdateParameterBindingExpressionsWhenElementIsRenamed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UpdateParameterBindingExpressionsWhenElementIsRenamed", resourceCulture);
            }
        }
        
        public static string OPTION_UseBackgroundImageOriginalSize {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseBackgroundImageOriginalSize", resourceCulture);
            }
        }
        
        public static string OPTION_UseCurrentPagePropertiesForNewPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseCurrentPagePropertiesForNewPage", resourceCulture);
            }
        }
        
        public static string OPTION_UseCustomCursors {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseCustomCursors", resourceCulture);
            }
        }
        
        public static string OPTION_UseKioskViewInRunMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseKioskViewInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_UseLargeGrabHandles {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseLargeGrabHandles", resourceCulture);
            }
        }
        
        public static string OPTION_UseSmartExplorerNavigation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseSmartExplorerNavigation", resourceCulture);
            }
        }
        
        public static string OPTION_UseTransparentOverlayWhileLoadingPageInRunMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_UseTransparentOverlayWhileLoadingPageInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_VerboseListenerEnabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_VerboseListenerEnabled", resourceCulture);
            }
        }
        
        public static string OPTION_WarningListenerEnabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_WarningListenerEnabled", resourceCulture);
            }
        }
        
        public static string OPTION_ZipFilesOnServer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ZipFilesOnServer", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Animation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Animation", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Audio {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Audio", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_AutoCorrect {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_AutoCorrect", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Banners {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Banners", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_ControlExplorer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_ControlExplorer", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_ControlsCommonProperties {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_ControlsCommonProperties", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_ControlsMapping {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_ControlsMapping", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_DataHub {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_DataHub", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_DesignMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_DesignMode", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_DesignModeExplorer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_DesignModeExplorer", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_DesignModePerformance {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_DesignModePerformance", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_DesignModePickersAndBuilders {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_DesignModePickersAndBuilders", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Diagnostics {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Diagnostics", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Localization {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Localization", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_MessageExplorer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_MessageExplorer", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_PageEditingDynamicElementAdornments {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_PageEditingDynamicElementAdornments", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_PageEditingDynamicElementDataBindingAdornments {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_PageEditingDynamicElementDataBindingAdornments", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_PageEditingDynamicElementLinking {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_PageEditingDynamicElementLinking", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_PageEditingPageDefaults {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_PageEditingPageDefaults", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_PageExplorer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_PageExplorer", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_PropertyExplorer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_PropertyExplorer", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_RunMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_RunMode", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_StatusBars {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_StatusBars", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Symbols {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Symbols", resourceCulture);
            }
        }
        
        public static string OPTIONCATEGORY_Warnings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTIONCATEGORY_Warnings", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Category_Advanced {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Category_Advanced", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Category_Canvas {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Category_Canvas", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Category_File {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Category_File", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Category_Identity {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Category_Identity", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Category_Script {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Category_Script", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Category_View {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Category_View", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_CategoryHelpInfo_Advanced {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_CategoryHelpInfo_Advanced", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_CategoryHelpInfo_Canvas {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_CategoryHelpInfo_Canvas", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_CategoryHelpInfo_File {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_CategoryHelpInfo_File", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_CategoryHelpInfo_Identity {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_CategoryHelpInfo_Identity", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_CategoryHelpInfo_Script {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_CategoryHelpInfo_Script", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_CategoryHelpInfo_View {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_CategoryHelpInfo_View", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_AutoResolveUris {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_AutoResolveUris", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_Background {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_Background", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_BackgroundImageSource {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_BackgroundImageSource", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_BackgroundImageStretch {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_BackgroundImageStretch", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_BackupDateTime {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_BackupDateTime", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_BadDataAdornmentDefault {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_BadDataAdornmentDefault", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_Description {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_Description", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_FileName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_FileName", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_GridLineColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_GridLineColor", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_GridSize {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_GridSize", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_HasBackup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_HasBackup", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_Height {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_Height", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_IsBackup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_IsBackup", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_IsReadOnly {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_IsReadOnly", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_IsZipped {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_IsZipped", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_LastEditedBy {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_LastEditedBy", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_LastEditedDateTime {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_LastEditedDateTime", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_Owner {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_Owner", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_PageLoadCompleteScript {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_PageLoadCompleteScript", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_PageLoadStartedScript {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_PageLoadStartedScript", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_PageName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_PageName", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_RunModeBackground {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_RunModeBackground", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ShortcutKeyFilterPattern {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ShortcutKeyFilterPattern", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ShortcutKeyFilterPattern_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ShortcutKeyFilterPattern_ToolTip", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ShortcutKeyPatternToHandleHere {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ShortcutKeyPatternToHandleHere", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ShortcutKeyPatternToHandleHere_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ShortcutKeyPatternToHandleHere_ToolTip", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ShortcutKeyPressedScript {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ShortcutKeyPressedScript", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_TargetPlatforms {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_TargetPlatforms", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewableHorizontalCenter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewableHorizontalCenter", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewableHorizontalOffset {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewableHorizontalOffset", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewableHorizontalScrollbarVisibility {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewableHorizontalScrollbarVisibility", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewablePageHeight {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewablePageHeight", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewablePageWidth {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewablePageWidth", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewableVerticalCenter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewableVerticalCenter", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewableVerticalOffset {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewableVerticalOffset", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ViewableVerticalScrollbarVisibility {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ViewableVerticalScrollbarVisibility", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_Width {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_Width", resourceCulture);
            }
        }
        
        public static string PAGEPROPERTY_Label_ZoomFactor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PAGEPROPERTY_Label_ZoomFactor", resourceCulture);
            }
        }
    }
}
