/*
 * Decides whether the current user may run a UI command, given its name string, and returns true
 * or false. It first works out permission context strings for the current page and, when they are
 * supplied, for the page and control selected in the explorers. Before looking at the command at
 * all, it evaluates a set of broad flags from data hub licence permissions and per-path web
 * permissions. A switch then maps each command name to a constant, to one of those flags, or to a
 * direct HasWebPermission check against one specific context. Names the switch does not list fall
 * through to a denial, which can optionally be logged as a trace warning.
 */
#region Namespaces

using System;
using System.Windows;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;

#endregion

namespace Valrotia.DataHubWebView
{

  /// <summary>
  /// This class contains all code to determine if the current user has permission to perform specific commands
  /// </summary>
  public static partial class PermissionManagement
  {

    
    #region Static Methods

    #region COMMAND Permissions

    /// <summary>
    /// Used to determine if the current user has permission to perform specific commands
    /// </summary>
    /// <param name="commandName">The name of the command, for example "COMMAND_Save".</param>
    /// <param name="explorerSelectedPage">The page selected in the page explorer, used by commands that act on that page.</param>
    /// <param name="explorerSelectedControl">The control selected in the control explorer, used by commands that act on that control.</param>
    /// <param name="emitTraceMessages">Toggles whether a command without a permission record results in a trace warning</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool HasCommandPermission(string commandName, PageConfig explorerSelectedPage = null, EditableObjectConfig explorerSelectedControl = null, bool emitTraceMessages = false)
    {
      //get some context for the calling page and/or control
      string currentPermissionContext = PermissionManagement.CurrentPermissionContext;
      // Context of the page picked in the page explorer. It stays null when no page is passed, as
      // with callers that supply only the command name. Only the PageExplorer_* cases further down
      // read it.
      string explorerSelectedPagePermissionContext;
      if (explorerSelectedPage == null)
      {
        explorerSelectedPagePermissionContext = null;
      }
      else
        explorerSelectedPagePermissionContext = explorerSelectedPage.GetPermissionContext();
      // Context of the control picked in the control explorer, null when no control is passed.
      // Only COMMAND_DeleteControl, COMMAND_ControlExplorer_DeleteSelectedControl and
      // COMMAND_SaveControl read it.
      string explorerSelectedControlPermissionContext;
      if (explorerSelectedControl == null)
      {
        explorerSelectedControlPermissionContext = null;
      }
      else
        explorerSelectedControlPermissionContext = explorerSelectedControl.GetPermissionContext();

      //gather permission settings
      bool dataChangingModeIsLicensed = PermissionManagement.HasDataHubPermission("WebView_DesignMode");
      // Run-mode licence flag. The browse and data-write flags below start from this one, and
      // every WebDesignMode, options and troubleshooting flag starts from the design-mode flag
      // above. Without the matching licence, && short-circuits and the per-path web permissions
      // are not queried at all.
      bool canCapture = PermissionManagement.HasDataHubPermission("WebView_RunMode");
      // True when the design-mode licence is held and HasWebPermissionForAnyPath reports
      // WebDesignMode_CreateControl. These "ForAnyPath" flags ask whether the user has a right
      // anywhere, not on the page in hand.
      bool hasWebCreateControlOrPagePermissionForAnyPath = dataChangingModeIsLicensed
            && PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_CreateControl");
      bool hasWebCreatePagePermissionForAnyPath = dataChangingModeIsLicensed
            && PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_CreatePage");

      // Either create flag is enough for the generic COMMAND_Create. For example, a user with
      // CreateControl but not CreatePage gets true here, yet false for COMMAND_CreatePage. Both
      // operands are already plain bools, so the non-short-circuit | does no extra lookups.
      bool permissionToCreateDefaultPages = hasWebCreateControlOrPagePermissionForAnyPath | hasWebCreatePagePermissionForAnyPath;

      // Granted by either the own-item or the other-owner save permission. The same own-or-other
      // pairing recurs in the edit flag and in the per-context checks below, so holding one of the
      // two is enough.
      bool hasWebSaveControlOrPagePermissionForAnyPath = dataChangingModeIsLicensed
            && (PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_SaveControl")
            || PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_SaveOtherOwnerControl"));
      bool hasWebSavePagePermissionForAnyPath = dataChangingModeIsLicensed
            && (PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_SavePage")
            || PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_SaveOtherOwnerPage"));

      // True when the user can save controls or pages somewhere, and COMMAND_SaveAs uses it. A
      // user with only WebDesignMode_SavePage gets true for SaveAs and SavePageAs but false for
      // SaveControlAs.
      bool hasWebCommandPermissionForAnyPathOrDataSuspended = hasWebSaveControlOrPagePermissionForAnyPath | hasWebSavePagePermissionForAnyPath;

      bool hasWebDeleteControlOrPagePermissionForAnyPath = dataChangingModeIsLicensed
            && (PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_DeleteControl")
            || PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_DeleteOtherOwnerControl"));
      bool hasWebDeletePagePermissionForAnyPath = dataChangingModeIsLicensed
            && (PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_DeletePage")
            || PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_DeleteOtherOwnerPage"));

      // Shared gate for most view, layout and explorer commands. It is true with the run-mode
      // licence plus WebRunMode_ViewPage, or with WebRunMode_ViewOtherOwnerPage alone.
      bool hasWebPageRunModeOREditModeCommandPermissionForAnyPath =
            canCapture && PermissionManagement.HasWebPermissionForAnyPath("WebRunMode_ViewPage")
            || PermissionManagement.HasWebPermissionForAnyPath("WebRunMode_ViewOtherOwnerPage");
      bool hasWebDeleteOtherOwnerPermissionForAnyPath = dataChangingModeIsLicensed
            && PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_DeleteOtherOwnerControl");

      // Any-path edit flag, used by the edit mode commands, message clearing and the run-mode and
      // kiosk toggles. Unlike the "Editing the current page" cases, it does not look at the page
      // that is open.
      bool hasWebEditPagePermissionForAnyPath = dataChangingModeIsLicensed
            && (PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_EditPage")
            || PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_EditOtherOwnerPage"));

      // Options and troubleshooting rights are data hub permissions layered on the design-mode
      // licence. Both are therefore false for a user licensed only for run mode.
      bool optionsCanChange = dataChangingModeIsLicensed
              && PermissionManagement.HasDataHubPermission("WebView_DesignMode_ChangeOptions");

      bool canTroubleshoot = dataChangingModeIsLicensed
              && PermissionManagement.HasDataHubPermission("WebView_DesignMode_Troubleshoot");

      // Browsing needs the run-mode licence plus WebView_RunMode_BrowseInternet. It gates help
      // links, URL navigation and JavaScript execution.
      bool canBrowseInternet = canCapture
              && PermissionManagement.HasDataHubPermission("WebView_RunMode_BrowseInternet");

      // Writing data needs three things at once: the run-mode licence, WebView_RunMode_ChangeData,
      // and WritePoint on at least one data domain. Only COMMAND_DataHub_ToggleGlobalReadOnly
      // reads this flag.
      bool canWriteData = canCapture
              && PermissionManagement.HasDataHubPermission("WebView_RunMode_ChangeData")
              && PermissionManagement.HasDataPermissionForAnyDomain("WritePoint");


      // C# rejects duplicate case labels, so adding a name that is already listed fails to compile
      // rather than creating a second rule. Matching is exact and case-sensitive, so
      // "COMMAND_save" falls through to the denial at the end. A null commandName matches no label
      // and ends there too.
      switch (commandName)
      {
        #region No permission required
        // Granted unconditionally, even without any licence flag, so cancel, reset session,
        // logout, help about and exit stay reachable for every user.
        case "COMMAND_CancelPendingOperation":
        case "COMMAND_CheckCommandPermissions":
        case "COMMAND_CopySelectedMessageHistoryItem":
        case "COMMAND_AutoPurgeLogFiles":
        case "COMMAND_IncreaseIsolatedStorageQuota":
        case "COMMAND_OptionsDialog_ExpandAllGroups":
        case "COMMAND_OptionsDialog_CollapseAllGroups":
        case "COMMAND_ResetSession":
        case "COMMAND_SecurityLogout":
        case "COMMAND_ToggleTraceLogging":
        case "COMMAND_HelpAbout":
        case "COMMAND_HelpBrandedAbout":
        case "COMMAND_Exit":
        case "COMMAND_FileBrowser":
        case "COMMAND_ShortcutKeyPressed":
        case "COMMAND_ToggleKioskView":
        case "COMMAND_ToggleFullscreen":
          //no permission required
          return true;
        #endregion

        #region Never permitted
        // Always denied, whatever permissions the user holds.
        case "COMMAND_TogglePagesTabVisibility":
        case "COMMAND_TogglePropertiesTabVisibility":
        case "COMMAND_SecurityShowLockUserDialog":
        case "COMMAND_SecurityLockUser":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_PageName":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_FileName":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlName":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Label":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Value":
        case "COMMAND_PropertyExplorer_ToggleShowScriptProperties":
          return false;
        #endregion

        #region Run mode or edit mode commands
        // Viewing, refreshing and opening commands need only the any-path view flag, not rights on
        // a particular page. They therefore stay enabled whichever page is open.
        case "COMMAND_Refresh":
        case "COMMAND_RefreshLanguageSupport":
        case "COMMAND_RefreshPagesAndControls":
        case "COMMAND_PrintPage":
        case "COMMAND_Open":
        case "COMMAND_OpenPage":
        case "COMMAND_OpenDefaultPage":
        case "COMMAND_ReopenCurrentPage":
        case "COMMAND_Restart":
        case "COMMAND_EnterRunMode":
        case "COMMAND_ToggleShowMyPagesOnly":
        case "COMMAND_ViewProperties":
        case "COMMAND_ViewPageExplorer":
        case "COMMAND_ViewLogin":
        case "COMMAND_ViewConnectionMessageHistory":
        case "COMMAND_ViewApplicationMessageHistory":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_Explorer_*
        // Explorer panel sizing uses the same any-path view flag as the run mode commands.
        case "COMMAND_Explorer_SavePreferredMaxWidth":
        case "COMMAND_Explorer_TogglePreferredMaxWidth":
        case "COMMAND_Explorer_SetBestFitWidth":
        case "COMMAND_Explorer_SetWidth":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_Zoom*
        // Zoom commands change only how the page is displayed and share the any-path view flag.
        case "COMMAND_ToggleZoomOnSelectedControl":
        case "COMMAND_ToggleZoomFocalPoint":
        case "COMMAND_SetZoomFocalPoint":
        case "COMMAND_SetZoomFocalPointHere":
        case "COMMAND_ClearZoomFocalPoint":
        case "COMMAND_ZoomBestFit":
        case "COMMAND_ZoomIn":
        case "COMMAND_ZoomMax":
        case "COMMAND_ZoomMin":
        case "COMMAND_ZoomOut":
        case "COMMAND_ZoomPercent":
        case "COMMAND_Zoom100":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_ToggleToolbarVisibility
        // Toolbar visibility and control toolbar show and hide commands are also gated by the
        // any-path view flag alone.
        case "COMMAND_ToggleZoomToolbarVisibility":
        case "COMMAND_ToggleStandardToolbarVisibility":
        case "COMMAND_TogglePageToolbarVisibility":
        case "COMMAND_ToggleFormattingToolbarVisibility":
        case "COMMAND_ToggleToolsToolbarVisibility":
        case "COMMAND_ToggleLanguageToolbarVisibility":
        case "COMMAND_ToggleDataToolbarVisibility":
        case "COMMAND_ToggleArrangingToolbarVisibility":
        case "COMMAND_ToggleDrawingToolbarVisibility":
        case "COMMAND_ToggleControlToolbarVisibility":
        case "COMMAND_ShowAllControlToolbars":
        case "COMMAND_HideAllControlToolbars":
        case "COMMAND_ShowControlToolbar":
        case "COMMAND_HideControlToolbar":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_PageExplorer_Apply/ClearFilter/Grouping, ExpandCollapseGroup, ToggleFilter
        // Page explorer filtering and grouping need only view rights on some path.
        case "COMMAND_PageExplorer_ClearFilter":
        case "COMMAND_PageExplorer_ToggleFilter":
        case "COMMAND_PageExplorer_ApplyFilter":
        case "COMMAND_PageExplorer_ApplyGrouping":
        case "COMMAND_PageExplorer_ClearGrouping":
        case "COMMAND_PageExplorer_CollapseAllGroups":
        case "COMMAND_PageExplorer_CollapseGroup":
        case "COMMAND_PageExplorer_ExpandAllGroups":
        case "COMMAND_PageExplorer_ExpandGroup":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_PageExplorer_ToggleGridColumnVisibility_*
        // These page explorer columns can be toggled with view rights. The PageName and FileName
        // column toggles are listed under the always-denied cases above.
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionButton":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionCheckBox":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_ErrorIndicator":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_Description":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_Folder":
        case "COMMAND_PageExplorer_ToggleGridColumnVisibility_Owner":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_ControlExplorer_Apply/ClearFilter/Grouping, ExpandCollapseGroup, ToggleFilter
        // Control explorer filtering and grouping mirror the page explorer rules.
        case "COMMAND_ControlExplorer_ApplyFilter":
        case "COMMAND_ControlExplorer_ClearFilter":
        case "COMMAND_ControlExplorer_ToggleFilter":
        case "COMMAND_ControlExplorer_ApplyGrouping":
        case "COMMAND_ControlExplorer_ClearGrouping":
        case "COMMAND_ControlExplorer_CollapseAllGroups":
        case "COMMAND_ControlExplorer_CollapseGroup":
        case "COMMAND_ControlExplorer_ExpandAllGroups":
        case "COMMAND_ControlExplorer_ExpandGroup":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_ControlExplorer_ToggleGridColumnVisibility_*
        // The ControlName column toggle is always denied above. The remaining control explorer
        // columns follow the view flag.
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ActionButton":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ErrorIndicator":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ActionCheckBox":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Owner":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Description":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Category":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ConfigFileName":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Folder":
        case "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlFileName":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_PropertyExplorer_Grouping and display
        // Property explorer grouping and these display toggles follow the any-path view flag.
        case "COMMAND_PropertyExplorer_ClearGrouping":
        case "COMMAND_PropertyExplorer_ApplyGrouping":
        case "COMMAND_PropertyExplorer_CollapseAllGroups":
        case "COMMAND_PropertyExplorer_CollapseGroup":
        case "COMMAND_PropertyExplorer_ExpandAllGroups":
        case "COMMAND_PropertyExplorer_ExpandGroup":
        case "COMMAND_PropertyExplorer_ToggleShowBindingColumns":
        case "COMMAND_PropertyExplorer_ToggleShowCommonProperties":
        case "COMMAND_PropertyExplorer_ToggleShowParameterNameColumn":
        case "COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        // These two display toggles are treated as options and need optionsCanChange instead of
        // the view flag.
        case "COMMAND_PropertyExplorer_ToggleShowControlDescription":
        case "COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips":
          return optionsCanChange;
        #endregion

        #region COMMAND_PropertyExplorer_ToggleGridColumnVisibility_*
        // Label and Value column toggles, and the script-properties toggle, are denied above.
        // These other property explorer columns need only view rights.
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_CurrentBindingExpression":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingTypeIcon":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingType":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_TargetPath":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ActionCheckBox":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ErrorIndicator":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Category":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Default":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorType":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorTypeClass":
        case "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ParameterName":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region COMMAND_MessageExplorer_*
        // Clearing messages needs the any-path edit flag. Filtering, sending and the column and
        // event-filter toggles below need only view rights.
        case "COMMAND_MessageExplorer_ClearMessages":
        case "COMMAND_MessageExplorer_ClearMessagesBeforeThisTimestamp":
          return hasWebEditPagePermissionForAnyPath;
        case "COMMAND_MessageExplorer_ApplyFilter":
        case "COMMAND_MessageExplorer_SendMessage":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_Sender":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_Timestamp":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_MessageType":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_Message":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_Subtype":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_FileName":
        case "COMMAND_MessageExplorer_ToggleGridColumnVisibility_Folder":
        case "COMMAND_MessageExplorer_ContentEventFilter_ToggleScript":
        case "COMMAND_MessageExplorer_ContentEventFilter_ToggleMedia":
        case "COMMAND_MessageExplorer_ContentEventFilter_ToggleImage":
        case "COMMAND_MessageExplorer_ContentEventFilter_ToggleSymbol":
        case "COMMAND_MessageExplorer_ContentEventFilter_ToggleControl":
        case "COMMAND_MessageExplorer_ContentEventFilter_TogglePage":
        case "COMMAND_MessageExplorer_ContentEventFilter_ToggleOther":
        case "COMMAND_MessageExplorer_ContentEventFilter_ShowNone":
        case "COMMAND_MessageExplorer_ContentEventFilter_ShowAll":
          return hasWebPageRunModeOREditModeCommandPermissionForAnyPath;
        #endregion

        #region Edit mode commands
        // Edit mode commands use the any-path edit flag, so they are allowed when the user can
        // edit some page, even if the open page is not editable for them. Commands that change the
        // open page are checked against its own context further down.
        case "COMMAND_ReferenceControlTemplate":
        case "COMMAND_ControlExplorer_CopyProperty_ConfigFileName":
        case "COMMAND_ControlExplorer_CopyProperty_ControlFileName":
        case "COMMAND_ControlExplorer_CopyProperty_ControlName":
        case "COMMAND_ControlExplorer_CopyProperty_Description":
        case "COMMAND_ControlExplorer_CopyProperty_Folder":
        case "COMMAND_ControlExplorer_CopyProperty_Information":
        case "COMMAND_ControlExplorer_CopyProperty_Owner":
        case "COMMAND_ControlExplorer_CopyProperty_Category":
        case "COMMAND_ControlExplorer_CopySelectedControl":
        case "COMMAND_PageExplorer_CopyProperty_Description":
        case "COMMAND_PageExplorer_CopyProperty_FileName":
        case "COMMAND_PageExplorer_CopyProperty_Folder":
        case "COMMAND_PageExplorer_CopyProperty_FullPath":
        case "COMMAND_PageExplorer_CopyProperty_Information":
        case "COMMAND_PageExplorer_CopyProperty_Owner":
        case "COMMAND_PageExplorer_CopyProperty_PageName":
        case "COMMAND_PageExplorer_CopySelectedPage":
        case "COMMAND_ToggleControlsTabVisibility":
        case "COMMAND_ToggleMessagesTabVisibility":
        case "COMMAND_ToggleScriptsTabVisibility":
        case "COMMAND_ViewControls":
        case "COMMAND_ViewMessages":
        case "COMMAND_ViewScripts":
        case "COMMAND_SetControlToolbarIconSize_Small":
        case "COMMAND_SetControlToolbarIconSize_Medium":
        case "COMMAND_SetControlToolbarIconSize_Large":
        case "COMMAND_DataHub_ToggleSuspendDesignModeUpdates":
        case "COMMAND_ExitRunMode":
        case "COMMAND_ToggleUseFullScreenInRunMode":
        case "COMMAND_SaveUserDefaultPageProperties":
        case "COMMAND_ToggleShowFileProperties":
        case "COMMAND_ToggleScriptDebugWindow":
        case "COMMAND_OpenPageBackup":
          return hasWebEditPagePermissionForAnyPath;
        #endregion

        #region Options
        // Banner, theme, language and dialog settings all require optionsCanChange.
        case "COMMAND_Banners_SetBottom":
        case "COMMAND_Banners_SetDefaultBanners":
        case "COMMAND_Banners_SetLeft":
        case "COMMAND_Banners_SetNone":
        case "COMMAND_Banners_SetRight":
        case "COMMAND_Banners_SetTop":
        case "COMMAND_Banners_ToggleEnableDisable":
        case "COMMAND_Banners_ToggleShowBackground":
        case "COMMAND_Banners_ToggleShowContent":
        case "COMMAND_Banners_ToggleShowLabels":
        case "COMMAND_ChangeTheme":
        case "COMMAND_ChangeLanguage":
        case "COMMAND_ShowOptionsDialog":
        case "COMMAND_ShowScriptCookiesDialog":
          return optionsCanChange;
        // Trace configuration sits in the options dialog but also needs troubleshooting rights.
        // With two plain bools, & gives the same result as &&.
        case "COMMAND_ShowOptionsDialog_TraceConfiguration":
          return optionsCanChange & canTroubleshoot;
        #endregion

        #region Troubleshooting
        // Trace listeners, log purging, metrics and test commands need troubleshooting rights.
        case "COMMAND_ViewTraceHistory":
        case "COMMAND_PurgeOldLogFiles":
        case "COMMAND_PurgeOldLogFilesNoPrompt":
        case "COMMAND_ConfigureTraceFilter":
        case "COMMAND_ToggleTraceListener_ConnectionStatus":
        case "COMMAND_ToggleTraceListener_ApplicationStatus":
        case "COMMAND_ToggleTraceListener_Verbose":
        case "COMMAND_ToggleTraceListener_Information":
        case "COMMAND_ToggleTraceListener_Warning":
        case "COMMAND_ToggleTraceListener_Error":
        case "COMMAND_ToggleSaveToolTipsAsApplicationStatusMessages":
        case "COMMAND_ResetMouseThrottleMetrics":
        case "COMMAND_OutputMouseThrottleMetrics":
        case "COMMAND_OutputCommandMappings":
        case "COMMAND_TestCommand":
          return canTroubleshoot;
        #endregion

        #region COMMAND_HelpAbout*, Navigate*
        // Help, URL navigation and script execution need the browse flag, which requires the
        // run-mode licence.
        case "COMMAND_HelpViewHelp":
        case "COMMAND_HelpAboutTalmeNix":
        case "COMMAND_HelpAboutSilverlight":
        case "COMMAND_HelpBrandedAboutCompany":
        case "COMMAND_HelpBrandedViewHelp":
        case "COMMAND_NavigateToControlHelp":
        case "COMMAND_NavigateToUrl":
        case "COMMAND_RunJavascript":
          return canBrowseInternet;
        #endregion

        #region COMMAND_Create*
        // Generic create succeeds with either the create-control or the create-page flag.
        case "COMMAND_Create":
          return permissionToCreateDefaultPages;

        // Saving a grouped control under a new name is gated like creating a control.
        case "COMMAND_CreateControl":
        case "COMMAND_SaveGroupedControlAs":
          return hasWebCreateControlOrPagePermissionForAnyPath;

        // Pasting a page in the page explorer is gated like creating a page.
        case "COMMAND_CreatePage":
        case "COMMAND_CreateDesktopPage":
        case "COMMAND_CreateSilverlightPage":
        case "COMMAND_PageExplorer_PasteSelectedPage":
          return hasWebCreatePagePermissionForAnyPath;

        // Mobile pages also need WebView_DesignMode_HTML5. That data hub check runs only when the
        // create-page flag is already true.
        case "COMMAND_CreateMobilePage":
          return hasWebCreatePagePermissionForAnyPath && HasDataHubPermission("WebView_DesignMode_HTML5");
        #endregion

        #region COMMAND_SaveAs, SaveControlAs, SavePageAs
        // Each SaveAs variant uses an any-path flag, not the open page's context. Generic SaveAs
        // accepts either control or page save rights.
        case "COMMAND_SaveAs":
          return hasWebCommandPermissionForAnyPathOrDataSuspended;
        case "COMMAND_SaveControlAs":
          return hasWebSaveControlOrPagePermissionForAnyPath;
        case "COMMAND_SavePageAs":
          return hasWebSavePagePermissionForAnyPath;
        #endregion

        #region Editing the current page
        // These commands change the open page, so they test edit rights against
        // currentPermissionContext rather than any path. A user who can edit some pages but not
        // the open one gets false here, even though the any-path edit flag is true.
        case "COMMAND_ApplyUserDefaultPageProperties":
        case "COMMAND_InsertComment":
        case "COMMAND_RebindAllParameters":
        case "COMMAND_Find":
        case "COMMAND_Replace":
        case "COMMAND_Cut":
        case "COMMAND_Copy":
        case "COMMAND_Delete":
        case "COMMAND_Duplicate":
        case "COMMAND_Paste":
        case "COMMAND_Undo":
        case "COMMAND_Redo":
        case "COMMAND_ControlExplorer_AddControlFromControlToolbarToPage":
        case "COMMAND_ControlExplorer_AddSelectedControlToPage":
        case "COMMAND_ControlExplorer_CreateDragImage":
        case "COMMAND_ControlExplorer_DuplicateSelectedControl":
        case "COMMAND_PropertyExplorer_CopyAsReference":
        case "COMMAND_PropertyExplorer_CopyProperty_Information":
        case "COMMAND_PropertyExplorer_CopyProperty_TargetPath":
        case "COMMAND_PropertyExplorer_PasteLink":
        case "COMMAND_PropertyExplorer_PasteValue":
        case "COMMAND_PropertyExplorer_ClearBindingExpressions":
        case "COMMAND_PropertyExplorer_ResetValueToDefault":
        case "COMMAND_AddTagsToSelectedElements":
        case "COMMAND_RemoveTags":
        case "COMMAND_RemoveTagsFromSelectedElements":
        case "COMMAND_RemoveThisTagFromSelectedElements":
        case "COMMAND_ShowCommonTagsForSelectedElements":
        case "COMMAND_SelectByTag":
        case "COMMAND_SelectElementsWithTags":
        case "COMMAND_SelectElementsWithThisTag":
        case "COMMAND_FormatTextAlignCenter":
        case "COMMAND_FormatTextAlignLeft":
        case "COMMAND_FormatTextAlignRight":
        case "COMMAND_FormatTextBold":
        case "COMMAND_FormatTextItalic":
        case "COMMAND_FormatTextUnderline":
          return HasWebPermission(currentPermissionContext, "WebDesignMode_EditPage")
            || HasWebPermission(currentPermissionContext, "WebDesignMode_EditOtherOwnerPage");
        #endregion

        #region Drawing surface
        // Drawing surface actions use the same current-page edit check, with own or other-owner
        // edit rights.
        case "COMMAND_CaptureDynamicElement":
        case "COMMAND_AddSelectionToContainer":
        case "COMMAND_AddSelectionToThisContainer":
        case "COMMAND_MoveSelectedElementsWithMouse":
        case "COMMAND_NudgeDown":
        case "COMMAND_NudgeDownLarge":
        case "COMMAND_NudgeDownMedium":
        case "COMMAND_NudgeDownSmall":
        case "COMMAND_NudgeLeft":
        case "COMMAND_NudgeLeftLarge":
        case "COMMAND_NudgeLeftMedium":
        case "COMMAND_NudgeLeftSmall":
        case "COMMAND_NudgeRight":
        case "COMMAND_NudgeRightLarge":
        case "COMMAND_NudgeRightMedium":
        case "COMMAND_NudgeRightSmall":
        case "COMMAND_NudgeUp":
        case "COMMAND_NudgeUpLarge":
        case "COMMAND_NudgeUpMedium":
        case "COMMAND_NudgeUpSmall":
        case "COMMAND_FormatAlignTop":
        case "COMMAND_FormatAlignBottom":
        case "COMMAND_FormatAlignCenter":
        case "COMMAND_FormatAlignMiddle":
        case "COMMAND_FormatAlignLeft":
        case "COMMAND_FormatAlignRight":
        case "COMMAND_FormatArrangeBringForward":
        case "COMMAND_FormatArrangeBringToFront":
        case "COMMAND_FormatArrangeCancelGroup":
        case "COMMAND_FormatArrangeGroup":
        case "COMMAND_FormatArrangeSendBackward":
        case "COMMAND_FormatArrangeSendToBack":
        case "COMMAND_FormatArrangeToggleShowUngroupReminder":
        case "COMMAND_FormatArrangeUngroup":
        case "COMMAND_SelectByControlId":
        case "COMMAND_SelectByThisControlId":
        case "COMMAND_SelectAll":
        case "COMMAND_SelectDeeper":
        case "COMMAND_SelectNext":
        case "COMMAND_SelectPrevious":
        case "COMMAND_SelectShallower":
        case "COMMAND_LockGroupIfChildIsLocked":
        case "COMMAND_SetGridlineType":
        case "COMMAND_DrawingSurface_ClearSelection":
        case "COMMAND_DrawingSurface_DeleteSelectedElements":
        case "COMMAND_DrawingSurface_RenameSelectedElement":
        case "COMMAND_ToggleFitPage":
        case "COMMAND_ToggleSnapToGrid":
        case "COMMAND_ToggleGridlines":
        case "COMMAND_ToggleLockSizeAndPosition":
        case "COMMAND_ToggleParameterPickerFilterMatchingType":
        case "COMMAND_ToggleParameterPickerIncludeCommonProperties":
        case "COMMAND_SubmitParameterPickerResult":
          return HasWebPermission(currentPermissionContext, "WebDesignMode_EditPage")
            || HasWebPermission(currentPermissionContext, "WebDesignMode_EditOtherOwnerPage");
        #endregion

        #region COMMAND_ArrangeNamedElementsRelativeTo
        // Checked against view rights on the current page, not edit rights.
        case "COMMAND_ArrangeNamedElementsRelativeTo":
          return HasWebPermission(currentPermissionContext, "WebRunMode_ViewPage")
            || HasWebPermission(currentPermissionContext, "WebRunMode_ViewOtherOwnerPage");
        #endregion

        #region COMMAND_Save, SavePage, MakeBackupPageCurrent, Set/Clear/TogglePageReadOnlyFlag
        // Saving, making a backup current and changing the read-only flag of the open page test
        // save rights on currentPermissionContext, own or other owner.
        case "COMMAND_Save":
        case "COMMAND_SavePage":
        case "COMMAND_MakeBackupPageCurrent":
        case "COMMAND_SetPageReadOnlyFlag":
        case "COMMAND_ClearPageReadOnlyFlag":
        case "COMMAND_TogglePageReadOnlyFlag":
          return HasWebPermission(currentPermissionContext, "WebDesignMode_SavePage")
            || HasWebPermission(currentPermissionContext, "WebDesignMode_SaveOtherOwnerPage");
        #endregion

        #region COMMAND_DeletePage
        // Deleting the open page tests delete rights on its context.
        case "COMMAND_DeletePage":
          return HasWebPermission(currentPermissionContext, "WebDesignMode_DeletePage")
            || HasWebPermission(currentPermissionContext, "WebDesignMode_DeleteOtherOwnerPage");
        #endregion

        #region PageExplorer_*
        // Page explorer actions test the page selected in the explorer, not the open one, so the
        // caller must pass explorerSelectedPage for the check to refer to it. Opening needs view
        // rights, and opening a backup needs edit rights.
        case "COMMAND_PageExplorer_OpenSelectedPage":
          return HasWebPermission(explorerSelectedPagePermissionContext, "WebRunMode_ViewPage")
            || HasWebPermission(explorerSelectedPagePermissionContext, "WebRunMode_ViewOtherOwnerPage");
        case "COMMAND_PageExplorer_OpenSelectedPageBackup":
          return HasWebPermission(explorerSelectedPagePermissionContext, "WebDesignMode_EditPage")
            || HasWebPermission(explorerSelectedPagePermissionContext, "WebDesignMode_EditOtherOwnerPage");
        // Cut is grouped with delete and needs delete rights on the selected page.
        case "COMMAND_PageExplorer_DeleteSelectedPage":
        case "COMMAND_PageExplorer_CutSelectedPage":
          return HasWebPermission(explorerSelectedPagePermissionContext, "WebDesignMode_DeletePage")
            || HasWebPermission(explorerSelectedPagePermissionContext, "WebDesignMode_DeleteOtherOwnerPage");
        // Renaming and read-only flag changes on the selected page need save rights on its
        // context.
        case "COMMAND_PageExplorer_SetSelectedPageReadOnlyFlag":
        case "COMMAND_PageExplorer_ClearSelectedPageReadOnlyFlag":
        case "COMMAND_PageExplorer_ToggleSelectedPageReadOnlyFlag":
        case "COMMAND_PageExplorer_RenameSelectedPage":
          return HasWebPermission(explorerSelectedPagePermissionContext, "WebDesignMode_SavePage")
            || HasWebPermission(explorerSelectedPagePermissionContext, "WebDesignMode_SaveOtherOwnerPage");
        #endregion

        #region COMMAND_DeleteControl
        // Both delete commands test the control selected in the control explorer, so they rely on
        // explorerSelectedControl being passed.
        case "COMMAND_DeleteControl":
        case "COMMAND_ControlExplorer_DeleteSelectedControl":
          return HasWebPermission(explorerSelectedControlPermissionContext, "WebDesignMode_DeleteControl")
            || HasWebPermission(explorerSelectedControlPermissionContext, "WebDesignMode_DeleteOtherOwnerControl");
        #endregion

        #region COMMAND_SaveControl
        // Saving tests save rights on the selected control's context, own or other owner.
        case "COMMAND_SaveControl":
          return HasWebPermission(explorerSelectedControlPermissionContext, "WebDesignMode_SaveControl")
            || HasWebPermission(explorerSelectedControlPermissionContext, "WebDesignMode_SaveOtherOwnerControl");
        #endregion

        #region COMMAND_TogglePageInformationBubble
        // DisablePageInformationButton overrides permissions. When it is set, the bubble is denied
        // even to users with view rights on the current page, and && skips the permission lookups.
        case "COMMAND_TogglePageInformationBubble":
          return !InitParamSettings.DisablePageInformationButton
            && (HasWebPermission(currentPermissionContext, "WebRunMode_ViewPage")
            || HasWebPermission(currentPermissionContext, "WebRunMode_ViewOtherOwnerPage"));
        #endregion

        #region COMMAND_ToggleShowPageInformationButtonInRunMode
        // The same setting disables this toggle. Otherwise it needs edit rights on the current
        // page rather than view rights.
        case "COMMAND_ToggleShowPageInformationButtonInRunMode":
          return !InitParamSettings.DisablePageInformationButton
            && (HasWebPermission(currentPermissionContext, "WebDesignMode_EditPage")
            || HasWebPermission(currentPermissionContext, "WebDesignMode_EditOtherOwnerPage"));
        #endregion

        #region COMMAND_ToggleRunMode
        // Denied whenever DisableDesignMode is set. Otherwise it follows the any-path edit flag.
        case "COMMAND_ToggleRunMode":
          return !InitParamSettings.DisableDesignMode & hasWebEditPagePermissionForAnyPath;
        #endregion

        #region COMMAND_ToggleUseKioskViewInRunMode
        // Allowed only while UseKioskView is false and the any-path edit flag is true.
        case "COMMAND_ToggleUseKioskViewInRunMode":
          return !InitParamSettings.UseKioskView & hasWebEditPagePermissionForAnyPath;
        #endregion

        #region COMMAND_DataHub_ToggleGlobalReadOnly
        // Denied when MakeDataPointsReadOnly is set, even for users who hold every write right.
        case "COMMAND_DataHub_ToggleGlobalReadOnly":
          return canWriteData && !InitParamSettings.MakeDataPointsReadOnly;
        #endregion

        #region COMMAND_Security*
        // Needs a loaded user profile whose PasswordCannotChange flag is clear. The null test
        // comes first, so a missing profile yields false without being dereferenced.
        case "COMMAND_SecurityShowChangePasswordDialog":
        case "COMMAND_SecurityChangePassword":
          return UserProfile != null && !UserProfile.PasswordCannotChange;
        #endregion

        #region COMMAND_Upload*ToMy/Shared
        // Uploads are checked against the fixed contexts "My" and "Shared" rather than a page
        // context. Each content type has its own WebContent permission, so script rights do not
        // imply image or page rights.
        case "COMMAND_UploadScriptToMy":
          return HasWebPermission("My", "WebContent_UploadWebViewScript");
        case "COMMAND_UploadScriptToShared":
          return HasWebPermission("Shared", "WebContent_UploadWebViewScript");
        case "COMMAND_UploadMediaToMy":
          return HasWebPermission("My", "WebContent_UploadMedia");
        case "COMMAND_UploadMediaToShared":
          return HasWebPermission("Shared", "WebContent_UploadMedia");
        case "COMMAND_UploadImageToMy":
          return HasWebPermission("My", "WebContent_UploadImage");
        case "COMMAND_UploadImageToShared":
          return HasWebPermission("Shared", "WebContent_UploadImage");
        case "COMMAND_UploadPageToMy":
          return HasWebPermission("My", "WebContent_UploadPage");
        case "COMMAND_UploadPageToShared":
          return HasWebPermission("Shared", "WebContent_UploadPage");
        #endregion
      }

      //no permission record for this command
      if (emitTraceMessages)
      {
        // Reached only for names no case handles. The warning is written only when the caller asks
        // for it, which helps spot commands missing from the switch.
        Trace.TraceWarning(String.Format("No permission record for Command '{0}'", commandName), true);
      }
      // Unknown commands are denied, so a new command stays disabled until a case for it is added
      // above.
      return false;
    } 
    #endregion
    #endregion


  }
}
