namespace Valrotia.DataHubWebView.Resources {
    public partial class TextStrings {
        
        public static string OPTION_AutoPurgeLogFilesInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_AutoPurgeLogFilesInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_AutoPurgeLogFilesInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_AutoPurgeLogFilesInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_AutoResolveUris {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_AutoResolveUris", resourceCulture);
            }
        }
        
        public static string OPTION_ConnectionStatusListenerEnabled {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ConnectionStatusListenerEnabled", resourceCulture);
            }
        }
        
        public static string OPTION_ControlToolbarIconSize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ControlToolbarIconSize", resourceCulture);
            }
        }
        
        public static string OPTION_DataHubSuspendDesignModeUpdates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DataHubSuspendDesignModeUpdates", resourceCulture);
            }
        }
        
        public static string OPTION_DefaultBackgroundImageSize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DefaultBackgroundImageSize", resourceCulture);
            }
        }
        
        public static string OPTION_DefaultGridSize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DefaultGridSize", resourceCulture);
            }
        }
        
        public static string OPTION_DefaultPageHeight {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DefaultPageHeight", resourceCulture);
            }
        }
        
        public static string OPTION_DefaultPageWidth {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DefaultPageWidth", resourceCulture);
            }
        }
        
        public static string OPTION_DisplayMenuItemToolTipsInStatusBar {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DisplayMenuItemToolTipsInStatusBar", resourceCulture);
            }
        }
        
        public static string OPTION_DisplayMessageWhenTogglingEditorModes {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DisplayMessageWhenTogglingEditorModes", resourceCulture);
            }
        }
        
        public static string OPTION_DrawingSurfaceDisplayGridlines {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DrawingSurfaceDisplayGridlines", resourceCulture);
            }
        }
        
        public static string OPTION_DrawingSurfaceDrawGridlinesAsDots {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DrawingSurfaceDrawGridlinesAsDots", resourceCulture);
            }
        }
        
        public static string OPTION_DrawingSurfaceSnapToGrid {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_DrawingSurfaceSnapToGrid", resourceCulture);
            }
        }
        
        public static string OPTION_EnableMouseThrottling {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_EnableMouseThrottling", resourceCulture);
            }
        }
        
        public static string OPTION_EnableUndoSupport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_EnableUndoSupport", resourceCulture);
            }
        }
        
        public static string OPTION_ErrorListenerEnabled {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ErrorListenerEnabled", resourceCulture);
            }
        }
        
        public static string OPTION_ExplorerTabStripPlacement {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ExplorerTabStripPlacement", resourceCulture);
            }
        }
        
        public static string OPTION_FilterControlsWithMatchCase {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_FilterControlsWithMatchCase", resourceCulture);
            }
        }
        
        public static string OPTION_FilterPagesWithMatchCase {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_FilterPagesWithMatchCase", resourceCulture);
            }
        }
        
        public static string OPTION_ForceNonInteractiveDialogsInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ForceNonInteractiveDialogsInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_FreezeScreenWhileLoadingPageInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_FreezeScreenWhileLoadingPageInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_GlobalReadOnly {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_GlobalReadOnly", resourceCulture);
            }
        }
        
        public static string OPTION_HideLoadingPageMessageInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_HideLoadingPageMessageInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_HighlightControlWhenDataBindingQualityBad {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_HighlightControlWhenDataBindingQualityBad", resourceCulture);
            }
        }
        
        public static string OPTION_IncludeParametersInDataBindingIconToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_IncludeParametersInDataBindingIconToolTip", resourceCulture);
            }
        }
        
        public static string OPTION_IncludeTimestampsInDataBindingIconToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_IncludeTimestampsInDataBindingIconToolTip", resourceCulture);
            }
        }
        
        public static string OPTION_InformationListenerEnabled {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_InformationListenerEnabled", resourceCulture);
            }
        }
        
        public static string OPTION_IsBannerContentInteractiveInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_IsBannerContentInteractiveInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_IsBannerContentShowingInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_IsBannerContentShowingInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_m_ConfirmLockGroupIfChildIsLockedCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ConfirmLockGroupIfChildIsLockedCommand", resourceCulture);
            }
        }
        
        public static string OPTION_m_ConfirmUngroupingCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ConfirmUngroupingCommand", resourceCulture);
            }
        }
        
        public static string OPTION_m_ExplorerPreferredMaxWidth {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ExplorerPreferredMaxWidth", resourceCulture);
            }
        }
        
        public static string OPTION_m_GroupControlsByDefault {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_GroupControlsByDefault", resourceCulture);
            }
        }
        
        public static string OPTION_m_GroupPagesByDefault {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_GroupPagesByDefault", resourceCulture);
            }
        }
        
        public static string OPTION_m_GroupPropertiesByDefault {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_GroupPropertiesByDefault", resourceCulture);
            }
        }
        
        public static string OPTION_m_IncludeControlHelpOnDynamicElementContextMenu {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_IncludeControlHelpOnDynamicElementContextMenu", resourceCulture);
            }
        }
        
        public static string OPTION_m_IncludeDrawingSurfaceCommandsOnDynamicElementContextMenu {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_IncludeDrawingSurfaceCommandsOnDynamicElementContextMenu", resourceCulture);
            }
        }
        
        public static string OPTION_m_MessageLogLimit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_MessageLogLimit", resourceCulture);
            }
        }
        
        public static string OPTION_m_NotifyResultOfAddAndRemoveTags {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_NotifyResultOfAddAndRemoveTags", resourceCulture);
            }
        }
        
        public static string OPTION_m_NotifyResultOfSelectElements {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_NotifyResultOfSelectElements", resourceCulture);
            }
        }
        
        public static string OPTION_m_ParameterPickerAddContextMenuItemToolTips {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ParameterPickerAddContextMenuItemToolTips", resourceCulture);
            }
        }
        
        public static string OPTION_m_ParameterPickerFilterMatchingType {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ParameterPickerFilterMatchingType", resourceCulture);
            }
        }
        
        public static string OPTION_m_ParameterPickerIncludeCommonParameters {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ParameterPickerIncludeCommonParameters", resourceCulture);
            }
        }
        
        public static string OPTION_m_ParameterPickerIncludeHiddenParameters {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ParameterPickerIncludeHiddenParameters", resourceCulture);
            }
        }
        
        public static string OPTION_m_ShowBannersEnabledButNotSetReminder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ShowBannersEnabledButNotSetReminder", resourceCulture);
            }
        }
        
        public static string OPTION_m_ShowPageInformationButtonInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ShowPageInformationButtonInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_m_UseFullScreenInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_UseFullScreenInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_m_UserSelectedCulture {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_UserSelectedCulture", resourceCulture);
            }
        }
        
        public static string OPTION_m_ZoomOnSelectedControl {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_m_ZoomOnSelectedControl", resourceCulture);
            }
        }
        
        public static string OPTION_MaintainSortingAndGroupingForEachDynamicElement {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_MaintainSortingAndGroupingForEachDynamicElement", resourceCulture);
            }
        }
        
        public static string OPTION_MaximumAnimationFrameRate {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_MaximumAnimationFrameRate", resourceCulture);
            }
        }
        
        public static string OPTION_MaxOutstandingHTTPRequests {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_MaxOutstandingHTTPRequests", resourceCulture);
            }
        }
        
        public static string OPTION_MessageTimestampFormatString {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_MessageTimestampFormatString", resourceCulture);
            }
        }
        
        public static string OPTION_MillisecondsBeforeUpdatingPropertyExplorer {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_MillisecondsBeforeUpdatingPropertyExplorer", resourceCulture);
            }
        }
        
        public static string OPTION_PlayAnimationsInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_PlayAnimationsInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_PlayEnhancedAnimationsInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_PlayEnhancedAnimationsInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_PlaySounds {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_PlaySounds", resourceCulture);
            }
        }
        
        public static string OPTION_PreviewColorChangeOnSelectedObject {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_PreviewColorChangeOnSelectedObject", resourceCulture);
            }
        }
        
        public static string OPTION_ProcessDataPointUpdatesInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ProcessDataPointUpdatesInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_RefreshTimerMilliseconds {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_RefreshTimerMilliseconds", resourceCulture);
            }
        }
        
        public static string OPTION_ReselectRecentPropertyRowAndColumn {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ReselectRecentPropertyRowAndColumn", resourceCulture);
            }
        }
        
        public static string OPTION_RunSilentlyInRunMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_RunSilentlyInRunMode", resourceCulture);
            }
        }
        
        public static string OPTION_SaveToolTipsAsApplicationStatusMessages {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_SaveToolTipsAsApplicationStatusMessages", resourceCulture);
            }
        }
        
        public static string OPTION_SecondsBeforeClearingApplicationStatusText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_SecondsBeforeClearingApplicationStatusText", resourceCulture);
            }
        }
        
        public static string OPTION_SecondsBeforeClearingConnectionStatusText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_SecondsBeforeClearingConnectionStatusText", resourceCulture);
            }
        }
        
        public static string OPTION_ShowAdorningIconShadow {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowAdorningIconShadow", resourceCulture);
            }
        }
        
        public static string OPTION_ShowAdorningIconWhenSelectionIsGroup {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowAdorningIconWhenSelectionIsGroup", resourceCulture);
            }
        }
        
        public static string OPTION_ShowAdorningIconWhenSelectionIsMultiple {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowAdorningIconWhenSelectionIsMultiple", resourceCulture);
            }
        }
        
        public static string OPTION_ShowAdorningIconWhenSelectionIsSingle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowAdorningIconWhenSelectionIsSingle", resourceCulture);
            }
        }
        
        public static string OPTION_ShowAdorningRectangleWhenHoveringOverAdorningIcon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowAdorningRectangleWhenHoveringOverAdorningIcon", resourceCulture);
            }
        }
        
        public static string OPTION_ShowBorderWhenHoveringOverElement {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowBorderWhenHoveringOverElement", resourceCulture);
            }
        }
        
        public static string OPTION_ShowCommonParameters {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowCommonParameters", resourceCulture);
            }
        }
        
        public static string OPTION_ShowConnectionStatusText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowConnectionStatusText", resourceCulture);
            }
        }
        
        public static string OPTION_ShowConnectTabInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowConnectTabInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_ShowControlDescriptionsInPropertyExplorer {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowControlDescriptionsInPropertyExplorer", resourceCulture);
            }
        }
        
        public static string OPTION_ShowControlExplorerActionButton {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowControlExplorerActionButton", resourceCulture);
            }
        }
        
        public static string OPTION_ShowControlExplorerActionCheckBox {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowControlExplorerActionCheckBox", resourceCulture);
            }
        }
        
        public static string OPTION_ShowControlExplorerErrorIndicator {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowControlExplorerErrorIndicator", resourceCulture);
            }
        }
        
        public static string OPTION_ShowControlsTabInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowControlsTabInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_ShowDataBindingIcon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowDataBindingIcon", resourceCulture);
            }
        }
        
        public static string OPTION_ShowDataBindingIconForGoodDataQuality {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowDataBindingIconForGoodDataQuality", resourceCulture);
            }
        }
        
        public static string OPTION_ShowDataBindingIconToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowDataBindingIconToolTip", resourceCulture);
            }
        }
        
        public static string OPTION_ShowGlassyEffectWhenHoveringOverElement {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowGlassyEffectWhenHoveringOverElement", resourceCulture);
            }
        }
        
        public static string OPTION_ShowHiddenParameters {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowHiddenParameters", resourceCulture);
            }
        }
        
        public static string OPTION_ShowMessagesTabInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowMessagesTabInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_ShowMyPagesWhenStarting {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowMyPagesWhenStarting", resourceCulture);
            }
        }
        
        public static string OPTION_ShowOnlyParametersWithErrors {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowOnlyParametersWithErrors", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPageExplorerActionButton {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPageExplorerActionButton", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPageExplorerActionCheckBox {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPageExplorerActionCheckBox", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPageExplorerErrorIndicator {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPageExplorerErrorIndicator", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPagesTabInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPagesTabInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_ShowParameterErrorAdorningIcon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowParameterErrorAdorningIcon", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertiesTabInDesignMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertiesTabInDesignMode", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertyExplorerActionCheckBox {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerActionCheckBox", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertyExplorerBindingTypeColumns {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerBindingTypeColumns", resourceCulture);
            }
        }
        
        public static string OPTION_ShowPropertyExplorerBindingTypeIcon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("OPTION_ShowPropertyExplorerBindingTypeIcon", resourceCulture);
            }
        }
    }
}
