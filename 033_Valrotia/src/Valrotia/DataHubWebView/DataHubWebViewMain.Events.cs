/*
 * Handles the main view's UI events and restores the saved login settings for the data hub web
 * view. Saved login values are read from application settings into the DataHubConnectionController
 * singleton. When a setting is absent, the controller's current value is kept.
 * SwitchToLoginModeWhenReady then either starts an auto login or shows the login editor mode, once
 * both readiness flags are set, and only once. Drawing surface move and resize events build undo
 * commands: the start handlers capture the before-state, and the finish handlers add the
 * after-state and push the command onto the undo stack. Page load events run the page's scripts
 * through ExecutePageScript and switch the work area cover and the background snapshot on and off.
 */
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using static Valrotia.DataHubWebView.Helper;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.Resources;
using Valrotia.Helper;
using GardeBex;
using System.Linq;
using DataHubWebView;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Scripting.SSharp;
using System;


namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Interaction logic for DataHubWebView.xaml
    /// </summary>
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData, IWebViewMain
    {
        #region Persisted Client Application Properties

        /// <summary>
        /// Keys under which the last login's settings are stored in application settings;
        /// LoadSavedConnectionParameters reads each one back. Changing a key string means a value
        /// already saved under the old key is no longer found.
        /// </summary>
        private const string AppPropKey_LastLoginWebPort = "Last Login Web Port";
        private const string AppPropKey_LastLoginDataPort = "Last Login Data port";
        private const string AppPropKey_LastLoginIsHttps = "Last Login Is HTTPS";
        private const string AppPropKey_LastLoginIsSsl = "Last Login Is SSL";
        private const string AppPropKey_LastLoginIsWebSocket = "Last Login is WebSocket";
        private const string AppPropKey_LastLoginHostName = "Last Login Host Name";
        private const string AppPropKey_LastLoginOrganization = "Last Login Organization";
        private const string AppPropKey_LastLoginUsername = "Last Login Username";
        private const string AppPropKey_LastLoginAcceptUntrustedCerts = "Last Login Accept Untrusted Certs";
        private const string AppPropKey_RecentHosts = "RecentHosts";
        private const string AppPropKey_ConnectionSettings = "ConnectionSettings";

        /// <summary>
        /// Returns the stored setting's ToString() form, or currentValue when no setting exists, so
        /// a caller passes the live value to keep it unchanged when nothing was saved. For example,
        /// a stored boxed int 8080 comes back as the string "8080".
        /// </summary>
        private string LoadSavedPropertyString(string propertyName, string currentValue)
        {
            object savedValue = ApplicationSettingsHelper.GetApplicationSetting(propertyName);
            if (savedValue == null)
            {
                return (currentValue);
            }
            return (savedValue.ToString());
        }

        /// <summary>
        /// Reads an integer setting that may be stored either as a string or as a boxed int. A
        /// missing setting, or one of any other type, leaves currentValue. int.TryParse writes 0
        /// into value when parsing fails, so a stored string such as "abc" yields 0 rather than
        /// currentValue.
        /// </summary>
        private int LoadSavedPropertyInt(string propertyName, int currentValue)
        {
            object savedValue = ApplicationSettingsHelper.GetApplicationSetting(propertyName);
            int value = currentValue;

            if (savedValue != null)
            {
                if (savedValue is string)
                {
                    int.TryParse(savedValue as string, out value);
                }
                else if (savedValue is int)
                {
                    value = (int)savedValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Reads a boolean setting stored as a string, an int or a bool. Strings go through
        /// bool.TryParse, which ignores case, so "TRUE" gives true; a string it cannot parse yields
        /// false because TryParse overwrites value on failure. An int maps nonzero to true, for
        /// example 1 to true and 0 to false. Any other non-null value is unboxed as a bool.
        /// </summary>
        private bool LoadSavedPropertyBool(string propertyName, bool currentValue)
        {
            object savedValue = ApplicationSettingsHelper.GetApplicationSetting(propertyName);
            bool value = currentValue;

            if (savedValue != null)
            {
                if (savedValue is string)
                {
                    bool.TryParse(savedValue as string, out value);
                }
                else if (savedValue is int)
                {
                    value = ((int)savedValue != 0);
                }
                else
                {
                    value = (bool)savedValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Copies each saved login parameter into the connection controller singleton. Each call
        /// passes the controller's current value as the fallback, so a setting that was never saved
        /// keeps its existing value. Nothing happens when isolated storage is unavailable. The
        /// serialized host connection settings are also kept in
        /// m_OriginalSerializedHostConnectionSettings before being assigned to the controller.
        /// </summary>
        public void LoadSavedConnectionParameters()
        {
            if (ApplicationSettingsHelper.IsIsolatedStorageAvailable(false))
            {
                DataHubConnectionController dataHubConnectionController = DataHubConnectionController.Instance;
                dataHubConnectionController.WebPort = LoadSavedPropertyInt(AppPropKey_LastLoginWebPort, dataHubConnectionController.WebPort);
                dataHubConnectionController.Port = LoadSavedPropertyInt(AppPropKey_LastLoginDataPort, dataHubConnectionController.Port);
                dataHubConnectionController.IsWebHttps = LoadSavedPropertyBool(AppPropKey_LastLoginIsHttps, dataHubConnectionController.IsWebHttps);
                dataHubConnectionController.IsSsl = LoadSavedPropertyBool(AppPropKey_LastLoginIsSsl, dataHubConnectionController.IsSsl);
                dataHubConnectionController.IsWebSocket = LoadSavedPropertyBool(AppPropKey_LastLoginIsWebSocket, dataHubConnectionController.IsWebSocket);
                dataHubConnectionController.AcceptUntrustedCert = LoadSavedPropertyBool(AppPropKey_LastLoginAcceptUntrustedCerts, dataHubConnectionController.AcceptUntrustedCert);
                dataHubConnectionController.Host = LoadSavedPropertyString(AppPropKey_LastLoginHostName, dataHubConnectionController.Host);
                dataHubConnectionController.Organization = LoadSavedPropertyString(AppPropKey_LastLoginOrganization, dataHubConnectionController.Organization);
                dataHubConnectionController.Username = LoadSavedPropertyString(AppPropKey_LastLoginUsername, dataHubConnectionController.Username);
                dataHubConnectionController.RecentHostsAsDelimited = LoadSavedPropertyString(AppPropKey_RecentHosts, dataHubConnectionController.RecentHostsAsDelimited);
                m_OriginalSerializedHostConnectionSettings = LoadSavedPropertyString(AppPropKey_ConnectionSettings, dataHubConnectionController.SerializedHostConnectionSettings);
                dataHubConnectionController.SerializedHostConnectionSettings = m_OriginalSerializedHostConnectionSettings;

                // Called after every property has been assigned, so the check sees the complete
                // loaded set rather than a partial one.
                dataHubConnectionController.CheckConnectionSettings();
            }
        }

        /// <summary>
        /// this method performs an action only when the conditions are right which are that BOTH of the following events have occurred
        /// - initialization is complete
        /// - the branding data and the login page have been loaded
        /// </summary>
        private void SwitchToLoginModeWhenReady()
        {
            // m_SwitchToLoginModeAlreadyCalled makes this a one-shot. Called after the later of
            // the two readiness flags is set, it performs the switch; every later call does
            // nothing.
            if (m_InitializationIsComplete && m_BrandingDataAndLoginPageLoaded && !m_SwitchToLoginModeAlreadyCalled)
            {
                // if a login is required AND the login credentials are all set then we will attempt auto login.
                if ((DataHubConnectionController.ConnectionResult.OK == DataHubConnectionController.Instance.ConnectionSettingsResult) && DataHubConnectionController.Instance.AreAllRequiredCredentialsSet())
                {
                    // Auto login is taken only when the connection settings result is OK and all
                    // required credentials are present. Otherwise the user is shown the login
                    // editor mode.
                    DataHubConnectionController.Instance.StartLogin();
                }
                else
                {
                    this.SetEditorMode(EditorModes.Login);
                }
                // Set on both paths, so neither an auto login nor the login screen is started a
                // second time.
                this.m_SwitchToLoginModeAlreadyCalled = true;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Timer callback that may arrive off the dispatcher's thread. In that case it re-posts
        /// itself with the same event data and returns. The re-posted call then passes CheckAccess
        /// and raises UpdateDelayTimerEvent on the dispatcher's thread.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void UpdateDelayTimerEventHandler(object eventdata)
        {
            if (!System.Windows.Threading.StaticDispatcher.CheckAccess())
            {
                System.Windows.Threading.StaticDispatcher.BeginInvoke(new System.Threading.TimerCallback(UpdateDelayTimerEventHandler), eventdata);
                return;
            }
            this.UpdateDelayTimerEvent?.Invoke(this, new EventArgs());
        }

        private void DrawingBackground_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HideAllContextMenus(true, false);   // we don't know why, but the drop-down subMenu positions get misaligned, so just close them. User can re-open.
            this.ApplyZoom();

            // The ScrollBar parts are looked up here because they can only be found in the visual
            // tree. If either bar is not found, the lookup is retried on the next size change.
            // Once both are hooked, the flag prevents further subscriptions; without it, each
            // resize would add another pair of Scroll handlers, and every scroll would raise the
            // event several times.
            if (!this.m_DrawingBackgroundScrollEventsHooked) { // only want to do this the first time
                // hook up to the scroll events here so that we can respond immediately rather than waiting for that timer tick.
                var horizontalScrollBar = DrawingBackground.FindVisualChild<ScrollViewer>(typeof(ScrollBar), "HorizontalScrollBar") as ScrollBar;
                var verticalScrollBar = DrawingBackground.FindVisualChild<ScrollViewer>(typeof(ScrollBar), "VerticalScrollBar") as ScrollBar;
                if ((horizontalScrollBar != null) && (verticalScrollBar != null))
                {
                    horizontalScrollBar.Scroll += new ScrollEventHandler(DrawingBackground_Scroll);
                    verticalScrollBar.Scroll += new ScrollEventHandler(DrawingBackground_Scroll);
                    this.m_DrawingBackgroundScrollEventsHooked = true;
                }
            }
        }

        /// <summary>
        /// Raises the viewable-area event once for each scroll step of either bar.
        /// </summary>
        private void DrawingBackground_Scroll(object sender, ScrollEventArgs e)
        {
            this.FireViewableAreaChangedEvent();
        }

        private void DrawingSurface_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ApplyZoom();
        }

        private void DrawingSurface_IsRunModeRequested(object sender, IsRunModeEventArgs e)
        {
            // Kiosk mode counts as run mode for the drawing surface, the same as in
            // SetDrawingBackgroundOverlay.
            e.IsRunMode = (this.ViewModel.CurrentEditorMode == EditorModes.Run || this.ViewModel.CurrentEditorMode == EditorModes.Kiosk);
        }

        /// <summary>
        /// Sets the input-blocking layers for one of four reasons and throws for any other value.
        /// None hides both covers, clears the cursor and restores hit testing. DraggingObject shows
        /// the view model's work area cover with a hand cursor but keeps LayoutRootCover hidden.
        /// Both Prohibit reasons show LayoutRootCover with a wait cursor.
        /// </summary>
        public void SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason reason)
        {
            Color themeShadowColor;

            switch (reason)
            {
                case WorkAreaCoverVisibilityReason.None:
                    {
                        this.ViewModel.IsWorkAreaCoverVisible = Visibility.Collapsed;
                        SetApplicationCursor(null);
                        this.LayoutRootCover.Visibility = Visibility.Collapsed;
                        this.DrawingSurface.ResetCoverRunModeHitTestVisible();

                        // A read-only page keeps a faint shadow overlay on the drawing background
                        // even after the cover is removed. The overlay uses the theme shadow color
                        // with alpha 64 of 255, about 25% opacity.
                        if (this.ViewModel.CurrentPage != null && this.ViewModel.CurrentPage.IsReadOnly)
                        {
                            themeShadowColor = (Color)Application.Current.Resources["ThemeShadowColor"];
                            const int ALPHA_VALUE = 64;
                            // Color is a value type, so setting A changes only this local copy and
                            // leaves the shared ThemeShadowColor resource unchanged. The same
                            // holds in the Prohibit case below.
                            themeShadowColor.A = Convert.ToByte(ALPHA_VALUE);

                            DrawingBackgroundOverlayCanvas.Background = new SolidColorBrush(themeShadowColor);
                            DrawingBackgroundOverlayCanvas.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.DrawingBackgroundOverlayCanvas.Visibility = Visibility.Collapsed;
                        }
                        break;
                    }
                case WorkAreaCoverVisibilityReason.DraggingObject:
                    {
                        this.ViewModel.IsWorkAreaCoverVisible = Visibility.Visible;
                        this.LayoutRootCover.Visibility = Visibility.Collapsed;
                        SetApplicationCursor(Cursors.Hand);
                        // Paired with ResetCoverRunModeHitTestVisible in the None case, which
                        // undoes this when the cover is hidden.
                        this.DrawingSurface.SetCoverRunModeHitTestVisible();

                        break;
                    }
                case WorkAreaCoverVisibilityReason.ProhibitUserInteraction:
                case WorkAreaCoverVisibilityReason.ProhibitUserInteractionLightCover:
                    {
                        // ProhibitUserInteraction uses alpha 128, about half opacity. The light cover uses 64,
                        // or a fully transparent cover when the configuration flag is set, so the
                        // cover still blocks input but does not dim the page.
                        if ((reason == WorkAreaCoverVisibilityReason.ProhibitUserInteractionLightCover) && Literals.Configuration.UI.DataHubWebViewMain.UseTransparentOverlayWhileLoadingPageInRunMode)
                        {
                            themeShadowColor = Colors.Transparent;
                        }
                        else 
                        {
                            themeShadowColor = (Color)Application.Current.Resources["ThemeShadowColor"];
                            themeShadowColor.A = Convert.ToByte((reason == WorkAreaCoverVisibilityReason.ProhibitUserInteraction) ? 128 : 64);
                        }

                        this.LayoutRootCover.Background = new SolidColorBrush(themeShadowColor);
                        this.LayoutRootCover.Visibility = Visibility.Visible;
                        SetApplicationCursor(Cursors.Wait);

                        break;
                    }
                default:
                    {
                        // A reason added to the enum without a case here fails at run time instead
                        // of leaving the covers in their previous state.
                        throw new Exception(string.Format("Unexpected reason ({0}).", reason.ToString()));
                    }
            }
        }

        /// <summary>
        /// With freeze true, renders the drawing background to a bitmap and shows it as an image on
        /// top. With freeze false, hides that image and, in run or kiosk mode, re-applies the run
        /// mode background. DrawingSurface_PageLoadComplete calls it with false.
        /// </summary>
        private void SetDrawingBackgroundOverlay(bool freeze)
        {
            // Computed before any swap, so the restore step knows whether the original background
            // was transparent. Only a SolidColorBrush of exactly Colors.Transparent counts; any
            // other brush is rendered as it is.
            bool drawingBackgroundIsTransparent = DrawingBackground.Background is SolidColorBrush && (DrawingBackground.Background as SolidColorBrush).Color == Colors.Transparent;
            // At 96 DPI, one pixel equals one WPF device-independent unit, so the bitmap's pixel
            // size matches the element's size. The int casts truncate: a 1024.6 by 768.3
            // background gives a 1024 by 768 bitmap.
            const int dpi = 96;

            if (freeze)
            {
                // RenderTargetBitmap will fail if the background is transparent, so force to LayoutRoot temporarily.
                if (drawingBackgroundIsTransparent) { DrawingBackground.Background = LayoutRoot.Background; }
                RenderTargetBitmap bitmap = new RenderTargetBitmap((int)DrawingBackground.ActualWidth, (int)DrawingBackground.ActualHeight, dpi, dpi, PixelFormats.Default);

                bitmap.Render(DrawingBackground);

                // Set it back to transparent now
                if (drawingBackgroundIsTransparent) { DrawingBackground.Background = new SolidColorBrush(Colors.Transparent); }

                DrawingBackgroundOverlayImage.Source = bitmap;
                // Reuses the background's RenderTransform, so the snapshot lines up with the
                // zoomed background it covers.
                DrawingBackgroundOverlayImage.RenderTransform = DrawingBackground.RenderTransform;

                DrawingBackgroundOverlayImage.Visibility = Visibility.Visible;
            }
            else
            {
                this.DrawingBackgroundOverlayImage.Visibility = Visibility.Collapsed;

                if (this.ViewModel.CurrentEditorMode == EditorModes.Run || this.ViewModel.CurrentEditorMode == EditorModes.Kiosk)
                {
                    this.ApplyRunModeBackground();
                }
            }
        }

        /// <summary>
        /// Any click on the work area cover calls ResetForNextOperation.
        /// </summary>
        private void WorkAreaCover_Clicked(object sender, MouseButtonEventArgs e)
        {
            this.ResetForNextOperation();
        }

        /// <summary>
        /// Records the last key pressed; DataHubWebViewMain_KeyUp acts only when the released key
        /// is this same key. For Shift, Ctrl and Alt, it also latches whether a drag was in
        /// progress at press time. Once set, the latch stays true through further presses,
        /// including auto-repeat, until KeyUp clears it.
        /// </summary>
        private void DataHubWebViewMain_KeyDown(object sender, KeyEventArgs e)
        {
            this.m_MostRecentKeyDown = e.Key;

            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    {
                        if (!this.m_MostRecentModifierKeyPressedWhileDragging)
                        {
                            this.m_MostRecentModifierKeyPressedWhileDragging = this.DrawingSurface.IsDragging();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Acts only in design mode. A lone Ctrl or Shift tap steers dynamic element capture: Ctrl
        /// ignores the current target element, and Shift resets the ignore list. A qualifying tap
        /// is one released with no modifiers still held and matching the last key pressed. Taps
        /// whose press latched an active drag are swallowed without action. Alt is not among the
        /// keys handled here.
        /// </summary>
        private void DataHubWebViewMain_KeyUp(object sender, KeyEventArgs e)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;

            if (this.ViewModel.CurrentEditorMode == EditorModes.Design)
            {
                // Keyboard.Modifiers is read after the release, so a single Ctrl tap sees None.
                // Releasing one key of a chord while another is still held is skipped.
                if ((e.Key == this.m_MostRecentKeyDown) && (modifiers == ModifierKeys.None))
                {
                    switch (e.Key)
                    {
                        case Key.LeftShift:
                        case Key.RightShift:
                        case Key.LeftCtrl:
                        case Key.RightCtrl:
                            {
                                if (this.m_MostRecentModifierKeyPressedWhileDragging)
                                {
                                    this.m_MostRecentModifierKeyPressedWhileDragging = false;
                                    e.Handled = true;
                                }
                                else if (!this.DrawingSurface.IsDragging())
                                {
                                    // Example: press Ctrl, press Shift, release Ctrl, release
                                    // Shift. The Ctrl release does not match the last key down,
                                    // and Shift is still held, so the flag becomes true. The final
                                    // Shift release matches and sees no modifiers, but because of
                                    // the flag it is marked handled without resetting the ignore
                                    // list.
                                    if (!this.m_IgnoreDynamicElementCaptureKeysUntilAllKeysReleased)
                                    {
                                        if (e.Key == Key.RightCtrl || e.Key == Key.LeftCtrl)
                                        {
                                            this.DrawingSurface.IgnoreCurrentTargetDynamicElementForCapture();
                                        }
                                        else if (e.Key == Key.RightShift || e.Key == Key.LeftShift)
                                        {
                                            this.DrawingSurface.ResetDynamicElementIgnoreListForCapture(true);
                                        }
                                    }
                                    e.Handled = true;
                                }
                                break;
                            }
                    }
                }

                // Evaluated after the switch, so it records this release's state for the next
                // KeyUp.
                this.m_IgnoreDynamicElementCaptureKeysUntilAllKeysReleased = (modifiers != ModifierKeys.None);
            }
        }

        /// <summary>
        /// Zooms to best fit, runs the script debug window toggle command with argument false when
        /// the command can execute, and hides the formatting toolbar.
        /// </summary>
        private void ExecuteUserStartupScript()
        {
            this.ApplyZoom(Zoom.ZoomBestFit);

            WebViewCommand command = this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ToggleScriptDebugWindow"];
            if (command.CanExecute(null))
            {
                command.Execute(false);
            }

            this.ViewModel.IsFormattingToolbarVisible = false;
        }

        public Resources.DynamicTextStrings DynamicTextStrings
        {
            get;
            set;
        }

        public Resources.DynamicTextStrings DynamicCommandTextStrings
        {
            get;
            set;
        }

        public Resources.DynamicTextStrings DynamicCommandToolTipStrings
        {
            get;
            set;
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideAllContextMenus(true, false);
        }

        private void LayoutRoot_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the layout root close the open context menus; a right click also moves
            // focus to FocusSurface.
            HideAllContextMenus(true, false);
            this.FocusSurface.Focus();
            // Marked handled so the right click does not route on to ancestor handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Turns the layout root red when a binding validation error is added and white when one is
        /// removed, and traces an error for both actions. The color follows the most recent event
        /// only; no count of outstanding errors is kept.
        /// </summary>
        private void LayoutRoot_BindingValidationError(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                LayoutRoot.Background = new SolidColorBrush(Colors.Red);
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                LayoutRoot.Background = new SolidColorBrush(Colors.White);
            }
            Trace.TraceError("LayoutRoot_BindingValidationError", true);
        }       

        private void StatusBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideAllContextMenus(true, false);
            this.FocusSurface.Focus();
        }

        private void StatusBar_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenu(sender, e);
        }

        /// <summary>
        /// Detaches the two menu item mouse handlers. Removing a handler that was never attached
        /// changes nothing, so calling this on an element that was never hooked is harmless.
        /// </summary>
        private void UnhookAllEvents(UIElement uielement, bool retainLoadedHandler)
        {
            uielement.MouseLeftButtonDown -= MenuItem_MouseLeftButtonDown;
            uielement.MouseRightButtonDown -= MenuItem_MouseRightButtonDown;
        }

        /// <summary>
        /// Marks the press handled so ancestor elements do not also act on it.
        /// </summary>
        private void MenuItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void MenuItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #region StatusBar_ToolBar
        private void Toolbar_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenu(sender, e);
        }

        #endregion

        #region LanguageChanged
        /// <summary>
        /// Logs a warning with the resource ID and culture and takes no other action.
        /// </summary>
        private void ResourceManagerHelper_MissingResource(object sender, ResourceManagerHelper.MissingResourceEventArgs e)
        {
            Trace.TraceWarning(string.Format("String resource ID '{0}' not found (culture='{1}').", e.ResourceId, e.Culture), true);
        }

        private void ResourceManagerHelper_ResourceFileError(object sender, ResourceManagerHelper.CultureFileEventArgs e)
        {
            Trace.TraceWarning(string.Format("Unable to load Language Support file ({0}) - '{1}' is not a recognized culture code.", e.Filename, e.CultureCode), true);
        }

        private void ResourceManagerHelper_LanguageContentChanged(object sender, ResourceManagerHelper.CultureEventArgs e)
        {
            // Make sure the active culture matches the one that was just changed
            if (e.Culture.Equals(System.Threading.Thread.CurrentThread.CurrentUICulture))
            {
                // Reapplies the language by passing the culture name, for example "fr-FR", to
                // COMMAND_ChangeLanguage. Change notifications for any other culture are ignored.
                WebViewCommand cmd = this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ChangeLanguage"];
                if (cmd.CanExecute(null))
                {
                    cmd.Execute(e.Culture.Name);
                }
            }
        }

        /// <summary>
        /// There are three outcomes. With nothing selected, the new culture is selected even if it
        /// is not in the item list. If it is in the list, it is selected. Otherwise the selection
        /// is cleared, so the button does not keep showing the previous language. The UI culture
        /// changed event is raised in every case.
        /// </summary>
        private void ResourceManagerHelper_UICultureChanged(object sender, ResourceManagerHelper.CultureEventArgs e)
        {
            // The String Language Support control is visible, and they
            // SelectLanguage might not have been set in time (like when
            // we initially see the splash screen), so we need to force
            // it to be set again to display it correctly.
            if (LanguageToolbarButton.SelectedItem == null)
            {
                LanguageToolbarButton.SelectedItem = e.Culture;
            }
            else if (LanguageToolbarButton.Items.Contains(e.Culture))
            {
                LanguageToolbarButton.SelectedItem = e.Culture;
            }
            else
            {
                LanguageToolbarButton.SelectedItem = null;
            }

            FireUICultureChangedEvent(e.Culture);
        }
        #endregion

        #region Logo Hyperlink Button

        private void LogoHyperlinkButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Since the logo hyperlink button content container is torn apart
            // in the style, we need to tie it to the hyperlink button content
            // container rather than reference the logos directly.
            this.LogoHyperlinkButtonImage = ((sender as GardeBex.HyperlinkButton).Content as Image);

            this.SetLogoHyperlinkButtonProperties();
        }

        /// <summary>
        /// Chooses the logo image and the link target. A branding logo image source takes
        /// precedence and is loaded asynchronously from a URL built by the connection controller;
        /// otherwise a bundled image is chosen by theme color. A branding URL likewise overrides
        /// the default link, and the final link is also used as the button's tooltip. Returns early
        /// while the button does not exist.
        /// </summary>
        private void SetLogoHyperlinkButtonProperties()
        {
            GardeBex.HyperlinkButton button = this.LogoHyperlinkButton;

            if (button == null)
            {
                return;
            }

            #region If a custom image source has been specified, use it

            string imageResourceNameToUse = string.Empty;
            if ((this.ViewModel.BrandingData != null) && !string.IsNullOrEmpty(this.ViewModel.BrandingData.LogoHyperlinkButtonImageSource))
            {
                imageResourceNameToUse = this.ViewModel.BrandingData.GetRootRelativeImageSource(this.ViewModel.BrandingData.LogoHyperlinkButtonImageSource);
                DataHubHelper.AsyncLoadImage(this.LogoHyperlinkButtonImage, "Source", new Uri(DataHubConnectionController.CreateDynamicURL(imageResourceNameToUse), UriKind.Absolute), false);
            }

            #endregion
            #region If not, use the appropriate default source

            else
            {
                // if any of the RGB on the theme colors have more blue than red plus green then
                // we assume it is the blue theme otherwise set it to the default (which is white).
                Color background = (Color)Application.Current.Resources["ThemeDarkColor"];
                Color backgroundMedium = (Color)Application.Current.Resources["ThemeMediumColor"];
                // A color counts as bluish when its blue exceeds red plus green. For example,
                // R=20, G=40, B=90 gives 90 > 60, so the reversed logo is used. R=60, G=60, B=100
                // gives 100 > 120, which is false, and then the medium color decides.
                if ((background.B > background.R + background.G)
                    || (backgroundMedium.B > backgroundMedium.R + backgroundMedium.G))
                {
                    // then it is a dark theme so go with the reversed logo
                    imageResourceNameToUse = ResourceManagerHelper.GetImagePath("Valrotia");
                }
                else
                {
                    // it is a light theme, so go with the transparent light colored logo
                    imageResourceNameToUse = ResourceManagerHelper.GetImagePath("ValrotiaTransparent");
                }

                // set the button image to the bitmap associated with the localized string in the resource file
                this.LogoHyperlinkButtonImage.Source = ImageHelper.CreateBitmapImage(this.LogoHyperlinkButtonImage, new Uri(imageResourceNameToUse, UriKind.Relative));

            }

            #endregion

            #region set the hyperlink url

            if ((this.ViewModel.BrandingData != null) && !string.IsNullOrEmpty(this.ViewModel.BrandingData.LogoHyperlinkButtonUrl))
            {
                // The branding URL must be an absolute URI; with UriKind.Absolute, a relative
                // string throws UriFormatException.
                button.NavigateUri = new Uri(this.ViewModel.BrandingData.LogoHyperlinkButtonUrl, UriKind.Absolute);
            }
            else
            {
                button.NavigateUri = new Uri("http://www.logo-link.example/", UriKind.Absolute);
            }

            // The "_blank" target opens the link in a new browser window or tab.
            button.TargetName = "_blank";
            ToolTipService.SetToolTip(button, button.NavigateUri.ToString());

            #endregion
        }
        #endregion

        #endregion

        #region Events

        #region Drawing Surface

        private void DrawingSurface_ElementSized(object sender, DynamicElementEventArgs e)
        {
            // Any resize marks the document dirty and refreshes the element sizes through
            // SetElementSizes.
            this.IsDirty = true;
            this.SetElementSizes();
        }

        private void DrawingSurface_NewElementSelected(object sender, EventArgs e)
        {
            // Selecting a new element and double-clicking an element both open the properties
            // view, whenever COMMAND_ViewProperties can execute.
            WebViewCommand command = this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewProperties"];

            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        private void DrawingSurface_ElementSelected(object sender, DynamicElementEventArgs e)
        {
            // Resets the property explorer timer, applies the new selection and size, and then
            // refreshes the page status indicator.
            this.ResetPropertyExplorerUpdateTimer(false);
            this.SetSelected(e.element, e.selections, e.size, true);
            RefreshPageStatusIndicator();
        }

        private void DrawingSurface_SelectedElementsStartedMoving(object sender, EventArgs e)
        {
            // Start of a move. The selection and each selected element's position go into a new
            // MoveCommand, held in _moveCommand until the matching finish event. The element list
            // comes from m_AllSelections, while the positions come from
            // DrawingSurface.SelectedElements.
            this._moveCommand = new MoveCommand { CurrentCanvas = this.DrawingSurface };
            this._moveCommand.PreExecuteElements = new ObservableCollection<DynamicElement>(this.m_AllSelections);
            this._moveCommand.PreExecuteElementPositions = this._moveCommand.GetElementPositions(this.DrawingSurface.SelectedElements);
        }

        private void DrawingSurface_SelectedElementsFinishedMoving(object sender, EventArgs e)
        {
            // Relies on DrawingSurface_SelectedElementsStartedMoving having created _moveCommand
            // for this same gesture. Each element's Left, Right, Top and Bottom after the move are
            // recorded.
            _moveCommand.PostExecuteElementPositions = new Dictionary<DynamicElement, global::DataHubWebView.Core.Position>();

            foreach (DynamicElement selectedElement in this.DrawingSurface.SelectedElements)
            {
                var elementPosition = new global::DataHubWebView.Core.Position(Canvas.GetLeft(selectedElement), Canvas.GetRight(selectedElement), Canvas.GetTop(selectedElement), Canvas.GetBottom(selectedElement));
                // Dictionary.Add throws on a duplicate key, so each element may appear only once
                // in SelectedElements.
                _moveCommand.PostExecuteElementPositions.Add(selectedElement, elementPosition);
            }

            // The redo stack is cleared before the push, because redo entries recorded before this
            // move no longer apply once a new action is on the undo stack.
            this.ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.RedoStack.Clear();
            this.ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.UndoStack.Push(_moveCommand);
        }

        private void DrawingSurface_SelectedElementsStartedResizing(object sender, EventArgs e)
        {
            // Same pattern as moving, but records each element's Width and Height as well as its
            // four Canvas offsets. The element list comes from
            // m_DrawingSurfaceSelectedControlsForInfoBar.
            this._resizeCommand = new ResizeCommand { CurrentCanvas = this.DrawingSurface };
            this._resizeCommand.PreExecuteElements = new ObservableCollection<DynamicElement>(this.m_DrawingSurfaceSelectedControlsForInfoBar);
            this._resizeCommand.PreExecuteElementSizes = new Dictionary<DynamicElement, Size>();
            this._resizeCommand.PreExecuteElementPositions = new Dictionary<DynamicElement, global::DataHubWebView.Core.Position>();

            foreach (DynamicElement element in this._resizeCommand.PreExecuteElements)
            {
                var size = new Size(element.Width, element.Height);
                this._resizeCommand.PreExecuteElementSizes.Add(element, size);

                var position = new global::DataHubWebView.Core.Position(Canvas.GetLeft(element), Canvas.GetRight(element), Canvas.GetTop(element), Canvas.GetBottom(element));
                this._resizeCommand.PreExecuteElementPositions.Add(element, position);
            }
        }

        private void DrawingSurface_SelectedElementsFinishedResizing(object sender, EventArgs e)
        {
            // Completes the pending ResizeCommand with the size and offsets after the resize,
            // taken from DrawingSurface.SelectedElements. It is then pushed for undo after the
            // redo stack is cleared, as in the move finish handler.
            this._resizeCommand.PostExecuteElementSizes = new Dictionary<DynamicElement, Size>();
            this._resizeCommand.PostExecuteElementPositions = new Dictionary<DynamicElement, global::DataHubWebView.Core.Position>();

            foreach (DynamicElement selectedElement in this.DrawingSurface.SelectedElements)
            {
                var size = new Size(selectedElement.Width, selectedElement.Height);
                this._resizeCommand.PostExecuteElementSizes.Add(selectedElement, size);

                var elementPosition = new global::DataHubWebView.Core.Position(Canvas.GetLeft(selectedElement), Canvas.GetRight(selectedElement), Canvas.GetTop(selectedElement), Canvas.GetBottom(selectedElement));
                this._resizeCommand.PostExecuteElementPositions.Add(selectedElement, elementPosition);
            }

            this.ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.RedoStack.Clear();
            this.ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.UndoStack.Push(_resizeCommand);
        }

        private void DrawingSurface_ElementDeleted(object sender, DynamicElementEventArgs e)
        {
            // Removes the deleted element's configuration from the current layout's children, so
            // it is no longer part of the page definition.
            this.ViewModel.CurrentInterfaceLayout.Children.Remove(e.element.EditableObjectConfig);
            RefreshPageStatusIndicator();
        }

        private void DrawingSurface_ElementDoubleClicked(object sender, DynamicElementEventArgs e)
        {
            WebViewCommand command = this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewProperties"];

            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        private void DrawingSurface_PlatformSupportChanged(object sender, EventArgs e)
        {
            // The control list is rebuilt whenever the drawing surface reports a change in
            // platform support.
            RefreshControlList();
        }

        #region Page Load Events

        private void DrawingSurface_PagePropertiesChanged(object sender, EventArgs e)
        {
            // The property explorer description is refreshed only when the page layout itself is
            // the object being inspected.
            if (m_PropertyExplorerCurrentObject is InterfaceLayout)
            {
                UpdatePropertyExplorerSelectedObjectTypeAndDescription(m_PropertyExplorerCurrentObject);
            }

            // Sets NeedSizeUpdate and re-applies zoom, caches the canvas properties from the
            // sending EditCanvas, and updates the WV.PageName and WV.PageDescription script
            // variables.
            this.NeedSizeUpdate = true;
            this.ApplyZoom();
            this.ViewModel.CurrentCanvasProperties = (sender as EditCanvas).GetCanvasProperties();
            ScriptHelper.SetDynamicVariable("WV.PageName", DrawingSurface.PageName, true);
            ScriptHelper.SetDynamicVariable("WV.PageDescription", DrawingSurface.PageDescription, true);
        }

        private void DrawingSurface_PageLoadStarted(object sender, EventArgs e)
        {
            // PageLoadStartedScript runs first. The page data entries are then published as global
            // script variables, so later scripts such as PageLoadCompleteScript can read them.
            this.ExecutePageScript(this.ViewModel.CurrentInterfaceLayout.PageLoadStartedScript, "PageLoadStartedScript");
            this.DeclarePageDataScriptVariables();
        }

        private void DrawingSurface_PageLoadReadyToBind(object sender, EventArgs e)
        {
        }

        private void DrawingSurface_PageLoadComplete(object sender, EventArgs e)
        {
            // End of a page load. The pending-load flags are cleared and the render time is
            // stamped. The wait dialog is closed only if a page load has been requested at least
            // once. The cover and the frozen snapshot are removed, and data point updates are set
            // for the current mode.
            m_LoadPageRequested = false;
            m_DefaultPageRequestedForFirstTime = false;

            this.ViewModel.PageInfo.PageRendered = DateTime.Now;
            this.RefreshPageStatusIndicator();

            if (m_LoadPageCalledAtLeastOnce)
            {
                CloseWaitDialog();
            }

            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
            SetDrawingBackgroundOverlay(false);
            this.EnableOrDisableDataPointUpdatesBasedOnEditorMode(null);

            // The complete script runs last, after the cover and snapshot are gone and data point
            // updates are set.
            this.ExecutePageScript(this.ViewModel.CurrentInterfaceLayout.PageLoadCompleteScript, "PageLoadCompleteScript");
        }

        private void DeclarePageDataScriptVariables()
        {
            // Each key of the page data dictionary becomes a global script variable of the same
            // name. Nothing is declared when there is no current page, or when PageData is null or
            // empty.
            if ((this.ViewModel.CurrentPage != null) && !string.IsNullOrEmpty(this.ViewModel.CurrentPage.PageData))
            {
                var PageDataDictionary = this.ViewModel.CurrentPage.GetPageDataAsDictionary();
                foreach (var key in PageDataDictionary.Keys)
                {
                    ScriptHelper.SetGlobalVariable(key, PageDataDictionary[key]);
                }
            }
        }
        #endregion

        #region Shortcut Key Events

        /// <summary>
        /// Execute user scripts assigned to page-level shortcut key
        /// </summary>
        public void ExecuteShortcutKeyScripts(ShortcutKeyEventArgs e)
        {
            // Two optional regular expression filters apply to the shortcut key string.
            // ShortcutKeyFilterPattern gates everything, and ShortcutKeyPatternToHandleHere gates
            // only the page script; an empty pattern counts as a match. Controls are notified
            // whenever the first filter passes, even if the page script is skipped. Both patterns
            // ignore case and unescaped whitespace, so a pattern written "Ctrl + S" matches
            // "Ctrl+S". Nothing happens without a current layout or event args.
            if (this.ViewModel.CurrentInterfaceLayout != null && e != null)
            {
                if (string.IsNullOrEmpty(this.ViewModel.CurrentInterfaceLayout.ShortcutKeyFilterPattern)
                    || Regex.IsMatch(e.ShortcutKey, this.ViewModel.CurrentInterfaceLayout.ShortcutKeyFilterPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace))
                {
                    if (string.IsNullOrEmpty(this.ViewModel.CurrentInterfaceLayout.ShortcutKeyPatternToHandleHere)
                        || Regex.IsMatch(e.ShortcutKey, this.ViewModel.CurrentInterfaceLayout.ShortcutKeyPatternToHandleHere, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace))
                    {
                        this.ExecutePageScript(this.ViewModel.CurrentInterfaceLayout.ShortcutKeyPressedScript, "ShortcutKeyPressedScript", e);
                    }

                    this.DrawingSurface.NotifyAllControlsShortcutKeyPressed(e);
                }
            }
        }

        #endregion
        #region generic script execution logic

        /// <summary>
        /// Compiles scriptText against the drawing surface under the given label, fires it with
        /// eventArgs, and disposes it. Returns the compile exception, or null for an empty script
        /// or a successful compile. Callers in this file ignore the returned value.
        /// </summary>
        private Exception ExecutePageScript(string scriptText, string label = null, EventArgs eventArgs = null)
        {
            Exception exception = null;
            if (!string.IsNullOrEmpty(scriptText))
            {
                var scriptExpression = ScriptHelper.CreateScript(this.DrawingSurface, label, scriptText, false);
                ScriptHelper.FireEvent(scriptExpression, eventArgs);
                // CompileException is read before Dispose, so the result is taken from the script
                // while it is still live.
                exception = scriptExpression.CompileException;

                scriptExpression.Dispose();
            }
            return (exception);
        }
        #endregion
        #region End Shortcut Key Events

        private void DrawingSurface_CommandStateChanged(object sender, CommandEventArgs e)
        {
            // A change in command state also refreshes the element sizes.
            this.SetElementSizes();
        }

        private void DrawingSurface_CommandRequested(object sender, CommandRequestedEventArgs e)
        {
            // Command requests from the drawing surface are passed unchanged to
            // ProcessRequestedCommand, along with the original sender.
            this.ProcessRequestedCommand(sender, e);
        }
        #endregion

        #endregion

        #endregion 
    }
}
