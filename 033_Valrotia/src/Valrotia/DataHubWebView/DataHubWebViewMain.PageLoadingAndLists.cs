/*
 * Drives page loading and the explorer lists for the main view. LoadPage refuses overlapping
 * requests, shows a light cover or a progress dialog depending on editor mode and settings, and
 * hands the page to LoadPage_Worker. LoadPage_Worker stores the page as the current page or in one
 * of four banner slots, then starts an asynchronous XML read whose callback, ReceivedNewLayout,
 * gets the layout. SetBannerPages and SetBannerPage either reuse an already loaded banner layout
 * or reload it through the same worker. The rest rebuilds the page and control explorer grids,
 * with folder display names, grouping and filters, checks the current page against its target
 * platforms, and opens an initial page once loading and assembly validation are done. The m_*
 * flags carry this state between calls.
 */
using System.ComponentModel;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Input;
using System.Xml.Schema;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Scripting.SSharp.Runtime;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView;
using System.Windows.Controls.Primitives;
using System.Web;
using Valrotia.DataHubWebView.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using Page = System.Windows.Controls.Page;
using System.Windows.Markup;
using System.Windows.Shell;
using System.Windows.Controls.Ribbon;
using AvalonDock.Layout;
using System.IO;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Interaction logic for DataHubWebViewMain.xaml
    /// </summary>
    public partial class DataHubWebViewMain : UserControl, Controls.IApplication, Controls.IApplicationConnection, Controls.IApplicationUserSettings, Controls.IApplicationMappingServices, Controls.IApplicationOptions,
        Controls.IApplicationDiagnostics, Controls.IApplicationData, global::DataHubWebView.IWebViewMain
    {
        /// <summary>
        /// Flips IsChecked so that clicking the label text has the same effect as clicking the
        /// toggle.
        /// </summary>
        void PageExplorerColumnsExpanderButton_TextBlockClicked(object sender, RoutedEventArgs e)
        {
            PageExplorerColumnsExpanderButton.IsChecked = !PageExplorerColumnsExpanderButton.IsChecked;
        }

        private void ControlExplorerColumnsExpanderButton_Checked(object sender, RoutedEventArgs e)
        {
            ControlExplorerColumnsStackPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collapsed removes the column panel from layout entirely instead of leaving an empty
        /// reserved area.
        /// </summary>
        private void ControlExplorerColumnsExpanderButton_Unchecked(object sender, RoutedEventArgs e)
        {
            ControlExplorerColumnsStackPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Flips IsChecked so that clicking the label text has the same effect as clicking the
        /// toggle.
        /// </summary>
        private void ControlExplorerColumnsExpanderButton_TextBlockClicked(object sender, RoutedEventArgs e)
        {
            ControlExplorerColumnsExpanderButton.IsChecked = !ControlExplorerColumnsExpanderButton.IsChecked;
        }

        /// <summary>
        /// The cursor is set on this user control, so it applies to this control and to any
        /// children that do not set their own cursor.
        /// </summary>
        private void SetApplicationCursor(Cursor cursor)
        {
            this.Cursor = cursor;
        }

        /// <summary>
        /// Entry point for opening a main page. A null config, or one without a FileName, is
        /// ignored with no message. While m_LoadPageRequested is set, any other request is only
        /// traced as a warning and dropped. This method sets the flag but never clears it, so later
        /// requests stay ignored until other code resets it.
        /// </summary>
        private void LoadPage(PageConfig pc)
        {
            if (pc != null && pc.FileName != null)
            {
                if (m_LoadPageRequested)
                {
                    // The warning names ViewModel.CurrentPage, which is the page still loading,
                    // because CurrentPage is assigned below in the same call that set the flag.
                    Trace.TraceWarning(String.Format("Page '{0}' is already being loaded. The request for page '{1}' will be ignored.", ViewModel.CurrentPage.PageName, pc.PageName), true);
                }
                else
                {
                    m_LoadPageRequested = true;
                    // Set as soon as a load starts, not when it finishes.
                    // OpenInitialPageAfterPageListAndControlListFirstLoaded and
                    // ConfirmStillNoInitialPage read it to tell whether any page has been opened.
                    m_LoadPageCalledAtLeastOnce = true;
                    Trace.TraceInformation(String.Format("Loading page {0}", pc.FileName), true);
                    SetApplicationCursor(Cursors.Wait);

                    if (this.ViewModel.CurrentEditorMode == EditorModes.Run || ViewModel.CurrentEditorMode == EditorModes.Kiosk)
                    {
                        // In Run or Kiosk mode, either the init parameter or the configuration
                        // literal is enough to freeze the screen with the background overlay and a
                        // light cover that blocks interaction.
                        if (InitParamSettings.FreezeScreenWhileLoadingPageInRunMode || Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.FreezeScreenWhileLoadingPageInRunMode)
                        {
                            SetDrawingBackgroundOverlay(true);
                            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.ProhibitUserInteractionLightCover);
                        }
                    }

                    if (this.ViewModel.CurrentEditorMode == EditorModes.Run || ViewModel.CurrentEditorMode == EditorModes.Kiosk)
                    {
                        // if the InitParam HideLoadingPageMessageInRunMode is true use no message
                        if (InitParamSettings.HideLoadingPageMessageInRunMode || Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.HideLoadingPageMessageInRunMode)
                        {
                            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.ProhibitUserInteractionLightCover);
                        }
                        else
                        {
                            // display progress message chrome and related spinner
                            ShowWaitProgressDialog(GetApplicationTitle(), String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPageFormatString"), pc.FileName), null, 0);
                        }
                    }
                    else
                    {
                        // display progress message chrome and related spinner
                        ShowWaitProgressDialog(GetApplicationTitle(), String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPageFormatString"), pc.FileName), null, 0);
                    }

                    // CurrentPage and the permission context are set before the worker runs.
                    // Because the worker is called with BannerPosition.None, it sets both again.
                    this.ViewModel.CurrentPage = pc;
                    SetPermissionContext(pc.Folder);
                    LoadPage_Worker(this.ViewModel.CurrentPage);

                    // After the main page read has been requested, each of the four banner slots
                    // is re-applied from its stored config, and slots with no config are cleared.
                    SetBannerPages();
                }
            }
        }

        /// <summary>
        /// Shared by main page and banner loads. BannerPosition.None means the main page; any other
        /// position stores the config in that banner slot. The page info gets a request time, and
        /// the document title is set to this page's name for banners as well. The read is
        /// asynchronous: ReceivedNewLayout receives the XML along with a
        /// PageConfigAndBannerPosition, so the callback knows which slot the layout belongs to.
        /// </summary>
        private void LoadPage_Worker(PageConfig pc, BannerPosition bannerPosition = BannerPosition.None)
        {
            if (pc != null && pc.FileName != null)
            {
                ViewModel.PageInfo.UpdatePageInfo(pc, true);
                ViewModel.PageInfo.PageRequested = DateTime.Now;
                pageDocument.Title = pc.PageName;
                switch (bannerPosition)
                {
                    case BannerPosition.None:
                        SetPermissionContext(pc.Folder);
                        ViewModel.CurrentPage = pc;
                        break;
                    case BannerPosition.Top:
                        m_BannerPageConfigTop = pc;
                        break;
                    case BannerPosition.Bottom:
                        m_BannerPageConfigBottom = pc;
                        break;
                    case BannerPosition.Left:
                        m_BannerPageConfigLeft = pc;
                        break;
                    case BannerPosition.Right:
                        m_BannerPageConfigRight = pc;
                        break;
                    default:
                        // A value outside the five handled positions throws here, before any XML
                        // request is made.
                        throw new Exception(String.Format("Unexpected BannerPosition ({0}).", bannerPosition.ToString()));
                }
                string fullPath = pc.FullName;
                if (bannerPosition == BannerPosition.None)
                {
                    // Only a main page load turns DataHub updates off; banner loads leave them
                    // running. Nothing in this method turns them back on.
                    DataHubConnectionController.Instance.EnableUpdates(false);
                }

                DataHubConnectionController.XMLReadDelegate del = new DataHubConnectionController.XMLReadDelegate(this.ReceivedNewLayout);
                var callbackdata = new DataHubConnectionController.CallbackData(del, null, new PageConfigAndBannerPosition(pc, bannerPosition));
                DataHubConnectionController.ReadXMLFromURL(fullPath, callbackdata);

                // The status message appears right after the request is issued, before the layout
                // has arrived.
                SayMessage(String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_OpeningPage"), pc.PageName));
            }
        }

        private void SetBannerPages()
        {
            // Slots are applied in the order Top, Bottom, Left, Right, and each call reuses,
            // reloads or clears its slot.
            SetBannerPage(BannerPosition.Top, m_BannerPageConfigTop);
            SetBannerPage(BannerPosition.Bottom, m_BannerPageConfigBottom);
            SetBannerPage(BannerPosition.Left, m_BannerPageConfigLeft);
            SetBannerPage(BannerPosition.Right, m_BannerPageConfigRight);
        }

        /// <summary>
        /// A null config clears the slot and its drawn layout. If the same page (same PageName and
        /// FileName) is already stored in another slot, that slot is cleared first, so one page is
        /// not shown in two banners. For example, page A is stored in Top and this is called with
        /// Bottom: GetBannerPosition returns Top, Top is cleared, and A is then handled for Bottom.
        /// The cached layout for the slot is reused only when its PageName matches and reload is
        /// false.
        /// </summary>
        public void SetBannerPage(BannerPosition bannerPosition, PageConfig pc, bool reload = false)
        {
            if (pc is null)
            {
                ClearBannerPage(bannerPosition);
                return;
            }

            BannerPosition BannerPositionDifferentThanCurrentlySpecified = GetBannerPosition(pc);
            if (BannerPositionDifferentThanCurrentlySpecified != BannerPosition.None && BannerPositionDifferentThanCurrentlySpecified != bannerPosition)
            {
                ClearBannerPage(BannerPositionDifferentThanCurrentlySpecified);
            }

            InterfaceLayout bannerInterfaceLayout = null;
            switch (bannerPosition)
            {
                case BannerPosition.Top:
                    bannerInterfaceLayout = m_BannerInterfaceLayoutTop;
                    break;
                case BannerPosition.Bottom:
                    bannerInterfaceLayout = m_BannerInterfaceLayoutBottom;
                    break;
                case BannerPosition.Left:
                    bannerInterfaceLayout = m_BannerInterfaceLayoutLeft;
                    break;
                case BannerPosition.Right:
                    bannerInterfaceLayout = m_BannerInterfaceLayoutRight;
                    break;
                case BannerPosition.None:
                    break;
            }

            // The match is by PageName only. Passing reload as true always forces a new read, even
            // for the same page.
            if (pc != null && bannerInterfaceLayout != null && pc.PageName == bannerInterfaceLayout.PageName && !reload)
            {
                // page already loaded, not reload, so just set the banner interface layout to already loaded interface layout
                this.DrawingSurface.SetBannerInterfaceLayout(bannerPosition, bannerInterfaceLayout);
            }
            else
            {
                // Load according to the pageconfig
                // page not already loaded or need to reload
                if (bannerPosition != BannerPosition.None)
                {
                    //the bannerinterfacelayout will be created after the xmlreadcallback
                    bannerInterfaceLayout = null;
                    // The slot's layout is not created here; it is built when the XML read
                    // completes. Until then the drawing surface keeps whatever it had for this
                    // position.
                    LoadPage_Worker(pc, bannerPosition);
                }
            }
        }

        /// <summary>
        /// Forgets the stored config for the slot and clears the drawn layout at that position.
        /// With None, only the drawing surface call is made.
        /// </summary>
        private void ClearBannerPage(BannerPosition bannerPosition)
        {
            switch (bannerPosition)
            {
                case BannerPosition.Top:
                    m_BannerPageConfigTop = null;
                    break;
                case BannerPosition.Bottom:
                    m_BannerPageConfigBottom = null;
                    break;
                case BannerPosition.Left:
                    m_BannerPageConfigLeft = null;
                    break;
                case BannerPosition.Right:
                    m_BannerPageConfigRight = null;
                    break;
                case BannerPosition.None:
                    break;
            }
            DrawingSurface.ClearBannerInterfaceLayout(bannerPosition);
        }

        /// <summary>
        /// Maps a position to its stored config; None and any undefined value give null.
        /// </summary>
        private PageConfig GetBannerPageConfig(BannerPosition bannerPosition)
        {
            switch (bannerPosition)
            {
                case BannerPosition.None:
                    return null;
                case BannerPosition.Top:
                    return m_BannerPageConfigTop;
                case BannerPosition.Bottom:
                    return m_BannerPageConfigBottom;
                case BannerPosition.Left:
                    return m_BannerPageConfigLeft;
                case BannerPosition.Right:
                    return m_BannerPageConfigRight;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverse of GetBannerPageConfig. A config matches a slot only when both PageName and
        /// FileName equal the stored ones. Slots are checked Top, Bottom, Left, Right, and the
        /// first match wins, so a page stored in two slots reports the earlier one. Null gives
        /// None.
        /// </summary>
        private BannerPosition GetBannerPosition(PageConfig pc)
        {
            if (pc is null)
            {
                return BannerPosition.None;
            }

            if (m_BannerPageConfigTop != null && pc.PageName == m_BannerPageConfigTop.PageName && pc.FileName == m_BannerPageConfigTop.FileName)
            {
                return BannerPosition.Top;
            }
            if (m_BannerPageConfigBottom != null && pc.PageName == m_BannerPageConfigBottom.PageName && pc.FileName == m_BannerPageConfigBottom.FileName)
            {
                return BannerPosition.Bottom;
            }
            if (m_BannerPageConfigLeft != null && pc.PageName == m_BannerPageConfigLeft.PageName && pc.FileName == m_BannerPageConfigLeft.FileName)
            {
                return BannerPosition.Left;
            }
            if (m_BannerPageConfigRight != null && pc.PageName == m_BannerPageConfigRight.PageName && pc.FileName == m_BannerPageConfigRight.FileName)
            {
                return BannerPosition.Right;
            }

            return BannerPosition.None;
        }

        /// <summary>
        /// Null or empty names are skipped. The file name itself is passed as the callback's user
        /// data, so ReceivedSymbolMap can find its entry in SymbolMapHelper.SymbolMaps.
        /// </summary>
        private void LoadSymbolMap(string mapFile)
        {
            if (!String.IsNullOrEmpty(mapFile))
            {
                DataHubConnectionController.XMLReadDelegate del = new DataHubConnectionController.XMLReadDelegate(ReceivedSymbolMap);
                var callbackdata = new DataHubConnectionController.CallbackData(del, null, mapFile);
                DataHubConnectionController.ReadXMLFromURL(mapFile, callbackdata);
            }
        }

        private void ReceivedSymbolMap(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // While the initial permissions are pending, the downloaded text is discarded
            // entirely.
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                // Permissions are not ready. SymbolMaps will be loaded after they are obtained.
            }
            else
            {
                string mapFile = userdata.ToString();

                // A non-OK HTTP status reports the failure by file name and stops, leaving the
                // existing dictionary entry unchanged.
                if (statusCode != HttpStatusCode.OK)
                {
                    SayError(String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_SymbolMapFailedToLoad"), UriHelper.GetFileNameFromUriString(mapFile)));
                    return;
                }
                try
                {
                    // The response text is encoded as UTF-8 and parsed as XAML whose root must be
                    // a SymbolMap. An entry is only replaced, never added: the key must already be
                    // registered before the read. A missing key throws and is reported like a
                    // parse failure.
                    SymbolMap symMap = XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(result))) as SymbolMap;
                    symMap.FileName = mapFile;
                    if (SymbolMapHelper.SymbolMaps.ContainsKey(mapFile))
                    {
                        SymbolMapHelper.SymbolMaps[mapFile] = symMap;
                        // Validate runs after the map has been stored, so a map that fails
                        // validation is already in the dictionary when the error is reported.
                        symMap.Validate();
                    }
                    else
                    {
                        throw new Exception(String.Format("Key '{0}' is missing from m_SymbolMaps.", mapFile));
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString(), true);
                    SayError(String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_SymbolMapFailedToLoad"), UriHelper.GetFileNameFromUriString(mapFile)));
                }
            }
        }

        /// <summary>
        /// A null list is traced as an error; an empty list returns without touching either grid.
        /// The first call creates two PagedCollectionViews over the same m_AllPages, one for the
        /// grid and one for the list view, and applies the default grouping. Later calls only
        /// refresh the grid's view. Group expansion is then restored from expandedGroups.
        /// </summary>
        private void RefreshPageList(List<string> expandedGroups)
        {
            if (m_AllPages == null)
            {
                Trace.TraceError("Pages should have been ready to be loaded.", true);
                return;
            }
            else if (m_AllPages.Count == 0)
            {
                // fresh installs have no pages
                return;
            }

            // go through each page to determine if it is a PersonalItem, and modify the FolderDisplayName if it is.
            // Need to do this before creating the PageGridCollectionView
            SetPageConfigFolderDisplayName();

            if ((m_AllPages != null && m_AllPages.Any()))
            {
                if (this.PagesDataGrid.ItemsSource == null)
                {
                    PagesDataGrid.ItemsSource = new PagedCollectionView(m_AllPages);
                    PagesDataGridLV.ItemsSource = new PagedCollectionView(m_AllPages);
                    PageExplorerGroupPages(m_GroupPagesByDefault);
                    if (Valrotia.DataHubWebView.Literals.Configuration.UI.Explorer.ShowMyPagesWhenStarting && IsDataGridGroupingApplied(PagesDataGrid))
                    {
                        // The work is handed to StaticDispatcher at Normal priority instead of
                        // running inline. It collapses every group and then expands only the group
                        // named by the KEYWORD_MyPages resource, which is the same text
                        // SetPageConfigFolderDisplayName gives personal pages.
                        StaticDispatcher.BeginInvoke(() =>
                        {
                            var cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PageExplorer_CollapseAllGroups"];
                            if (cmd.CanExecute(null))
                            {
                                cmd.Execute(null);
                            }
                            string folder = ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages");
                            cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PageExplorer_ExpandGroup"];
                            if (cmd.CanExecute(null))
                            {
                                cmd.Execute($"{folder}");
                            }

                        }, DispatcherPriority.Normal);
                    }
                }
                else
                {
                    (PagesDataGrid.ItemsSource as PagedCollectionView).Refresh();
                }

                // Collapsing everything first means only the group names in expandedGroups end up
                // open.
                ExpandCollapseDataGridGroups(PagesDataGrid, false);
                SetExpandedDataGridGroups(PagesDataGrid, expandedGroups);
                // Without WebRunMode_ViewPage, the user is told and logged out, so losing the
                // permission during a refresh ends the session.
                if (PermissionManagement.HasWebPermission("WebRunMode_ViewPage"))
                {
                    if (m_AllPages.Count == 0 && pageExplorerPanel.IsActive)
                    {
                        controlsPanel.IsActive = true;
                    }
                }
                else
                {
                    string msg = "Your permissions have changed. You are no longer authorized to view pages. Check with your administrator.";
                    Trace.TraceError(msg, true);
                    ShowMessageBox("Not Authorized", msg, null, DialogIconType.Error);
                    SecurityLogout(false);
                }

            }
        }

        /// <summary>
        /// Builds FolderDisplayName for every page, used for grouping in the page explorer.
        /// Personal items have their personal folder path plus "/Pages" replaced,
        /// case-insensitively, with the My Pages keyword. Other pages have their storage prefixes
        /// stripped by a fixed chain of regex replacements, and the order of that chain matters.
        /// </summary>
        private void SetPageConfigFolderDisplayName()
        {
            if (this.m_AllPages is { })
                if (this.m_AllPages.Count() > 0)
                {
                    foreach (var pg in m_AllPages)
                    {
                        if (pg.IsPersonalItem)
                        {
                            // The personal folder string is used directly as a regular expression
                            // pattern, and it matches anywhere in Folder, not only at the start.
                            var persFolderCommon = PermissionManagement.UserProfile.PersonalFolder + "/Pages";
                            pg.FolderDisplayName = Regex.Replace(pg.Folder, persFolderCommon, ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages"), RegexOptions.IgnoreCase);
                        }
                        else
                        {

                            var localFolder = pg.Folder;
                            // Example: "Content/Common/Pages/Alarms" becomes "Common/Pages/Alarms"
                            // here, and the "(.+)/Pages/(.+)" step then gives "Common/Alarms".
                            // Another: "/Content/Organizations/Pages" becomes "Pages", then "",
                            // and finally "/".
                            localFolder = Regex.Replace(localFolder, "^(/?)Content/Common/", "Common/", RegexOptions.IgnoreCase);
                            localFolder = Regex.Replace(localFolder, "^(/?)Content/Organizations/", string.Empty, RegexOptions.IgnoreCase);
                            localFolder = Regex.Replace(localFolder, "^Pages(/.+|$)", "$1", RegexOptions.IgnoreCase);
                            localFolder = Regex.Replace(localFolder, "/Pages$", string.Empty, RegexOptions.IgnoreCase);
                            localFolder = Regex.Replace(localFolder, "(.+)/Pages/(.+)", "$1/$2", RegexOptions.IgnoreCase);
                            // Example: "Areas/North/Projects/P1" (after the "/Pages" suffix was
                            // removed) becomes "Areas/North/P1" here, and "North/P1" after the
                            // next step.
                            localFolder = Regex.Replace(localFolder, "^(Areas/.+/)(Projects/)", "$1", RegexOptions.IgnoreCase);
                            localFolder = Regex.Replace(localFolder, "^(Areas/)", string.Empty, RegexOptions.IgnoreCase);
                            if (localFolder.StartsWith("/"))
                            {
                                localFolder = localFolder.Substring(1);
                            }
                            if (localFolder.EndsWith("/"))
                            {
                                localFolder = localFolder.Substring(0, localFolder.Length - 1);
                            }
                            // An empty result, such as the organization root, is shown as "/" so
                            // the page still gets a named group.
                            if (string.IsNullOrEmpty(localFolder))
                            {
                                localFolder = "/";
                            }

                            pg.FolderDisplayName = localFolder;
                        }
                    }
                }
        }

        /// <summary>
        /// A null control list returns without touching the grid. The expanded groups and the
        /// filter of the current view are captured first, because the grid gets a new view below
        /// and those would otherwise be lost. Controls are kept when the current layout supports
        /// their platforms (all of them when there is no layout). Hidden controls are kept only
        /// when the init parameter allows it. Results are sorted by Category, then SortKey, then
        /// ControlName.
        /// </summary>
        private void RefreshControlList()
        {
            if (m_AllControls == null)
            {
                return;
            }
            List<string> ExpandedGroups = GetExpandedDataGridGroups(ControlsDataGrid);
            Predicate<object> currentFilter = null;
            var existedPageView = this.ControlsDataGrid.ItemsSource as PagedCollectionView;
            if (existedPageView != null)
            {
                currentFilter = existedPageView.Filter;
            }

            PagedCollectionView pv;
            pv = new PagedCollectionView(m_AllControls.Where(c =>
            {
                if (ViewModel.CurrentInterfaceLayout != null)
                {
                    return ViewModel.CurrentInterfaceLayout.SupportsTargetedPlatforms(c);
                }
                else // There is no current layout
                {
                    // Since there is no current layout, we cannot determine targeted platform
                    return true;
                }
            }).Where(c => InitParamSettings.ShowHiddenControlsInControlExplorer || !c.IsHiddenFromDesigner).OrderBy(c => c.Category).ThenBy(c => c.SortKey).ThenBy(c => c.ControlName)
);
            this.ControlsDataGrid.ItemsSource = pv;
            // Grouping is applied based on the full m_AllControls count, not on how many controls
            // passed the filters.
            if (m_AllControls.Count() > 0)
            {
                ControlExplorerGroupControls(ViewModel.ControlExplorerGroupingSelectedItem);

                if (IsDataGridGroupingApplied(ControlsDataGrid))
                {
                    // After the toolbars have been built once, the saved expansion state is
                    // restored after a collapse-all. On the first build, with smart navigation on,
                    // only the "Gauges" group is opened instead.
                    if (this.m_ControlToolbarsAlreadyBuiltFirstTime)
                    {
                        StaticDispatcher.BeginInvoke(() =>
                        {
                            var collapseAllCmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_CollapseAllGroups"];
                            if (collapseAllCmd.CanExecute(null))
                            {
                                collapseAllCmd.Execute(null);
                            }
                            SetExpandedDataGridGroups(ControlsDataGrid, ExpandedGroups);
                        }, DispatcherPriority.Normal);
                        
                    }
                    else if (Literals.Configuration.UI.Explorer.UseSmartExplorerNavigation)
                    {
                        StaticDispatcher.BeginInvoke(() =>
                        {
                            // Do Collapse All first to handle a case where the control explorer was odered by a different grouping when the app started
                            var collapseAllCmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_CollapseAllGroups"];
                            if (collapseAllCmd.CanExecute(null))
                            {
                                collapseAllCmd.Execute(null);
                            }
                            var expandCmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_ExpandGroup"];
                            if (expandCmd.CanExecute(null))
                            {
                                expandCmd.Execute("Gauges");
                            }

                        }, DispatcherPriority.Normal);
                    }
                }
            }

            // The previous filter predicate is moved onto the new view. When there was none, the
            // ClearFilter command runs if it can execute.
            if (currentFilter != null)
            {
                pv.Filter = currentFilter;
            }
            else
            {
                var cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_ClearFilter"];
                if (cmd.CanExecute(null))
                {
                    cmd.Execute(null);
                }
            }

            // The toolbars are rebuilt, and the page is rechecked for controls that may now
            // resolve. The platform check may show a warning dialog; its boolean result is not
            // used here.
            BuildControlToolbars(false);

            CheckIfControlErrorsMightHaveBeenResolved();

            DoesCurrentPageSupportTargetPlatforms();

        }

        /// <summary>
        /// Elements whose config has no prototype are the ones that did not find their control. If
        /// any of their ControlIDs now appears in m_AllControls, one information message is shown,
        /// however many elements match. With no such elements, nothing is shown.
        /// </summary>
        private void CheckIfControlErrorsMightHaveBeenResolved()
        {
            var elementsWithoutPrototype = DrawingSurface.GetAllDynamicElements(false, false).Where(de => de.EditableObjectConfig != null && !de.EditableObjectConfig.HasConfigPrototype).ToList();
            if (elementsWithoutPrototype != null)
            {
                bool controlFound = false;
                foreach (var de in elementsWithoutPrototype)
                {
                    if (m_AllControls.Any(ec => ec.ControlID.Equals(de.EditableObjectConfig.ControlID)))
                    {
                        controlFound = true;
                        break;
                    }
                }
                if (controlFound)
                {
                    string caption = "Control has been Added";
                    string message = "New controls have been loaded. This may resolve the problem with controls on the current page.\n\nYou should consider re-opening the current page.";
                    ShowMessageBox(caption, message, null, DialogIconType.Information, DialogButtons.OK);
                }
            }
        }

        /// <summary>
        /// Returns true when there is no current layout or when every element's control supports
        /// the layout's target platforms. Adornments are cleared on every element first, so marks
        /// from an earlier check do not linger. The check uses the cached prototype config when one
        /// exists for the ControlID, and otherwise the element's own config.
        /// </summary>
        bool DoesCurrentPageSupportTargetPlatforms()
        {
            bool onlyFold = false;
            var currentInterfaceLayout = ViewModel.CurrentInterfaceLayout;
            var problemElements = new List<DynamicElement>();
            if (currentInterfaceLayout != null)
            {
                DrawingSurface.GetAllDynamicElements(false, false).ToList().ForEach(de => de.ClearAdorningIconAndRectangle());
                foreach (var de in DrawingSurface.GetAllDynamicElements(false, false).Where(de => de.EditableObjectConfig != null))
                {
                    var p = DynamicElement.HasConfigPrototype(de.EditableObjectConfig.ControlID) ? DynamicElement.LookupCachedElement(de.EditableObjectConfig.ControlID) : de.EditableObjectConfig;
                    if (!currentInterfaceLayout.SupportsTargetedPlatforms(p))
                    {
                        problemElements.Add(de);
                    }
                }
                if (problemElements.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    var orderedElements = problemElements.OrderBy(e => e.EditableObjectConfig.ControlID);
                    string controlID = null;
                    foreach (var de in orderedElements)
                    {
                        // Problem elements are sorted by ControlID, so each control gets one
                        // header line followed by one bullet per instance. onlyFold stays false,
                        // so every instance is listed.
                        if (de.EditableObjectConfig.ControlID != controlID)
                        {
                            sb.AppendFormat("{0} ({1})\n", de.EditableObjectConfig.ControlName, de.EditableObjectConfig.ControlID);
                            controlID = de.EditableObjectConfig.ControlID;
                        }
                        if (!onlyFold)
                            sb.AppendFormat("\t• {0}\n", de.UniqueName);
                    }
                    // The count is of elements, not distinct controls. Three problem elements give
                    // "3 controls have problems"; one gives "1 control has a problem".
                    string s = string.Format("This page is not compatible with the target platforms ({0}). You need to either remove the problem controls or change the target platforms ('{1}' page property).\n\n{2} control{3} {4} problem{3}:\n", InterfaceLayoutPlatform.PlatformSupportToString(currentInterfaceLayout.PlatformSupport), "Advanced", problemElements.Count, (problemElements.Count == 1 ? "" : "s"), (problemElements.Count == 1 ? "has a" : "have"));
                    sb.Insert(0, s);
                    string caption = "Compatibility Problems";
                    ShowMessageBoxAsync(caption, sb.ToString(), null, DialogIconType.Warning, DialogButtons.OK, null, isAsync: false);
                    foreach (var de in orderedElements)
                    {
                        // After the warning, each problem element is marked with both the icon and
                        // the rectangle for platform support errors.
                        de.SetAdorningIcon(AdornmentStyle.PlatformSupportError);
                        de.SetAdorningRectangle(AdornmentStyle.PlatformSupportError);
                    }
                }

            }
            return problemElements.Count == 0;
        }

        /// <summary>
        /// Runs its body at most once, and only after application objects have finished loading and
        /// control assemblies have been validated. The once-only flag is set before the check for
        /// an already opened page, so that check also uses up the single run. A DefaultPageName
        /// opens the default page through the command. Without one, when design mode is off or not
        /// permitted, a recheck is scheduled 5000 ms later; otherwise nothing more happens.
        /// </summary>
        private void OpenInitialPageAfterPageListAndControlListFirstLoaded()
        {
            if (m_AreApplicationObjectsLoading)
            {
                return;
            }

            if (!m_ControlAssembliesHaveBeenValidated)
            {
                return;
            }

            if (m_InitialPageCheckAlreadyPerformed)
            {
                return;
            }
            m_InitialPageCheckAlreadyPerformed = true;

            if (m_LoadPageCalledAtLeastOnce)
            {
                return;
            }

            CloseWaitDialog();

            if (!String.IsNullOrEmpty(InitParamSettings.DefaultPageName))
            {
                // Marks the default page as requested so CheckResetInitialBlankPage can react to
                // it.
                m_DefaultPageRequestedForFirstTime = true;
                var cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_OpenDefaultPage"];
                if (cmd.CanExecute(null))
                {
                    cmd.Execute(null);
                }
            }
            else if (InitParamSettings.DisableDesignMode || !PermissionManagement.HasWebPermission("WebDesignMode_EditPage"))
            {
                // wait 5 seconds later to recheck if initial page has been loaded, because a page may still be loading
                StaticDispatcher.BeginInvokeWithDelay(5000, new Action(ConfirmStillNoInitialPage));
            }
        }

        /// <summary>
        /// Shows the "default page not set" dialog only if no page load has started since the
        /// delayed recheck was scheduled.
        /// </summary>
        private void ConfirmStillNoInitialPage()
        {
            if (!m_LoadPageCalledAtLeastOnce)
            {
                string prompt = ResourceManagerHelper.GetResourceTextString("CAPTION_DefaultPageNotSet");
                string caption = this.GetApplicationTitle();
                this.ShowPopupDialog(caption, prompt, null, DialogIconType.Information, DialogContentType.None, null, DialogButtons.OK, true);
            }
        }

        /// <summary>
        /// If the default page was requested at startup, a new blank page is created. The flag is
        /// then cleared, so this happens once per request.
        /// </summary>
        private void CheckResetInitialBlankPage()
        {
            if (m_DefaultPageRequestedForFirstTime)
            {
                FileNew(false, FileNewOverrideFlags.None);
                m_DefaultPageRequestedForFirstTime = false;
            }
        }
    }
}
