/*
 * Handles the data hub connection's events for the main web view control: login results, password
 * changes, the user profile, permission changes, and the arrival of page, control, content item,
 * user settings and symbol map lists. Most handlers first re-invoke themselves on the UI
 * dispatcher when raised from another thread. List handlers then return early while
 * PermissionManagement is still awaiting its initial permissions, so no list is applied ahead of
 * the permission event. Page lists are sorted into m_AllPages and the open page is reconciled with
 * its fresh entry, which may prompt a reload. Control lists are de-duplicated by ControlID into
 * m_ControlList, each control's XML is fetched asynchronously, and m_ControlXmlFilesToBeLoaded
 * holds the pending requests so the control list is refreshed only after the last response
 * arrives.
 */
namespace Valrotia.DataHubWebView
{
    using Valrotia.DataHubWebView.Controls;
    using Valrotia.DataHubWebView.Diagnostics;
    using Valrotia.Helper;
    using DataHubWebView.Resources;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security;
    using System.Security.Principal;
    using System.Text;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Markup;


    using Microsoft.Win32;

    using Scripting.SSharp;

    using Color = System.Windows.Media.Color;

    public partial class DataHubWebViewMain : UserControl,
                                              IApplication,
                                              IApplicationConnection,
                                              IApplicationUserSettings,
                                              IApplicationMappingServices,
                                              IApplicationOptions,
                                              IApplicationDiagnostics,
                                              IApplicationData,
                                              global::DataHubWebView.IWebViewMain
    {
        /// <summary>
        /// Shows one PropertyEditorContainer in the row's expanded editor grid and collapses the
        /// others. It matches on PropertyPath: "Value" when the parameter has no binding, otherwise
        /// the binding type's name followed by "BindingExpression". The visible editor also gets
        /// its focus initialized.
        /// </summary>
        private void SetExpandedPropertyEditorVisibility(Parameter parameter, DataGridRow row)
        {
            // A null parameter or row leaves every editor as it is.
            if (parameter == null || row == null)
            {
                return;
            }

            // The grid is looked up by type and by name among the row's visual children. A row
            // without that grid changes nothing.
            var propEditorGrid = row.FindVisualChild(typeof(Grid), "ExpandedPropertyEditorContainerGrid") as Grid;
            if (propEditorGrid != null)
            {
                // For example, BindingType None gives "Value", and a binding type whose name is X
                // gives "XBindingExpression".
                string propertyPath = parameter.BindingType == ParameterBindingType.None ? "Value" : parameter.BindingType + "BindingExpression";

                foreach (UIElement child in propEditorGrid.Children)
                {
                    // Children that are not editor containers keep their current visibility.
                    if (child is PropertyEditorContainer)
                    {
                        var pec = child as PropertyEditorContainer;
                        if (pec.PropertyPath == propertyPath)
                        {
                            pec.Visibility = Visibility.Visible;
                            pec.InitializeEditorFocus();
                        }
                        else
                        {
                            pec.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the successful login in m_LoginSucceeded, which
        /// PermissionManagement_PermissionsChanged checks before it accepts permissions. It then
        /// updates the status indicator and hides the connection-failed adornments.
        /// </summary>
        private void Connection_LoginSucceeded(object sender, LoginArgs e)
        {
            // Dispatcher.Invoke runs the same handler synchronously on the UI thread, where
            // CheckAccess is true, so the body runs exactly once. The calling thread waits until
            // it finishes.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => Connection_LoginSucceeded(sender, e));
                return;
            }

            m_LoginSucceeded = true;
            this.RefreshConnectionStatusIndicator();
            this.ShowConnectionFailedAdornments(false);
        }

        /// <summary>
        /// Undoes the session after a rejected login. It logs the organization, user and reason,
        /// clears the success flag, resets the HTTP session, counts the rejection, shows the
        /// reason, clears the stored password and returns the editor to Login mode.
        /// </summary>
        private void Connection_LoginFailed(object sender, LoginArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => Connection_LoginFailed(sender, e));
                return;
            }

            Trace.TraceConnectionStatus("Login failed for " + e.Organization + "/" + e.UserName + ": " + e.Reason, Trace.TraceMessageSeverity.Error);
            m_LoginSucceeded = false;
            // Ignore is assigned before ResetHttpSession(false) is called, so anything the reset
            // reads from the treatment already finds Ignore.
            DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Ignore;
            DataHubConnectionController.Instance.ResetHttpSession(false);
            m_RejectedLogins++;

            // A null or empty reason falls back to the localized login-failed caption.
            var message = string.IsNullOrEmpty(e.Reason) ? ResourceManagerHelper.GetResourceTextString("CAPTION_LoginFailed") : e.Reason;
            this.ShowMessageBox(message);
            ((DataConnection)DataHubConnectionController.Instance).Password = null;

            // Login mode is set only after the message has been shown and the password cleared.
            SetEditorMode(EditorModes.Login);
        }

        /// <summary>
        /// Reports a successful password change in an information dialog with a fixed caption and
        /// text.
        /// </summary>
        private void Connection_UserPasswordChangeSucceeded(object sender, EventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_UserPasswordChangeSucceeded(sender, e));
                return;
            }

            string message = "Password successfully changed.";
            string caption = "Security Notification";
            this.ShowMessageBox(caption, message, null, DialogIconType.Information);
        }

        /// <summary>
        /// Reports a failed password change in an error dialog. The status message is appended, so
        /// a message M gives "Password was not changed. M".
        /// </summary>
        private void Connection_UserPasswordChangeFailed(object sender, StatusEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_UserPasswordChangeFailed(sender, e));
                return;
            }

            string message = string.Format("Password was not changed. {0}", e.Message);
            string caption = "Security Notification";
            this.ShowMessageBox(caption, message, null, DialogIconType.Error);
        }

        /// <summary>
        /// Stores the loaded user profile and publishes four of its values as dynamic script
        /// variables before refreshing the profile indicator.
        /// </summary>
        private void Connection_UserProfileLoaded(object sender, UserProfileArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => Connection_UserProfileLoaded(sender, e));
                return;
            }

            PermissionManagement.UserProfile = e.UserProfile;
            // These values are read back from PermissionManagement.UserProfile just after the
            // assignment, so they come from e.UserProfile.
            ScriptHelper.SetDynamicVariable("WV.OrganizationName", PermissionManagement.UserProfile.Organization.Value, true);
            ScriptHelper.SetDynamicVariable("WV.OrganizationShortName", PermissionManagement.UserProfile.OrganizationShortName.Value, true);
            ScriptHelper.SetDynamicVariable("WV.UserName", PermissionManagement.UserProfile.UserName.Value, true);
            ScriptHelper.SetDynamicVariable("WV.FullUserName", PermissionManagement.UserProfile.Identity, true);

            RefreshUserProfileStatusIndicator();
        }

        /// <summary>
        /// A failure to load permissions resets the HTTP session, logs the error message as a
        /// warning and shows the login-failed caption. It does not change m_LoginSucceeded or the
        /// rejection count.
        /// </summary>
        private void Connection_PermissionsFailed(object sender, PermissionsLoadedArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => Connection_PermissionsFailed(sender, e));
                return;
            }

            DataHubConnectionController.Instance.ResetHttpSession(false);
            Trace.TraceWarning(e.Error.Message);
            this.ShowMessageBox(ResourceManagerHelper.GetResourceTextString("CAPTION_LoginFailed"));
        }

        /// <summary>
        /// Unlike the connection handlers, this handler has no dispatcher check and runs on
        /// whichever thread raises the event. The profile indicator is refreshed in every case.
        /// </summary>
        private void PermissionManagement_PermissionsChanged(object sender, PermissionManagement.PermissionsEventArgs e)
        {
            this.RefreshUserProfileStatusIndicator();

            // There are three outcomes. After a login, if the initial login is not yet complete,
            // the permission context is set up and the login completed. After a later change, the
            // lists are re-read. Without a login, the permissions are rejected.
            if (m_LoginSucceeded)
            {
                if (!this.ViewModel.InitialLoginIsComplete)
                {
                    this.InitializePermissionContextAndCompleteLogin();
                    return;
                }

                SayMessage(string.Format("PermissionsChanged", e.CountBefore, e.CountAfter));
                this.CloseWaitDialog();
                // Once the initial login is complete, each further permission change closes the
                // wait dialog and re-reads the application object lists.
                this.ReadApplicationObjectLists(true);
                return;
            }

            // Permissions that arrive before any successful login are handled like a rejected
            // login: the session is reset and the rejection counted.
            DataHubConnectionController.Instance.ResetHttpSession(false);
            Trace.TraceError("Permissions were received before a successful login.");
            m_RejectedLogins++;
            this.ShowMessageBox(ResourceManagerHelper.GetResourceTextString("CAPTION_LoginFailed"));
        }

        /// <summary>
        /// Applies a new page list. It sorts the pages, refills m_AllPages, reconciles the open
        /// page, and then refreshes the page indicator, the page grid and the list of page names
        /// for the property editors.
        /// </summary>
        private void Connection_PagesLoaded(object sender, PagesLoadedArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => Connection_PagesLoaded(sender, e));
                return;
            }

            // Do not forge ahead of the permission updated event:
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // Personal pages come first, because their key !IsPersonalItem is false and false
            // sorts before true. Within each group pages are ordered by folder and then by file
            // name. A null list becomes empty. The query is deferred, so it is enumerated again
            // wherever orderedPages is used below.
            var orderedPages = ((IEnumerable<PageConfig>)e.PageList ?? new List<PageConfig>()).OrderBy(p => !p.IsPersonalItem).ThenBy(p => p.Folder).ThenBy(p => p.FileName);

            // The expanded groups are captured before m_AllPages changes, so RefreshPageList can
            // restore them afterwards.
            var expandedDataGridGroups = this.GetExpandedDataGridGroups(PagesDataGrid);

            // The first list creates the collection. Later lists clear and refill the same
            // instance, so existing references to m_AllPages keep seeing the current pages.
            if (m_AllPages == null)
            {
                m_AllPages = new ObservableCollection<PageConfig>(orderedPages);
            }
            else
            {
                m_AllPages.Clear();

                foreach (var pageConfig in orderedPages)
                {
                    m_AllPages.Add(pageConfig);
                }
            }

            // The open page is reconciled before the indicators and grid refresh, so they reflect
            // any replacement or renamed state.
            SynchronizeCurrentPageWithPageList();

            this.RefreshPageStatusIndicator();
            this.RefreshPageList(expandedDataGridGroups);
            // Property editors get the pages' full names in the same sorted order.
            PropertyEditorHelper.ListOfPages = orderedPages.Select(p => p.FullName).ToList();

            // Won't have any Media or Symbol Maps, so this is redundant until a control surface is loaded:
            if (m_PropertyExplorerUpdateForSelectionTimer != null)
            {
                m_PropertyExplorerUpdateForSelectionTimer.Start();
            }
        }

        /// <summary>
        /// Reconciles the open page with m_AllPages, but only when there is an open page that has
        /// been saved. Pages are matched with Equals: no match means the page is gone, two or more
        /// throws, and exactly one match replaces the open page with the fresh entry.
        /// </summary>
        private void SynchronizeCurrentPageWithPageList()
        {
            if (ViewModel.CurrentPage != null && ViewModel.CurrentPage.HasEverBeenSaved)
            {
                var countPagesMatchingCurrentPage = m_AllPages.Count(pc => pc.Equals(ViewModel.CurrentPage));

                // A missing page is cleared only if it was last edited 60 seconds ago or more. A
                // page edited 30 seconds ago is left alone, while one edited 2 minutes ago loses
                // its FileName, which is kept as OldFileName. An unparseable timestamp stays
                // MinValue and so counts as old.
                if (countPagesMatchingCurrentPage == 0)
                {
                    DateTime currentPageLastEditedDateTime = DateTime.MinValue;
                    DateTime.TryParse(ViewModel.CurrentPage.LastEditedDateTime, out currentPageLastEditedDateTime);

                    // WV-1580 (Page name change when open from other client) - We will skip this check if the file was
                    // just saved. Otherwise we will response for saving a page and reopen due to rename.
                    if (!((DateTime.Now.Subtract(currentPageLastEditedDateTime)) < TimeSpan.FromSeconds(60)))
                    {
                        SayMessage("The current page no longer exists or is not accessible.");

                        ViewModel.CurrentPage.OldFileName = ViewModel.CurrentPage.FileName;
                        ViewModel.CurrentPage.FileName = null;
                    }
                }
                else if (countPagesMatchingCurrentPage > 1)
                {
                    // Duplicate matches throw out of the page-list handler, after m_AllPages has
                    // already been refilled.
                    throw new Exception(string.Format("There is more than one page that matches the current page! Page '{0}' is not unique.", ViewModel.CurrentPage.PageName));
                }
                else
                {
                    // Exactly one page in the list matches the open page.
                    PageConfig fresherPageConfig = m_AllPages.First(pc => pc.Equals(ViewModel.CurrentPage));

                    DateTime currentPageLastEditedDateTime = DateTime.MinValue;
                    DateTime fresherPageLastEditedDateTime = DateTime.MinValue;
                    bool currentPageLastEditedDateTimeIsAvailable = DateTime.TryParse(ViewModel.CurrentPage.LastEditedDateTime, out currentPageLastEditedDateTime);
                    bool fresherPageLastEditedDateTimeIsAvailable = DateTime.TryParse(fresherPageConfig.LastEditedDateTime, out fresherPageLastEditedDateTime);
                    // The open page counts as older when either timestamp fails to parse or its
                    // time is strictly earlier. For example, open 10:00 against hub 10:05 is
                    // older, while equal times are not.
                    bool currentPageIsOlder = !currentPageLastEditedDateTimeIsAvailable || !fresherPageLastEditedDateTimeIsAvailable || currentPageLastEditedDateTime < fresherPageLastEditedDateTime;
                    bool currentPageReadOnlyStatusChanged = ViewModel.CurrentPage.IsReadOnly != fresherPageConfig.IsReadOnly;

                    // The dirty flag is captured now because ViewModel.CurrentPage refers to the
                    // fresh entry after the replacement below.
                    var currentPageIsDirty = ViewModel.CurrentPage.IsDirty;

                    // The fresh entry takes over the open page's interface layout.
                    fresherPageConfig.InterfaceLayout = ViewModel.CurrentPage.InterfaceLayout;

                    // Now align the LastEditedDateTime with the data hub value, so we'll have accurate state comparison
                    // when we re-open the page:
                    if (currentPageLastEditedDateTimeIsAvailable && fresherPageLastEditedDateTimeIsAvailable && currentPageLastEditedDateTime > fresherPageLastEditedDateTime)
                    {
                        fresherPageConfig.LastEditedDateTime = ViewModel.CurrentPage.LastEditedDateTime;
                    }

                    // From here on, ViewModel.CurrentPage is the entry from the data hub list.
                    ViewModel.CurrentPage = fresherPageConfig;

                    // The static read-only flag for all property editors follows the new page.
                    PropertyEditorContainer.AllEditorsShouldBeReadOnly = ViewModel.CurrentPage.IsReadOnly;
                    // The current selection is applied again with updateIfUnchanged, so the
                    // editors bind to the new page even though the selection itself has not
                    // changed.
                    this.SetSelected(m_DrawingSurfaceSelectedControl, m_AllSelections, null, updateIfUnchanged: true);
                    this.ResetForNextOperation();

                    // Now, if the page is dirty or currentPageReadonlyStatusChanged, then prompt the user to confirm a refresh:
                    if (currentPageIsOlder)
                    {
                        var caption = "Page Changed";
                        string message = null;

                        if (currentPageIsDirty)
                        {
                            message = "The current page has been changed, and you have made changes to your working version. Do you want to discard your changes and reload the page now?";

                            // The dialog is asynchronous, so this method returns before the user
                            // answers. Yes reopens the page if the command allows it. No copies
                            // the captured dirty flag onto the new page, so the user's unsaved
                            // state is kept.
                            ShowMessageBoxAsync(caption, message, buttons: (DialogButtons.Yes | DialogButtons.No), callback: (o) =>
                                {
                                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].CanExecute(ViewModel.CurrentPage))
                                    {
                                        ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].Execute(ViewModel.CurrentPage);
                                    }
                                },
                                noCallback: (o) =>
                                {
                                    ViewModel.CurrentPage.IsDirty = currentPageIsDirty;
                                });
                        }
                        else if (this.ViewModel.CurrentEditorMode == EditorModes.Run || this.ViewModel.CurrentEditorMode == EditorModes.Kiosk)
                        {
                            // In Run and Kiosk the notice is skipped when running silently.
                            // ShowMessageBox is called before the reopen command.
                            if (!IsConfiguredToRunSilently)
                            {
                                message = "The current page has been changed and is being re-loaded.";

                                ShowMessageBox(caption, message, buttons: DialogButtons.OK);
                            }

                            // The command's CanExecute is asked with null, while Execute receives
                            // the current page.
                            var reOpenCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"];

                            if (reOpenCommand.CanExecute(null))
                            {
                                reOpenCommand.Execute(ViewModel.CurrentPage);
                            }
                        }
                        else if (ViewModel.CurrentEditorMode == EditorModes.Design)
                        {
                            // Design mode has no handler for No, so declining leaves the fresh
                            // entry open with that entry's own dirty flag.
                            message = "The current page has been changed. Do you want to reload the page now?";

                            ShowMessageBoxAsync(caption, message, buttons: (DialogButtons.Yes | DialogButtons.No), callback: (o) =>
                            {
                                if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].CanExecute(ViewModel.CurrentPage))
                                {
                                    ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].Execute(ViewModel.CurrentPage);
                                }
                            });
                        }
                        else
                        {
                            // Modes other than Run, Kiosk and Design reopen the page without any
                            // message.
                            var reOpenCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"];

                            if (reOpenCommand.CanExecute(null))
                            {
                                reOpenCommand.Execute(ViewModel.CurrentPage);
                            }
                        }
                    }
                    else if (currentPageReadOnlyStatusChanged)
                    {
                        // A change in read-only status alone is reported only in Design mode, and
                        // only when the page was not also found to be older.
                        if (this.ViewModel.CurrentEditorMode == EditorModes.Design)
                        {
                            var message = ViewModel.CurrentPage.IsReadOnly ? "The current page is now read only."
                                                                           : "The current page is no longer read only.";

                            var caption = "Page Changed";
                            ShowMessageBox(caption, message, null, DialogIconType.Information);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the control list. Entries are de-duplicated by ControlID into m_ControlList,
        /// the element definition cache is cleared, an XML request is queued for each kept control,
        /// and duplicates are reported.
        /// </summary>
        private void Connection_ControlListLoaded(object sender, ControlsLoadedArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_ControlListLoaded(sender, e));
                return;
            }

            // Do not forge ahead of the permission updated event:
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            if (e.ControlList == null)
            {
                // With no list, the method returns before the pending set or m_ControlList is
                // touched.
                return; // in case it's running offline
            }

            // The pending set is reset here; ReadControlXmlCompleted removes entries as responses
            // arrive.
            if (m_ControlXmlFilesToBeLoaded == null)
            {
                m_ControlXmlFilesToBeLoaded = new Collection<string>();
            }
            else
            {
                m_ControlXmlFilesToBeLoaded.Clear();
            }

            var dictionary = new Dictionary<string, ControlFileInfo>();
            var duplicateControls = new Dictionary<ControlFileInfo, ControlFileInfo>(); // Duplicate control, actual control
            // Shared controls (IsPersonalItem false) are enumerated first and claim their
            // ControlID. A later personal control with the same ID goes into duplicateControls as
            // the key, mapped to the entry that was kept.
            foreach (var fileInfo in e.ControlList.Controls.OrderBy(fi => fi.IsPersonalItem).ThenBy(fi => fi.Folder)) // Causes personal items to be overridden by shared controls of the same name.
            {
                if (dictionary.ContainsKey(fileInfo.ControlID))
                {
                    duplicateControls.Add(fileInfo, dictionary[fileInfo.ControlID]);
                }
                else
                {
                    dictionary.Add(fileInfo.ControlID, fileInfo);
                }
            }

            if (m_ControlList == null)
            {
                m_ControlList = new Dictionary<string, ControlFileInfo>();
            }

            // m_ControlList is cleared and refilled in place with the kept entries only.
            m_ControlList.Clear();
            foreach (var fileInfo in dictionary.Values)
            {
                m_ControlList.Add(fileInfo.ControlID, fileInfo);
            }

            // An empty list reports an error after m_ControlList has been emptied. No cache
            // clearing and no requests follow.
            if (dictionary.Count == 0)
            {
                var errorMessage = "There are no controls to load.";
                Trace.TraceError(errorMessage);
                this.SayError(errorMessage);
                return;
            }

            // WV-1624 - We have duplication of Controls in the list. We need to clear the element def cache to avoid the issue.
            DynamicElement.ClearElementDefinitionCache();

            // The element definition cache has just been cleared before these requests go out.
            // Each kept file's full name is requested once and then recorded as pending, and the
            // name is passed as the user state that ReadControlXmlCompleted reads.
            foreach (var fileInfo in dictionary.Values)
            {
                if (!m_ControlXmlFilesToBeLoaded.Contains(fileInfo.FullName))
                {
                    AsyncReadQueue.AsyncHttpRequest(new Uri(DataHubConnectionController.CreateDynamicURL(fileInfo.FullName), UriKind.Absolute), fileInfo.FullName, this.ReadControlXmlCompleted);
                    m_ControlXmlFilesToBeLoaded.Add(fileInfo.FullName);
                }
            }

            // Two texts are built: a short bullet list of ControlIDs for the user, and a detailed
            // one that also shows the loaded and the duplicate file paths for the trace log.
            if (duplicateControls.Count > 0)
            {
                var loadedControls = new StringBuilder();
                var loadedControlsRaw = new StringBuilder();
                loadedControls.AppendFormat("The following controls are not unique:\n");
                loadedControlsRaw.AppendFormat("The following controls are not unique:\n");

                foreach (var controlFileInfo in duplicateControls.Keys.OrderBy(fi => fi.ControlID))
                {
                    var actualControl = duplicateControls[controlFileInfo];
                    loadedControls.AppendFormat("•\t{0}\n", controlFileInfo.ControlID);
                    loadedControlsRaw.AppendFormat("•\t{0} (loaded: {1} | duplicate: {2})\n", controlFileInfo.ControlID, actualControl.FullName, controlFileInfo.FullName);
                }

                // The user sees the warning only without the AccessAllOrganizations permission and
                // with 20 duplicates or fewer. The detailed trace is always written.
                if (!PermissionManagement.HasDataHubPermission("AccessAllOrganizations") && duplicateControls.Count <= 20)
                {
                    // WV-1624 - Skip warning notification and we have the log anyway. Too many.
                    this.SayWarning(loadedControls.ToString());
                }

                Trace.TraceWarning(loadedControlsRaw.ToString(), false);
            }
        }

        /// <summary>
        /// Handles one control XML response. It removes the file from the pending set, parses the
        /// XML into an EditableObjectConfig and registers it with DynamicElement. When no requests
        /// remain pending, it publishes the full control list.
        /// </summary>
        private void ReadControlXmlCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            // WebClient sends HTTP requests asynchronously from web services and responses are returned asynchronously.
            // We need to publish controls only after we have received a response for all controls

            var controlXmlFile = (string)e.UserState;
            // A response that is not pending is logged as unexpected but still parsed.
            if (m_ControlXmlFilesToBeLoaded.Contains(controlXmlFile))
            {
                Trace.TraceInformation(string.Format("Receiving Control Xml file ({0}).", controlXmlFile));
                m_ControlXmlFilesToBeLoaded.Remove(controlXmlFile);
            }
            else
            {
                Trace.TraceWarning(string.Format("Unexpected Control Xml file ({0}).", controlXmlFile));
            }

            // Do not forge ahead of the permission updated event:
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                // The file was already removed from the pending set before this return, so a
                // response that arrives now is never parsed.
                return;
            }

            // A failed request produces only a warning status. A successful one is parsed inside
            // the try block.
            if (e.Error == null)
            {
                try
                {
                    var stream = new StreamReader(e.Result);
                    var xml = stream.ReadToEnd();

                    // The ordinal prefix check requires the root tag, followed by a space, at the
                    // very start of the text.
                    if (xml.StartsWith("<c:EditableObjectConfig ", StringComparison.Ordinal))
                    {
                        // The opening tag is rebuilt with three namespace declarations inserted,
                        // followed by the rest of the original text. For example,
                        // "<c:EditableObjectConfig ControlID=..." becomes "<c:EditableObjectConfig
                        // xmlns:c=... xmlns:loc=... xmlns:ctl=... ControlID=...".
                        var controlDefinition = new StringBuilder();
                        controlDefinition.Append("<c:EditableObjectConfig ");
                        controlDefinition.Append("xmlns:c=\"clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure\" ");
                        controlDefinition.Append("xmlns:loc=\"clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure\" ");
                        controlDefinition.Append("xmlns:ctl=\"clr-namespace:Valrotia.DataHubWebView.Controls;assembly=DataHubWebViewControls\" ");
                        controlDefinition.Append(xml.Substring(("<c:EditableObjectConfig ").Length));

                        // The rebuilt text is encoded as UTF-8 and wrapped in a memory stream for
                        // XamlReader.Load.
                        var stringBytes = Encoding.UTF8.GetBytes(controlDefinition.ToString());
                        var memStream = new MemoryStream(stringBytes);

                        // A root object of another type throws InvalidCastException here, which
                        // the catch below reports like any other parse failure.
                        var editableObject = (EditableObjectConfig)XamlReader.Load(memStream);
                        if (editableObject != null)
                        {
                            editableObject.ConfigFileName = controlXmlFile;
                            // Folder keeps everything up to and including the last '/':
                            // "a/b/c.xml" gives "a/b/". A name without '/' gives an empty folder,
                            // because -1 + 1 is 0.
                            editableObject.Folder = editableObject.ConfigFileName.Substring(0, editableObject.ConfigFileName.LastIndexOf("/", StringComparison.Ordinal) + 1);

                            // Only controls whose ControlID is in m_ControlList are registered.
                            // The URL adds '/' between folder and file name only when the folder
                            // does not already end with one, and a null folder gives "/" plus the
                            // file name.
                            if (m_ControlList.ContainsKey(editableObject.ControlID))
                            {
                                var controlFolder = m_ControlList[editableObject.ControlID].ControlFileFolder;

                                var delimiter = controlFolder != null && controlFolder.EndsWith("/") ? string.Empty : "/";
                                var controlUrl = DataHubConnectionController.CreateDynamicURL(string.Format("{0}{1}{2}", controlFolder, delimiter, editableObject.ControlFileName));

                                DynamicElement.AddControlToList(editableObject, controlUrl);
                            }
                        }
                    }
                    else
                    {
                        Trace.TraceError("Malformed Control Xml. Root Element must be '<c:EditableObjectConfig...>'");
                        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingControlXmlFailed"), controlXmlFile));
                    }
                }
                catch (Exception ex)
                {
                    // Any read, parse or registration exception is logged with its type, message
                    // and stack trace and reported as a load failure. The pending count is still
                    // checked below.
                    Trace.TraceError(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingControlXmlFailed"), controlXmlFile));
                }
            }
            else
            {
                // A request error is shown as a warning rather than an error.
                SayWarning(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingControlXmlFailed"), controlXmlFile));
            }

            // This check runs after success and after failure alike, so the last response to
            // arrive publishes whatever controls were registered.
            if (m_ControlXmlFilesToBeLoaded.Count == 0)          // Expect 1 Xml file per control, on the client
            {
                m_AllControls = DynamicElement.GetControls();   // Assuming there is no sorting applied here to the ElementDefinition data structure
                if (m_AllControls != null)
                {
                    this.RefreshControlList();
                }
                else
                {
                    Trace.TraceError("Controls should have loaded, but have not.");
                }
            }
        }

        /// <summary>
        /// When the connection asks for the content list, a synchronization point is queued with
        /// ReadApplicationObjectListsCompleted as its callback.
        /// </summary>
        private void Connection_ContentListRequested(object sender, System.EventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_ContentListRequested(sender, e));
                return;
            }

            AsyncReadQueue.SynchronizationPoint(null, ReadApplicationObjectListsCompleted);
        }

        /// <summary>
        /// Applies a content item list by type. Image, media and symbol lists become sorted lists
        /// of full names for the property editors. Symbol map, control, script and language support
        /// lists are passed to their own handlers.
        /// </summary>
        private void Connection_ContentItemListLoaded(object sender, ContentItemListLoadedArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_ContentItemListLoaded(sender, e));
                return;
            }

            // Do not forge ahead of the permission updated event:
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // A null argument, a null list or a reported error all return without changing
            // anything.
            if (e == null || e.ContentItemList == null)
            {
                return;
            }

            if (e.Error != null)
            {
                return;
            }

            bool propertyExplorerNeedsToBeUpdated = false;
            switch (e.ContentItemType)
            {
                case ContentItemType.Image:
                    // The property explorer is refreshed only when an earlier image list existed,
                    // so the first list to arrive does not restart the timer.
                    propertyExplorerNeedsToBeUpdated = PropertyEditorHelper.ListOfImages != null;
                    // Names are sorted with the default string comparer, which is
                    // culture-sensitive.
                    PropertyEditorHelper.ListOfImages = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToList();
                    // Images have no refresh step; media values on the open page are reassigned.
                    RefreshUrlItemsOnCurrentPage(e.ContentItemType);
                    break;

                case ContentItemType.Media:
                    propertyExplorerNeedsToBeUpdated = PropertyEditorHelper.ListOfMedia != null;
                    PropertyEditorHelper.ListOfMedia = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToList();
                    RefreshUrlItemsOnCurrentPage(e.ContentItemType);
                    break;

                case ContentItemType.Symbol:
                    // Symbols update only the editor list and do not refresh anything on the page.
                    propertyExplorerNeedsToBeUpdated = PropertyEditorHelper.ListOfSymbols != null;
                    PropertyEditorHelper.ListOfSymbols = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToList();
                    break;

                // Each of these four cases converts the items into sorted file names in
                // FileListEventArgs. The error passed along is always null, because lists with an
                // error returned earlier.
                case ContentItemType.SymbolMap:
                    // I would like to have sent this down a different treatment path, but we need to get the task done. The rats nest of path two different treatments can wait until another day.
                    propertyExplorerNeedsToBeUpdated = false; // the treatment fires it's own events

                    // HACK: We handle the Symbol Map List differently (since we have one of them)
                    Connection_SymbolMapListLoaded(sender, new FileListEventArgs { Files = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToArray(), Error = e.Error });
                    break;

                case ContentItemType.Control:
                    // I would like to have sent this down a different treatment path, but we need to get the task done. The rats nest of path two different treatments can wait until another day.
                    propertyExplorerNeedsToBeUpdated = false;

                    // HACK: We handle the Control Assembly List differently (since we have one of them):
                    Connection_ControlAssemblyListLoaded(sender, new FileListEventArgs { Files = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToArray(), Error = e.Error });
                    break;

                case ContentItemType.Script:
                    // I would like to have sent this down a different treatment path, but we need to get the task done. The rats nest of path two different treatments can wait until another day.
                    propertyExplorerNeedsToBeUpdated = false;

                    // HACK: We handle the Script List differently (since we have one of them):
                    Connection_ScriptListLoaded(sender, new FileListEventArgs { Files = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToArray(), Error = e.Error });
                    break;

                case ContentItemType.LanguageSupport:
                    // I would like to have sent this down a different treatment path, but we need to get the task done. The rats nest of path two different treatments can wait until another day.
                    propertyExplorerNeedsToBeUpdated = false;

                    // HACK: We handle the Language Support Lists differently (since we do not have one of them):
                    Connection_LanguageSupportListLoaded(sender, new FileListEventArgs { Files = e.ContentItemList.Items.Select(item => item.FullName).Select(s => s).OrderBy(s => s).ToArray(), Error = e.Error });
                    break;
            }

            // The sorting and grouping state is saved before the timer starts, so the property
            // explorer can restore it after it updates.
            if (propertyExplorerNeedsToBeUpdated && m_PropertyExplorerUpdateForSelectionTimer != null)
            {
                // Save the current sorting, grouping expansion state, to reestablish after update:
                this.SavePropertyExplorerSortingAndGrouping();

                m_PropertyExplorerUpdateForSelectionTimer.Start();
            }
        }

        /// <summary>
        /// Handles a single content item. Only a control item has an effect: its XML is requested
        /// if it is not already pending. The request shares the pending set, so its response goes
        /// through ReadControlXmlCompleted's completion count.
        /// </summary>
        private void Connection_ContentItemLoaded(object sender, ContentItemLoadedArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_ContentItemLoaded(sender, e));
                return;
            }

            // Do not forge ahead of the permission updated event:
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            if (e == null || e.ContentItemFileInfo == null)
            {
                return;
            }

            switch (e.ContentItemType)
            {
                case ContentItemType.Control:
                    if (!m_ControlXmlFilesToBeLoaded.Contains(e.ContentItemFileInfo.FullName))
                    {
                        AsyncReadQueue.AsyncHttpRequest(new Uri(DataHubConnectionController.CreateDynamicURL(e.ContentItemFileInfo.FullName), UriKind.Absolute), e.ContentItemFileInfo.FullName, this.ReadControlXmlCompleted);
                        m_ControlXmlFilesToBeLoaded.Add(e.ContentItemFileInfo.FullName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reloads media on the open page. Image lists need no action here, and other types fall
        /// through.
        /// </summary>
        private void RefreshUrlItemsOnCurrentPage(ContentItemType contentItemType)
        {
            switch (contentItemType)
            {
                case ContentItemType.Image:
                    break;

                case ContentItemType.Media:
                    // This runs only when the open page lists media to refresh.
                    if (this.ViewModel.CurrentPage != null && this.ViewModel.CurrentPage.MediaToRefresh != null && this.ViewModel.CurrentPage.MediaToRefresh.Count > 0)
                    {
                        foreach (DynamicElement de in this.DrawingSurface.GetAllDynamicElements(false, false))
                        {
                            foreach (Parameter param in de.EditableObjectConfig.GetAllParameters())
                            {
                                // For each "mediauri" parameter whose value is in MediaToRefresh,
                                // the value is set to empty and then back. This makes the value
                                // actually change twice instead of being assigned the same string.
                                if (param.EditorType == "mediauri" && this.ViewModel.CurrentPage.MediaToRefresh.Contains(param.Value as string))
                                {
                                    var currentValue = param.Value as string;
                                    param.Value = string.Empty;
                                    param.Value = currentValue;
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the loaded user settings. A load error keeps the previous m_UserSettings.
        /// </summary>
        private void Connection_UserSettingsLoaded(object sender, UserSettingsLoadedArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.Connection_UserSettingsLoaded(sender, e));
                return;
            }

            if (e.Error != null)
            {
                return;
            }

            m_UserSettings = e.UserSettings;
        }

        /// <summary>
        /// Replaces the symbol map registry with a new dictionary. Each named map is added with no
        /// data and then loaded by LoadSymbolMap.
        /// </summary>
        private void Connection_SymbolMapListLoaded(object sender, FileListEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => Connection_SymbolMapListLoaded(sender, e));
                return;
            }

            // Do not forge ahead of the permission updated event:
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // A null or empty file list only logs an error and leaves the previous
            // SymbolMapHelper.SymbolMaps in place.
            if (e.Files != null && e.Files.Length > 0)
            {
                SymbolMapHelper.SymbolMaps = new Dictionary<string, SymbolMap>();
                foreach (var file in e.Files)
                {
                    // Null or empty file names are skipped, so they never become keys.
                    if (!string.IsNullOrEmpty(file))
                    {
                        SymbolMapHelper.SymbolMaps.Add(file, null);     // no data until we load them
                        LoadSymbolMap(file);
                    }
                }
            }
            else
            {
                Trace.TraceError("List of Symbol Maps is null.");
            }
        }
    }
}
