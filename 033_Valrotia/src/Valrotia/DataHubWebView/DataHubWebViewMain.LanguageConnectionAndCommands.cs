/*
 * Loads localized language-support files, applies a branding theme, wires connection and network
 * events to their handlers, sets default option values, decides page view/edit/save rights and
 * dispatches requested commands for the main control. Language files are fetched only when the UI
 * culture differs from the assembly's neutral culture: the method asks the connection controller
 * for the file list, a one-shot event handler queues one asynchronous read per file, and a
 * synchronization point sets the loaded flag on the root visual. Connection handlers re-enter
 * themselves on the dispatcher thread before doing any work. Command requests pass through a fixed
 * chain of checks that sets State and Reason on the event args before the command runs either
 * inline or through the dispatcher.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : UserControl, DataHubWebView.Controls.IApplication, DataHubWebView.Controls.IApplicationConnection, DataHubWebView.Controls.IApplicationUserSettings, DataHubWebView.Controls.IApplicationMappingServices, DataHubWebView.Controls.IApplicationOptions, DataHubWebView.Controls.IApplicationDiagnostics, DataHubWebView.Controls.IApplicationData, global::DataHubWebView.IWebViewMain
    {
        #region Methods
        /* RULE :: If the local DataHubWebView.dll culture is not the neutral resources culture (default "en"),
         * the LanguageSupport files for the local culture are demand-loaded from the server.
         */
        internal static void DemandLoadDefaultLanguageSupportFiles()
        {
            // Returns early only when a root visual exists and already has the flag set; with no
            // root visual the flag cannot be read, so each call repeats the culture check and any
            // download.
            if ((GetRootVisual() != null) && GetRootVisual().m_DefaultLanguageSupportFilesLoaded)
            {
                return;
            }

            // Only the two-letter language is compared, so a UI culture of "de-DE" yields "de" and
            // regional variants share one set of files.
            string dllCultureName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            object[] resourceAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(NeutralResourcesLanguageAttribute), true);
            // Falls back to "en" when the assembly carries no NeutralResourcesLanguageAttribute;
            // otherwise the first attribute's culture name is used.
            string dllEnglishCultureName = (resourceAttributes != null && resourceAttributes.Length > 0) ? (((NeutralResourcesLanguageAttribute)resourceAttributes[0]).CultureName) : "en";

            // The comparison ignores case, so "EN" matches "en"; on a match nothing is downloaded
            // and the flag is simply marked as loaded.
            if (dllCultureName.Equals(dllEnglishCultureName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (GetRootVisual() != null)
                {
                    GetRootVisual().m_DefaultLanguageSupportFilesLoaded = true;
                }
            }
            else
            {
                DataHubConnectionController controller = DataHubConnectionController.Instance;
                // The handler variable is set to null first so the lambda can refer to itself and
                // unsubscribe, which keeps it from running again on later list loads.
                EventHandler<ContentItemListLoadedArgs> listLoadedHandler = null;
                listLoadedHandler = (o, e) =>
                {
                    //Remove this handler.
                    (o as DataHubConnectionController).ContentItemListLoaded -= listLoadedHandler;

                    // Full names are sorted so the reads are queued in a stable order from one run
                    // to the next.
                    string[] languageSupportFullnames = e.ContentItemList.Items.Select(item => item.FullName).OrderBy(s => s).ToArray();
                    foreach (string fullname in languageSupportFullnames)
                    {
                        Uri uri = new Uri(DataHubConnectionController.CreateDynamicURL(fullname), UriKind.Absolute);

                        // The request URI travels as user state, so each completion knows which
                        // file its result belongs to without capturing the loop variable.
                        AsyncReadRequestEventHandler handler = (o2, e2) =>
                        {
                            Uri uri2 = e2.UserState as Uri;
                            if (e.Error == null && uri2 != null)
                            {
                                ResourceManagerHelper.ProcessLanguageSupportFile(uri2, e2.Result);
                            }
                        };

                        // The same URI is passed as both the request address and the user state
                        // that the callback reads back.
                        AsyncReadQueue.AsyncHttpRequest(uri, uri, handler);
                    }
                    // Registered after the loop has queued every read; its callback is the only
                    // place on this path that raises the loaded flag, and it does so only if a
                    // root visual exists.
                    AsyncReadQueue.SynchronizationPoint("Initial language support file demand-load complete.", delegate (object o3, AsyncReadRequestEventArgs e3)
                    {
                        if (GetRootVisual() != null)
                        {
                            GetRootVisual().m_DefaultLanguageSupportFilesLoaded = true;
                        }
                    });

                };
                // Subscribing before the request is sent means a response that arrives quickly
                // still reaches the handler.
                controller.ContentItemListLoaded += listLoadedHandler;
                // The culture name limits the requested list to files for that language.
                controller.ReadContentItemList(ContentItemType.LanguageSupport, dllCultureName);
            }
        }

        public void ReadLanguageSupportFiles()
        {
            // Requests the list with no culture argument; the result comes back through
            // ContentItemListLoaded, which HookDataHubConnectionEvents routes to
            // Connection_ContentItemListLoaded.
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.LanguageSupport);
        }

        [Obsolete("Work in Progress")]
        private void ReadThemeResourceDictionary_Callback(object sender, String result, HttpStatusCode statusCode)
        {
            // The theme is applied only on an OK status; every other status goes to the
            // no-theme trace branch.
            if (statusCode == HttpStatusCode.OK)
            {
                try
                {
                    // The string result is re-encoded as UTF-8 bytes because XamlReader.Load reads
                    // from a stream.
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(result));
                    var dict = XamlReader.Load(stream);

                    // The theme is merged only when the parsed root is a ResourceDictionary; any
                    // other root leads to the "not valid" warning.
                    if (dict is ResourceDictionary)
                    {
                        // The theme path depends on the branding folder: with a folder "North" the
                        // URL is built from "Content/Common/Branding/North/Theme.xaml", and with
                        // no folder it is built from "Content/Common/Branding/Theme.xaml".
                        Uri uri = new Uri(DataHubConnectionController.CreateDynamicURL("Content/Common/Branding/" + (String.IsNullOrEmpty(InitParamSettings.BrandingFolder) ? String.Empty : InitParamSettings.BrandingFolder + "/") + "Theme.xaml"), UriKind.Absolute);
                        ResourceDictionary theme = new ResourceDictionary();
                        theme.Source = uri;

                        // Remove(!) old themes.
                        foreach (var mergedResourceDictionary in Application.Current.Resources.MergedDictionaries.ToList())
                        {
                            // Any merged dictionary whose source contains "ThemeBlue" or
                            // "ThemeLormelin" is taken out before the new theme is added, so only
                            // one theme stays merged.
                            if (mergedResourceDictionary.Source.OriginalString.Contains("ThemeBlue"))
                            {
                                Application.Current.Resources.MergedDictionaries.Remove(mergedResourceDictionary);
                            }
                            if (mergedResourceDictionary.Source.OriginalString.Contains("ThemeLormelin"))
                            {
                                Application.Current.Resources.MergedDictionaries.Remove(mergedResourceDictionary);
                            }
                        }
                        // The new theme is added only after the removal loop, which runs over a
                        // ToList copy so that Remove does not change the collection while it is
                        // being enumerated.
                        Application.Current.Resources.MergedDictionaries.Add(theme);

                        Trace.TraceInformation("Theme successfully loaded.", true);
                    }
                    else
                    {
                        Trace.TraceWarning("Theme file is not valid.", true);
                    }
                }
                catch
                {
                    // Any exception from parsing, building the URI or changing the merged
                    // dictionaries ends up here as a single warning, and the existing resources
                    // stay as they were when it was thrown.
                    Trace.TraceWarning("Unable to load Theme.", true);
                }
            }
            else
            {
                // A missing branding folder makes a non-OK status an expected case, so it is
                // traced as information; a named folder makes the message name that folder.
                if (String.IsNullOrEmpty(InitParamSettings.BrandingFolder))
                {
                    // no theme - this is not unexpected
                    Trace.TraceInformation("There is no theme file.", true);
                }
                else
                {
                    Trace.TraceInformation(String.Format("The Branding folder '{0}' was specified, but it does not contain a theme file.", InitParamSettings.BrandingFolder), true);
                }
            }
        }

        /// <summary>
        /// Merges the given dictionary into the application's resources; any exception thrown while
        /// enumerating keys or adding the dictionary is swallowed, so callers get no signal of
        /// failure.
        /// </summary>
        private void ProcessThemeResourceDictionary(ResourceDictionary theme)
        {
            ResourceDictionary appResource = Application.Current.Resources;
            try
            {
                foreach (string key in appResource.Keys)
                {
                }

                Application.Current.Resources.MergedDictionaries.Add(theme);

                foreach (string key in appResource.Keys)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        private void Connection_ConnectionSettingsChanged(object sender, EventArgs e)
        {
            // When called from another thread, the handler calls itself again through a
            // synchronous Dispatcher.Invoke and returns, so the reset below runs exactly once, on
            // the UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    Connection_ConnectionSettingsChanged(sender, e);
                });
                return;
            }

            Trace.TraceInformation("DataHubConnection settings changed. Trying to reestablish connection...", true);
            // ResetServerDependentInitialization runs on the dispatcher thread because of the
            // re-entry check above.
            ResetServerDependentInitialization();
        }

        private void Connection_HttpSessionReset(object sender, SessionResetEventArgs e)
        {
            // Same re-entry pattern as the settings handler: the work runs once, on the dispatcher
            // thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    Connection_HttpSessionReset(sender, e);
                });
                return;
            }

            // Only resets whose previous session id differs from Guid.Empty are traced; the
            // message shows that id and reads "transitioning" or "terminated" from
            // IsTransitioning.
            if (e.OldSessionId != Guid.Empty)
            {
                Trace.TraceConnectionStatus(String.Format("HTTP session reset [{0}] ({1})", e.OldSessionId, (e.IsTransitioning ? "transitioning" : "terminated")));
            }
        }

        #region DataHubConnection Event Handlers

        /*This method will hook all connection related events.*/
        private void HookDataHubConnectionEvents(bool unhookOnly = false)
        {
            // Every handler is removed before it is added again, so repeated calls leave one
            // subscription per event instead of stacking duplicates; removing a handler that was
            // never added has no effect on a .NET event.
            DataHubConnectionController controller = DataHubConnectionController.Instance;
            if (controller != null)
            {
                // unhook
                ((DataConnection)controller).IpAddressMismatchDetected -= Connection_IpAddressMismatchDetected;

                controller.ConnectionSettingsChanged -= Connection_ConnectionSettingsChanged;
                controller.HttpSessionReset -= Connection_HttpSessionReset;

                ((DataConnection)controller).ConnectionSucceeded -= Connection_ConnectionSucceeded;

                ((DataConnection)controller).ConnectionFailed -= Connection_ConnectionFailed;

                controller.ConnectionIntegrityConfirmed -= Connection_ConnectionIntegrityConfirmed;

                ((DataConnection)controller).ConnectionDataError -= Connection_ConnectionDataError;

                ((DataConnection)controller).ConnectionNoLicense -= Connection_ConnectionNoLicense;

                ((DataConnection)controller).ConnectionMessageReceived -= Connection_MessageReceived;
                controller.StatusChanged -= Connection_StatusChanged;

                controller.LoginSucceeded -= Connection_LoginSucceeded;
                controller.LoginFailed -= Connection_LoginFailed;
                controller.UserProfileLoaded -= Connection_UserProfileLoaded;
                controller.PermissionsFailed -= Connection_PermissionsFailed;

                controller.UserPasswordChangeSucceeded -= Connection_UserPasswordChangeSucceeded;
                controller.UserPasswordChangeFailed -= Connection_UserPasswordChangeFailed;

                controller.ContentListRequested -= Connection_ContentListRequested;
                controller.ContentItemListLoaded -= Connection_ContentItemListLoaded;
                controller.ContentItemLoaded -= Connection_ContentItemLoaded;

                controller.UserSettingsLoaded -= Connection_UserSettingsLoaded;

                controller.PagesLoaded -= Connection_PagesLoaded;
                controller.ControlListLoaded -= Connection_ControlListLoaded;
            }

            // With unhookOnly the method stops after the removals, and the null-controller check
            // below is never reached, so an unhook-only call with no controller does nothing and
            // does not throw.
            if (unhookOnly)
            {
                return;
            }

            if (controller == null)
            {
                // Hooking needs the singleton controller; when it is null, this exception is
                // thrown before any handler is attached.
                throw new Exception("Unable to hook DataHubConnection events: DataHubConnectionController has not been instantiated.");
            }

            // When an IP address mismatch occurs...
            ((DataConnection)controller).IpAddressMismatchDetected += Connection_IpAddressMismatchDetected;

            controller.ConnectionSettingsChanged += Connection_ConnectionSettingsChanged;
            controller.HttpSessionReset += Connection_HttpSessionReset;

            ((DataConnection)controller).ConnectionSucceeded += Connection_ConnectionSucceeded;

            ((DataConnection)controller).ConnectionFailed += Connection_ConnectionFailed;

            controller.ConnectionIntegrityConfirmed += Connection_ConnectionIntegrityConfirmed;

            ((DataConnection)controller).ConnectionDataError += Connection_ConnectionDataError;

            ((DataConnection)controller).ConnectionNoLicense += Connection_ConnectionNoLicense;

            ((DataConnection)controller).ConnectionMessageReceived += Connection_MessageReceived;
            controller.StatusChanged += Connection_StatusChanged;

            controller.LoginSucceeded += Connection_LoginSucceeded;
            controller.LoginFailed += Connection_LoginFailed;
            controller.UserProfileLoaded += Connection_UserProfileLoaded;
            controller.PermissionsFailed += Connection_PermissionsFailed;

            controller.UserPasswordChangeSucceeded += Connection_UserPasswordChangeSucceeded;
            controller.UserPasswordChangeFailed += Connection_UserPasswordChangeFailed;

            controller.ContentListRequested += Connection_ContentListRequested;
            controller.ContentItemListLoaded += Connection_ContentItemListLoaded;
            controller.ContentItemLoaded += Connection_ContentItemLoaded;

            controller.UserSettingsLoaded += Connection_UserSettingsLoaded;

            controller.PagesLoaded += Connection_PagesLoaded;
            controller.ControlListLoaded += Connection_ControlListLoaded;
        }

        private void HookNetworkChangeEvents()
        {
            // These are static NetworkChange events, so each call adds another subscription, and
            // the delegates keep this control reachable.
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // The trace runs through a synchronous Dispatcher.Invoke with no access check; for
            // example, losing the network traces "Network availability changed => not available".
            this.Dispatcher.Invoke(() => Trace.TraceConnectionStatus(String.Format("Network availability changed => {0}available", (e.IsAvailable ? "" : "not "))));
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            // Same dispatcher marshalling as the availability handler, with a fixed message.
            this.Dispatcher.Invoke(() => Trace.TraceConnectionStatus("Network address change detected"));
        }
        #endregion

        #region Option member functions

        private void SetOptionDefaults()
        {
            // Language and formatting toolbars start hidden, and the other seven toolbars start
            // visible.
            ViewModel.IsLanguageToolbarVisible = false;
            ViewModel.IsFormattingToolbarVisible = false;

            ViewModel.IsStandardToolbarVisible = true;
            ViewModel.IsDrawingToolbarVisible = true;
            ViewModel.IsArrangingToolbarVisible = true;
            ViewModel.IsZoomToolbarVisible = true;
            ViewModel.IsPageToolbarVisible = true;
            ViewModel.IsDataToolbarVisible = true;
            ViewModel.IsToolsToolbarVisible = true;


            //...PageExplorerControl
            ViewModel.ShowPageExplorerErrorIndicator = false;
            ViewModel.ShowPageExplorerActionButton = true;
            ViewModel.IsPageFolderVisible = false;
            ViewModel.IsPageOwnerVisible = true;
            ViewModel.IsPageDescriptionVisible = false;


            //...ControlExplorerControl : public DataGridControl
            ViewModel.ShowControlExplorerErrorIndicator = false;
            ViewModel.ShowControlExplorerActionButton = true;
            ViewModel.IsControlCategoryVisible = false;
            ViewModel.IsControlNameVisible = true;
            ViewModel.IsControlFolderVisible = false;
            ViewModel.IsControlConfigFilenameVisible = false;
            ViewModel.IsControlOwnerVisible = false;
            ViewModel.IsControlShortDescriptionVisible = true;
            ViewModel.ShowControlDescriptionsInPropertyExplorer = true;
            ViewModel.IsControlFilenameVisible = false;

            //...PropertyExplorerControl : public DataGridControl
            ViewModel.ShowPropertyExplorerErrorIndicator = true;
            ViewModel.IsPropertyValueVisible = true;
            ViewModel.ShowPropertyExplorerParameterNameAndTargetPathColumns = false;
            ViewModel.IsPropertyCategoryVisible = false;
            ViewModel.ShowPropertyExplorerBindingTypeIcon = true;
            ViewModel.IsPropertyBindingExpressionVisible = false;
            ViewModel.ShowPropertyExplorerBindingTypeColumns = false;
            ViewModel.IsPropertyDefaultVisible = false;
            ViewModel.ShowPropertyExplorerEditorTypeColumns = false;
            ViewModel.ShowPropertyExplorerGroupHeaderToolTips = true;

            //...MessageExplorerControl : public DataGridControl
            ViewModel.IsMessageTypeVisible = true;
            ViewModel.IsMessageSubTypeVisible = true;
            ViewModel.IsMessageTextVisible = true;
            ViewModel.IsMessageTimestampVisible = true;
            ViewModel.IsMessageSenderVisible = false;
            ViewModel.IsMessageFilenameVisible = false;
            ViewModel.IsMessageFolderVisible = false;

            // "T" is the standard .NET long-time pattern, so timestamps show the time of day
            // without the date.
            MessageTimestampFormatString = "T";
        }

        /*This method returns whether the page is viewable.*/
        private bool IsPageViewable(PageConfig page)
        {
            // A page is viewable only when it is non-null and both the folder-level view
            // permission and the ownership rule pass; for someone else's page this needs both the
            // view and view-other-owner permissions.
            return page != null &&
                PermissionManagement.HasWebPermission(page.Folder, "WebRunMode_ViewPage") && IsOwnershipViewable(page);
        }

        /*This method returns whether the page is editable.*/
        public bool IsPageEditable(PageConfig page)
        {
            // Editing also requires the page not to be read-only, checked before any permission
            // lookup; the ownership rule then adds the edit-other-owner permission for pages owned
            // by someone else.
            return page != null && !page.IsReadOnly &&
                PermissionManagement.HasWebPermission(page.Folder, "WebDesignMode_EditPage") && IsOwnershipEditable(page);
        }

        /*This method returns whether the page is savable.*/
        private bool IsPageSavable(PageConfig page)
        {
            // Same pattern as viewing: the folder save permission plus the ownership rule for
            // saving.
            return page != null &&
                PermissionManagement.HasWebPermission(page.Folder, "WebDesignMode_SavePage") && IsOwnershipSavable(page);
        }

        /*This method returns whether the page is viewable.*/
        private bool IsOwnershipViewable(PageConfig page)
        {
            if (page == null)
            {
                return false;
            }

            // An owner that is null, empty or only whitespace counts as the current user's page;
            // otherwise the trimmed owner is compared with FullUsername ignoring case, so " Admin
            // " matches "admin".
            if (String.IsNullOrEmpty(page.Owner?.Trim()) ||
                DataHubConnectionController.Instance.FullUsername.Equals(page.Owner?.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                //...same owner.
                return PermissionManagement.HasWebPermission(page.Folder, "WebRunMode_ViewPage");
            }
            else
            {
                //...different owner.
                return PermissionManagement.HasWebPermission(page.Folder, "WebRunMode_ViewOtherOwnerPage");
            }
        }

        /*This method returns whether the page is editable.*/
        private bool IsOwnershipEditable(PageConfig page)
        {
            if (page == null)
            {
                return false;
            }

            // Same ownership split as viewing, using the edit and edit-other-owner permissions.
            if (String.IsNullOrEmpty(page.Owner?.Trim()) ||
                DataHubConnectionController.Instance.FullUsername.Equals(page.Owner?.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                //...same owner.
                return PermissionManagement.HasWebPermission(page.Folder, "WebDesignMode_EditPage");
            }
            else
            {
                //...different owner.
                return PermissionManagement.HasWebPermission(page.Folder, "WebDesignMode_EditOtherOwnerPage");
            }
        }

        /*This method returns whether the page is savable.*/
        private bool IsOwnershipSavable(PageConfig page)
        {
            if (page == null)
            {
                return false;
            }

            // Same ownership split, using the save and save-other-owner permissions.
            if (String.IsNullOrEmpty(page.Owner?.Trim()) ||
                DataHubConnectionController.Instance.FullUsername.Equals(page.Owner?.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                //...same owner.
                return PermissionManagement.HasWebPermission(page.Folder, "WebDesignMode_SavePage");
            }
            else
            {
                //...different owner.
                return PermissionManagement.HasWebPermission(page.Folder, "WebDesignMode_SaveOtherOwnerPage");
            }
        }
        #endregion Option member functions

        #region Command member functions

        private void ProcessRequestedCommand(Object sender, DataHubWebView.Controls.CommandRequestedEventArgs e)
        {
            // These seven page and mode commands run synchronously so the caller sees the final
            // state; every other name, including unknown ones, is queued asynchronously.
            CommandExecutionType executionType = e.CommandName == "COMMAND_OpenPage"
                || e.CommandName == "COMMAND_OpenDefaultPage"
                || e.CommandName == "COMMAND_ReopenCurrentPage"
                || e.CommandName == "COMMAND_EnterRunMode"
                || e.CommandName == "COMMAND_ExitRunMode"
                || e.CommandName == "COMMAND_ToggleRunMode"
                || e.CommandName == "COMMAND_ToggleKioskView" ?
                CommandExecutionType.Execute : CommandExecutionType.ExecuteAsync;
            ProcessRequestedCommand(sender, e, executionType);
        }

        private void ProcessRequestedCommand(Object sender, DataHubWebView.Controls.CommandRequestedEventArgs e, CommandExecutionType executionType)
        {
            // Templates for the entry trace, the exit trace for a normal outcome, and the exit
            // trace that also carries a failure reason.
            string msgRegexButtons = "entering: CommandName: {0}; Parameter: {1}; CommandExecutionType: {2}";
            string msgRegexButtonRequery = "exiting: CommandName: {0}; Parameter: {1}; CommandExecutionType: {2}; State: {3}";
            string msgRegexButton = "exiting: CommandName: {0}; Parameter: {1}; CommandExecutionType: {2}; State: {3}; Reason: {4}";

            var msg = String.Format(msgRegexButtons, e.CommandName, e.Parameter, executionType.ToString());
            Trace.TraceInformation(msg, true);

            // The command is looked up from the current canvas before the name is checked, and the
            // result is reused by every check below.
            var handled = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[e.CommandName];

            // Checks run in a fixed order and the first failure sets State to Failed and picks the
            // Reason resource: empty name, unknown command, requestor not permitted, user not
            // permitted, and only then execution.
            if (String.IsNullOrEmpty(e.CommandName))
            {
                e.State = CommandExecutionState.Failed;
                e.Reason = ResourceManagerHelper.GetResourceTextString("REASON_NullCommand");
            }
            else if (handled == null)
            {
                e.State = CommandExecutionState.Failed;
                e.Reason = ResourceManagerHelper.GetResourceTextString("REASON_UnrecognizedCommand");
            }
            else if (sender != DrawingSurface && !handled.IsControlRequestableCommandPermitted())
            {
                // Control is not requestable per QP configuration
                e.State = CommandExecutionState.Failed;
                // Requests from DrawingSurface skip the requestable check; any other sender needs
                // the command to allow control-originated requests.
                e.Reason = ResourceManagerHelper.GetResourceTextString("REASON_RequestorPermissionDenied");
            }
            else if (!handled.CanExecute(e.Parameter))
            {
                // User is not authorized
                e.State = CommandExecutionState.Failed;
                e.Reason = ResourceManagerHelper.GetResourceTextString("REASON_UserPermissionDenied");
            }
            else if (executionType != CommandExecutionType.CheckPermissionOnly && !handled.CanExecute(e.Parameter))
            {
                e.State = CommandExecutionState.Failed;
                e.Reason = ResourceManagerHelper.GetResourceTextString("REASON_InvalidApplicationState");
            }
            else if (executionType == CommandExecutionType.Execute || executionType == CommandExecutionType.ExecuteAsync)
            {
                // Accepted is set before execution, so an asynchronous command reports Accepted
                // even though it has not run yet.
                e.State = CommandExecutionState.Accepted;

                if (executionType == CommandExecutionType.ExecuteAsync)
                {
                    // The queued action looks the command up again and re-checks CanExecute when
                    // the dispatcher runs it, because application state may change in between; its
                    // outcome is not written back to the event args.
                    StaticDispatcher.BeginInvoke(new Action(() =>
                    {
                        if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[e.CommandName].CanExecute(e.Parameter))
                        {
                            ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[e.CommandName].Execute(e.Parameter);
                        }
                    }), DispatcherPriority.Normal);
                }
                else
                {
                    // The synchronous path runs inline and turns CommandResult.IsSuccess into
                    // Completed with no reason, or into Failed with the execution-failed reason.
                    handled.Execute(e.Parameter);
                    if (handled.CommandResult.IsSuccess)
                    {
                        e.State = CommandExecutionState.Completed;
                        e.Reason = null;
                    }
                    else
                    {
                        e.State = CommandExecutionState.Failed;
                        e.Reason = ResourceManagerHelper.GetResourceTextString("REASON_ExecutionFailed");
                    }
                }
            }

            if (executionType == CommandExecutionType.CheckPermissionOnly ||
                executionType == CommandExecutionType.CheckPermissionAndApplicationState)
            {
                // Process "enter = query" and "result" results...
                if (e.State == CommandExecutionState.New)
                {
                    // In the two check-only modes no branch above sets a state when every check
                    // passes, so a state still New is treated as passing and reported as Accepted.
                    e.State = CommandExecutionState.Accepted;
                    msg = String.Format(msgRegexButtonRequery, e.CommandName, e.Parameter, executionType.ToString(), e.State);
                    Trace.TraceInformation(msg, true);
                }
                else
                {
                    // A check mode whose state was set above, normally Failed, is traced with its
                    // reason.
                    msg = String.Format(msgRegexButton, e.CommandName, e.Parameter, executionType.ToString(), e.State, e.Reason);
                    Trace.TraceInformation(msg, true);
                }
            }
            else
            {
                // Process "enter = execute" and "results"...
                if ((executionType == CommandExecutionType.Execute && e.State == CommandExecutionState.Completed) ||
                    (executionType == CommandExecutionType.ExecuteAsync && e.State == CommandExecutionState.Accepted))
                {
                    // A normal outcome is Completed for synchronous runs and Accepted for
                    // asynchronous ones; both are traced as information without a reason.
                    msg = String.Format(msgRegexButtonRequery, e.CommandName, e.Parameter, executionType.ToString(), e.State);
                    Trace.TraceInformation(msg, true);
                }
                else
                {
                    msg = String.Format(msgRegexButton, e.CommandName, e.Parameter, executionType.ToString(), e.State, e.Reason);
                    // Every other outcome of an execute request, such as a failed check or failed
                    // run, is traced as a warning that includes the reason.
                    Trace.TraceWarning(msg, true);
                }
            }
        }
        #endregion Command member functions

        #region Helpers

        /// <summary>
        /// Selects one half of a resource string that holds two variants separated by "|".
        /// </summary>
        private string ParseLocalizedString(string resourceString, Boolean useSecondString)
        {
            // Null or empty input returns an empty string rather than null.
            if (String.IsNullOrEmpty(resourceString))
            {
                return string.Empty;
            }

            if (resourceString.Contains("|"))
            {
                // Empty pieces are dropped, so "On|Off" gives ["On", "Off"] and "On|" gives just
                // ["On"].
                string[] parts = resourceString.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                // The index is capped at the last piece: "On|Off" with useSecondString returns
                // "Off", "On|" returns "On" either way, and "|" alone leaves no pieces and returns
                // an empty string.
                return parts.Length == 0 ? string.Empty : parts[Math.Min(useSecondString == true ? 1 : 0, parts.Length - 1)];
            }
            else
            {
                // Input without a separator is returned unchanged whichever variant was asked for.
                return resourceString;
            }
        }
        #endregion Helpers

        #region Commands
        public void TestCommand()
        {
            // Shows an input box with OK and Cancel asking for a command number and test data
            // separated by a semicolon; the entered text is handled in
            // TestCommand_PopupDialogCompleted.
            ShowPopupDialogAsync("Test Command", "Enter the command number and test data, separated by a semicolon",
                null, DialogIconType.Input, DialogContentType.InputBox, null, (DialogButtons.OK | DialogButtons.Cancel),
                null, true, true, null, true, false, TestCommand_PopupDialogCompleted);
        }
        #endregion Commands
        #endregion Methods
    }
}
