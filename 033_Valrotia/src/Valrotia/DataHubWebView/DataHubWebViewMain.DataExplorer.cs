using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Valrotia.DataHub;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Helpers;
using System.Windows.Media;
using Microsoft.Win32;
using System.Net;
using Valrotia.DataHubWebView.Diagnostics;
using System.IO;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using Valrotia.Helper;
using System.ComponentModel;
using Valrotia.DataHub.Serialization;
using System.Diagnostics.CodeAnalysis;
using AvalonDock.Layout;
using Scripting.SSharp.Runtime;
using System.Windows.Input;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData
    {
        #region Private explorer utilities

        /// <summary>
        /// Checks to see if a specific grouped explorer has the specified key
        /// visually expanded for edit.
        /// </summary>
        private bool IsDataGridGroupExpanded(DataGrid datagrid, CollectionViewGroup group)
        {
            // Expanders exist only once the grid has been laid out; a single layout pass is forced
            // when none are found. Groups that are still virtualized away can remain missing.
            var expanders = datagrid.GetVisualChildren<Expander>();
            if (expanders == null || expanders.Count == 0)
            {
                // Perform a layout update before looking at child entries
                datagrid.UpdateLayout();

                // Get the updated set of visual children
                expanders = datagrid.GetVisualChildren<Expander>();
            }

            foreach (Expander expander in expanders)
            {
                // Locate the text block that contains the group name. This should
                // be the only child of the expander. This should be possible as
                // groups reside in their own table, even though the table is not
                // physically visible.
                if (!expander.IsExpanded)
                    continue;
                var expanderText = expander.GetVisualChildren<TextBlock>();
                foreach (var textblock in expanderText)
                {
                    // Matches on the text shown in any TextBlock within the expander, so a row
                    // text equal to the group name also counts as expanded.
                    if (textblock.Text == group.Name.ToString())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the names of all of the visually expanded keys in a grouped data
        /// grid, so we can return the grids to the expanded state they had at the
        /// time of this call.
        /// </summary>
        private List<string> GetExpandedDataGridGroups(DataGrid datagrid)
        {
            var expanders = datagrid.GetVisualChildren<Expander>();
            if (expanders == null || expanders.Count == 0)
            {
                // Perform a layout update before looking at child entries
                datagrid.UpdateLayout();

                // Get the updated set of visual children
                expanders = datagrid.GetVisualChildren<Expander>();
            }

            var expandedGroups = new List<string>();
            foreach (var expander in expanders)
            {
                var expanderText = expander.GetVisualChildren<TextBlock>();
                // Only the first TextBlock is taken as the group name, matching the header layout
                // the other helpers rely on.
                if (expander.IsExpanded && expanderText.Count > 0)
                {
                    expandedGroups.Add(expanderText[0].Text);
                }
            }

            return expandedGroups;
        }

        /// <summary>
        /// Sets the currently expanded grouped data grid keys for a specific
        /// grid instance.
        /// </summary>
        private void SetExpandedDataGridGroups(DataGrid datagrid, List<string> expandedGroups)
        {
            if (datagrid != null && expandedGroups != null)
            {
                var pcv = datagrid.ItemsSource as PagedCollectionView;
                if (pcv != null)
                {
                    try
                    {
                        // Clearing the current item first keeps the view from re-expanding the
                        // group that holds the selection while groups are set.
                        pcv.MoveCurrentTo(null);

                        foreach (CollectionViewGroup group in pcv.Groups)
                        {
                            // Groups not in the saved list are actively collapsed, so the grid
                            // ends in exactly the saved state.
                            ExpandCollapseDataGridGroup(
                                datagrid, group.Name.ToString(), expandedGroups.Contains(group.Name));
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the visibility of the explorer panels.
        /// </summary>
        public void ToggleExplorerPanelVisibility(ExplorerComponent cmp, bool toggle)
        {
            switch (cmp)
            {
                case ExplorerComponent.PageExplorer:

                    // A toggle shows the panel when it is not visible, whether or not smart
                    // navigation is in force, and hides it when it is.
                    if (!toggle || !pageExplorerPanel.IsVisible)
                    {
                        pageExplorerPanel.Show();
                        pageExplorerPanel.IsActive = true;
                    }
                    else
                    {
                        pageExplorerPanel.Hide();
                    }
                    break;

                case ExplorerComponent.ControlExplorer:

                    // A toggle shows the panel when it is not visible, whether or not smart
                    // navigation is in force, and hides it when it is.
                    if (!toggle || !controlsPanel.IsVisible)
                    {
                        controlsPanel.IsActive = true;
                        controlsPanel.Show();
                    }
                    else
                    {
                        controlsPanel.Hide();
                    }
                    break;

                case ExplorerComponent.PropertyExplorer:

                    // The property explorer is always shown and activated; it has no toggle
                    // behavior.
                    propertiesPanel.IsActive = true;
                    propertiesPanel.Show();
                    break;

                case ExplorerComponent.MessageExplorer:

                    // A toggle shows the panel when it is not visible, whether or not smart
                    // navigation is in force, and hides it when it is.
                    if (!toggle || !messagesPanel.IsVisible)
                    {
                        messagesPanel.IsActive = true;
                        messagesPanel.Show();
                    }
                    else
                    {
                        messagesPanel.Hide();
                    }
                    break;

                case ExplorerComponent.ScriptExplorer:

                    // A toggle shows the panel when it is not visible, whether or not smart
                    // navigation is in force, and hides it when it is.
                    if (!toggle || !scriptsPanel.IsVisible)
                    {
                        scriptsPanel.IsActive = true;
                        scriptsPanel.Show();
                    }
                    else
                    {
                        scriptsPanel.Hide();
                    }
                    break;
            }

            // Call this explicitly since we sometimes change the value of the flags in
            // here. This is called from the event handlers, but it's cheap enough that
            // it won't hurt to call it twice.
            ViewModel.IsControlsPanelVisible = controlsPanel.IsVisible;
            ViewModel.IsMessagesPanelVisible = messagesPanel.IsVisible;
            ViewModel.IsScriptsPanelVisible = scriptsPanel.IsVisible;
            ViewModel.IsPagesPanelVisible = pageExplorerPanel.IsVisible;
        }

        /// <summary>
        /// Supports expanding or collapsing an entire data grid.
        /// </summary>
        /// <param name="expand">
        /// Indicates that the datagrid groups should be expanded.
        /// If this value is false, the datagrid groups will be collapsed.</param>
        public void ExpandCollapseDatagrid(ExplorerComponent cmp, bool expand)
        {
            DataGrid datagrid;
            switch (cmp)
            {
                // Unknown components, including the script explorer, fall through to the pages
                // grid.
                default:
                case ExplorerComponent.PageExplorer:
                    datagrid = PagesDataGrid;
                    break;
                case ExplorerComponent.ControlExplorer:
                    datagrid = ControlsDataGrid;
                    break;
                case ExplorerComponent.PropertyExplorer:
                    datagrid = PropertiesDataGrid;
                    break;
                case ExplorerComponent.PagePropertiesExplorer:
                    datagrid = PagePropertiesDataGrid;
                    break;
                case ExplorerComponent.MessageExplorer:
                    datagrid = MessagesDataGrid;
                    break;
            }

            ExpandCollapseDataGridGroups(datagrid, expand);
        }

        /// <summary>
        /// Expands a particular data grid group.
        /// </summary>
        public void ExpandCollapseDatagridGroup(ExplorerComponent cmp, string key, bool expand)
        {
            DataGrid datagrid;
            switch (cmp)
            {
                // Unknown components, including the script explorer, fall through to the pages
                // grid.
                default:
                case ExplorerComponent.PageExplorer:
                    datagrid = PagesDataGrid;
                    break;
                case ExplorerComponent.ControlExplorer:
                    datagrid = ControlsDataGrid;
                    break;
                case ExplorerComponent.PropertyExplorer:
                    datagrid = PropertiesDataGrid;
                    break;
                case ExplorerComponent.PagePropertiesExplorer:
                    datagrid = PagePropertiesDataGrid;
                    break;
                case ExplorerComponent.MessageExplorer:
                    datagrid = MessagesDataGrid;
                    break;
            }

            ExpandCollapseDataGridGroupContainingItem(datagrid, key, expand);
        }

        /// <summary>
        /// Expands or collapses all of the Data Grid groups in the specified data
        /// grid.
        /// </summary>
        /// <param name="datagrid">The target datagrid.</param>
        /// <param name="expand">
        /// Indicates that the datagrid groups should be expanded.
        /// If this value is false, the datagrid groups will be collapsed.</param>
        private void ExpandCollapseDataGridGroups(DataGrid datagrid, bool expand)
        {
            bool resetCursor = false;
            // The wait cursor is set only when no cursor is already set, so an outer wait cursor
            // is not reset early.
            if (expand && Cursor == null)
            {
                SetApplicationCursor(Cursors.Wait);
                resetCursor = true;
            }

            var pcv = datagrid.ItemsSource as PagedCollectionView;
            if (pcv != null)
            {
                try
                {
                    if (!expand)
                    {
                        // Only collapsing clears the current item, so a selected row does not keep
                        // its group open.
                        pcv.MoveCurrentTo(null);
                    }

                    ExpandCollapseAllDataGridGroup(datagrid, expand);
                }
                catch
                {
                }
            }

            if (resetCursor)
            {
                SetApplicationCursor(null);
            }
        }

        /// <summary>
        /// Expands or Collapses the Data Grid group containing the specified item.
        /// </summary>
        /// <param name="datagrid">The target datagrid.</param>
        /// <param name="itemKey">The name of the item to be included.</param>
        /// <param name="expand">
        /// Indicates that the datagrid groups should be expanded.
        /// If this value is false, the datagrid groups will be collapsed.</param>
        private void ExpandCollapseDataGridGroupContainingItem(DataGrid datagrid, string itemKey, bool expand)
        {
            var pcv = datagrid.ItemsSource as PagedCollectionView;
            // Keys are looked up as items first; a key that is no item is treated as a group name.
            var targetItem = GetDataGridItemFromKey(datagrid, itemKey);
            if (targetItem != null)
            {
                if (pcv.Contains(targetItem))
                {
                    // Searches by the key as a group name or parameter value, so this finds groups
                    // only in grids grouping Parameter items.
                    var group = GetGroupFromItem(datagrid, itemKey);
                    if (group != null)
                    {
                        ExpandCollapseDataGridGroup(datagrid, group.Name.ToString(), expand);
                    }

                    if (expand)
                    {
                        // Selecting the item after expansion lets the grid bring it into view.
                        pcv.MoveCurrentTo(targetItem);
                    }
                }
            }
            else
            {
                ExpandCollapseDataGridGroup(datagrid, itemKey, expand);
            }
        }

        /// <summary>
        /// Expands or collapses all of the Data Grid groups.
        /// </summary>
        /// <param name="expand">
        /// Indicates that the datagrid groups should be expanded.
        /// If this value is false, the datagrid groups will be collapsed.</param>
        private void ExpandCollapseAllDataGridGroup(DataGrid datagrid, bool expand)
        {
            var expanders = datagrid.GetVisualChildren<Expander>();
            if (expanders == null || expanders.Count == 0)
            {
                // Perform a layout update before looking at child entries
                datagrid.UpdateLayout();

                // Get the updated set of visual children
                expanders = datagrid.GetVisualChildren<Expander>();
            }

            foreach (Expander expander in expanders)
            {
                expander.IsExpanded = expand;
            }
        }

        /// <summary>
        /// Expands the Data Grid group containing the specified item.
        /// </summary>
        /// <param name="expand">
        /// Indicates that the datagrid groups should be expanded.
        /// If this value is false, the datagrid groups will be collapsed.</param>
        private void ExpandCollapseDataGridGroup(DataGrid datagrid, string itemKey, bool expand)
        {
            var expanders = datagrid.GetVisualChildren<Expander>();
            if (expanders == null || expanders.Count == 0)
            {
                // Perform a layout update before looking at child entries
                datagrid.UpdateLayout();

                // Get the updated set of visual children
                expanders = datagrid.GetVisualChildren<Expander>();
            }
            foreach (Expander expander in expanders)
            {
                // Locate the text block that contains the group name. This should
                // be the only child of the expander. This should be possible as
                // groups reside in their own table, even though the table is not
                // physically visible.
                var expanderText = expander.GetVisualChildren<TextBlock>();
                foreach (var textblock in expanderText)
                {
                    if (textblock.Text == itemKey)
                    {
                        // Stops at the first matching text in this expander, but keeps scanning
                        // other expanders, so every group with that name changes.
                        expander.IsExpanded = expand;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the group containing the item with the target name.
        /// </summary>
        private CollectionViewGroup GetGroupFromItem(DataGrid datagrid, object itemValue)
        {
            if (datagrid.Items.Groups == null)
            {
                return null;
            }

            // A null value is compared as an empty string, matching parameters whose value is
            // null.
            string itemText = itemValue == null ? "" : itemValue.ToString();
            foreach (CollectionViewGroup group in datagrid.Items.Groups)
            {
                if (group.Name.ToString() == itemText)
                {
                    return group;
                }

                // Every item in a grouped grid passed here must be a Parameter, or the cast
                // throws.
                foreach (Parameter param in group.Items)
                {
                    if ((param.Value == null ? "" : param.Value.ToString()) == itemText)
                    {
                        return group;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adjusts the scroll viewer offset so that the current position is
        /// saved and returned to when the data grid items are reloaded.
        /// </summary>
        private void AdjustScrollViewerOffset(DataGrid datagrid, double horizontalOffset, double verticalOffset)
        {
            ScrollViewer sv = datagrid.FindVisualChild(typeof(ScrollViewer), null) as ScrollViewer;
            if (sv != null)
            {
                // Layout is updated first so the new extent is known; otherwise the offset is
                // clamped to the old content size.
                sv.UpdateLayout();
                sv.ScrollToHorizontalOffset(horizontalOffset);
                sv.ScrollToVerticalOffset(verticalOffset);
            }
        }

        /// <summary>
        /// Gets the un-grouped data grid item that has the specified key.
        /// </summary>
        private object GetDataGridItemFromKey(DataGrid datagrid, string key)
        {
            // The grid is identified by reference; grids not listed here always return null.
            if (datagrid == PagesDataGrid)
            {
                if (m_AllPages != null)
                {
                    foreach (PageConfig page in m_AllPages)
                    {
                        if (page.PageName == key)
                        {
                            return page;
                        }
                    }
                }
            }
            else if (datagrid == ControlsDataGrid)
            {
                if (m_AllControls != null)
                {
                    foreach (EditableObjectConfig ec in m_AllControls)
                    {
                        if (ec.ControlName == key)
                        {
                            return ec;
                        }
                    }
                }
            }
            else if (datagrid == PropertiesDataGrid)
            {
                var ec = m_PropertyExplorerCurrentObject as EditableObjectConfig;
                if (ec != null)
                {
                    // For the properties grid the key is a parameter name on the object shown in
                    // the property explorer.
                    return ec.GetParameter(key);
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the attributes for the active rows in the datagrid.
        /// </summary>
        private void SetDataGridRowAttributes(DataGrid datagrid)
        {
            // Only bother with this if the page has been cut to the clipboard.

            if (datagrid == PagesDataGrid)
            {
                if (datagrid.Visibility == Visibility.Visible && datagrid.ItemsSource != null)
                {
                    foreach (object o in datagrid.ItemsSource)
                    {
                        var page = (PageConfig)o;
                        var row = page.PageExplorerDataGridRow;
                        if (row != null)
                        {
                            // Assumes row foregrounds are solid brushes. A cut page is drawn at
                            // alpha 64, others at full opacity.
                            var c = ((SolidColorBrush)row.Foreground).Color;
                            c.A = (byte)(page.IsCurrentlyCut ? 64 : 255);
                            // A new brush is assigned only when the alpha changes, avoiding
                            // needless redraws.
                            if (((SolidColorBrush)row.Foreground).Color != c)
                            {
                                row.Foreground = new SolidColorBrush(c);
                            }
                        }
                    }
                }
            }
            else if (datagrid == ControlsDataGrid)
            {
                if (datagrid.Visibility == Visibility.Visible && datagrid.ItemsSource != null)
                {
                    foreach (object o in datagrid.ItemsSource)
                    {
                        var control = (EditableObjectConfig)o;
                    }
                }
            }
            else if (datagrid == PagePropertiesDataGrid)
            {
                if (datagrid.Visibility == Visibility.Visible && datagrid.ItemsSource != null)
                {
                    foreach (object o in datagrid.ItemsSource)
                    {
                        var property = (PageProperty)o;
                        var row = property.PropertyExplorerDataGridRow;
                    }
                }
            }
            else if (datagrid == PropertiesDataGrid)
            {
                if (datagrid.Visibility == Visibility.Visible && datagrid.ItemsSource != null)
                {
                    foreach (object o in datagrid.ItemsSource)
                    {
                        var property = (Parameter)o;
                        var row = property.PropertyExplorerDataGridRow;
                    }
                }
            }
        }

        #endregion

        #region Private web service and file management utilities

        /// <summary>
        /// Contains the logic that sends a new page to the server (in the current folder).
        /// </summary>
        private void SavePage_Worker(PageConfig pc)
        {
            if (pc == null)
            {
                // The wait dialog is closed here because no completion callback will run to close
                // it.
                CloseWaitDialog();
                return;
            }

            // Set the update attributes on the page header.
            pc.LastEditedBy = DataHubConnectionController.Instance.FullUsername;
            // Stored as text in a sortable fixed format, local time, with 24-hour clock.
            pc.LastEditedDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Try to set the owner the first time you save the page so that
            // util pages will have an author.
            if (string.IsNullOrWhiteSpace(pc.Owner))
            {
                // Prefers the layout's owner, then falls back to the current user.
                pc.Owner = string.IsNullOrWhiteSpace(ViewModel.CurrentInterfaceLayout.Owner)
                    ? pc.LastEditedBy
                    : ViewModel.CurrentInterfaceLayout.Owner;
            }

            // Branch updated values to current layout
            ViewModel.CurrentPage = pc;

            ViewModel.PageInfo.UpdatePageInfo(pc, false);
            pageDocument.Title = pc.PageName;

            // Write all of the edit canvas settings that are not already automatically
            // reflected by the InterfaceLayout to the backing ViewModel.
            ViewModel.CurrentInterfaceLayout.Children.Clear();

            // For performance reasons, do this serialization cheaply. Because of this,
            // we no longer expect persisted sequence numbers for dynamic elements.
            var bitmaps = ViewModel.CurrentInterfaceLayout.HostingEditCanvas
                .GetAllDynamicElements(true, false);
            foreach (var bitmap in bitmaps)
            {
                EditableObjectConfigHelper.UpdateObjectConfigInfo(bitmap, bitmap.EditableObjectConfig);
                if (bitmap.EditableObjectConfig != null)
                {
                    ViewModel.CurrentInterfaceLayout.Children.Add(
                        bitmap.EditableObjectConfig);
                }
            }

            // And update the zoom factor that was automatically computed to match
            // the window size. 
            if (ViewModel.SelectedZoomPercent != null &&
                ViewModel.SelectedZoomPercent.ZoomPercentTitle.Equals(
                    ResourceManagerHelper.GetResourceTextString("LABEL_ZoomPercentComboBoxBestFit"),
                    StringComparison.InvariantCultureIgnoreCase))
            {
                m_CurrentZoomIsBestFit = true;
            }

            // -1 stores best fit, so the page refits on load; otherwise the current scale is
            // saved.
            ViewModel.CurrentInterfaceLayout.Zoom = m_CurrentZoomIsBestFit
                ? -1
                : ViewModel.CurrentInterfaceLayout.HostingEditCanvas.GetCurrentZoomScale();

            // Write the PageName to the interface layout so it is saved with canvas details,
            // but don't bother writing the folder because dynamic pages don't have one.
            ViewModel.CurrentInterfaceLayout.PageName = pc.PageName;
            ViewModel.CurrentInterfaceLayout.FileName = pc.FileName;
            ViewModel.CurrentInterfaceLayout.Description = pc.Description;
            ViewModel.CurrentInterfaceLayout.Width = (int)DrawingSurface.Width;
            ViewModel.CurrentInterfaceLayout.Height = (int)DrawingSurface.Height;
            ViewModel.CurrentInterfaceLayout.GridSize = DrawingSurface.GetGridSize();
            ViewModel.CurrentInterfaceLayout.Owner = pc.Owner;
            ViewModel.CurrentInterfaceLayout.LastEditedBy = pc.LastEditedBy;
            ViewModel.CurrentInterfaceLayout.LastEditedDateTime = pc.LastEditedDateTime;
            ViewModel.CurrentInterfaceLayout.AppVersion = VersionHelper.AppVersion;
            // The layout and every child are stamped with the same format version at each save,
            // whatever version they were loaded with.
            ViewModel.CurrentInterfaceLayout.Version = "2.0";
            foreach (var child in ViewModel.CurrentInterfaceLayout.Children)
            {
                child.Version = "2.0";
            }

            // Serialize the entire page.
            var xml = ViewModel.CurrentInterfaceLayout.XMLSerialize();

            // New to version 6.6: the ability to save url encoded xml snippets or zipped up data. 
            // Serializing until runtime doesn't matter much where the data comes from, as we are still
            // sending a string to the server. 
            if (string.IsNullOrEmpty(pc.Folder))
            {
                pc.Folder = PermissionManagement.UserProfile.PersonalFolder;
            }

            // We won't send a folder to the recipient at the present time, meaning that
            // we expect you to be saving this file into its existing folder. SaveAs functionality
            // will be added later, but folder is being passed as a place holder for now.
            var data = ZipFilesOnServer ? ZipHelper.Zip(xml) : StringFunctions.UrlEncode(xml);
            var payload = string.Format("folder={0}&file={1}&data={2}",
                StringFunctions.UrlEncode(pc.Folder),
                StringFunctions.UrlEncode(pc.FileName), data);

            // Send request to the server for processing (asynchronous)
            DataHubConnectionController.ReadXMLFromURL(
                "WebView/SavePage.dhreq", payload, SavePageRequest_Completed,
                pc, false);

            SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                "STATUS_SavingPage"), pc.PageName));
            // Set after the request is sent; the completion handler clears it only if it still
            // reads Save.
            pc.PendingFileOperationConfirmation = FileOperation.Save;

            // Raise any event notifications that may be waiting on this export.
            SendActivityEventNotification("SavePage");

            // If the folder for the page we saved does not exist in the model,
            // set the permission context to update the page tree. That means
            // this is page has not been saved before and the folder needs to
            // be refreshed so the page appears in its folder.
            SetPermissionContext(pc.Folder, false);
            SetApplicationTitle();
        }

        private void SavePageRequest_Completed(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Closed first so the dialog goes away on every outcome, including the thrown
            // exception below.
            CloseWaitDialog();

            // Be very cheap here. 
            PageConfig pc;
            if (userdata is PageConfig)
            {
                pc = (PageConfig)userdata;
            }
            else
            {
                // Every request sent by this class passes its PageConfig as the callback state;
                // any other state is treated as a programming error.
                throw new Exception("Callback userdata must be PageConfig");
            }

            // Allow other pending file requests to operate.
            if (pc.PendingFileOperationConfirmation == FileOperation.Save)
            {
                pc.PendingFileOperationConfirmation = FileOperation.None;
            }

            if (statusCode == HttpStatusCode.OK)
            {
                // A server error can arrive with a 200 status, either as a serialized RequestError
                // or as text beginning with "(error ", so both forms are checked before the body
                // is treated as a page.
                var error = SerializationHelper.DeserializeObject<RequestError>(result);
                if (result.StartsWith("(error ") || error != null)
                {
                    Trace.TraceError(error != null ? error.Message : result, true);
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_SavingPageFailed"), pc.FileName));
                }
                else
                {
                    PageConfig newPage = null;
                    // The XAML check must run before XamlReader.Load, because loading is what
                    // instantiates the described objects; a rejected response leaves newPage null
                    // and is reported as a failed save.
                    if (IsPageConfigXaml(result))
                    {
                        newPage = (PageConfig)XamlReader.Load(
                            new MemoryStream(Encoding.UTF8.GetBytes(result)));
                    }

                    if (newPage != null)
                    {
                        // A folder returned as "./Reports" is stored as "Reports". Replace removes
                        // every "./" in the path, not only the leading one.
                        if (newPage.Folder.StartsWith("./"))
                        {
                            newPage.Folder = newPage.Folder.Replace("./", "");
                        }

                        // Only the folder, file name and edit time are taken from the server copy;
                        // all other state on the current page is kept. Both copies are marked
                        // clean.
                        ViewModel.CurrentPage.IsDirty = newPage.IsDirty = false;
                        ViewModel.CurrentPage.Folder = newPage.Folder;
                        ViewModel.CurrentPage.FileName = newPage.FileName;
                        ViewModel.CurrentPage.LastEditedDateTime = newPage.LastEditedDateTime;

                        SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                            "STATUS_SavingPageSucceeded"), pc.FileName));
                    }
                    else
                    {
                        SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                            "STATUS_SavingPageFailed"), pc.FileName));
                    }

                    // This is a bit of a performance hit, but it ensures that the
                    // page listing is refreshed with whatever content is now available.
                    DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);
                }
            }
            else
            {
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                    "STATUS_SavingPageFailed"), pc.FileName));
            }

            RefreshPageStatusIndicator();
        }

        /// <summary>
        /// Checks that a page description returned by the server only describes
        /// PageConfig objects before it is loaded.
        /// </summary>
        private static bool IsPageConfigXaml(string xaml)
        {
            // Walks the returned markup node by node before XamlReader.Load runs, so nothing but
            // PageConfig objects can be built from a server response. Any start-object node of
            // another type, or of a type that cannot be resolved (null Type), rejects the whole
            // string.
            using (var reader = new System.Xaml.XamlXmlReader(new StringReader(xaml)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xaml.XamlNodeType.StartObject &&
                        (reader.Type == null || reader.Type.UnderlyingType != typeof(PageConfig)))
                    {
                        return false;
                    }

                    // Factory-method and constructor-argument members let XAML call arbitrary
                    // methods or constructors even on an allowed type, so their presence also
                    // rejects the response.
                    if (reader.NodeType == System.Xaml.XamlNodeType.StartMember &&
                        (reader.Member == System.Xaml.XamlLanguage.FactoryMethod ||
                         reader.Member == System.Xaml.XamlLanguage.Arguments))
                    {
                        return false;
                    }
                }
            }

            // Reached only when every object node in the stream is a PageConfig and no factory or
            // argument member appeared; an empty document also passes and then fails later in
            // Load.
            return true;
        }

        /// <summary>
        /// Handles the server's response to a page delete request.
        /// </summary>
        private void DeletePageRequest_Completed(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Be very cheap here. 
            PageConfig pc;
            if (userdata is PageConfig)
            {
                pc = (PageConfig)userdata;
            }
            else
            {
                throw new Exception("Callback userdata must be PageConfig");
            }

            // Allow other pending file requests to operate.
            if (pc.PendingFileOperationConfirmation == FileOperation.Delete)
            {
                pc.PendingFileOperationConfirmation = FileOperation.None;
            }

            if (statusCode == HttpStatusCode.OK)
            {
                var error = SerializationHelper.DeserializeObject<RequestError>(result);
                if (result.StartsWith("(error ") || error != null)
                {
                    Trace.TraceError(error != null ? error.Message : result, true);
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_DeletingPageFailed"), pc.FileName));
                }
                else
                {
                    // If the deleted page is the current page, start a new page.
                    if (pc == ViewModel.CurrentPage)
                    {
                        FileNew(true, FileNewOverrideFlags.UseUserDefaultCanvasProperties);
                    }

                    SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_DeletingPageSucceeded"), pc.FileName));
                }

                // This is a bit of a performance hit, but it ensures that the
                // page listing is refreshed with whatever content is now available.
                DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);
            }
            else
            {
                var msg = string.Format(ResourceManagerHelper.GetResourceTextString(
                    "STATUS_DeletingPageFailed"), pc.FileName);
                // The raw response body is appended because a non-OK status has no RequestError to
                // report.
                msg += string.Format("\nError: {0}", result);
                SayError(msg);
            }

            RefreshPageStatusIndicator();
        }

        /// <summary>
        /// Rename the current page.
        /// </summary>
        private void RenamePage(PageConfig pc)
        {
            if (pc == null)
            {
                return;
            }

            var data = string.Format("folder={0}&file={1}&file2={2}",
                StringFunctions.UrlEncode(pc.Folder), StringFunctions.UrlEncode(pc.OldFileName),
                StringFunctions.UrlEncode(pc.FileName));

            // Send request to the server for processing (asynchronous)
            DataHubConnectionController.ReadXMLFromURL(
                "WebView/RenamePage.dhreq", data, RenamePageRequest_Completed,
                pc, true);

            SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                "STATUS_RenamingPage"), pc.PageName));
            pc.PendingFileOperationConfirmation = FileOperation.Rename;
        }

        /// <summary>
        /// After renaming page, refresh the page config with 
        /// the new name and save data to the document.
        /// </summary>
        private void RenamePageRequest_Completed(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Be very cheap here. 
            PageConfig pc;
            if (userdata is PageConfig)
            {
                pc = (PageConfig)userdata;
            }
            else
            {
                throw new Exception("Callback userdata must be PageConfig");
            }

            // Allow other pending file requests to operate.
            if (pc.PendingFileOperationConfirmation == FileOperation.Rename)
            {
                pc.PendingFileOperationConfirmation = FileOperation.None;
            }

            if (statusCode == HttpStatusCode.OK)
            {
                var error = SerializationHelper.DeserializeObject<RequestError>(result);
                if (result.StartsWith("(error ") || error != null)
                {
                    Trace.TraceError(error != null ? error.Message : result, true);
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_RenamingPageFailed"), pc.FileName));
                }
                else
                {
                    SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_RenamingPageSucceeded"), pc.FileName));
                    // The renamed page now lives at its new location, so a later Save As records
                    // that one as the location to restore.
                    pc.OldFolder = pc.OldFileName = null;
                }

                // This is a bit of a performance hit, but it ensures that the
                // page listing is refreshed with whatever content is now available.
                DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);

                // Update the PageInfo property.
                ViewModel.PageInfo.UpdatePageInfo(pc, false);
                pageDocument.Title = pc.PageName;

            }
            else
            {
                // The outer string.Format receives an already formatted string with no arguments,
                // so it returns it unchanged unless that text still holds braces.
                var msg = string.Format(string.Format(ResourceManagerHelper.GetResourceTextString(
                    "STATUS_RenamingPageFailed"), pc.FileName));
                msg += string.Format("\nError: {0}", result);
                SayError(msg);
            }

            RefreshPageStatusIndicator();
        }

        /// <summary>
        /// Sets a page read-only flag.
        /// </summary>
        public void SetPageReadOnlyFlag(PageConfig pc, bool isReadOnly)
        {
            if (pc == null)
            {
                return;
            }

            var data = string.Format(isReadOnly
                ? "folder={0}&file={1}"
                : "folder={0}&file={1}", StringFunctions.UrlEncode(pc.Folder),
                StringFunctions.UrlEncode(pc.FileName));

            // Send request to the server for processing (asynchronous)
            DataHubConnectionController.ReadXMLFromURL(
                isReadOnly ? "WebView/SetPageReadOnlyFlag.dhreq" : "WebView/ClearPageReadOnlyFlag.dhreq", 
                data, SetPageReadOnlyFlagRequest_Completed,
                pc, true);

            SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                "STATUS_ChangingPageProperties"), pc.PageName));
            pc.PendingFileOperationConfirmation = FileOperation.PropertyChange;
        }

        private void SetPageReadOnlyFlagRequest_Completed(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Be very cheap here. 
            PageConfig pc;
            if (userdata is PageConfig)
            {
                pc = (PageConfig)userdata;
            }
            else
            {
                throw new Exception("Callback userdata must be PageConfig");
            }

            // Allow other pending file requests to operate.
            if (pc.PendingFileOperationConfirmation == FileOperation.PropertyChange)
            {
                pc.PendingFileOperationConfirmation = FileOperation.None;
            }

            if (statusCode == HttpStatusCode.OK)
            {
                var error = SerializationHelper.DeserializeObject<RequestError>(result);
                if (result.StartsWith("(error ") || error != null)
                {
                    Trace.TraceError(error != null ? error.Message : result, true);
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_ChangingPagePropertiesFailed"), pc.FileName));
                }
                else
                {
                    SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString(
                        "STATUS_ChangingPagePropertiesSucceeded"), pc.FileName));
                }
            }
            else
            {
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString(
                    "STATUS_ChangingPagePropertiesFailed"), pc.FileName));
            }

            RefreshPageStatusIndicator();
        }

        #endregion

#region UI

        /// <summary>
        /// Handles the drag image for new controls placed from the explorer
        /// into the drawing surface.
        /// </summary>
        public void CreateNewControlAsDragImage(EditableObjectConfig ec)
        {
            // Clone the prototype to get all of the static properties for this control.
            var size = GetDefaultControlSize(ec);
            // A copy is dragged so the explorer's prototype is never changed by placement.
            m_ControlExplorerDragImageControl = ec.Copy(false, false);

            // Show the work area cover manually so that the drop will be detected more reliably 
            // in Windows 8.1 +.
            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.DraggingObject);
            // Sizes come from GetDefaultControlSize, so a prototype without a positive width or
            // height is placed at 200 by 50.
            DrawingSurface.CaptureNewControlPlacementPoint(true, 
                m_ControlExplorerDragImageControl, size.Width, size.Height);
        }

        /// <summary>
        /// Gets the default size for a control that is being created within
        /// the designer environment.
        /// </summary>
        public Size GetDefaultControlSize(EditableObjectConfig ec)
        {
            // Zero or negative dimensions fall back independently, so a 0 by 30 prototype yields
            // 200 by 30.
            var width = ec.Width > 0 ? ec.Width : 200;
            var height = ec.Height > 0 ? ec.Height : 50;

            return new Size(width, height);
        }

        /// <summary>
        /// Updates the application UI with the contents of an interface layout.
        /// </summary>
        private void ApplyInterfaceLayoutToDrawingSurface(InterfaceLayout cfg,
            EditCanvas canvas)
        {
            FirePageLoadingEvent();
            SendActivityEventNotification("LoadPage");
            
            // One of the first steps toward executing the new page is to clear the
            // bind pending state in all currently loaded pages. Since I don't know
            // here if a binding update is in progress, clear the update so that we
            // won't be able to start a new one until the edit canvas is loaded.
            EditableObjectConfig.BindingUpdatesEnabledGlobally = false;
            // Every page loses its layout reference so that only the current page, set below,
            // points at a loaded layout.
            ClearReferencesBetweenAllPagesAndTheirInterfaceLayouts();

            // Set the new interface layout
            ViewModel.CurrentInterfaceLayout = cfg;
            
            // Make sure the current page has the correct properties.
            ViewModel.CurrentPage.PageName = cfg.PageName;
            ViewModel.CurrentPage.InterfaceLayout = ViewModel.CurrentInterfaceLayout;

            // Ensure we surface the right parameters for the edit canvas itself
            m_PropertyExplorerCurrentObject = null;
            PropertyEditorHelper.ClearCachedReferences();

            // Preprocess the page config object
            cfg.HostingEditCanvas = canvas;
            
            // The counters are told up front whether the layout is empty, because an empty layout
            // never produces per-child load progress.
            canvas.ResetPageLoadProgressCounters(cfg.Children.Count == 0);
            cfg.Preprocess();
            canvas.SetInterfaceLayoutChildConfigs(cfg);
            // SetPageProperties may overwrite cfg.Zoom, so the stored value is kept and restored
            // to apply the saved zoom and not one computed for the canvas.
            var zoom = cfg.Zoom;
            canvas.SetPageProperties(cfg);
            // Zoom -1 means best fit, as written by SavePage_Worker, and ApplyZoom below receives
            // it unchanged.
            cfg.Zoom = zoom;

            if (m_AllSelections != null)
            {
                m_AllSelections.Clear();
            }

            m_DrawingSurfaceSelectedControl = null;

            ScriptHelper.SetDynamicVariable("WV.AllowZoomInKioskView", false, true);

            // Set all page editors to read-only if the page is set to read-only
            PropertyEditorContainer.AllEditorsShouldBeReadOnly = ViewModel.CurrentPage.IsReadOnly;
            // Turned back on before the empty-layout events below, which may start binding.
            EditableObjectConfig.BindingUpdatesEnabledGlobally = true;

            // If we have no configurations, raise the page load events now
            if (cfg.Children.Count == 0)
            {
                DrawingSurface_PageLoadReadyToBind(this, EventArgs.Empty);
                DrawingSurface_PageLoadComplete(this, EventArgs.Empty);
            }

            // Make sure the edit canvas is sized to fit within the
            // control we are using to display the edit canvas.
            canvas.ClipToWindowSize(canvas.IsRunMode());

            // Allow control editors to find the current page
            PropertyEditorHelper.CurrentPage = ViewModel.CurrentInterfaceLayout;
            ScriptHelper.SetDynamicVariable("WV.CurrentPage", DrawingSurface, true);

            // Apply the right zoom setting and update the UI
            ApplyZoom(cfg.Zoom);
            RefreshControlList();

            // Raised last, after zoom and the control list are updated, so listeners see the
            // finished page.
            FirePageLoadedEvent(DrawingSurface);
        }

        /// <summary>
        /// Clears references
        /// </summary>
        private void ClearReferencesBetweenAllPagesAndTheirInterfaceLayouts()
        {
            if (m_AllPages != null)
            {
                foreach (var page in m_AllPages)
                {
                    page.InterfaceLayout = null;
                }
            }
        }

#endregion
    }
}
