namespace DataHubWebView
{
    /// <summary>
    /// The captions and tooltips of the application infrastructure's commands, read from its neutral
    /// resources (DataHubWebViewApplicationInfrastructureResources.resx) for the current UI culture.
    /// </summary>
    public static class DataHubWebViewApplicationInfrastructureResources
    {
        private static System.Resources.ResourceManager resourceMan;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("DataHubWebView.DataHubWebViewApplicationInfrastructureResources", typeof(DataHubWebViewApplicationInfrastructureResources).Assembly);
                }

                return resourceMan;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string CAPTION_ArrangeElements => ResourceManager.GetString("CAPTION_ArrangeElements", Culture);
        public static string CAPTION_EnableBannersCommand => ResourceManager.GetString("CAPTION_EnableBannersCommand", Culture);
        public static string CAPTION_EnableBannersCommandTooltip => ResourceManager.GetString("CAPTION_EnableBannersCommandTooltip", Culture);
        public static string CAPTION_FitToPage => ResourceManager.GetString("CAPTION_FitToPage", Culture);
        public static string CAPTION_FitToPageTooltip => ResourceManager.GetString("CAPTION_FitToPageTooltip", Culture);
        public static string CAPTION_LockControlsCommand => ResourceManager.GetString("CAPTION_LockControlsCommand", Culture);
        public static string CAPTION_LockControlsTooltip => ResourceManager.GetString("CAPTION_LockControlsTooltip", Culture);
        public static string CAPTION_ScriptDebugWindowTooltip => ResourceManager.GetString("CAPTION_ScriptDebugWindowTooltip", Culture);
        public static string CAPTION_SetBannerBottom => ResourceManager.GetString("CAPTION_SetBannerBottom", Culture);
        public static string CAPTION_SetBannerCommandTooltip => ResourceManager.GetString("CAPTION_SetBannerCommandTooltip", Culture);
        public static string CAPTION_SetBannerLeft => ResourceManager.GetString("CAPTION_SetBannerLeft", Culture);
        public static string CAPTION_SetBannerNone => ResourceManager.GetString("CAPTION_SetBannerNone", Culture);
        public static string CAPTION_SetBannerRight => ResourceManager.GetString("CAPTION_SetBannerRight", Culture);
        public static string CAPTION_SetBannerTop => ResourceManager.GetString("CAPTION_SetBannerTop", Culture);
        public static string CAPTION_ShowBackgroundInDesignMode => ResourceManager.GetString("CAPTION_ShowBackgroundInDesignMode", Culture);
        public static string CAPTION_ShowBackgroundInDesignModeTooltip => ResourceManager.GetString("CAPTION_ShowBackgroundInDesignModeTooltip", Culture);
        public static string CAPTION_ShowContentInDesignMode => ResourceManager.GetString("CAPTION_ShowContentInDesignMode", Culture);
        public static string CAPTION_ShowContentInDesignModeTooltip => ResourceManager.GetString("CAPTION_ShowContentInDesignModeTooltip", Culture);
        public static string CAPTION_ShowLabelsInDesignMode => ResourceManager.GetString("CAPTION_ShowLabelsInDesignMode", Culture);
        public static string CAPTION_ShowlabelsInDesignModeTooltip => ResourceManager.GetString("CAPTION_ShowlabelsInDesignModeTooltip", Culture);
        public static string CAPTION_SuspendResumeDesignModeUpdates => ResourceManager.GetString("CAPTION_SuspendResumeDesignModeUpdates", Culture);
        public static string CAPTION_SuspendResumeDesignModeUpdatesTooltip => ResourceManager.GetString("CAPTION_SuspendResumeDesignModeUpdatesTooltip", Culture);
        public static string CAPTION_ToggleDataPointWrites => ResourceManager.GetString("CAPTION_ToggleDataPointWrites", Culture);
        public static string CAPTION_ViewApplicationMessageHistoryCommand => ResourceManager.GetString("CAPTION_ViewApplicationMessageHistoryCommand", Culture);
        public static string CAPTION_ViewApplicationMessageHistoryCommandToolTip => ResourceManager.GetString("CAPTION_ViewApplicationMessageHistoryCommandToolTip", Culture);
        public static string CAPTION_ViewConnectionMessageHistoryCommand => ResourceManager.GetString("CAPTION_ViewConnectionMessageHistoryCommand", Culture);
        public static string CAPTION_ViewConnectionMessageHistoryCommandToolTip => ResourceManager.GetString("CAPTION_ViewConnectionMessageHistoryCommandToolTip", Culture);
        public static string CAPTION_ViewTraceHistoryCommand => ResourceManager.GetString("CAPTION_ViewTraceHistoryCommand", Culture);
        public static string CAPTION_ViewTraceHistoryCommandTooltip => ResourceManager.GetString("CAPTION_ViewTraceHistoryCommandTooltip", Culture);
        public static string COMMAND_Cancel => ResourceManager.GetString("COMMAND_Cancel", Culture);
        public static string COMMAND_FilterConfiguration => ResourceManager.GetString("COMMAND_FilterConfiguration", Culture);
        public static string COMMAND_FilterConfigurationTooltip => ResourceManager.GetString("COMMAND_FilterConfigurationTooltip", Culture);
        public static string COMMAND_SetDefaultBanners => ResourceManager.GetString("COMMAND_SetDefaultBanners", Culture);
        public static string COMMAND_ShowScriptDebugWindow => ResourceManager.GetString("COMMAND_ShowScriptDebugWindow", Culture);
        public static string COMMAND_Test => ResourceManager.GetString("COMMAND_Test", Culture);
    }
}
