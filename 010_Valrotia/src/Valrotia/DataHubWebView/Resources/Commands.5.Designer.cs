namespace Valrotia.DataHubWebView.Resources
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Commands
    {
        public static string COMMAND_PurgeOldLogFiles
        {
            get
            {
                return ResourceManager.GetString("COMMAND_PurgeOldLogFiles", resourceCulture);
            }
        }

        public static string COMMAND_PurgeOldLogFiles_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_PurgeOldLogFiles_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_PurgeOldLogFilesNoPrompt
        {
            get
            {
                return ResourceManager.GetString("COMMAND_PurgeOldLogFilesNoPrompt", resourceCulture);
            }
        }

        public static string COMMAND_PurgeOldLogFilesNoPrompt_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_PurgeOldLogFilesNoPrompt_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_RebindAllParameters
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RebindAllParameters", resourceCulture);
            }
        }

        public static string COMMAND_RebindAllParameters_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RebindAllParameters_Icon", resourceCulture);
            }
        }

        public static string COMMAND_RebindAllParameters_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RebindAllParameters_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_Redo
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Redo", resourceCulture);
            }
        }

        public static string COMMAND_Redo_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Redo_Icon", resourceCulture);
            }
        }

        public static string COMMAND_ReferenceControlTemplate
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ReferenceControlTemplate", resourceCulture);
            }
        }

        public static string COMMAND_Refresh
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Refresh", resourceCulture);
            }
        }

        public static string COMMAND_Refresh_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Refresh_Icon", resourceCulture);
            }
        }

        public static string COMMAND_RefreshLanguageSupport
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshLanguageSupport", resourceCulture);
            }
        }

        public static string COMMAND_RefreshLanguageSupport_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshLanguageSupport_Icon", resourceCulture);
            }
        }

        public static string COMMAND_RefreshLanguageSupport_Shortcut
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshLanguageSupport_Shortcut", resourceCulture);
            }
        }

        public static string COMMAND_RefreshLanguageSupport_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshLanguageSupport_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_RefreshPagesAndControls
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshPagesAndControls", resourceCulture);
            }
        }

        public static string COMMAND_RefreshPagesAndControls_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshPagesAndControls_Icon", resourceCulture);
            }
        }

        public static string COMMAND_RefreshPagesAndControls_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RefreshPagesAndControls_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_RemoveTagsFromSelectedElements
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RemoveTagsFromSelectedElements", resourceCulture);
            }
        }

        public static string COMMAND_RemoveTagsFromSelectedElements_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_RemoveTagsFromSelectedElements_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_ReopenCurrentPage
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ReopenCurrentPage", resourceCulture);
            }
        }

        public static string COMMAND_ReopenCurrentPage_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ReopenCurrentPage_Icon", resourceCulture);
            }
        }

        public static string COMMAND_ReopenCurrentPage_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ReopenCurrentPage_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_Replace
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Replace", resourceCulture);
            }
        }

        public static string COMMAND_Replace_Shortcut
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Replace_Shortcut", resourceCulture);
            }
        }

        public static string COMMAND_ResetMouseThrottleMetrics
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ResetMouseThrottleMetrics", resourceCulture);
            }
        }

        public static string COMMAND_ResetSession
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ResetSession", resourceCulture);
            }
        }

        public static string COMMAND_ResetSession_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ResetSession_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_Restart
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Restart", resourceCulture);
            }
        }

        public static string COMMAND_Restart_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Restart_Icon", resourceCulture);
            }
        }

        public static string COMMAND_Restart_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Restart_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_Save
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Save", resourceCulture);
            }
        }

        public static string COMMAND_Save_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Save_Icon", resourceCulture);
            }
        }

        public static string COMMAND_Save_Shortcut
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Save_Shortcut", resourceCulture);
            }
        }

        public static string COMMAND_Save_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_Save_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SaveAll
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveAll", resourceCulture);
            }
        }

        public static string COMMAND_SaveAll_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveAll_Icon", resourceCulture);
            }
        }

        public static string COMMAND_SaveAs
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveAs", resourceCulture);
            }
        }

        public static string COMMAND_SaveAs_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveAs_Icon", resourceCulture);
            }
        }

        public static string COMMAND_SaveAs_Shortcut
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveAs_Shortcut", resourceCulture);
            }
        }

        public static string COMMAND_SaveAs_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveAs_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SaveControl
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveControl", resourceCulture);
            }
        }

        public static string COMMAND_SaveControlAs
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveControlAs", resourceCulture);
            }
        }

        public static string COMMAND_SaveGroupedControlAs
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveGroupedControlAs", resourceCulture);
            }
        }

        public static string COMMAND_SaveGroupedControlsAs
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveGroupedControlsAs", resourceCulture);
            }
        }

        public static string COMMAND_SavePage
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePage", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAs
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAs", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_Description
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_Description", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_FileName
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_FileName", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_Folder
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_Folder", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_LastEditedBy
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_LastEditedBy", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_LastEditedDateTime
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_LastEditedDateTime", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_Owner
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_Owner", resourceCulture);
            }
        }

        public static string COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_PageName
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_PageName", resourceCulture);
            }
        }

        public static string COMMAND_SaveUserDefaultPageProperties
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SaveUserDefaultPageProperties", resourceCulture);
            }
        }

        public static string COMMAND_SecurityLogout
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SecurityLogout", resourceCulture);
            }
        }

        public static string COMMAND_SecurityLogout_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SecurityLogout_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SecurityShowChangePasswordDialog
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SecurityShowChangePasswordDialog", resourceCulture);
            }
        }

        public static string COMMAND_SecurityShowLockUserDialog
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SecurityShowLockUserDialog", resourceCulture);
            }
        }

        public static string COMMAND_SelectAll
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectAll", resourceCulture);
            }
        }

        public static string COMMAND_SelectAll_Shortcut
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectAll_Shortcut", resourceCulture);
            }
        }

        public static string COMMAND_SelectAll_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectAll_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SelectByControlId
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectByControlId", resourceCulture);
            }
        }

        public static string COMMAND_SelectByControlId_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectByControlId_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SelectByTag
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectByTag", resourceCulture);
            }
        }

        public static string COMMAND_SelectByTag_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectByTag_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SelectByThisControlId
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectByThisControlId", resourceCulture);
            }
        }

        public static string COMMAND_SelectDeeper
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectDeeper", resourceCulture);
            }
        }

        public static string COMMAND_SelectElementsWithTags
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectElementsWithTags", resourceCulture);
            }
        }

        public static string COMMAND_SelectElementsWithTags_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectElementsWithTags_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SelectElementsWithThisTag
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectElementsWithThisTag", resourceCulture);
            }
        }

        public static string COMMAND_SelectNext
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectNext", resourceCulture);
            }
        }

        public static string COMMAND_SelectPrevious
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectPrevious", resourceCulture);
            }
        }

        public static string COMMAND_SelectShallower
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectShallower", resourceCulture);
            }
        }

        public static string COMMAND_SelectWithinSelection
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SelectWithinSelection", resourceCulture);
            }
        }

        public static string COMMAND_SetControlToolbarIconSize_Large
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetControlToolbarIconSize_Large", resourceCulture);
            }
        }

        public static string COMMAND_SetControlToolbarIconSize_Medium
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetControlToolbarIconSize_Medium", resourceCulture);
            }
        }

        public static string COMMAND_SetControlToolbarIconSize_Small
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetControlToolbarIconSize_Small", resourceCulture);
            }
        }

        public static string COMMAND_SetGridlineType
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetGridlineType", resourceCulture);
            }
        }

        public static string COMMAND_SetZoomFocalPoint
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetZoomFocalPoint", resourceCulture);
            }
        }

        public static string COMMAND_SetZoomFocalPoint_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetZoomFocalPoint_Icon", resourceCulture);
            }
        }

        public static string COMMAND_SetZoomFocalPoint_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetZoomFocalPoint_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SetZoomFocalPointHere
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetZoomFocalPointHere", resourceCulture);
            }
        }

        public static string COMMAND_SetZoomFocalPointHere_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetZoomFocalPointHere_Icon", resourceCulture);
            }
        }

        public static string COMMAND_SetZoomFocalPointHere_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SetZoomFocalPointHere_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_ShowAllControlToolbars
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowAllControlToolbars", resourceCulture);
            }
        }

        public static string COMMAND_ShowAllControlToolbars_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowAllControlToolbars_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_ShowCommonTagsForSelectedElements
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowCommonTagsForSelectedElements", resourceCulture);
            }
        }

        public static string COMMAND_ShowCommonTagsForSelectedElements_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowCommonTagsForSelectedElements_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_ShowControlToolbar
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowControlToolbar", resourceCulture);
            }
        }

        public static string COMMAND_ShowOptionsDialog
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowOptionsDialog", resourceCulture);
            }
        }

        public static string COMMAND_ShowOptionsDialog_Icon
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowOptionsDialog_Icon", resourceCulture);
            }
        }

        public static string COMMAND_ShowOptionsDialog_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowOptionsDialog_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_ShowOptionsDialog_TraceConfiguration
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowOptionsDialog_TraceConfiguration", resourceCulture);
            }
        }

        public static string COMMAND_ShowOptionsDialog_TraceConfiguration_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowOptionsDialog_TraceConfiguration_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_ShowScriptCookiesDialog
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowScriptCookiesDialog", resourceCulture);
            }
        }

        public static string COMMAND_ShowScriptCookiesDialog_ToolTip
        {
            get
            {
                return ResourceManager.GetString("COMMAND_ShowScriptCookiesDialog_ToolTip", resourceCulture);
            }
        }

        public static string COMMAND_SubmitParameterPickerResult
        {
            get
            {
                return ResourceManager.GetString("COMMAND_SubmitParameterPickerResult", resourceCulture);
            }
        }

        public static string COMMAND_TestCommand
        {
            get
            {
                return ResourceManager.GetString("COMMAND_TestCommand", resourceCulture);
            }
        }

        public static string COMMAND_TestCommand_Shortcut
        {
            get
            {
                return ResourceManager.GetString("COMMAND_TestCommand_Shortcut", resourceCulture);
            }
        }
    }
}
