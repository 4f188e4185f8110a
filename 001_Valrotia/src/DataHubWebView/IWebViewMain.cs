namespace DataHubWebView
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;
    using Valrotia.DataHubWebView.Diagnostics;

    /// <summary>
    /// The main page of the web view (the root visual) as the commands and the connection
    /// controller call it; the designer's main view implements it.
    /// </summary>
    public interface IWebViewMain
    {
        MainViewModel ViewModel { get; set; }

        bool IsDirty { get; }

        bool IsNew { get; }

        string GetApplicationTitle();

        bool IsPageEditable(PageConfig page);

        void SetEditorMode(Valrotia.DataHubWebView.EditorModes editorMode);

        void EnableOrDisableDataPointUpdatesBasedOnEditorMode(Valrotia.DataHubWebView.EditorModes? editorMode = null);

        void SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason reason);

        bool FileNew(bool checkPermission, string mustSupportPlatforms, FileNewOverrideFlags overrideFlags = FileNewOverrideFlags.None);

        void CompleteCreatePage();

        void CopyPageNameAndDescriptionFromInterfaceLayoutToPageConfig(PageConfig pc);

        void SavePage(PageConfig pc);

        void SavePageWithDialog(PageConfig pc);

        void DeletePage(PageConfig pc);

        PageConfig FindPageByUrl(string url, bool exactMatchOnly = false);

        void PrepareAndLoadPage(PageConfig pc);

        void PrepareOpenDefaultPage();

        void ShowRenamePageDialog(PageConfig pc);

        void DeleteSavedLayout(bool resetUI);

        void ResetForNextOperation();

        void SecurityLogout(bool restart);

        void ReadLanguageSupportFiles();

        void ReadApplicationObjectLists(bool readAgainEvenIfApplicationObjectsAreLoading = true);

        void ApplyZoom(Zoom zoomTo);

        void ApplyZoom(double scale);

        void SetZoomFocalPoint(bool? setFocalPoint);

        void SetZoomFocalPointHere(Point? p);

        Point GetCenterOfViewableDrawingSurface(bool useMousePosition);

        Size GetDefaultControlSize(EditableObjectConfig ec);

        void CreateNewControlAsDragImage(EditableObjectConfig ec);

        void BuildMenuItemsForParameterPicker(EditableObjectConfig ec);

        void ShowContextMenu(object sender, Point position);

        void SetBannerPage(BannerPosition bannerPosition, PageConfig pc, bool reload = false);

        void SetDefaultBanners();

        void RenameDynamicElement(DynamicElement de, string newName, bool showMessageIfError);

        void RemapPointBindingsForSelectedElements(string fromExpression, string replacement, bool useRegEx);

        void AddTagsToSelectedElements(object tags);

        void RemoveTagsFromSelectedElements(object tags);

        void ShowCommonTagsForSelectedElements();

        void SelectElementsWithTags(object tags, bool withinSelection);

        void SelectElementsByControlId(string controlId, bool withinSelection);

        void UpdatePropertyExplorerForSelection();

        void PropertyExplorerGroupProperties(GroupPropertiesBy groupby);

        void PageExplorerGroupPages(GroupPagesBy groupby);

        void ControlExplorerGroupControls(GroupControlsBy groupby);

        void ExplorerApplyFilter(ExplorerComponent explorer, bool clear = false);

        void ToggleExplorerPanelVisibility(ExplorerComponent cmp, bool toggle);

        void ExpandCollapseDatagrid(ExplorerComponent cmp, bool expand);

        void ExpandCollapseDatagridGroup(ExplorerComponent cmp, string key, bool expand);

        void ToggleToolbarVisibility(FrameworkElement toolbar, bool? showToolbar);

        void ShowHideAllControlToolbars(bool show);

        void ToggleScriptDebugWindow(bool? show);

        void ToggleFullscreen();

        void ToggleTraceLogging();

        void TestCommand();

        void NavigateToUrl(string url);

        void NavigateToUrl(Uri url);

        void ShowAboutDialog(bool showBrandedInformation);

        void ShowOptionsWithFilter(string commandName, OptionCategoryFilter filter, List<string> categories, string focusedCategory, bool refreshValues);

        void ShowMessageHistoryDialog(Trace.TraceMessageType messageType);

        void ShowConfigureTraceFilterDialog();

        void RefreshMessageLogFilter();

        void ClearMessageLogByMessageCategory();

        void PromptUserToConfirmLogFilePurge();

        void PromptUserToSelectFileForUpload(ContentFolder contentFolder, ContentItemType contentItemType);

        void PromptUserToClearAcceptanceControlAssemblies();

        void ClearAcceptanceControlAssemblies(bool allDomains);

        void ExecuteShortcutKeyScripts(ShortcutKeyEventArgs e);
    }
}
