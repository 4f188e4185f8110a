/*
 * Reacts to content and session notifications pushed by the DataHub connection, completes the
 * login and startup sequence, applies permission-context changes, and drives the staged reload of
 * the application's content lists for the web view main control. A notification re-reads the
 * affected content list and may reload, replace or queue refreshes for the current page. The login
 * path runs InitializePermissionContextAndCompleteLogin, then
 * FinishInitializationUponInitialSuccessfulLogin, which calls ReadApplicationObjectLists; that
 * method chains queue synchronization points until ControlSpecificReloadCompleted opens the
 * initial page. The fields m_IgnoreReadApplicationObjectLists, m_AreApplicationObjectsLoading and
 * m_IsFirstApplicationObjectLoad, and the global data point read-only option, are shared across
 * these methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Net;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Valrotia.DataHub.Security;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals.DataHub;
using Valrotia.DataHubWebView.Resources;
using DataHubWebView;
using Microsoft.Win32;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices,
        IApplicationOptions, IApplicationDiagnostics, IApplicationData, IWebViewMain
    {
        /// <summary>
        /// Handles one server event by name. The first argument is the affected content URL, the
        /// second a ContentFileChangedType flag name, and the third, for control events, a control
        /// ID. A first switch decides whether and under which content type the event is logged. A
        /// second switch performs the action. The log entry is written last, so it is added even
        /// when a case leaves its switch early.
        /// </summary>
        private void ProcessMessageEventNotification(string eventName, string[] arguments)
        {
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                // If the login has been aborted during authentication, then connection
                // events could still make their way to the callback at this point.
                // Ignore them.
                return;
            }
            // A null or empty argument array leaves the URL null, which later skips the permission
            // lookup, the control handling and the image and media refreshes.
            string contentItemUrl = arguments != null && arguments.Length > 0 ? arguments[0] : null;
            if (contentItemUrl != null)
            {
                // eg. WebRoom/MyPages/ - url is provided with a trailing slash when a pages root directory is added
                // Calling something like PageExists() can fail since the URL will be converted to a
                // fully-qualified URL with empty-string arguments, causing File-Not-Found exception.
                if (contentItemUrl.EndsWith("/") || contentItemUrl.EndsWith(@"\"))
                {
                    // Only one trailing separator is removed: "WebRoom/MyPages/" becomes
                    // "WebRoom/MyPages", while "a//" becomes "a/".
                    contentItemUrl = contentItemUrl.Remove(contentItemUrl.Length - 1);
                }
            }
            ContentFileChangedType contentFileChangedType = ContentFileChangedType.None;
            if (arguments != null && arguments.Length > 1)
            {
                // Enum.TryParse also accepts comma-separated flag names such as "ContentChanged,
                // Removed" and numeric strings. If parsing fails, the out value is the enum's zero
                // value, and the return value is ignored.
                Enum.TryParse(arguments[1], out contentFileChangedType);
            }

            if (!string.IsNullOrEmpty(contentItemUrl))
            {
                // The parent is everything before the last forward slash. "WebRoom/MyPages/Home"
                // gives "WebRoom/MyPages". A URL with no slash gives null, and one like "/Home"
                // gives an empty string; both skip the permission request.
                int slashPosition = contentItemUrl.LastIndexOf("/");
                string parent = slashPosition >= 0 ? contentItemUrl.Substring(0, slashPosition) : null;
                if (!string.IsNullOrEmpty(parent) && PermissionManagement.GetPermission(PermissionType.Web, null, parent, "WebContent_Read") == null)
                {
                    // There is no permission already stored due to a hierarchical
                    // permission scenario in which parent objects do not have
                    // explicit permissions. In this case, we need to verify permissions on
                    // the parent.
                    DataHubConnectionController.Instance.GetWebPermissions(parent);
                }
            }
            // The logging decision is kept apart from the actions. Root-path and recache events
            // are always logged. Backup events and any unlisted event name, such as
            // PrincipalPermissionsChanged or SessionClosed, are never logged. Every other listed
            // event is logged only when a change type was parsed to something other than None.
            bool logEventInMessageLog = false;
            ContentItemType logFileObjectType = ContentItemType.Unknown;
            switch (eventName)
            {
                case "WebServerRootPathChanged":
                    logEventInMessageLog = true;
                    logFileObjectType = ContentItemType.Any;
                    break;
                case "WebContentRecached":
                    logEventInMessageLog = true;
                    logFileObjectType = ContentItemType.Any;
                    break;
                case "PageChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.Page;
                    break;
                case "PageBackupChanged":
                    logEventInMessageLog = false;
                    logFileObjectType = ContentItemType.Page;
                    break;
                case "ControlChanged":
                case "ControlXamlChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.Control;
                    break;
                case "ControlBackupChanged":
                case "ControlXamlBackupChanged":
                    logEventInMessageLog = false;
                    logFileObjectType = ContentItemType.Control;
                    break;
                case "ControlAssemblyChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.ControlAssembly;
                    break;
                case "ImageChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.Image;
                    break;
                case "MediaChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.Media;
                    break;
                case "ScriptChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.Script;
                    break;
                case "SymbolChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.Symbol;
                    break;
                case "SymbolMapChanged":
                    logEventInMessageLog = contentFileChangedType != ContentFileChangedType.None;
                    logFileObjectType = ContentItemType.SymbolMap;
                    break;
                default:
                    logEventInMessageLog = false;
                    logFileObjectType = ContentItemType.Unknown;
                    break;
            }

            // Event names with no case here get no action beyond the logging decided above. This
            // covers ControlAssemblyChanged, SymbolChanged and SymbolMapChanged.
            switch (eventName)
            {
                case "WebServerRootPathChanged":
                    // Permissions are cleared and requested again. The ignore flag then makes
                    // ReadApplicationObjectLists return early until a WebContentRecached event
                    // clears the flag and triggers a full re-read.
                    PermissionManagement.ClearPermissions();
                    DataHubConnectionController.Instance.GetInitialPermissions();
                    m_IgnoreReadApplicationObjectLists = true;
                    string msg = "An administrator has changed the web server root directory. Your permissions and content are being refreshed. You may no longer have access to the same pages and controls.";
                    string title = "Web Server Root Directory Changed";
                    ShowMessageBox(title, msg, null, DialogIconType.Warning);
                    break;
                case "WebContentRecached":
                    m_IgnoreReadApplicationObjectLists = false;
                    // Passing false means this read is skipped while a previous object-list load
                    // is still marked as in progress.
                    ReadApplicationObjectLists(false);
                    break;
                case "PageChanged":
                    {
                        // The page list is re-read for every PageChanged event. The current page
                        // is acted on only when its full name matches the trimmed URL, ignoring
                        // case, and the Removed flag is set.
                        DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);
                        if (ViewModel.CurrentPage.FullName.Equals(contentItemUrl, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The current page has been deleted, so replace it with the start page.
                            string msg2 = null;
                            string title2 = null;
                            if ((contentFileChangedType & ContentFileChangedType.Removed) == ContentFileChangedType.Removed)
                            {
                                title2 = "Page Deleted";
                                // In Design mode the open working copy is kept. The break leaves
                                // the whole switch, so the message log entry at the end is still
                                // written.
                                if (ViewModel.CurrentEditorMode == EditorModes.Design)
                                {
                                    msg2 = "The current page has been deleted. Your working version will be left open in case you need to save your work.";
                                    ShowMessageBox(title2, msg2);
                                    break;
                                }
                                // The start page is opened when its command can execute. Otherwise
                                // a blank page is created with FileNew, skipping the permission
                                // check and using the user's default canvas properties. The
                                // message text is picked from the same flag.
                                bool canExecuteOpenDefaultPage = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_OpenDefaultPage"].CanExecute(null);
                                msg2 = string.Format("The current page has been deleted and replaced with {0}.", canExecuteOpenDefaultPage 
                                    ? "your Start Page" 
                                    : "a blank page");
                                if (canExecuteOpenDefaultPage)
                                {
                                    ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_OpenDefaultPage"].Execute(null);
                                }
                                else
                                {
                                    FileNew(checkPermission: false, overrideFlags: FileNewOverrideFlags.UseUserDefaultCanvasProperties);
                                }
                                ShowMessageBoxAsync(title2, msg2, null, DialogIconType.Information, DialogButtons.OK);
                            }
                            
                        }
                        break;
                    }
                case "PageBackupChanged":
                    DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);
                    break;
                case "ControlChanged":
                case "ControlXamlChanged":
                    // Without a URL or a loaded control list, nothing is done here, not even
                    // re-reading the control list.
                    if (string.IsNullOrEmpty(contentItemUrl) || m_AllControls == null)
                    {
                        break;
                    }
                    else
                    {
                        // The control ID comes from the third argument. When it is missing, a
                        // warning is traced and affectedControl stays null, which falls through to
                        // a plain control-list re-read.
                        string controlID = arguments != null && arguments.Length > 2 ? arguments[2] : null;
                        EditableObjectConfig affectedControl = null;
                        if (string.IsNullOrEmpty(controlID))
                        {
                            // Control ID was not provided.
                            Trace.TraceWarning(
                                string.Format("{0} event received for file {1}, but ControlID argument is missing.",
                                    eventName, contentItemUrl), true);
                        }
                        else
                        {
                            // Matching ignores case and takes the first known control with that
                            // ID.
                            affectedControl = m_AllControls.Where(ec => controlID.Equals(ec.ControlID, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        }

                        if (affectedControl != null)
                        {
                            // The control list is re-read whether or not the page is affected. The
                            // branch at the bottom does the same for controls that are not in
                            // m_AllControls.
                            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Control);

                            // Whenever a control changes on the server, we need to check to see
                            // if the current page contains that control.  If so, we need to refresh 
                            // the entire current page.
                            if ((contentFileChangedType & (ContentFileChangedType.ContentChanged | ContentFileChangedType.Removed)) > 0)
                            {
                                // The page is acted on only if at least one of its elements uses
                                // the control. The name shown in the message is taken from the
                                // first such element.
                                IList<IPageElement> affectedElements = DrawingSurface.GetElementsWithControlId(affectedControl.ControlID);
                                if (affectedElements != null && affectedElements.Count > 0)
                                {
                                    bool removed = (contentFileChangedType & ContentFileChangedType.Removed) > 0;
                                    string ms2Title = removed ? "Control has been Removed" : "Control has Changed";
                                    string msg2;
                                    // In Run or Kiosk Mode the page is reloaded right away; the
                                    // notice is skipped when the app is set to run silently.
                                    if (ViewModel.CurrentEditorMode == EditorModes.Run || 
                                        ViewModel.CurrentEditorMode == EditorModes.Kiosk)
                                    {
                                        // Running silently only suppresses the notice. The reopen
                                        // below still happens in Run and Kiosk mode.
                                        if (!IsConfiguredToRunSilently)
                                        {
                                            msg2 = string.Format((removed ? "Server-side removal of the '{0}' control has been detected. " : "Server-side changes to the '{0}' control have been detected. ") + "The current page uses that control and is being re-loaded.", affectedElements[0].ControlName);
                                            ShowMessageBox(ms2Title, null, msg2, DialogIconType.Information, DialogButtons.OK);
                                        }
                                        if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].CanExecute(ViewModel.CurrentPage))
                                        {
                                            ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].Execute(ViewModel.CurrentPage);
                                        }
                                    }
                                    else if (ViewModel.CurrentEditorMode == EditorModes.Design)
                                    {
                                        // A page that has been saved can be reopened from the
                                        // server, so the user is asked first. An unsaved page is
                                        // left alone, and the user is only told about the change.
                                        if (ViewModel.CurrentPage.HasEverBeenSaved)
                                        {
                                            msg2 = string.Format((removed ? 
                                                "Server-side removal of the '{0}' control has been detected. " : 
                                                "Server-side changes to the '{0}' control have been detected. ") + 
                                                "The current page uses that control.\n\nDo you want to reload the page now?", affectedElements[0].ControlName);
                                            ShowMessageBoxAsync(
                                                ms2Title,
                                                null,
                                                msg2,
                                                DialogIconType.Question,
                                                DialogButtons.Yes | DialogButtons.No,
                                                null, true, null, false, false,
                                                result =>
                                                {
                                                    // CanExecute is evaluated inside the dialog
                                                    // callback, so it reflects the page and mode at the
                                                    // time the dialog closes, not when it opened.
                                                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].CanExecute(ViewModel.CurrentPage))
                                                    {
                                                        ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ReopenCurrentPage"].Execute(ViewModel.CurrentPage);
                                                    }
                                                });
                                        }
                                        else
                                        {
                                            //   Whenever the new page is saved, the changed control will be updated as well.

                                            msg2 = string.Format((removed ? "Server-side removal of the '{0}' control has been detected. " : 
                                                "Server-side changes to the '{0}' control have been detected. ") + 
                                                "The current page uses that control. The control will be updated the next time the page loads.", affectedElements[0].ControlName);
                                            ShowMessageBox(ms2Title, null, msg2, DialogIconType.Information, DialogButtons.OK);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Control);
                        }
                    }
                    break;
                case "ImageChanged":
                    {
                        DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Image);
                        // Unlike controls, images are reloaded on a PropertiesChanged-only event
                        // as well. Any one of the three bits is enough, for example Removed alone.
                        ContentFileChangedType reloadImageTriggerEvents = ContentFileChangedType.PropertiesChanged | ContentFileChangedType.ContentChanged | ContentFileChangedType.Removed;
                        if (!string.IsNullOrEmpty(contentItemUrl) && ((contentFileChangedType & reloadImageTriggerEvents) > 0))
                        {
                            DataHubHelper.AsyncReloadImage(contentItemUrl);
                        }
                        break;
                    }
                case "MediaChanged":
                    {
                        DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Media);
                        ContentFileChangedType reloadMediaTriggerEvents = ContentFileChangedType.PropertiesChanged | ContentFileChangedType.ContentChanged | ContentFileChangedType.Removed;
                        // Media is not reloaded here. Its URL is queued once on the current page's
                        // MediaToRefresh list, the Contains check prevents duplicates, and nothing
                        // is queued when there is no current page.
                        if (!string.IsNullOrEmpty(contentItemUrl) && ((contentFileChangedType & reloadMediaTriggerEvents) > 0)
                            && ViewModel.CurrentPage != null && !ViewModel.CurrentPage.MediaToRefresh.Contains(contentItemUrl))
                        {
                            ViewModel.CurrentPage.MediaToRefresh.Add(contentItemUrl);
                        }
                        break;
                    }
                case "ScriptChanged":
                    DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Script);
                    break;
                case "PrincipalPermissionsChanged":
                    // Permissions are requested again without clearing the stored ones first,
                    // unlike the root-path case.
                    DataHubConnectionController.Instance.GetInitialPermissions();
                    break;
                case "SessionClosed":
                    {
                        string closeMessage = "Your session has been closed. Check with your administrator.";
                        // The closure is traced, then shown as an unrecoverable error. Logout
                        // happens only after ShowMessageBox returns.
                        Trace.TraceError(closeMessage, true);
                        ShowMessageBox("Session Closed",
                                       closeMessage,
                                       null,
                                       DialogIconType.UnrecoverableError);
                        SecurityLogout(false);
                        break;
                    }
            }

            if (logEventInMessageLog)
            {
                // The content type recorded here comes from the first switch, for example Symbol
                // for SymbolChanged, even though no action was taken for that event.
                m_MessageLog.Add(MessageItem.CreateContentEventMessageItem(logFileObjectType, eventName, contentItemUrl, contentFileChangedType));
            }
        }

        /// <summary>
        /// Login succeeds only with all three DataHub connect permissions, a non-empty permission
        /// context derived from the default page, and web permission to view pages in Run mode. Any
        /// failure resets the HTTP session without a data-connection action and shows the matching
        /// failure caption. On success the login settings are saved, a wait dialog is shown unless
        /// initialization elements are hidden, and startup finishes.
        /// </summary>
        private void InitializePermissionContextAndCompleteLogin()
        {
            if (PermissionManagement.HasDataHubPermission("Connect") && PermissionManagement.HasDataHubPermission("ConnectOverHttp") &&
                PermissionManagement.HasDataHubPermission("WebView_Connect"))
            {
                // The default page from the init parameters seeds the permission context.
                // FindPageByUrl is called with false as its second argument.
                var defaultPage = FindPageByUrl(InitParamSettings.DefaultPageName, false);

                PermissionManagement.InitializePermissionContext(defaultPage);

                if (!string.IsNullOrEmpty(PermissionManagement.CurrentPermissionContext) &&
                    PermissionManagement.HasWebPermission("WebRunMode_ViewPage"))
                {
                    SaveLoginSettingsForNextTime();
                    if (!InitParamSettings.HideInitializationElements)
                    {
                        ShowWaitDialog(GetApplicationTitle(), ResourceManagerHelper.GetResourceTextString("STATUS_InitializingApplication"));
                    }
                    FinishInitializationUponInitialSuccessfulLogin();
                }
                else
                {
                    // User authenticated to DataHub, but does not have permission to view any pages.
                    DataHubConnectionController.Instance.ResetHttpSession(false, DataHubConnectionController.DataConnectionAction.DoNothing);
                    ShowMessageBox(ResourceManagerHelper.GetResourceTextString("CAPTION_LoginFailedNoViewPagePermission"));
                }
            }
            else
            {
                DataHubConnectionController.Instance.ResetHttpSession(false, DataHubConnectionController.DataConnectionAction.DoNothing);
                ShowMessageBox(ResourceManagerHelper.GetResourceTextString("CAPTION_LoginFailedNotAuthorizedToConnect"));
            }
        }

        private void FinishInitializationUponInitialSuccessfulLogin()
        {
            // Startup runs in a fixed order. State flags are reset, the content lists are
            // requested, editor and option state is set up, a page is created, the user's startup
            // script runs, and only then is InitialLoginIsComplete raised.
            InitializeVariousStateFlags();

            ConfirmValidConfiguration();

            // True forces a new read even if an earlier load is still marked as in progress.
            ReadApplicationObjectLists(readAgainEvenIfApplicationObjectsAreLoading: true);

            PropertyEditorHelper.PopulateEditorTypeDictionaries();

            // The startup mode resolves like this. With both design permissions and no restricting
            // flags, it is Design. With StartInRunMode, it is Run. Lacking either permission sets
            // DisableDesignMode, which yields Run plus kiosk view. Because InitParamSettings is
            // changed here, ApplyPermissionContextChange later refuses to switch to Design for the
            // rest of the session.
            EditorModes editorModeDefaultUponStartup = EditorModes.Run;

            ViewModel.UseFullScreenInRunMode = InitParamSettings.UseFullScreenMode;

            if (PermissionManagement.HasDataHubPermission("WebView_DesignMode") &&
                PermissionManagement.HasWebPermission("WebDesignMode_EditPage"))
            {
                editorModeDefaultUponStartup = EditorModes.Design;
            }
            else
            {
                InitParamSettings.DisableDesignMode = true;
            }

            if (InitParamSettings.DisableDesignMode)
            {
                editorModeDefaultUponStartup = EditorModes.Run;
                InitParamSettings.UseKioskView = true;
            }
            else if (InitParamSettings.StartInRunMode)
            {
                editorModeDefaultUponStartup = EditorModes.Run;
            }
            // The editor is put in Design mode before the message filters, options, script
            // environment and cookies are set up. The chosen startup mode is applied afterward at
            // SetEditorMode(editorModeDefaultUponStartup).
            SetEditorMode(EditorModes.Design);

            LoadMessageExplorerFilterItems(clearAndReload: false);

            // Reset to defaults in preparation for retrieving user options
            SetOptionDefaults();
            // Options are reset to defaults, the options dictionary is rebuilt with refresh, and
            // then the stored user options are retrieved on top of it.
            m_Options = UserOptions.PopulateOptionsDictionary(m_Options, refresh: true);
            RetrieveUserOptions(controlToolbarsOnly: false);

            EnsureScriptEnvironmentVariablesAreInitialized();
            InitializeScriptCookies();

            SetEditorMode(editorModeDefaultUponStartup);

            if (string.IsNullOrEmpty(m_UserSelectedCulture))
            {
                Thread.CurrentThread.CurrentUICulture.Equals(CultureInfo.InvariantCulture);
            }

            // The banner command receives EnableBannerFeatures as its parameter, but only if the
            // command can execute with a null parameter.
            if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_Banners_ToggleEnableDisable"].CanExecute(null))
            {
                ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_Banners_ToggleEnableDisable"].Execute(InitParamSettings.EnableBannerFeatures);
            }

            // ApplySpecificPermissions, called near the end of startup, can still set
            // GlobalReadOnly back to false under its own conditions.
            if (InitParamSettings.MakeDataPointsReadOnly)
            {
                Literals.DataHub.DataPoint.Options.GlobalReadOnly = true;
            }

            if (InitParamSettings.DisablePageInformationButton)
            {
                ViewModel.ShowPageInformationButtonInRunMode = false;
            }

            ViewModel.UseFullScreenInRunMode = InitParamSettings.UseFullScreenMode;

            FileNewOverrideFlags overrideFlags = FileNewOverrideFlags.None;
            if (!string.IsNullOrEmpty(InitParamSettings.DefaultPageName))
            {
                if (editorModeDefaultUponStartup == EditorModes.Run || editorModeDefaultUponStartup == EditorModes.Kiosk)
                {
                    // A default page assigned for this machine would only be overridden for
                    // this start; FileNew sets no default page (FileNewOverrideFlags has no
                    // such override), so the flags stay None.
                    overrideFlags = FileNewOverrideFlags.None;
                }
            }

            // This is here so that it doesn't impact login time for all users.
            ForceInitializationOfCertainMenuItems();

            // Because DataHub workspaces are part of the Cloud, and we can no longer trust the file system,
            // do not allow default page setting (FileNew sets none, so no flag is needed).
            overrideFlags |= FileNewOverrideFlags.None;

            // The first page is created without a permission check. The startup script runs after
            // it, so the script can change the page or mode.
            FileNew(checkPermission: false, overrideFlags: overrideFlags);

            // Running after FileNew(), in case the startup script changes the page or mode.

            ExecuteUserStartupScript();

            SetMessageExplorerComponentVisibility(Visibility.Collapsed, Visibility.Visible);
            RefreshMessageLogFilter();
            ApplySpecificPermissions();

            // This flag is set last, after permissions and message filters have been applied.
            ViewModel.InitialLoginIsComplete = true;
        }

        /// <summary>
        /// Saves the login settings.
        /// </summary>
        private void SaveLoginSettingsForNextTime()
        {
            // Nothing is saved when isolated storage is unavailable. Each setting is staged with
            // false as the third argument and written once by CommitApplicationSettings. Any
            // exception is traced and swallowed, so login continues.
            if (ApplicationSettingsHelper.IsIsolatedStorageAvailable(false))
            {
                try
                {
                    // Save these settings for next time.
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Organization", DataHubConnectionController.Instance.Organization, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Username", DataHubConnectionController.Instance.Username, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Host Name", DataHubConnectionController.Instance.Host, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Web Port", DataHubConnectionController.Instance.WebPort, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Is HTTPS", DataHubConnectionController.Instance.IsWebHttps, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Data port", DataHubConnectionController.Instance.Port, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Is SSL", DataHubConnectionController.Instance.IsSsl, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login is WebSocket", DataHubConnectionController.Instance.IsWebSocket, false);
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Accept Untrusted Certs", DataHubConnectionController.Instance.AcceptUntrustedCert, false);
                    // The timestamp uses local time: a four-digit year, month and day, a space,
                    // then 24-hour hours, minutes and seconds.
                    ApplicationSettingsHelper.SaveApplicationSetting("Last Login Timestamp", DateTime.Now.ToString("yyyyMMdd HHmmss"), false);

                    // This is for auto-completion on the login form. Add this machine to the list, if not already present
                    string thisHost = DataHubConnectionController.Instance.Host;
                    // The host is added to the front of the recent-host list only if no entry
                    // matches it ignoring case. If "HostA" is already stored, a login to "hosta"
                    // adds nothing.
                    if (!DataHubConnectionController.Instance.RecentHosts.Contains(thisHost, StringComparer.InvariantCultureIgnoreCase))
                    {
                        DataHubConnectionController.Instance.RecentHosts.Insert(0, thisHost);
                    }
                    ApplicationSettingsHelper.SaveApplicationSetting("RecentHosts", DataHubConnectionController.Instance.RecentHostsAsDelimited, false);

                    // The current host's serialized connection settings are merged into the
                    // settings string captured in m_OriginalSerializedHostConnectionSettings, and
                    // the result is saved.
                    string serializedConnectionDetailsForCurrentHost = DataHubConnectionController.Instance.MergeHostConnectionSettings(m_OriginalSerializedHostConnectionSettings, DataHubConnectionController.Instance.GetSerializedHostConnectionSettings(thisHost));
                    ApplicationSettingsHelper.SaveApplicationSetting("ConnectionSettings", serializedConnectionDetailsForCurrentHost, false);
                    
                    ApplicationSettingsHelper.CommitApplicationSettings();
                }
                catch (Exception ex)
                {
                    Trace.TraceError(string.Format("{0}: {1}. Unable to save ApplicationSettings.", ex.GetType().Name, ex.Message), true);
                }
            }
        }

        /// <summary>
        /// The context change is applied when the new context differs from the current one,
        /// ignoring case, or when a switch to Design is requested. The non-short-circuit |
        /// evaluates both operands. The status indicator is refreshed on every call, even when
        /// nothing changed.
        /// </summary>
        private void SetPermissionContext(string context, bool allowSwitchToDesignMode = false)
        {
            if (!PermissionManagement.CurrentPermissionContext.Equals(context, StringComparison.InvariantCultureIgnoreCase) | allowSwitchToDesignMode)
            {
                PermissionManagement.CurrentPermissionContext = context;
                ApplyPermissionContextChange(allowSwitchToDesignMode);
            }
		    RefreshUserProfileStatusIndicator();
	    }

        private void ConfirmValidConfiguration()
        {
        }

        /// <summary>
        /// Permissions are reapplied for the current editor mode. Run or Kiosk moves to Design only
        /// when asked, when both design permissions are held, and when neither DisableDesignMode
        /// nor StartInRunMode is set. Design drops to Run when the context lacks the web edit
        /// permission. The startup read-only and page-information settings are then reapplied,
        /// followed by ApplySpecificPermissions.
        /// </summary>
        private void ApplyPermissionContextChange(bool allowSwitchToDesignMode = false)
        {

            // In Run or Kiosk Mode, design mode is entered only when asked for and allowed by
            // both permissions, and the startup settings do not lock the app in Run Mode.
            if (ViewModel.CurrentEditorMode == EditorModes.Run || ViewModel.CurrentEditorMode == EditorModes.Kiosk)
            {
                bool allowDesignMode = false;
                if (PermissionManagement.HasDataHubPermission("WebView_DesignMode") &&
                    PermissionManagement.HasWebPermission("WebDesignMode_EditPage"))
                {
                    allowDesignMode = true;
                }
                if (InitParamSettings.DisableDesignMode || InitParamSettings.StartInRunMode)
                {
                    allowDesignMode = false;
                }
                if (allowDesignMode && allowSwitchToDesignMode)
                {
                    SetEditorMode(EditorModes.Design);
                }
            }
            else if (ViewModel.CurrentEditorMode == EditorModes.Design)
            {
                // The new permission context doesn't allow Edit Mode, so switch to run mode
                bool forceSwitchToRunMode = false;
                if (!PermissionManagement.HasWebPermission("WebDesignMode_EditPage"))
                {
                    forceSwitchToRunMode = true;
                }
                if (forceSwitchToRunMode)
                {
                    SetEditorMode(EditorModes.Run);
                    // The notice is posted to the dispatcher at Normal priority, so it appears
                    // after the current call chain and the mode switch have completed.
                    StaticDispatcher.BeginInvoke(new Action(() =>
                                    ShowMessageBox(ResourceManagerHelper.GetResourceTextString("TITLE_PermissionContextChanged"),
                                    ResourceManagerHelper.GetResourceTextString("CAPTION_PermissionContextChangeForcedRunMode"))),
                        DispatcherPriority.Normal);                    
                }
                
            }

            if (InitParamSettings.MakeDataPointsReadOnly)
            {
                Literals.DataHub.DataPoint.Options.GlobalReadOnly = true;
            }

            if (InitParamSettings.DisablePageInformationButton)
            {
                ViewModel.ShowPageInformationButtonInRunMode = false;
            }

            ApplySpecificPermissions();
        }

        /// <summary>
        /// Data points become writable only when both change-data permissions are held, the
        /// previous permission context lacked the web change-data permission, and auto-enable is
        /// on. Moving between two contexts that both allow changes leaves GlobalReadOnly as it was,
        /// and lacking either permission forces read-only. The page explorer filter is reapplied
        /// only once the pages grid has data.
        /// </summary>
        private void ApplySpecificPermissions()
        {
            // Provides convenience so that current point security specification (R, W, Full, None) is not
            // merely a matter of what's provided in a command line, but also is dependent upon 
            // the current permission context.
            // Also, this run mode state is used by all data point controls to determine options.
            if (PermissionManagement.HasDataHubPermission("WebView_RunMode_ChangeData")
                && PermissionManagement.HasWebPermission("WebRunMode_ChangeData"))
            {
                if (!PermissionManagement.HasPermission(PermissionType.Web, null, 
                                                        PermissionManagement.PreviousPermissionContext, 
                                                        "WebRunMode_ChangeData"))
                {
                    if (Literals.DataHub.DataPoint.Options.AutoEnableChangeDataWhenPermissionContextChanges)
                    {
                        Literals.DataHub.DataPoint.Options.GlobalReadOnly = false;
                    }
                }
            }
            else
            {
                Literals.DataHub.DataPoint.Options.GlobalReadOnly = true;
            }

            if (PagesDataGrid.ItemsSource != null)
            {
                ExplorerApplyFilter(ExplorerComponent.PageExplorer);
            }
        }

        private void InitializeVariousStateFlags()
        {
            // Clears m_ApplicationUserChangedEventAlreadyFired before each login's initialization.
            m_ApplicationUserChangedEventAlreadyFired = false;
        }

        public void ReadApplicationObjectLists(bool readAgainEvenIfApplicationObjectsAreLoading = true)
        {
            // Nothing is read before the secure handshake completes or while the initial
            // permissions are still awaited, and no in-progress flag is set in those cases.
            if (!DataHubConnectionController.Instance.IsSecureHandshakeComplete || PermissionManagement.AwaitingInitialPermissions()) return;

            // Applications can suppress this processing during initial loading to avoid
            // redundant operations.
            if (m_IgnoreReadApplicationObjectLists) return;

            // Don't read them if they're already being read because there could be many overlapping refreshes between all web elements.
            if (m_AreApplicationObjectsLoading && !readAgainEvenIfApplicationObjectsAreLoading) return;

            // Once set, this flag is cleared only in ControlSpecificReloadCompleted. Until then,
            // calls that pass false return early.
            m_AreApplicationObjectsLoading = true;

            FireApplicationDataRefreshingEvent();
            // Symbol maps are requested first, and a synchronization point is placed before the
            // remaining lists, because images display only when bound to symbols.
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.SymbolMap);

            // This needs to establish symbols first because images are only display 
            // if bound to symbols
            AsyncReadQueue.SynchronizationPoint(null);

            // Control assemblies are requested only on the first load after startup, because
            // m_IsFirstApplicationObjectLoad is cleared right after these requests.
            if (m_IsFirstApplicationObjectLoad)
            {
                DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.ControlAssembly);
            }
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Image);
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Media);
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Symbol);
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Control);
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Script);
            m_IsFirstApplicationObjectLoad = false;

            // User settings and an image cache clear are queued after the lists. The final
            // synchronization point starts a three-step callback chain that ends in
            // ControlSpecificReloadCompleted.
            DataHubConnectionController.Instance.ReadUserSettings();

            //Force a reload of all images to make sure that they are properly
            //loaded and that no out-of-date images are being displayed
            DataHubHelper.AsyncLoadImageClearCache();

            Trace.TraceConnectionStatus("Application object lists have been requested");

            // When the settings are all retrieved, then fill in the other parts of the application.
            AsyncReadQueue.SynchronizationPoint(null, ReadApplicationObjectListsInProgress);
        }

        /// <summary>
        /// Adds one more synchronization point, so the completion check runs after any reads queued
        /// in the meantime.
        /// </summary>
        private void ReadApplicationObjectListsInProgress(object sender, AsyncReadRequestEventArgs e)
        {
            AsyncReadQueue.SynchronizationPoint(null, ReadApplicationObjectListsCompleted);
        }

        /// <summary>
        /// Proceeds only when no content-item list is still awaited. Otherwise the chain ends here
        /// and the loading flag stays set. On success, controls are told to refresh, and another
        /// synchronization point waits for their reads.
        /// </summary>
        private void ReadApplicationObjectListsCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            if (!DataHubConnectionController.Instance.AwaitingContentItemLists())
            {
                Trace.TraceConnectionStatus("Application object lists are fully loaded");

                Trace.TraceConnectionStatus("Control-specific refresh handlers are starting");
                FireApplicationDataRefreshedEvent();  // control refresh
                AsyncReadQueue.SynchronizationPoint(null, ControlSpecificReloadCompleted);
            }
        }

        /// <summary>
        /// Ends a load. It clears the loading flag, removes the work-area cover and opens the
        /// initial page once the page and control lists are in.
        /// </summary>
        private void ControlSpecificReloadCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            m_AreApplicationObjectsLoading = false;

            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);

            Trace.TraceConnectionStatus("Control-specific refresh completed");

            OpenInitialPageAfterPageListAndControlListFirstLoaded();
        }

        private void DetermineIsAppRunningCloudConfiguration()
        {
            // The result is true only for an OK status with the text "True" in any case, so "yes"
            // gives false. A non-OK or empty reply shows a critical wait dialog and leaves the
            // property unchanged. Either way the server initialization state moves from
            // Miscellaneous_Loading to Miscellaneous_Loaded, but only if it is currently Loading.
            DataHubConnectionController.XMLReadDelegate readDelegate = delegate(object o, string result, HttpStatusCode statusCode, object o2)
                {
                    if (statusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(result))
                    {
                        DataHubConnectionController.Instance.IsAppRunningCloudConfiguration = result.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
                    }
                    else
                    {
                        ShowCriticalWaitDialog(GetApplicationTitle(), "Unable to determine if server is running Local or Cloud config.", null);
                    }

                    if (m_ServerDependentInitializationState == ServerDependentInitializationState.Miscellaneous_Loading)
                    {
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Miscellaneous_Loaded;
                    }
                };
            DataHubConnectionController.ReadXMLFromURL("Security/IsCloudConfig.dhreq", null, readDelegate);
        }

        private void DetermineIsAppRunningFileManager()
        {
            // Parses the reply the same way as the cloud check, with the same failure dialog, but
            // it does not advance the server initialization state.
            DataHubConnectionController.XMLReadDelegate readDelegate = delegate (object o, string result, HttpStatusCode statusCode, object o2)
            {
                if (statusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(result))
                {
                    DataHubConnectionController.Instance.IsAppRunningFileManager = result.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    ShowCriticalWaitDialog(GetApplicationTitle(), "Unable to determine if server is running File Manager.", null);
                }
            };
            DataHubConnectionController.ReadXMLFromURL("Security/IsFileManagerRunning.dhreq", null, readDelegate);
        }

        private void ReadStartupParameters()
        {
            // The three warning and error lists are emptied before the request, so messages from
            // an earlier pass do not carry over into the hub's results.
            m_StartupParameterWarningsNoDialog.Clear();
            m_StartupParameterWarnings.Clear();
            m_StartupParameterErrors.Clear();

            // The hub calls back with the raw URL argument string, which goes to the
            // single-argument ProcessStartupParameters overload below.
            DataHubConnectionController.Instance.ReadStartupParameters(new MethodInvokerWithStringArgument(ProcessStartupParameters));
        }

        private void ProcessStartupParameters(string urlArgumentString)
        {
             // The parameters read from the hub are processed as a later pass, not the first one.
             ProcessStartupParameters(isFirstTime: false, urlArgumentString: urlArgumentString);
        }

    }
}
