/*
 * Switches the web view between its editor modes (Initialization, Login, Design, Run and Kiosk)
 * and reshapes the window for each. SetEditorMode is the entry point: it checks permissions and
 * may change the requested mode, writes the outgoing mode's UI state into that mode's
 * EditorEnvironmentSettings through SaveEditorEnvironment, and replays the incoming mode's
 * settings through RestoreEditorEnvironment. Each mode has its own settings object in the
 * m_Recent...EnvironmentSettings fields, so a mode comes back with the panels, toolbars and bars
 * it last had. It then adjusts backgrounds, template margins and fullscreen state, and only at the
 * end updates ViewModel.CurrentEditorMode, which every earlier step reads as the previous mode.
 */
using AvalonDock.Controls;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Valrotia.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Interaction logic for DataHubWebViewMain.xaml
    /// </summary>
    public partial class DataHubWebViewMain : System.Windows.Controls.UserControl,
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
        /// Sets the work area and drawing surface brushes for Run and Kiosk mode from the layout's
        /// RunModeBackground choice. UseHtmlBackground and a missing layout give the same result: a
        /// white grid under a transparent surface. UseBoth paints both with the layout's
        /// GridBackground, and UsePageColor paints only the surface with it. Any other enum value
        /// leaves both backgrounds as they were.
        /// </summary>
        private void ApplyRunModeBackground()
        {
            // Check if property is initialized
            if (ViewModel.CurrentInterfaceLayout == null)
            {
                WorkAreaGrid.Background = new SolidColorBrush(Colors.White);
                DrawingSurface.Background = new SolidColorBrush(Colors.Transparent);
            }
            else if (ViewModel.CurrentInterfaceLayout.RunModeBackground == RunModeBackground.UseBoth)
            {
                WorkAreaGrid.Background = ViewModel.CurrentInterfaceLayout.GridBackground;
                DrawingSurface.Background = ViewModel.CurrentInterfaceLayout.GridBackground;
            }
            else if (ViewModel.CurrentInterfaceLayout.RunModeBackground == RunModeBackground.UseHtmlBackground)
            {
                WorkAreaGrid.Background = new SolidColorBrush(Colors.White);
                DrawingSurface.Background = new SolidColorBrush(Colors.Transparent);
            }
            else if (ViewModel.CurrentInterfaceLayout.RunModeBackground == RunModeBackground.UsePageColor)
            {
                WorkAreaGrid.Background = new SolidColorBrush(Colors.White);
                DrawingSurface.Background = ViewModel.CurrentInterfaceLayout.GridBackground;
            }
        }

        /// <summary>
        /// Walks the visual tree around WorkAreaGrid and adjusts AvalonDock template parts so the
        /// page fills the document pane in Run and Kiosk mode. If any lookup fails, or a part does
        /// not carry the expected template name, the remaining steps are skipped without error.
        /// </summary>
        private void ApplyBorderHack(EditorModes editorMode)
        {
            // The nearest Border above the work area is only a step on the way; the Border above
            // it, named "ContentPanel", is the one that gets changed.
            var border = WorkAreaGrid.FindVisualParent<Border>();

            if (border != null)
            {
                var parentBorder = border.FindVisualParent<Border>();

                if (parentBorder != null && parentBorder.Name == "ContentPanel")
                {
                    // The ContentPanel border is stripped and made transparent in every mode, not
                    // only in Run and Kiosk; nothing here puts the thickness back for Design.
                    parentBorder.BorderThickness = new Thickness(0.0, 0.0, 0.0, 0.0);
                    parentBorder.Background = new SolidColorBrush(Colors.Transparent);

                    var parentPresenter = parentBorder.FindVisualChild<ContentPresenter>();

                    if (parentPresenter != null && parentPresenter.Name == "PART_SelectedContentHost")
                    {
                        // In Run and Kiosk the content host is pulled out by 2 units at top and
                        // bottom, and every other mode resets it to zero, so repeated mode changes
                        // do not add up.
                        parentPresenter.Margin = (editorMode == EditorModes.Run || editorMode == EditorModes.Kiosk) ? new Thickness(0.0, -2.0, 0.0, -2.0) : new Thickness(0.0, 0.0, 0.0, 0.0);
                    }

                    var lpc = parentBorder.FindVisualParent<AvalonDock.Controls.LayoutDocumentPaneControl>();

                    if (lpc != null)
                    {
                        // A uniform -5 margin on the enclosing pane control extends it on all four
                        // sides in Run and Kiosk; zero restores it for the other modes.
                        lpc.Margin = (editorMode == EditorModes.Run || editorMode == EditorModes.Kiosk) ? new Thickness(-5.0) : new Thickness(0.0);
                    }
                }
            }
        }

        /// <summary>
        /// Captures the current visibility of wallpaper, tabs, dock panels, toolbars and bars into
        /// the given settings object, which SetEditorMode calls for the mode being left. A null
        /// argument is logged and raised as an exception.
        /// </summary>
        private void SaveEditorEnvironment(EditorEnvironmentSettings settings)
        {
            if (settings == null)
            {
                Trace.TraceError("Parameter 'settings' needs to be initialized", true);
                throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_ParameterNotInitialized"), "'settings'"));
            }

            // Fullscreen is never stored as on here; RestoreEditorEnvironment works it out again
            // from the target mode each time.
            settings.IsFullscreen = false;
            settings.InitializationWallpaperVisibility = InitializationWallpaper.Visibility;
            settings.PropertyContainerGridColumnVisibility = LoginConnectGrid.Visibility;
            settings.ConnectTabVisibility = ConnectTab.Visibility;
            // Dock panels report a boolean IsVisible, so each one is mapped to Visible or
            // Collapsed to fit the Visibility-typed settings.
            settings.PagesTabVisibility = pageExplorerPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            settings.ControlsTabVisibility = controlsPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            settings.PropertiesTabVisibility = propertiesPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            settings.ScriptsTabVisibility = scriptsPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            settings.MessagesTabVisibility = messagesPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            // SelectedIndex is -1 when no tab is selected, and an empty name is stored then. A
            // selected item that is not a TabItem makes the cast throw.
            settings.PropertyGridSelectedTabName = (LoginConnectTabControl.SelectedIndex >= 0) ? ((TabItem)LoginConnectTabControl.SelectedItem).Name : string.Empty;

            settings.DrawingBackgroundVisibility = DrawingBackground.Visibility;
            settings.ResizeSplitterVisibility = ResizeSplitter.Visibility;
            settings.HasGridlines = DrawingSurface.IsGridDisplayed();

            settings.ToolbarContainerVisibility = ToolbarBackground.Visibility;
            settings.StandardToolbarVisibility = ViewModel.IsStandardToolbarVisible;
            // The language toolbar is always stored as hidden, whatever its current state.
            settings.LanguageToolbarVisibility = false;
            settings.FormattingToolbarVisibility = ViewModel.IsFormattingToolbarVisible;
            settings.DrawingToolbarVisibility = ViewModel.IsDrawingToolbarVisible;
            settings.ArrangingToolbarVisibility = ViewModel.IsArrangingToolbarVisible;
            settings.ZoomToolbarVisibility = ViewModel.IsZoomToolbarVisible;
            settings.PageToolbarVisibility = ViewModel.IsPageToolbarVisible;
            settings.DataToolbarVisibility = ViewModel.IsDataToolbarVisible;
            settings.ToolsToolbarVisibility = ViewModel.IsToolsToolbarVisible;
            settings.ControlToolbarVisibility = ViewModel.IsControlToolbarVisible;

            settings.MenuContainerVisibility = MenuBackground.Visibility;
            settings.StatusContainerVisibility = StatusContainer.Visibility;
            settings.MousePositionBarVisibility = MousePositionBar.Visibility;
            settings.InfoBarVisibility = InfoBar.Visibility;

            settings.ScriptDebugWindowVisibility = debugPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Applies a stored settings object to the UI, with mode-specific handling of dock panels
        /// and fullscreen. It runs before SetEditorMode updates ViewModel.CurrentEditorMode, so
        /// that property still holds the mode being left. A null argument is logged and raised as
        /// an exception.
        /// </summary>
        private void RestoreEditorEnvironment(EditorEnvironmentSettings settings)
        {
            if (settings == null)
            {
                Trace.TraceError("Parameter 'settings' needs to be initialized", true);
                throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_ParameterNotInitialized"), "'settings'"));
            }

            InitializationWallpaper.Visibility = settings.InitializationWallpaperVisibility;
            LoginConnectGrid.Visibility = settings.PropertyContainerGridColumnVisibility;
            ConnectTab.Visibility = settings.ConnectTabVisibility;
            dockManager.Visibility = settings.DockManagerVisibillity;

            if (settings.EditorMode == EditorModes.Run || settings.EditorMode == EditorModes.Kiosk)
            {
                // Only save layout if coming from a design mode
                if (ViewModel.CurrentEditorMode != EditorModes.Run && ViewModel.CurrentEditorMode != EditorModes.Kiosk)
                {
                    // The dock layout is saved only when leaving Design, Login or Initialization.
                    // Going from Run to Kiosk or back would otherwise save a layout with every
                    // panel hidden.
                    UserOptions.SaveDockLayout();
                }

                // Run and Kiosk hide the page header and all five tool panels, whatever the stored
                // per-panel values say.
                layoutDocumentPage.ShowHeader = false;
                pageExplorerPanel.Hide();
                propertiesPanel.Hide();
                controlsPanel.Hide();
                messagesPanel.Hide();
                scriptsPanel.Hide();
                ViewModel.PagesPanelViewMenuVisibility = Visibility.Hidden;
            }
            else if (settings.EditorMode == EditorModes.Design)
            {
                // Design reloads the saved dock layout instead of using the stored per-panel
                // flags, then forces the pages and properties panels to show.
                UserOptions.LoadDockLayout();
                layoutDocumentPage.ShowHeader = true;

                if (pageDocument != null && ViewModel.CurrentPage != null)
                {
                    // An empty or null page name shows the resource text for an untitled page as
                    // the document title.
                    pageDocument.Title = string.IsNullOrEmpty(ViewModel.CurrentPage.PageName)
                        ? ResourceManagerHelper.GetResourceTextString("PAGEPROPERTY_UntitledPageText")
                        : ViewModel.CurrentPage.PageName;
                }

                // This is read before the Show call below, so the menu visibility reflects whether
                // the pages panel was already visible on entry: Hidden if it was, Visible if it
                // was not.
                if (pageExplorerPanel.IsVisible)
                {
                    ViewModel.PagesPanelViewMenuVisibility = Visibility.Hidden;
                }
                else
                {
                    ViewModel.PagesPanelViewMenuVisibility = Visibility.Visible;
                }

                pageExplorerPanel.Show();
                propertiesPanel.Show();
            }
            else
            {
                // For the remaining modes (Initialization and Login) each panel simply takes its
                // stored visibility.
                layoutDocumentPage.ShowHeader = true;
                this.pageExplorerPanel.IsVisible = settings.PagesTabVisibility == Visibility.Visible;
                this.propertiesPanel.IsVisible = settings.PropertiesTabVisibility == Visibility.Visible;
                this.controlsPanel.IsVisible = settings.ControlsTabVisibility == Visibility.Visible;
                this.scriptsPanel.IsVisible = settings.ScriptsTabVisibility == Visibility.Visible;
                this.messagesPanel.IsVisible = settings.MessagesTabVisibility == Visibility.Visible;
            }

            // The view model panel flags are read back from the panels after the branches above,
            // so they match what is shown whichever branch ran.
            ViewModel.IsControlsPanelVisible = controlsPanel.IsVisible;
            ViewModel.IsMessagesPanelVisible = messagesPanel.IsVisible;
            ViewModel.IsScriptsPanelVisible = scriptsPanel.IsVisible;
            ViewModel.IsPagesPanelVisible = pageExplorerPanel.IsVisible;

            DrawingBackground.Visibility = settings.DrawingBackgroundVisibility;
            ResizeSplitter.Visibility = settings.ResizeSplitterVisibility;
            DrawingSurface.DisplayGrid(settings.HasGridlines);

            ViewModel.IsStandardToolbarVisible = settings.StandardToolbarVisibility;
            // The language toolbar is always turned off, just as SaveEditorEnvironment always
            // stores it as hidden.
            ViewModel.IsLanguageToolbarVisible = false;
            ViewModel.IsFormattingToolbarVisible = settings.FormattingToolbarVisibility;
            ViewModel.IsDrawingToolbarVisible = settings.DrawingToolbarVisibility;
            ViewModel.IsArrangingToolbarVisible = settings.ArrangingToolbarVisibility;
            ViewModel.IsZoomToolbarVisible = settings.ZoomToolbarVisibility;
            ViewModel.IsPageToolbarVisible = settings.PageToolbarVisibility;
            ViewModel.IsDataToolbarVisible = settings.DataToolbarVisibility;
            ViewModel.IsToolsToolbarVisible = settings.ToolsToolbarVisibility;

            ToolbarBackground.Visibility = settings.ToolbarContainerVisibility;
            ViewModel.IsControlToolbarVisible = settings.ControlToolbarVisibility;

            MenuBackground.Visibility = settings.MenuContainerVisibility;
            StatusContainer.Visibility = settings.StatusContainerVisibility;
            MousePositionBar.Visibility = settings.MousePositionBarVisibility;
            InfoBar.Visibility = settings.InfoBarVisibility;

            // The script debug window is switched through ToggleScriptDebugWindow rather than by
            // setting a visibility directly.
            this.ToggleScriptDebugWindow(settings.ScriptDebugWindowVisibility == Visibility.Visible);

            // Fullscreen is only ever turned on for Run and Kiosk, and every other mode turns it
            // off.
            if (settings.EditorMode == EditorModes.Run || settings.EditorMode == EditorModes.Kiosk)
            {
                // Fullscreen is kept when either the view model asks for it in run mode, or the
                // mode being left is Run or Kiosk and the window is already fullscreen. For
                // example, going from Run to Kiosk while fullscreen stays fullscreen, but going
                // from Design to Run with UseFullScreenInRunMode false leaves the window in normal
                // mode.
                settings.IsFullscreen = ViewModel.UseFullScreenInRunMode || ((ViewModel.CurrentEditorMode == EditorModes.Run || ViewModel.CurrentEditorMode == EditorModes.Kiosk) && IsFullscreen());
            }
            else
            {
                settings.IsFullscreen = false;
            }

            // The result is written back into the settings object before it is applied, so the
            // stored value matches what SetFullscreen was asked to do.
            this.SetFullscreen(settings.IsFullscreen);
        }

        /// <summary>
        /// The main window counts as fullscreen only when it is both maximized and borderless. A
        /// maximized window that still has its normal border returns false.
        /// </summary>
        public bool IsFullscreen()
        {
            return Application.Current.MainWindow.WindowState == WindowState.Maximized
                && Application.Current.MainWindow.WindowStyle == WindowStyle.None;
        }

        public void ToggleFullscreen()
        {
            // Asks for the opposite of the current state. SetFullscreen itself saves the previous
            // window state and restores it on the way back.
            SetFullscreen(!IsFullscreen());
        }

        /// <summary>
        /// Moves the application's main window into or out of borderless maximized mode. The
        /// earlier window state is kept in m_LastWindowState and used again when leaving.
        /// </summary>
        private void SetFullscreen(bool fullscreen)
        {
            // The display text of the key gesture bound to ToggleFullScreenCommand is found once,
            // from this control's InputBindings, and cached for the help message. The search stops
            // at the first matching binding.
            if (m_ToggleFullscreenGesture == null)
            {
                foreach (InputBinding ib in this.InputBindings)
                {
                    if (ib.Command is global::DataHubWebView.ToggleFullScreenCommand)
                    {
                        KeyGestureConverter converter = new KeyGestureConverter();
                        // ConvertToInvariantString gives the gesture as culture-independent text,
                        // such as a key name with modifiers, for the message below.
                        m_ToggleFullscreenGesture = converter.ConvertToInvariantString(ib.Gesture);
                        break;
                    }
                }
            }

            // Returning early when the window is already in the requested state keeps
            // m_LastWindowState from being overwritten with Maximized by a second call to enter
            // fullscreen.
            if (fullscreen == IsFullscreen())
                return;

            if (fullscreen)
            {
                m_LastWindowState = Application.Current.MainWindow.WindowState;
                // The window is collapsed while its style and state change and made visible again
                // afterwards, so both changes are applied while it is not shown.
                Application.Current.MainWindow.Visibility = Visibility.Collapsed;

                Application.Current.MainWindow.WindowStyle = WindowStyle.None;
                Application.Current.MainWindow.WindowState = WindowState.Maximized;

                Application.Current.MainWindow.Visibility = Visibility.Visible;

                // The hint on how to leave fullscreen is shown only on the first entry for this
                // instance; the flag is never cleared here.
                if (!m_ToggleFullscreenInfoMessageAlreadyDisplayed)
                {
                    ShowMessageBox("Fullscreen mode is ON", string.Format("Use {0} to exit fullscreen", m_ToggleFullscreenGesture), null, DialogIconType.Information, DialogButtons.OK);
                    m_ToggleFullscreenInfoMessageAlreadyDisplayed = true;
                }
            }
            else
            {
                // Leaving fullscreen restores the saved state first, then sets a standard single
                // border. This assumes a SingleBorderWindow style before fullscreen, since the
                // original style is not saved.
                Application.Current.MainWindow.WindowState = m_LastWindowState;
                Application.Current.MainWindow.WindowStyle = WindowStyle.SingleBorderWindow;
            }
        }

        /// <summary>
        /// Checks permissions, may substitute another mode, then saves the current mode's
        /// environment and restores the target mode's one. The Run, Kiosk and Design cases only
        /// decide the final mode and then jump into the shared Initialization/Login block, which
        /// does all the switching work.
        /// </summary>
        public void SetEditorMode(EditorModes editorMode)
        {
            switch (editorMode)
            {
                case EditorModes.Run:
                case EditorModes.Kiosk:
                    // With both run permissions the requested mode goes through unchanged. The
                    // goto skips the forced Login assignment below, which only runs when the check
                    // fails.
                    if (PermissionManagement.HasDataHubPermission("WebView_RunMode") && PermissionManagement.HasWebPermission("WebRunMode_ViewPage"))
                        goto case EditorModes.Initialization;
                    else
                        Trace.TraceWarning($"{editorMode.ToString()} Mode was requested, but user is not authorized. Forcing Login Mode.");
                    editorMode = EditorModes.Login;
                    goto case EditorModes.Initialization;

                case EditorModes.Design:
                    // Design falls back step by step: full design permission keeps Design, run
                    // permissions alone give Run, and otherwise the user is sent to Login.
                    if (PermissionManagement.HasDataHubPermission("WebView_DesignMode"))
                        goto case EditorModes.Initialization;
                    else if (PermissionManagement.HasDataHubPermission("WebView_RunMode") && PermissionManagement.HasWebPermission("WebRunMode_ViewPage"))
                    {
                        Trace.TraceInformation($"User does not have permission for COMMAND_ToggleRunMode");
                        editorMode = EditorModes.Run;
                        goto case EditorModes.Initialization;
                    }
                    else
                        Trace.TraceWarning($"{editorMode.ToString()} Mode was requested, but user is not authorized. Forcing Login Mode.");
                    editorMode = EditorModes.Login;
                    goto case EditorModes.Initialization;

                case EditorModes.Initialization:
                case EditorModes.Login:
                    // This holds the settings object of the mode being left, once saved. It stays
                    // null only when leaving Initialization, which has no snapshot to save.
                    EditorEnvironmentSettings currentModeSettings = null;

                    switch (ViewModel.CurrentEditorMode)
                    {
                        case EditorModes.Login:
                            // Leaving a mode whose settings were never created throws. Those
                            // objects are created only when their mode is entered below, so
                            // entering a mode always creates its settings before it can be left.
                            if (m_RecentLoginModeEnvironmentSettings == null)
                            {
                                throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_EnvironmentSettingsNotInitialized"), ViewModel.CurrentEditorMode.ToString()));
                            }

                            this.SaveEditorEnvironment(m_RecentLoginModeEnvironmentSettings);
                            currentModeSettings = m_RecentLoginModeEnvironmentSettings;
                            break;

                        case EditorModes.Run:
                            if (m_RecentRunModeEnvironmentSettings == null)
                            {
                                throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_EnvironmentSettingsNotInitialized"), ViewModel.CurrentEditorMode.ToString()));
                            }

                            this.SaveEditorEnvironment(m_RecentRunModeEnvironmentSettings);
                            currentModeSettings = m_RecentRunModeEnvironmentSettings;
                            break;

                        case EditorModes.Kiosk:

                            if (m_RecentKioskModeEnvironmentSettings == null)
                            {
                                throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_EnvironmentSettingsNotInitialized"), ViewModel.CurrentEditorMode.ToString()));
                            }

                            this.SaveEditorEnvironment(m_RecentKioskModeEnvironmentSettings);
                            currentModeSettings = m_RecentKioskModeEnvironmentSettings;
                            break;

                        case EditorModes.Design:
                            if (m_RecentDesignModeEnvironmentSettings == null)
                            {
                                throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_EnvironmentSettingsNotInitialized"), ViewModel.CurrentEditorMode.ToString()));
                            }

                            this.SaveEditorEnvironment(m_RecentDesignModeEnvironmentSettings);
                            currentModeSettings = m_RecentDesignModeEnvironmentSettings;
                            break;

                        case EditorModes.Initialization:
                            break;

                        default:
                            throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), ViewModel.CurrentEditorMode.ToString()));
                    }

                    // If UseKioskViewInRunMode is true, display the run mode as kiosk mode
                    // Also check if user is coming from design/intialization mode
                    if (editorMode == EditorModes.Run && InitParamSettings.UseKioskView)
                    {
                        editorMode = EditorModes.Kiosk;
                    }
                    else if (ViewModel.UseKioskViewInRunMode && editorMode == EditorModes.Run
                        && ViewModel.CurrentEditorMode != EditorModes.Kiosk)
                    {
                        editorMode = EditorModes.Kiosk;
                    }

                    switch (editorMode)
                    {
                        case EditorModes.Initialization:
                            // Each target mode's settings object is created with its defaults on
                            // first entry and then reused, so later visits restore whatever was
                            // saved on the last exit.
                            if (m_RecentInitializationModeEnvironmentSettings == null)
                            {
                                m_RecentInitializationModeEnvironmentSettings = new EditorEnvironmentSettings(EditorModes.Initialization);
                            }

                            this.RestoreEditorEnvironment(m_RecentInitializationModeEnvironmentSettings);
                            break;

                        case EditorModes.Login:
                            if (m_RecentLoginModeEnvironmentSettings == null)
                            {
                                m_RecentLoginModeEnvironmentSettings = new EditorEnvironmentSettings(EditorModes.Login);
                            }

                            this.RestoreEditorEnvironment(m_RecentLoginModeEnvironmentSettings);
                            break;

                        case EditorModes.Run:
                            if (m_RecentRunModeEnvironmentSettings == null)
                            {
                                m_RecentRunModeEnvironmentSettings = new EditorEnvironmentSettings(EditorModes.Run);
                            }

                            this.RestoreEditorEnvironment(m_RecentRunModeEnvironmentSettings);
                            break;

                        case EditorModes.Kiosk:
                            if (m_RecentKioskModeEnvironmentSettings == null)
                            {
                                m_RecentKioskModeEnvironmentSettings = new EditorEnvironmentSettings(EditorModes.Kiosk);
                            }

                            this.RestoreEditorEnvironment(m_RecentKioskModeEnvironmentSettings);
                            break;

                        case EditorModes.Design:
                            if (m_RecentDesignModeEnvironmentSettings == null)
                            {
                                m_RecentDesignModeEnvironmentSettings = new EditorEnvironmentSettings(EditorModes.Design);
                            }

                            this.RestoreEditorEnvironment(m_RecentDesignModeEnvironmentSettings);
                            break;

                        default:
                            throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), editorMode.ToString()));
                    }

                    // Begin whitespace hack
                    LoginConnectTabControl.Padding = new Thickness((editorMode == EditorModes.Login ? -5 : 0));

                    if (editorMode == EditorModes.Initialization)
                    {
                        // Disable Intialization wallpaper elements, if configured to
                        InitializationWallpaper.Visibility = InitParamSettings.HideInitializationElements
                            ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else if (editorMode == EditorModes.Login)
                    {
                        (ConnectTab.Content as FrameworkElement).Visibility = DataHubConnectionController.Instance.ConnectionSettingsResult == DataHubConnectionController.ConnectionResult.OK && DataHubConnectionController.Instance.AreAllRequiredCredentialsSet()
                            ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else if (editorMode == EditorModes.Design)
                    {
                        // Log purging follows a Design-specific setting here and the Run setting
                        // in the final branch, so the value changes each time the user switches
                        // between them.
                        Trace.AutoPurgeLogFiles = Valrotia.DataHubWebView.Literals.Configuration.Diagnostics.Trace.AutoPurgeLogFilesInDesignMode;

                        bool hasPermissionToEditPage;

                        // With no page open, permission to edit a page on any path is enough. With
                        // a page open, the check uses that page's permission context, and the
                        // owner comparison ignores case.
                        if (ViewModel.CurrentPage == null)
                        {
                            hasPermissionToEditPage = PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_EditPage") || PermissionManagement.HasWebPermissionForAnyPath("WebDesignMode_EditOtherOwnerPage");
                        }
                        else
                        {
                            // The page owner needs EditPage permission, and any other user needs
                            // EditOtherOwnerPage permission, in the page's permission context.
                            hasPermissionToEditPage = (PermissionManagement.UserProfile.Identity.Equals(ViewModel.CurrentPage.Owner, StringComparison.InvariantCultureIgnoreCase))
                                ? PermissionManagement.HasWebPermission(ViewModel.CurrentPage.GetPermissionContext(), "WebDesignMode_EditPage")
                                : PermissionManagement.HasWebPermission(ViewModel.CurrentPage.GetPermissionContext(), "WebDesignMode_EditOtherOwnerPage");
                        }

                        // Page-level permission alone is not enough; the general design-mode
                        // permission is also required.
                        hasPermissionToEditPage = hasPermissionToEditPage && PermissionManagement.HasDataHubPermission("WebView_DesignMode");

                        if (!hasPermissionToEditPage)
                        {
                            // Without edit permission, FileNew is called with the user's default
                            // canvas properties before design mode opens.
                            this.FileNew(true, FileNewOverrideFlags.UseUserDefaultCanvasProperties);
                        }
                    }
                    else
                    {
                        // Enter Run Mode
                        Trace.AutoPurgeLogFiles = Valrotia.DataHubWebView.Literals.Configuration.Diagnostics.Trace.AutoPurgeLogFilesInRunMode;
                    }

                    switch (editorMode)
                    {
                        case EditorModes.Initialization:
                            break;
                        case EditorModes.Login:
                            // Focus is posted at Background priority so it runs after the pending
                            // layout updates from the visibility changes above, when the target
                            // element can take focus.
                            Dispatcher.BeginInvoke((Action)(() => ConnectTab.Focus()), System.Windows.Threading.DispatcherPriority.Background);
                            break;
                        case EditorModes.Run:
                        case EditorModes.Kiosk:
                        case EditorModes.Design:
                            Dispatcher.BeginInvoke((Action)(() => DrawingBackground.Focus()), System.Windows.Threading.DispatcherPriority.Background);
                            break;
                    }

                    // Data point updates are switched on or off for the final mode, after any
                    // Run-to-Kiosk substitution.
                    EnableOrDisableDataPointUpdatesBasedOnEditorMode(editorMode);

                    if (editorMode == EditorModes.Initialization)
                    {
                        // Only the Initialization wallpaper brush is changed here; its visibility
                        // was set in the earlier branch.
                        InitializationWallpaper.Background = new SolidColorBrush(Colors.Transparent);
                    }

                    else if (editorMode == EditorModes.Run || editorMode == EditorModes.Kiosk)
                    {
                        // Run and Kiosk remove the frame, padding and background around the
                        // drawing area. ApplyRunModeBackground then picks the page brushes from
                        // the layout.
                        LayoutBorder.BorderThickness = new Thickness(0.0);
                        DrawingBackground.Padding = new Thickness(0.0);
                        DrawingBackground.Background = new SolidColorBrush(Colors.Transparent);
                        layoutDocumentPage.ShowHeader = false;
                        this.ApplyRunModeBackground();
                    }
                    else
                    {
                        // Design, and Login by this branch, take the theme's border thickness and
                        // brushes from application resources. The unboxing cast throws if the
                        // thickness resource is missing or is not a double.
                        LayoutBorder.BorderThickness = new Thickness((double)Application.Current.Resources["ThemeBorderThicknessAsDouble"]);
                        LayoutRoot.Background = Application.Current.Resources["ThemeDarkBrush"] as Brush;
                        WorkAreaGrid.Background = new SolidColorBrush(Colors.Transparent);
                        DrawingBackground.Background = Application.Current.Resources["ThemeNeutralVeryLightBrush"] as Brush;
                        DrawingBackground.Padding = new Thickness(4.0);
                        // Without a loaded layout the drawing surface is transparent, so the light
                        // theme background shows through.
                        DrawingSurface.Background = (ViewModel.CurrentInterfaceLayout != null)
                            ? ViewModel.CurrentInterfaceLayout.GridBackground
                            : new SolidColorBrush(Colors.Transparent);
                        layoutDocumentPage.ShowHeader = true;
                    }

                    // Runs after the backgrounds are set, because it sets the ContentPanel border
                    // to transparent in every mode.
                    ApplyBorderHack(editorMode);

                    // Both flags compare the old mode, still in the view model, with the new one,
                    // so they must be computed before CurrentEditorMode is set below. Only direct
                    // Run and Design swaps count as page updates, while the toggle flag also
                    // counts Kiosk.
                    bool pagePropertyUpdated =
                        (ViewModel.CurrentEditorMode == EditorModes.Run && editorMode == EditorModes.Design)
                        || (ViewModel.CurrentEditorMode == EditorModes.Design && editorMode == EditorModes.Run);

                    bool editorModeToggled =
                        ((ViewModel.CurrentEditorMode == EditorModes.Run || ViewModel.CurrentEditorMode == EditorModes.Kiosk) && editorMode == EditorModes.Design)
                        || (ViewModel.CurrentEditorMode == EditorModes.Design && (editorMode == EditorModes.Run || editorMode == EditorModes.Kiosk));

                    // When switching between Run Mode and Design Mode, carry over
                    // the toolbar state of the previous mode.
                    if (pagePropertyUpdated)
                    {
                        // Because pagePropertyUpdated requires a previous mode of Run or Design,
                        // currentModeSettings has been assigned here. These toolbar values then
                        // override the ones just restored for the new mode.
                        ViewModel.IsLanguageToolbarVisible = currentModeSettings.LanguageToolbarVisibility;
                        ViewModel.IsZoomToolbarVisible = currentModeSettings.ZoomToolbarVisibility;
                        ViewModel.IsPageToolbarVisible = currentModeSettings.PageToolbarVisibility;
                        ViewModel.IsDataToolbarVisible = currentModeSettings.DataToolbarVisibility;
                        ViewModel.IsToolsToolbarVisible = currentModeSettings.ToolsToolbarVisibility;
                        this.ToggleScriptDebugWindow(currentModeSettings.ScriptDebugWindowVisibility == Visibility.Visible);
                    }

                    // The entering or leaving run mode message appears only for a real change
                    // between run and design modes, and only when configuration enables it.
                    if (editorModeToggled && Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.DisplayMessageWhenTogglingEditorModes)
                    {
                        switch (editorMode)
                        {
                            case EditorModes.Initialization:
                            case EditorModes.Login:
                                break;
                            case EditorModes.Run:
                            case EditorModes.Kiosk:
                                var msg = $"{ResourceManagerHelper.GetResourceTextString("CAPTION_EnteringRunMode")}";
                                ShowMessageBox(GetApplicationTitle(), msg);
                                break;
                            case EditorModes.Design:
                                msg = $"{ResourceManagerHelper.GetResourceTextString("CAPTION_ExitingRunMode")}";
                                ShowMessageBox(GetApplicationTitle(), msg);
                                break;
                        }
                    }

                    // From here on the view model reports the new mode, so the refresh, drawing
                    // surface and event calls below all see it.
                    ViewModel.CurrentEditorMode = editorMode;
                    Trace.TraceApplicationStatus($"Editor mode => {ViewModel.CurrentEditorMode.ToString()}");

                    if (editorMode == EditorModes.Run || editorMode == EditorModes.Kiosk || editorMode == EditorModes.Design)
                    {
                        // Entering Run, Kiosk or Design clears the startup and connection status
                        // texts, which belong to the earlier Initialization and Login steps.
                        ApplicationStatusBar.Text = string.Empty;
                        ConnectionStatusBar.Text = string.Empty;
                    }

                    // The page indicator refresh, the drawing surface notice and the mode change
                    // event run in this order, after all UI state for the new mode is in place.
                    this.RefreshPageStatusIndicator();
                    this.DrawingSurface.RunModeChanged();
                    this.FireEditorModeChangeEvent();

                    // The activity notification is sent on every completed switch, including a
                    // re-entry into the same mode.
                    SendActivityEventNotification("SwitchEditorMode");

                    break;

                default:
                    // Modes outside the five handled cases cause an exception before any UI state
                    // is touched.
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), ViewModel.CurrentEditorMode.ToString()));
            }
        }
    }
}
