/*
 * Routes status, warning and error text to trace logs, two status bars and popup dialogs, shows
 * and hides the control's context menus, and funnels every popup dialog request through a
 * timer-driven queue. Status text comes in through the Say* helpers to RenderStatusMessage. That
 * method moves to the dispatcher thread, traces the message and writes it to the application or
 * connection bar. It then restarts a per-bar clear timer and, for errors or flagged warnings,
 * requests a popup. Every ShowMessageBox and ShowPopupDialog overload ends in
 * ShowPopupDialogAsync_Common, which enqueues a PopupDialogProperties; a 100 ms DispatcherTimer
 * then takes one request at a time, guarded by m_PopupDialogIsBusy, and may skip it in Run or
 * Kiosk mode when running silently. Context menus share m_CurrentContextMenu and
 * m_CurrentContextElement, which ShowContextMenu sets and HideAllContextMenus clears, while dialog
 * result callbacks look up and execute named commands on the current edit canvas.
 */
#region [ Using Statements ]

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Web;

using Scripting.SSharp;
using Scripting.SSharp.Runtime;

using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.Literals.Configuration;
using Valrotia.DataHubWebView.Literals.Configuration.UI;
using Valrotia.DataHubWebView.Resources;

#endregion [ Using Statements ]

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData, global::DataHubWebView.IWebViewMain
    {
        #region [ Status Message Management ]
        /// <summary>
        /// Central sink for status text from the Say* helpers. Severity decides the trace level and
        /// whether a popup is requested; type decides which trace log and which status bar get the
        /// message and which clear timer restarts.
        /// </summary>
        private void RenderStatusMessage(string message, Valrotia.DataHubWebView.StatusType type, Valrotia.DataHubWebView.StatusSeverity severity, bool ensureUserNotified = false)
        {
            // Callers off the UI thread are re-posted to the dispatcher with the same arguments;
            // BeginInvoke returns at once, so in that case the message is rendered later, not
            // before this call returns.
            if (!StaticDispatcher.CheckAccess())
            {
                StaticDispatcher.BeginInvoke(new RenderStatusMessageDelegate(RenderStatusMessage), message, type, severity, ensureUserNotified);
                return;
            }

            // Maps StatusSeverity to the trace enum by member name. If no trace member has that
            // name, TryParse fails and parsedSeverity holds that enum's default value; the result
            // is not checked.
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceMessageSeverity parsedSeverity;
            Enum.TryParse<Valrotia.DataHubWebView.Diagnostics.Trace.TraceMessageSeverity>(severity.ToString(), out parsedSeverity);

            if (!string.IsNullOrEmpty(message))
            {
                // Tracing happens only for non-empty text, and an unknown StatusType throws here
                // only in that case, so an empty message with an unexpected type passes on without
                // an exception.
                switch (type)
                {
                    case StatusType.General:
                        Valrotia.DataHubWebView.Diagnostics.Trace.TraceApplicationStatus(message, parsedSeverity);
                        break;

                    case StatusType.ToolTip:
                        // Tooltips are traced only when configuration asks for it, and then always
                        // at Information level whatever severity was passed.
                        if (Valrotia.DataHubWebView.Literals.Configuration.Diagnostics.Trace.SaveToolTipsAsApplicationStatusMessages)
                        {
                            Valrotia.DataHubWebView.Diagnostics.Trace.TraceApplicationStatus(message, Valrotia.DataHubWebView.Diagnostics.Trace.TraceMessageSeverity.Information);
                        }
                        break;

                    case StatusType.Connection:
                        Valrotia.DataHubWebView.Diagnostics.Trace.TraceConnectionStatus(message, parsedSeverity);
                        break;

                    case StatusType.FileIO:
                        Valrotia.DataHubWebView.Diagnostics.Trace.TraceConnectionStatus(message, parsedSeverity);
                        break;

                    default:
                        throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), type.ToString()));
                }
            }

            // An empty ToolTip message is the only empty text allowed through. It
            // blanks the application status bar, for example when a tooltip goes away. A null
            // message does not pass.
            if (!string.IsNullOrEmpty(message) || (type == StatusType.ToolTip && message == String.Empty))
            {
                switch (type)
                {
                    case StatusType.General:
                    case StatusType.ToolTip:
                        // General and ToolTip share the application status bar, so a tooltip
                        // overwrites a general message and vice versa.
                        this.ApplicationStatusBar.Text = message;
                        break;

                    // FileIO has no case here, so it is traced but never shown in a
                    // status bar.
                    case StatusType.Connection:
                        // Connection text reaches its bar only when ShowConnectionStatusText is
                        // configured on; it has already been traced above either way.
                        if (Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.ShowConnectionStatusText)
                        {
                            this.ConnectionStatusBar.Text = message;
                        }
                        break;
                }
            }

            // The clear timer restarts even for null or empty messages, so every call pushes back
            // the clearing of the matching bar.
            ResetClearStatusBarTimer(type);

            // Errors always request a popup, warnings only when ensureUserNotified is set, and
            // Information never does. E.g. SayWarning passes false, so its warning is traced and
            // shown in the bar but raises no dialog.
            bool ensurePopup = severity == StatusSeverity.Error || (severity == StatusSeverity.Warning && ensureUserNotified);

            // In Run or Kiosk mode, running silently suppresses the popup. Other modes always
            // show it.
            if ((ViewModel.CurrentEditorMode == EditorModes.Run) || (ViewModel.CurrentEditorMode == EditorModes.Kiosk))
            {
                // E.g. an Error in Run mode with IsConfiguredToRunSilently true ends with
                // ensurePopup false; the same Error in any other editor mode keeps it true.
                ensurePopup &= (!IsConfiguredToRunSilently);
            }

            if (ensurePopup)
            {
                DialogIconType iconType = (severity == StatusSeverity.Error) ? DialogIconType.Error : DialogIconType.Warning;
                // The message text goes in as the dialog caption with no separate message, and the
                // request is modal, synchronous, critical and marked showImmediately, so it jumps
                // ahead of every pending dialog. It does not override running silently, so the
                // queue can still skip it.
                ShowPopupDialogAsync(GetMessageBoxTitleForErrorMessage(type, severity), message, null, iconType, DialogContentType.None, null, DialogButtons.OK, default(Object), true, false, default(Object), true, true, default(System.Action<object>), false, default(System.Action<object>));
            }

        }

        /// <summary>
        /// Builds the title of a trace history dialog from a format resource, a per-type label
        /// looked up by the enum name, and a keyword resource; e.g. type Trace uses the label key
        /// LABEL_MessageTypeTrace.
        /// </summary>
        private string GetDialogTitleForTraceMessageHistory(Valrotia.DataHubWebView.Diagnostics.Trace.TraceMessageType messageType)
        {
            string caption = ResourceManagerHelper.GetResourceTextString("FORMATSTRING_DialogTitleTraceHistory");

            string formattedMessageType = ResourceManagerHelper.GetResourceTextString("LABEL_MessageType" + messageType.ToString());

            string formattedHistoryKeyword;
            // Only the Trace message type gets the formatted version and build date appended to
            // its title.
            if (messageType == Valrotia.DataHubWebView.Diagnostics.Trace.TraceMessageType.Trace)
            {
                formattedHistoryKeyword = ResourceManagerHelper.GetResourceTextString("KEYWORD_History");
                return string.Format(caption, formattedMessageType, formattedHistoryKeyword) + @" - " + AssemblyHelper.GetFormattedVersionAndBuildDate(false);
            }

            formattedHistoryKeyword = ResourceManagerHelper.GetResourceTextString("KEYWORD_StatusHistory");
            return string.Format(caption, formattedMessageType, formattedHistoryKeyword);
        }

        private string GetDialogCaptionForTraceMessageHistory(Enum type)
        {
            return ResourceManagerHelper.GetResourceTextString("CAPTION_TraceMessageHistory");
        }

        /// <summary>
        /// Passing an empty severity makes the severity label key the bare prefix
        /// LABEL_MessageSeverity, so wait dialogs get a title without a specific severity word.
        /// </summary>
        private string GetMessageBoxTitleForWaitMessage(StatusType type)
        {
            return GetMessageBoxTitleForErrorMessage(type, string.Empty);
        }

        private string GetMessageBoxTitleForErrorMessage(StatusType type, StatusSeverity severity)
        {
            return GetMessageBoxTitleForErrorMessage(type, severity.ToString());
        }

        /// <summary>
        /// Fills the FORMATSTRING_MessageBoxTitleErrorMessage resource with the application title,
        /// a type label and a severity label, each looked up by appending a name to a key prefix;
        /// e.g. Connection and Error give LABEL_MessageTypeConnection and
        /// LABEL_MessageSeverityError.
        /// </summary>
        private string GetMessageBoxTitleForErrorMessage(StatusType type, string severity)
        {
            string caption = ResourceManagerHelper.GetResourceTextString("FORMATSTRING_MessageBoxTitleErrorMessage");

            string formattedApplicationTitle = GetApplicationTitle();
            string formattedMessageType = ResourceManagerHelper.GetResourceTextString("LABEL_MessageType" + type.ToString());
            string formattedMessageSeverity = ResourceManagerHelper.GetResourceTextString("LABEL_MessageSeverity" + severity);

            return string.Format(caption, formattedApplicationTitle, formattedMessageType, formattedMessageSeverity);
        }

        /// <summary>
        /// Each pair of types shares one lazily created DispatcherTimer: General and ToolTip clear
        /// the application bar, Connection and FileIO clear the connection bar. Any other type
        /// value starts no timer.
        /// </summary>
        private void ResetClearStatusBarTimer(Valrotia.DataHubWebView.StatusType type)
        {
            switch (type)
            {
                case Valrotia.DataHubWebView.StatusType.General:
                case Valrotia.DataHubWebView.StatusType.ToolTip:
                    if (m_ClearApplicationStatusTimer == null)
                    {
                        m_ClearApplicationStatusTimer = new System.Windows.Threading.DispatcherTimer();
                        // The interval is read from configuration here, when the timer is first
                        // created.
                        m_ClearApplicationStatusTimer.Interval = System.TimeSpan.FromSeconds(Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.SecondsBeforeClearingApplicationStatusText);
                        m_ClearApplicationStatusTimer.Tick += new EventHandler(ApplicationStatusTimer_Tick);
                    }

                    // Stop then Start restarts the countdown, so the text stays for the full
                    // configured interval after the latest message rather than after the first
                    // one.
                    m_ClearApplicationStatusTimer.Stop();
                    m_ClearApplicationStatusTimer.Start();
                    break;

                case Valrotia.DataHubWebView.StatusType.Connection:
                case Valrotia.DataHubWebView.StatusType.FileIO:
                    if (m_ClearConnectionStatusTimer == null)
                    {
                        m_ClearConnectionStatusTimer = new System.Windows.Threading.DispatcherTimer();
                        m_ClearConnectionStatusTimer.Interval = TimeSpan.FromSeconds(Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.SecondsBeforeClearingConnectionStatusText);
                        m_ClearConnectionStatusTimer.Tick += new EventHandler(ConnectionStatusTimer_Tick);
                    }

                    m_ClearConnectionStatusTimer.Stop();
                    m_ClearConnectionStatusTimer.Start();
                    break;
            }

        }

        /// <summary>
        /// Fires once per restart: it blanks the bar and stops the timer, so the bar stays empty
        /// until the next message starts it again.
        /// </summary>
        private void ApplicationStatusTimer_Tick(object sender, EventArgs e)
        {
            this.ApplicationStatusBar.Text = String.Empty;
            m_ClearApplicationStatusTimer.Stop();
        }

        private void ConnectionStatusTimer_Tick(object sender, EventArgs e)
        {
            this.ConnectionStatusBar.Text = string.Empty;
            m_ClearConnectionStatusTimer.Stop();
        }

        /// <summary>
        /// The Say* overloads default to the General type and always pass ensureUserNotified false,
        /// so of these only SayError can raise a popup.
        /// </summary>
        private void SayMessage(string message)
        {
            SayMessage(message, StatusType.General);
        }

        private void SayMessage(string message, StatusType type)
        {
            RenderStatusMessage(message, type, StatusSeverity.Information, false);
        }

        private void SayWarning(string message)
        {
            SayWarning(message, StatusType.General);
        }

        private void SayWarning(string message, StatusType type)
        {
            RenderStatusMessage(message, type, StatusSeverity.Warning, false);
        }

        private void SayError(string message)
        {
            SayError(message, StatusType.General);
        }

        private void SayError(string message, StatusType type)
        {
            RenderStatusMessage(message, type, StatusSeverity.Error, false);
        }

        #endregion [ Status Message Management ]

        #region [ Context Menu Mangement ]

        public void ShowContextMenu(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Converts the mouse position to coordinates relative to the application's main
            // window, which the other overload expects.
            ShowContextMenu(sender, e.GetPosition(System.Windows.Application.Current.MainWindow));
        }

        /// <summary>
        /// Opens the menu mapped to the element the user clicked. Any open menu is hidden first, so
        /// at most one is visible; in Kiosk mode that hiding is all that happens.
        /// </summary>
        public void ShowContextMenu(object sender, System.Windows.Point windowRelativePosition)
        {
            HideAllContextMenus(true);
            if (ViewModel.CurrentEditorMode == EditorModes.Kiosk)
            {
                return;
            }

            // A sender that is not a FrameworkElement ends the call with no menu and the stored
            // element left null.
            m_CurrentContextElement = sender as System.Windows.FrameworkElement;
            if (m_CurrentContextElement == null)
            {
                return;
            }

            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose("Element Name=" + m_CurrentContextElement.Name);
            // The checks are independent ifs, so if an element matched more than one, the last
            // match would win; m_CurrentContextMenu starts null here because HideAllContextMenus
            // cleared it above.
            if (m_CurrentContextElement.Equals(this.DrawingSurface))
            {
                m_CurrentContextMenu = cmDrawingSurface;
            }

            if (m_CurrentContextElement.Equals(this.ConnectionStatusBarContainer))
            {
                m_CurrentContextMenu = cmConnectionStatus;
            }

            if ((m_CurrentContextElement.Equals(this.ToolbarBackground)) || (m_CurrentContextElement.Equals(this.ToolbarContainer)))
            {
                m_CurrentContextMenu = cmToolbarVisibility;
            }

            if ((m_CurrentContextElement.Equals(this.ControlToolbarBackground)) || (m_CurrentContextElement.Equals(this.ControlToolbarContainer)))
            {
                m_CurrentContextMenu = cmControlToolbarVisibility;
            }

            if (m_CurrentContextElement.Equals(this.ViewModel.ParameterPickerTargetDynamicElement))
            {
                m_CurrentContextMenu = cmParameterPicker;
            }

            // An element with no mapped menu is only logged; the canvas stays hidden.
            if (m_CurrentContextMenu == null)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(String.Format("No context menu defined for element (Element Name={0})", m_CurrentContextElement.Name));
                return;
            }

            // Position is set through Canvas attached properties, which place a menu hosted on
            // ContextMenuCanvas; ContextMenu_SizeChanged later pulls such a menu back inside
            // LayoutRoot if it overflows.
            m_CurrentContextMenu.SetValue(Canvas.LeftProperty, windowRelativePosition.X);
            m_CurrentContextMenu.SetValue(Canvas.TopProperty, windowRelativePosition.Y);

            this.ContextMenuCanvas.Visibility = Visibility.Visible;
            m_CurrentContextMenu.Visibility = Visibility.Visible;

            m_CurrentContextMenu.Measure(this.LayoutRoot.RenderSize);

            if (m_CurrentContextMenu.Equals(cmDrawingSurface) || m_CurrentContextMenu.Equals(cmParameterPicker))
            {
                // http://stackoverflow.com/questions/7265789/contextmenu-position-issue seems to suggest that the context menu placement doesn't work optimally if not placed relative to another element
                // i.e. attempting to place a context menu within a canvas fails.
                this.DrawingSurface.ContextMenu = m_CurrentContextMenu as System.Windows.Controls.ContextMenu;
                this.DrawingSurface.ContextMenu.IsOpen = true;

                // Converts the window-relative point into DrawingSurface coordinates for the
                // RelativePoint offsets; e.g. a click at (300, 200) in the window, with the
                // surface origin at (50, 80) in the window, gives offsets (250, 120).
                System.Windows.Point ttt = System.Windows.Application.Current.MainWindow.TranslatePoint(windowRelativePosition, this.DrawingSurface);

                System.Windows.Controls.ContextMenu cm = m_CurrentContextMenu as System.Windows.Controls.ContextMenu;
                cm.PlacementTarget = this.DrawingSurface;
                cm.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                cm.HorizontalOffset = ttt.X;
                cm.VerticalOffset = ttt.Y;
            }
        }

        /// <summary>
        /// A left click on the canvas backdrop, outside any menu, dismisses menus and forgets the
        /// clicked element.
        /// </summary>
        private void ContextMenuCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideAllContextMenus();
        }

        /// <summary>
        /// Keeps a canvas-hosted menu inside LayoutRoot whenever its size changes. E.g. Left 900
        /// with a new width of 200 in a LayoutRoot 1000 wide overflows by 100, so Left becomes 800;
        /// Top is handled the same way against the height. Senders that are not Menu controls are
        /// ignored.
        /// </summary>
        private void ContextMenu_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            System.Windows.Controls.Menu menuSender = sender as System.Windows.Controls.Menu;

            if (menuSender == null)
                return;

            double left = (double)menuSender.GetValue(Canvas.LeftProperty);
            double top = (double)menuSender.GetValue(Canvas.TopProperty);

            if ((left + e.NewSize.Width) > this.LayoutRoot.ActualWidth)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(String.Format("Shifting context menu left (Name={0})",menuSender.Name));
                menuSender.SetValue(Canvas.LeftProperty, this.LayoutRoot.ActualWidth - e.NewSize.Width);
            }

            if ((top + e.NewSize.Height) > this.LayoutRoot.ActualHeight)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(String.Format("Shifting context menu up (Name={0})",menuSender.Name));
                menuSender.SetValue(Canvas.TopProperty, this.LayoutRoot.ActualHeight - e.NewSize.Height);
            }
        }

        /// <summary>
        /// Hides the canvas and every Menu on it, plus Menu items one level inside them, but only
        /// when the canvas is visible or forceRehide is set. The current menu is cleared on every
        /// call; the clicked element only when clearCurrentContextElement is true.
        /// </summary>
        private void HideAllContextMenus(bool clearCurrentContextElement = true, bool forceRehide = false)
        {
            if (this.ContextMenuCanvas.Visibility == Visibility.Visible || forceRehide)
            {
                this.ContextMenuCanvas.Visibility = Visibility.Hidden;
                this.cmDrawingSurface.Visibility = Visibility.Hidden;

                foreach (System.Windows.FrameworkElement child in this.ContextMenuCanvas.Children)
                {
                    System.Windows.Controls.Menu childMenu = child as System.Windows.Controls.Menu;
                    if (childMenu != null)
                    {
                        childMenu.Visibility = Visibility.Hidden;

                        foreach (var subchild in childMenu.Items)
                        {
                            if (subchild != null && (subchild is System.Windows.Controls.Menu))
                            {
                                System.Windows.Controls.Menu subchildMenu = subchild as System.Windows.Controls.Menu;

                                subchildMenu.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
            }

            // Cleared on every call so that ShowContextMenu's null check starts fresh each time.
            m_CurrentContextMenu = null;

            if (clearCurrentContextElement)
                m_CurrentContextElement = null;
        }
        #endregion [ Context Menu Mangement ]

        #region   [ Helper methods that forward calls to ShowPopupDialog - To be consolidated through explicit method overload support in the future if/when moved ]
        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBox(string caption)
        {
            // Caption-only form: title and message are empty, and the chain ends as an information
            // dialog with an OK button.
            ShowMessageBox(string.Empty, caption, String.Empty);
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBox(string title, string caption, string message)
        {
            ShowMessageBox(title, caption, message, DialogIconType.Information);
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBox(string title, string caption, string message, DialogIconType icon)
        {
            ShowMessageBox(title, caption, message, icon, DialogButtons.OK);
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBox(string title, string caption, string message = null, DialogIconType icon = DialogIconType.Information, DialogButtons buttons = DialogButtons.OK)
        {
            // Goes through the async entry with isAsync false and no state. ShowMessageBoxAsync
            // defaults showImmediately and isCritical to false, so these requests wait behind
            // pending ones and are dropped if a sufficiently equal one is already waiting.
            ShowMessageBoxAsync(title, caption, message, icon, buttons, String.Empty, false, default(Object));
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBox(string title, string caption, string message, DialogIconType icon, DialogButtons buttons, string customButtonText)
        {
            ShowMessageBoxAsync(title, caption, message, icon, buttons, customButtonText, false, default(Object));
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowUnrecoverableErrorMessageBox(string title, string caption, string message)
        {
            // Unrecoverable errors ignore running silently and, being showImmediately, jump to the
            // front of the queue as a modal, critical, synchronous dialog.
            ShowPopupDialogAsync_OverrideRunSilently(title, caption, message, DialogIconType.UnrecoverableError, DialogContentType.None, default(Object), DialogButtons.OK, default(String), default(Object), true, false, default(Object), true, true, default(System.Action<object>));
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBoxAsync(string title, string caption, string message = null, DialogIconType icon = DialogIconType.Information, DialogButtons buttons = DialogButtons.OK, string customButtonText = null, bool isAsync = true, object asyncState = null, bool showImmediately = false, bool isCritical = false, System.Action<object> callback = default(System.Action<object>), System.Action<object> cancelCallback = default(System.Action<object>), System.Action<object> noCallback = default(System.Action<object>), System.Action<object> customCallback = default(System.Action<object>))
        {
            // customButtonText and customCallback map to the first custom button; the second and
            // third custom buttons and the dialog argument are left empty.
            this.ShowPopupDialogAsync(title, caption, message, icon, DialogContentType.None, default(Object), buttons, null, true, isAsync, asyncState, showImmediately, isCritical, callback, false, cancelCallback, noCallback, customButtonText, customCallback, default(string), default(System.Action<object>), default(string), default(System.Action<object>));
        }

        /// <summary>
        /// Shows the messageBox with the specified parameters.
        /// </summary>
        [PromoteAttribute(false)]
        public void ShowMessageBoxAsync_OverrideRunSilently(string title, string caption, string message, DialogIconType icon, DialogButtons buttons, string customButtonText, bool isAsync, object asyncState)
        {
            // Like ShowMessageBoxAsync but always modal, critical and showImmediately, and never
            // suppressed by running silently.
            this.ShowPopupDialogAsync_OverrideRunSilently(title, caption, message, icon, DialogContentType.None, default(Object), buttons, customButtonText, default(Object), true, isAsync, asyncState, true, true, default(System.Action<object>), false, default(System.Action<object>));
        }

        private void ShowPopupDialog(string caption)
        {
            ShowPopupDialog(String.Empty, caption, string.Empty);
        }

        private void ShowPopupDialog(string title, string caption, string message)
        {

            ShowPopupDialog(title, caption, message, DialogIconType.Information);
        }

        private void ShowPopupDialog(string title, string caption, string message, DialogIconType icon)
        {
            // The simple ShowPopupDialog forms end as modal, non-critical requests with an OK
            // button and no content source.
            ShowPopupDialog(title, caption, message, icon, DialogContentType.None, (object)null, DialogButtons.OK, string.Empty, true);
        }

        private void ShowPopupDialog(string title, string caption, string message, DialogIconType icon, DialogContentType contentType, object contentSource, DialogButtons buttons, bool isModal)
        {
            // Passes isAsync false and leaves showImmediately false, so the request takes its
            // place at the back of the queue.
            ShowPopupDialogAsync(title, caption, message, icon, contentType, contentSource, buttons, null, isModal, false, null);
        }

        private void ShowPopupDialog(string title, string caption, string message, DialogIconType icon, DialogContentType contentType, object contentSource, DialogButtons buttons, string customButtonText, bool isModal)
        {
            ShowPopupDialogAsync(title, caption, message, icon, contentType, contentSource, buttons, null, isModal, false, null, false, false, default(Action<object>), default(bool), default(Action<object>), default(Action<object>), customButtonText, default(Action<object>), default(string), default(Action<object>), default(string), default(Action<object>));
        }

        /// <summary>
        /// Entry for requests that respect running silently: it passes overrideRunSilently false,
        /// while the _OverrideRunSilently variant passes true and offers only one custom button.
        /// </summary>
        private void ShowPopupDialogAsync(string title, string caption, string message = null, DialogIconType icon = DialogIconType.Information, DialogContentType contentType = DialogContentType.None, object contentSource = null, DialogButtons buttons = DialogButtons.OK, object dialogArgument = null, bool isModal = true, bool isAsync = true, object asyncState = null, bool showImmediately = false, bool isCritical = false, System.Action<object> callback = null, bool showWaitCancelButton = false, System.Action<object> cancelCallback = null, System.Action<object> noCallback = null, string custom1ButtonText = null, System.Action<object> custom1Callback = null, string custom2ButtonText = null, System.Action<object> custom2Callback = null, string custom3ButtonText = null, System.Action<object> custom3Callback = null)
        {
            ShowPopupDialogAsync_Common(title, caption, message, icon, contentType, contentSource, buttons, dialogArgument, isModal, isAsync, asyncState, false, showImmediately, isCritical, callback, showWaitCancelButton, cancelCallback, noCallback, custom1ButtonText, custom1Callback, custom2ButtonText, custom2Callback, custom3ButtonText, custom3Callback);
        }

        private void ShowPopupDialogAsync_OverrideRunSilently(string title, string caption, string message, DialogIconType icon, DialogContentType contentType, object contentSource, DialogButtons buttons, string customButtonText, object dialogArgument, bool isModal, bool isAsync, object asyncState, bool showImmediately = false, bool isCritical = false, System.Action<object> callback = null, bool showWaitCancelButton = false, System.Action<object> customCallback = null)
        {
            ShowPopupDialogAsync_Common(title, caption, message, icon, contentType, contentSource, buttons, dialogArgument, isModal, isAsync, asyncState, true, showImmediately, isCritical, callback, showWaitCancelButton, null, null, customButtonText, customCallback, null, null, null, null);
        }

        /// <summary>
        /// Method to request display of a popup dialog.
        /// The dialog request is enqueued; a timer dequeues pending requests every 100 milliseconds.
        /// If showImmediately is true, the request is placed ahead of all other pending requests.
        /// Otherwise the request is only enqueued when no sufficiently equal request is already pending,
        /// to avoid unnecessary dialog repetition.
        /// </summary>
        private void ShowPopupDialogAsync_Common(string title, string caption, string message, DialogIconType icon, DialogContentType contentType, object contentSource, DialogButtons buttons, object dialogArgument, bool isModal, bool isAsync, object asyncState, bool overrideRunSilently = true, bool showImmediately = false, bool isCritical = false, System.Action<object> callback = null, bool showWaitCancelButton = false, System.Action<object> cancelCallback = null, System.Action<object> noCallback = null, string custom1ButtonText = null, System.Action<object> custom1Callback = null, string custom2ButtonText = null, System.Action<object> custom2Callback = null, string custom3ButtonText = null, System.Action<object> custom3Callback = null)
        {
            // The 100 ms DispatcherTimer, with a fresh queue, is created lazily on the first request.
            // The timer then runs for the rest of the control's life and polls the queue.
            if (m_ShowPopupDialogPendingQueueTimer == null)
            {
                // The queue is created together with the timer, so it exists before the first tick
                // reads it.
                m_ShowPopupDialogPendingQueue = new Queue<global::DataHubWebView.Core.PopupDialogProperties>();

                m_ShowPopupDialogPendingQueueTimer = new System.Windows.Threading.DispatcherTimer();
                m_ShowPopupDialogPendingQueueTimer.Interval = TimeSpan.FromMilliseconds(100);
                m_ShowPopupDialogPendingQueueTimer.Tick     += new EventHandler(ShowPopupDialogPendingQueue_Start);
                m_ShowPopupDialogPendingQueueTimer.Start();
            }

            // Every argument is captured in one PopupDialogProperties; the enqueue timestamp is
            // logged later beside the dequeue time to show how long the request waited.
            global::DataHubWebView.Core.PopupDialogProperties popParm = new global::DataHubWebView.Core.PopupDialogProperties(title, caption, message, icon, contentType, contentSource, buttons, dialogArgument, isModal, isAsync, asyncState, overrideRunSilently, showImmediately, isCritical, callback, showWaitCancelButton, cancelCallback, noCallback, custom1ButtonText, custom1Callback, custom2ButtonText, custom2Callback, custom3ButtonText, custom3Callback);
            popParm.enqueueTimestamp = DateTime.Now;

            // showImmediately rebuilds the queue with the new request first; e.g. pending [A, B]
            // plus a new C gives [C, A, B]. This path skips the duplicate check, so an equal
            // pending request stays as well.
            if (showImmediately)
            {
                global::DataHubWebView.Core.PopupDialogProperties[] backups = m_ShowPopupDialogPendingQueue.ToArray();
                m_ShowPopupDialogPendingQueue = new Queue<global::DataHubWebView.Core.PopupDialogProperties>();

                m_ShowPopupDialogPendingQueue.Enqueue(popParm);
                foreach (global::DataHubWebView.Core.PopupDialogProperties pdp in backups)
                {
                    m_ShowPopupDialogPendingQueue.Enqueue(pdp);
                }
            }
            else
            {
                // Otherwise the request is dropped when any pending one reports itself
                // SufficientlyEqualTo it; only requests still in the queue are compared, not one
                // already taken off it.
                if (!((m_ShowPopupDialogPendingQueue.ToList().Any(p => p.SufficientlyEqualTo(popParm)))))
                {
                    m_ShowPopupDialogPendingQueue.Enqueue(popParm);
                }
            }
        }

        /// <summary>
        /// Runs on every 100 ms tick and starts at most one dialog per tick. m_PopupDialogIsBusy
        /// blocks further dequeues while a dialog is in progress, and each early return below that
        /// follows setting the flag clears it again.
        /// </summary>
        private void ShowPopupDialogPendingQueue_Start(object sender, EventArgs e)
        {
            if (m_ShowPopupDialogPendingQueue.Count == 0)
            {
                return;
            }

            if (m_PopupDialogIsBusy)
            {
                return;
            }

            lock (m_ShowPopupDialogPendingQueue)
            {
                // Re-evaluate w/ lock synchronization.
                if (m_PopupDialogIsBusy)
                {
                    return;
                }

                if (m_ShowPopupDialogPendingQueue.Count == 0)
                {
                    return;
                }

                m_PopupDialogIsBusy = true;
            }

            // Recheck after the locked block; it logs an error and releases the busy flag instead
            // of dequeuing from an empty queue.
            if (m_ShowPopupDialogPendingQueue.Count == 0 || !m_PopupDialogIsBusy)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(string.Format("There should be work to do! Queue.Count={0}, m_PopupDialogIsBusy={1}", m_ShowPopupDialogPendingQueue.Count, m_PopupDialogIsBusy));
                m_PopupDialogIsBusy = false;
                return;
            }

            if(Valrotia.DataHubWebView.Diagnostics.Trace.TraceLoggingIsEnabled) Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose("Dequeueing call to ShowPopupDialog()");
            global::DataHubWebView.Core.PopupDialogProperties popParm = (global::DataHubWebView.Core.PopupDialogProperties)m_ShowPopupDialogPendingQueue.Dequeue();
            popParm.dequeueTimestamp = DateTime.Now;

            bool skipDialog = false; // Default to showing the dialog under normal conditions.

            // Dialogs are suppressed only in Run or Kiosk mode, only when running silently,
            // and only when the request has not set OverrideRunSilently. Question dialogs are kept
            // only when ForceNonInteractiveDialogsWhenRunningSilently is set. Every other icon is
            // skipped.
            if ((ViewModel.CurrentEditorMode == EditorModes.Run) || (ViewModel.CurrentEditorMode == EditorModes.Kiosk))
            {
                if (IsConfiguredToRunSilently && (popParm.OverrideRunSilently == false))
                {
                    // E.g. while running silently in Run mode without an override, an Information
                    // or Error request is skipped, and a Question request is shown only when
                    // ForceNonInteractiveDialogsWhenRunningSilently is true.
                    switch (popParm.Icon)
                    {
                        case (Valrotia.DataHubWebView.DialogIconType.Question):
                            skipDialog = !ForceNonInteractiveDialogsWhenRunningSilently;
                            break;

                        default:
                            skipDialog = true;
                            break;
                    }
                }
            }

            if (skipDialog)
            {
                // Skipped requests are still traced in full, and the busy flag is released so the
                // next tick can take the following request.
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(string.Format("Run Mode Dialog Skipped:\n{0}", popParm.ToString()));
                m_PopupDialogIsBusy = false;
                return;
            }
            else
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceInformation(string.Format("Dialog:\n{0}", popParm.ToString()));

                Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(String.Format("About to process queued call to ShowPopupDialog. Enqueued at {0}, dequeued at {1}", popParm.enqueueTimestamp.ToString(), popParm.dequeueTimestamp.ToString()));
            }

            // A wait dialog whose work has already finished by the time it is dequeued is dropped.
            if ((popParm.IsWaitDialog == true) && (m_WaitDialogIsNeeded == false))
            {
                // Cancel displaying the wait dialog, since the process has already completed:
                m_PopupDialogIsBusy = false;
                return;
            }

            // The busy flag stays set when the request is handed to the worker.
            ShowPopupDialogAsync_Worker(popParm);
        }
        #endregion [ Helper methods that forward calls to ShowPopupDialog - To be consolidated through explicit method overload support in the future if/when moved ]

        #region  [ Popup Callback Handling ]
        /// <summary>
        /// Opens trace filter configuration through the COMMAND_ConfigureTraceFilter command when
        /// it can run, and sets m_ReshowTraceHistoryWhenTraceFilterConfigurationCloses whether or
        /// not the command ran.
        /// </summary>
        private void MessageHistoryCallback(Object e)
        {
            global::DataHubWebView.WebViewCommand messageLogAndTraceConfigure = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ConfigureTraceFilter"];
            if (messageLogAndTraceConfigure.CanExecute(null))
            {
                messageLogAndTraceConfigure.Execute(null);
            }

            m_ReshowTraceHistoryWhenTraceFilterConfigurationCloses = true;
        }

        /// <summary>
        /// Runs a command named in a dialog result. The CommandArguments payload comes from the
        /// dialog view model's CallbackObject, or else from the AsyncState of a
        /// PopupDialogProperties stored there; a null or other argument yields no payload and
        /// nothing runs.
        /// </summary>
        private void ResultCallback(Object e)
        {
            global::DataHubWebView.Core.MessageBoxDialogViewModel dialogViewModel = e as global::DataHubWebView.Core.MessageBoxDialogViewModel;
            
            global::DataHubWebView.Core.CommandArguments callbackPayload = dialogViewModel?.CallbackObject as global::DataHubWebView.Core.CommandArguments;

            if (callbackPayload is null)
            {
                callbackPayload = (dialogViewModel?.CallbackObject as global::DataHubWebView.Core.PopupDialogProperties)?.AsyncState as global::DataHubWebView.Core.CommandArguments;
            }

            if (!(callbackPayload is null))
            {
                // The command name indexes the current canvas's command collection, and the
                // command runs only when CanExecute accepts the payload's parameter.
                global::DataHubWebView.WebViewCommand webViewCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[callbackPayload.CommandName];
                if (webViewCommand.CanExecute(callbackPayload.Parameter))
                {
                    webViewCommand.Execute(callbackPayload.Parameter);
                }
            }
         }
        #endregion  [ Popup Callback Handling ]
    }
}
