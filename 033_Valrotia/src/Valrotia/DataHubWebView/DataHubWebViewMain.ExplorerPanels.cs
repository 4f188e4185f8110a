/*
 * Wires the editor's explorer panels, message panels and a few shared dialogs to the view model.
 * Most handlers turn a UI gesture into a named command fetched from
 * ViewModel.CurrentEditCanvas.CanvasViewModel.Commands, and these lookups run the command only
 * when CanExecute agrees, so the real behaviour lives in those commands. Right-click handlers
 * follow one pattern: the button-down event selects the row or item under the pointer, and the
 * button-up event opens the context menu for that selection. The trace filter settings in
 * m_TraceFilterConfiguration are shared by the history and filter dialogs, created lazily by
 * either one, and replaced when the filter dialog saves. The messages panel shows m_MessageLog
 * through a filtered PagedCollectionView that is built once and refreshed afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AvalonDock.Layout;
using Valrotia.DataHub;
using Valrotia.DataHub.Extensions;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Controls.Helpers;
using static Valrotia.DataHubWebView.Diagnostics.Trace;
using Valrotia.DataHubWebView.Literals;
using Valrotia.Helper;
using DataHubWebView;
using DataHubWebView.Core;
using Ninject;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView {
    public partial class DataHubWebViewMain : UserControl, IWebViewMain, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData {
        #region Message Explorer
        /// <summary>
        /// Opens a history dialog over the global trace log and chooses which entries to include
        /// from messageType. The two status types show their own entries plus Administration
        /// entries, and the Trace type applies m_TraceFilterConfiguration. For any other type the
        /// filtered sequence stays null, and null is passed to the dialog as its content.
        /// </summary>
        public void ShowMessageHistoryDialog(TraceMessageType messageType) {
            // The filter settings may not exist yet when the history is the first of the two
            // dialogs to open, so a default configuration is created here before the Trace branch
            // reads it.
            if (m_TraceFilterConfiguration == null) {
                m_TraceFilterConfiguration = new TraceFilterConfiguration();
            }

            IList<TraceMessageEventArgs> traceMessages = Diagnostics.Trace.GetTraceLog();
            // With no log available, only a warning box is shown and no history dialog opens.
            if (traceMessages == null) {
                string title = GetDialogTitleForTraceMessageHistory(messageType);
                string caption = ResourceManagerHelper.GetResourceTextString("CAPTION_TraceLogNotInitialized");
                ShowMessageBox(title, caption, null, DialogIconType.Warning);
                return;
            }

            IEnumerable<TraceMessageEventArgs> filteredTraceMessages = null;
                    
            // Example: for ConnectionStatus, an entry of type ConnectionStatus or Administration
            // passes, while a General or Trace entry is dropped.
            if (messageType == TraceMessageType.ApplicationStatus || messageType == TraceMessageType.ConnectionStatus) {
                filteredTraceMessages = traceMessages.Where(arg => arg.Type == messageType || arg.Type == TraceMessageType.Administration);
            }
            else if (messageType == TraceMessageType.Trace) {
                // General, Administration, ApplicationStatus and ConnectionStatus entries each
                // have their own include switch, while entries of type Trace also need the switch
                // for their severity, so a Trace entry with severity Warning needs IncludeWarning.
                // Where is deferred, so the settings are read when the dialog enumerates the
                // sequence, not at this point.
                filteredTraceMessages = traceMessages.Where(arg => 
                                (arg.Type == TraceMessageType.General && m_TraceFilterConfiguration.IncludeGeneral) || 
                                (arg.Type == TraceMessageType.Administration && m_TraceFilterConfiguration.IncludeAdministration) ||
                                (arg.Type == TraceMessageType.ApplicationStatus && m_TraceFilterConfiguration.IncludeApplicationStatus) ||
                                (arg.Type == TraceMessageType.ConnectionStatus && m_TraceFilterConfiguration.IncludeConnectionStatus) ||
                                (arg.Type == TraceMessageType.Trace && (
                                    (arg.Severity == TraceMessageSeverity.Verbose && m_TraceFilterConfiguration.IncludeVerbose) ||
                                    (arg.Severity == TraceMessageSeverity.Information && m_TraceFilterConfiguration.IncludeInformation) ||
                                    (arg.Severity == TraceMessageSeverity.Warning && m_TraceFilterConfiguration.IncludeWarning) ||
                                    (arg.Severity == TraceMessageSeverity.Error && m_TraceFilterConfiguration.IncludeError))) 
                    && (!m_TraceFilterConfiguration.IncludeContainsText || arg.Message.Contains(m_TraceFilterConfiguration.ContainsText)));
            }

            string dialogTitle = GetDialogTitleForTraceMessageHistory(messageType);
            string dialogCaption = GetDialogCaptionForTraceMessageHistory(messageType);
            // Only the Trace view gets an OK button next to Cancel, labelled with the Filter
            // resource text; the status views offer just Cancel and an empty custom label.
            DialogButtons buttons = DialogButtons.Cancel;
            string customButtonText = string.Empty;

            if (messageType == TraceMessageType.Trace) {
                buttons = DialogButtons.OK | DialogButtons.Cancel;
                customButtonText = ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_Filter");
            }
            
            ShowPopupDialogAsync_OverrideRunSilently(dialogTitle,
                                    dialogCaption,
                                    null,
                                    DialogIconType.History,
                                    DialogContentType.MessageHistory,
                                    filteredTraceMessages,
                                    buttons,
                                    customButtonText,
                                    null,
                                    false,
                                    true,
                                    null,
                                    false,
                                    false,
                                    MessageHistoryCallback,
                                    false,
                                    null);
        }

        /// <summary>
        /// Selecting on button-down makes the context menu opened on button-up act on the entry
        /// under the pointer.
        /// </summary>
        private void MessageHistoryListBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            SelectListBoxItemByMousePosition(sender as ListBox, e.GetPosition(this));
        }

        private void MessageHistoryListBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            ShowContextMenu(sender, e);
        }

        /// <summary>
        /// Hit-tests at p, which callers measure relative to this control, and selects the first
        /// ListBoxItem found there. A click on empty space sets the index to -1, so no older
        /// selection stays active for the context menu.
        /// </summary>
        private void SelectListBoxItemByMousePosition(ListBox listbox, Point p) {
            ListBoxItem item = listbox.FindElementsInHostCoordinates(p).FirstOrDefault(el => el is ListBoxItem) as ListBoxItem;
            if (item == null) {
                listbox.SelectedIndex = -1;
            } else {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Opens the trace filter editor on a deep copy of the live settings, so edits made in the
        /// dialog reach m_TraceFilterConfiguration only through
        /// ShowConfigureTraceFilterDialog_SaveConfiguration.
        /// </summary>
        public void ShowConfigureTraceFilterDialog() {
            if (m_TraceFilterConfiguration == null) {
                m_TraceFilterConfiguration = new TraceFilterConfiguration();
            }
            TraceFilterConfiguration configurationCopy = m_TraceFilterConfiguration.DeepCopy();
            string title = ResourceManagerHelper.GetResourceTextString("TITLE_TraceFilterConfiguration");
            string caption = ResourceManagerHelper.GetResourceTextString("CAPTION_TraceFilterConfiguration");

            ShowPopupDialogAsync_OverrideRunSilently(title,
                                    caption,
                                    null,
                                    DialogIconType.Options,
                                    DialogContentType.TraceFilterConfiguration,
                                    null,
                                    DialogButtons.OK | DialogButtons.Cancel,
                                    null,
                                    null,
                                    true,
                                    true,
                                    configurationCopy,
                                    false,
                                    false,
                                    ShowConfigureTraceFilterDialog_SaveConfiguration,
                                    false,
                                    null);
        }

        /// <summary>
        /// Takes the edited settings from the dialog's TraceFilterConfigViewModel and makes them
        /// the live filter, which the next trace history dialog applies when it enumerates the log.
        /// </summary>
        private void ShowConfigureTraceFilterDialog_SaveConfiguration (object e) {
            TraceFilterConfigViewModel configVM = e as TraceFilterConfigViewModel;
            m_TraceFilterConfiguration = configVM.Config;

            // When the reshow flag is set, the trace history is reopened through its command so it
            // appears with the new filter; the flag is then cleared so later saves do not reopen
            // it.
            if (m_ReshowTraceHistoryWhenTraceFilterConfigurationCloses) {
                var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewTraceHistory"];
                if (commandToExecute.CanExecute(null)) {
                    commandToExecute.Execute(null);
                }

                m_ReshowTraceHistoryWhenTraceFilterConfigurationCloses = false;
           }

        }
        #endregion

        #region Explorer Panel
        /// <summary>
        /// Shows or hides each Message Explorer section as a pair, its expander header panel and
        /// its content grid together, so a section never keeps a header without a body or the
        /// reverse.
        /// </summary>
        private void SetMessageExplorerComponentVisibility(Visibility sendMessageVisibility, Visibility historyVisibility) {
            MessageExplorerSendMessageExpanderStackPanel.Visibility = sendMessageVisibility;
            MessageExplorerSendMessageGrid.Visibility = sendMessageVisibility;
            MessageExplorerHistoryExpanderStackPanel.Visibility = historyVisibility;
            MessageExplorerHistoryGrid.Visibility = historyVisibility;
        }

        /// <summary>
        /// Revealing the send grid also recomputes the watermark, because the text box may be empty
        /// and unfocused when it appears.
        /// </summary>
        private void MessageExplorerSendMessageExpanderButton_Checked(object sender, RoutedEventArgs e) {
            MessageExplorerSendMessageGrid.Visibility = Visibility.Visible;
            RefreshMessageExplorerSendMessageTextWatermark();
        }

        private void MessageExplorerSendMessageExpanderButton_Unchecked(object sender, RoutedEventArgs e) {
            MessageExplorerSendMessageGrid.Visibility = Visibility.Collapsed;
        }

        private void MessageExplorerSendMessageExpanderButton_TextBlockClicked(object sender, RoutedEventArgs e) {
            // Clicking the label toggles the expander button, which then raises Checked or
            // Unchecked to show or hide the grid.
            MessageExplorerSendMessageExpanderButton.IsChecked = !MessageExplorerSendMessageExpanderButton.IsChecked;
        }

        private void MessageExplorerSendMessageTarget_Loaded(object sender, RoutedEventArgs e) {
            LoadSendMessageTargetItems();
            RefreshMessageExplorerSendMessageTextWatermark();
        }

        /// <summary>
        /// Fills the target list from the SendMessageTarget values returned by EnumHelper.GetNames
        /// only when it is empty, so repeated Loaded events add no duplicates; clearAndReload
        /// forces a full rebuild.
        /// </summary>
        private void LoadSendMessageTargetItems(bool clearAndReload = false) {
            if (MessageExplorerSendMessageTarget.Items.Count == 0 || clearAndReload) {
                MessageExplorerSendMessageTarget.Items.Clear();
                foreach (SendMessageTarget type in EnumHelper.GetNames(typeof(SendMessageTarget))) {
                    // Each label comes from a resource key made of a prefix and the value's name,
                    // so the User target reads LABEL_MessageExplorerSendMessageTargetUser.
                    LocalizedEnumValue<SendMessageTarget> item = new LocalizedEnumValue<SendMessageTarget>(
                            type,
                            ResourceManagerHelper.GetResourceTextString("LABEL_MessageExplorerSendMessageTarget" + type.ToString()));
                    MessageExplorerSendMessageTarget.Items.Add(item);
                }

                // Selecting the first entry raises SelectionChanged, which sets the user field's
                // enabled state for the default target.
                if (MessageExplorerSendMessageTarget.Items.Count > 0) {
                    MessageExplorerSendMessageTarget.SelectedIndex = 0;
                }
            }
        }

        private void MessageExplorerSendMessageTarget_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The user field is enabled only while the selected target is User; any other target,
            // or no selection at all, disables it.
            MessageExplorerSendMessageUser.IsEnabled = MessageExplorerSendMessageTarget.SelectedItem is LocalizedEnumValue<SendMessageTarget>
                && (MessageExplorerSendMessageTarget.SelectedItem as LocalizedEnumValue<SendMessageTarget>).Key == SendMessageTarget.User;
        }

        private void MessageExplorerSendMessageText_TextChanged(object sender, TextChangedEventArgs e) {
            RefreshMessageExplorerSendMessageTextWatermark();
        }

        private void MessageExplorerSendMessageText_GotFocus(object sender, RoutedEventArgs e) {
            // Clears the hint as soon as the box gets focus, so it never overlaps typed text.
            MessageExplorerSendMessageTextWatermark.Text = null;
        }

        private void MessageExplorerSendMessageText_LostFocus(object sender, RoutedEventArgs e) {
            RefreshMessageExplorerSendMessageTextWatermark();
        }

        private void RefreshMessageExplorerSendMessageTextWatermark() {
            // The hint shows only when the box is both empty and not the focused element in this
            // control's focus scope; focus or any text hides it.
            bool showWatermark = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this)) != MessageExplorerSendMessageText
                && string.IsNullOrEmpty(MessageExplorerSendMessageText.Text);

            MessageExplorerSendMessageTextWatermark.Text = showWatermark? "Enter message text here" : null;
        }

        #endregion

        #region Messages Panel
        /// <summary>
        /// Builds the Messages panel view on the first call and only re-runs its filter on later
        /// calls. The predicate reads the current category and the content-event switches each time
        /// it runs, so after any of them changes this method must be called again for the grid to
        /// reflect it.
        /// </summary>
        public void RefreshMessageLogFilter () {
            if (ViewModel.MessagesItemsSource == null) {
                ViewModel.MessagesItemsSource = new PagedCollectionView(m_MessageLog);
                ViewModel.MessagesItemsSource.Filter = o => {
                    IMessageItem currentItem = o as IMessageItem;
                    // An entry must match the selected category exactly; null entries and objects
                    // that are not IMessageItem are dropped.
                    if (currentItem != null && ViewModel.CurrentMessageExplorerFilterMessageCategory == currentItem.MessageCategory) {
                        // Messages other than content events pass once the category matches;
                        // content events are further filtered by the kind named in Subtype.
                        if (currentItem.MessageType == MessageType.ContentEvent) {
                            ContentItemType contentType = ContentItemType.Unknown;

                            // Subtype is parsed ignoring case, so both "image" and "Image" map to
                            // Image and follow the IncludeImage switch.
                            if (Enum.TryParse<ContentItemType>(currentItem.Subtype, true, out contentType)) {
                                switch (contentType) {
                                    case ContentItemType.Page: { return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludePage; }
                                    // Controls and control assemblies share the control switch.
                                    // Symbols and symbol maps share the symbol switch.
                                    case ContentItemType.Control:
                                    case ContentItemType.ControlAssembly: {
                                        return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludeControl;
                                    }
                                    case ContentItemType.Image: {
                                        return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludeImage;
                                    }
                                    case ContentItemType.Media: {
                                        return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludeMedia;
                                    }
                                    case ContentItemType.Symbol:
                                    case ContentItemType.SymbolMap: {
                                        return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludeSymbol;
                                    }
                                    case ContentItemType.Script: {
                                        return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludeScript;
                                    }
                                    // Unknown, Any and LanguageSupport share the "other" switch. A
                                    // subtype that parses to the name Unknown is therefore shown
                                    // under that switch, while a subtype that does not parse at
                                    // all is hidden.
                                    case ContentItemType.Unknown:
                                    case ContentItemType.Any:
                                    case ContentItemType.LanguageSupport: {
                                        return Literals.Configuration.UI.Explorer.MessageExplorer.ContentEventFilter.IncludeOther;
                                    }
                                    // A parsed value not listed above is hidden.
                                    default: {
                                        return false;
                                    }
                                }
                            } else {
                                return false;
                            }
                        } else {
                            return true;
                        }
                    }
                    return false;
                };
            } else {
                // Refresh reapplies the existing predicate to m_MessageLog; the same view object
                // stays in MessagesItemsSource.
                ViewModel.MessagesItemsSource.Refresh();
            }
        }

        #region "Send Message"
        #endregion

        #region "History"
        /// <summary>
        /// Shows the history grid while its expander is checked; Unchecked collapses it again, and
        /// the label handler toggles between them.
        /// </summary>
        private void MessageExplorerHistoryExpanderButton_Checked(object sender, RoutedEventArgs e) {
            MessageExplorerHistoryGrid.Visibility = Visibility.Visible;
        }

        private void MessageExplorerHistoryExpanderButton_Unchecked(object sender, RoutedEventArgs e) {
            MessageExplorerHistoryGrid.Visibility = Visibility.Collapsed;
        }

        private void MessageExplorerHistoryExpanderButton_TextBlockClicked(object sender, RoutedEventArgs e) {
            MessageExplorerHistoryExpanderButton.IsChecked = !MessageExplorerHistoryExpanderButton.IsChecked;
        }

        #endregion

        #region "Columns"
        /// <summary>
        /// Same expander pattern for the column chooser panel under History.
        /// </summary>
        private void MessageExplorerHistoryColumnsExpanderButton_Checked(object sender, RoutedEventArgs e) {
            MessageExplorerColumnsStackPanel.Visibility = Visibility.Visible;
        }

        private void MessageExplorerHistoryColumnsExpanderButton_Unchecked(object sender, RoutedEventArgs e) {
            MessageExplorerColumnsStackPanel.Visibility = Visibility.Collapsed;
        }

        private void MessageExplorerHistoryColumnsExpanderButton_TextBlockClicked(object sender, RoutedEventArgs e) {
            MessageExplorerHistoryColumnsExpanderButton.IsChecked = !MessageExplorerHistoryColumnsExpanderButton.IsChecked;
        }
        #endregion

        /// <summary>
        /// Same right-click pattern as the list box, here selecting the data grid row under the
        /// pointer.
        /// </summary>
        private void MessagesDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            SelectDataGridRowByMousePosition(sender as DataGrid, e.GetPosition(this));
        }

        private void MessagesDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            ShowContextMenu(sender, e);
        }

        /// <summary>
        /// A category selection updates the view model and runs the apply-filter command only when
        /// it differs from the current category, so reselecting the same entry does nothing.
        /// </summary>
        private void MessageExplorerFilterToolbarButton_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (MessageExplorerFilterToolbarButton.SelectedItem is LocalizedEnumValue<MessageCategory>) {
                MessageCategory selectedFilterCategory = (MessageExplorerFilterToolbarButton.SelectedItem as LocalizedEnumValue<MessageCategory>).Key;
                if (selectedFilterCategory != ViewModel.CurrentMessageExplorerFilterMessageCategory) {
                    ViewModel.CurrentMessageExplorerFilterMessageCategory = selectedFilterCategory;

                    var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_MessageExplorer_ApplyFilter"];
                    if (commandToExecute.CanExecute(null)) {
                        commandToExecute.Execute(null);
                    }
                }
            } else {
                // When the selection is not a category, such as null after the items are cleared,
                // the first entry is selected again; that raises this handler once more and takes
                // the branch above.
                if (MessageExplorerFilterToolbarButton.Items.Count > 0 && MessageExplorerFilterToolbarButton.Items[0] is LocalizedEnumValue<MessageCategory>) {
                    MessageExplorerFilterToolbarButton.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Builds the filter drop-down from the MessageCategory values only when it is empty, or
        /// again when clearAndReload is true.
        /// </summary>
        private void LoadMessageExplorerFilterItems(bool clearAndReload = false) {
            if (MessageExplorerFilterToolbarButton.Items.Count == 0 || clearAndReload) {
                MessageExplorerFilterToolbarButton.Items.Clear();
                LocalizedEnumValue<MessageCategory> allItemsFilterItem = null;
                foreach (MessageCategory type in EnumHelper.GetNames(typeof(MessageCategory))) {
                    LocalizedEnumValue<MessageCategory> item = new LocalizedEnumValue<MessageCategory>(
                            type,
                            ResourceManagerHelper.GetResourceTextString("LABEL_MessageExplorerHistoryFilter" + type.ToString()));
                    MessageExplorerFilterToolbarButton.Items.Add(item);
                    // The Diagnostic entry becomes the initial selection; if no Diagnostic value
                    // is returned, SelectedItem is set to null and the selection handler falls
                    // back to the first entry.
                    if (type == MessageCategory.Diagnostic) {
                        allItemsFilterItem = item;
                    }
                }

                MessageExplorerFilterToolbarButton.SelectedItem = allItemsFilterItem;
            }
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Accepts absolute and relative addresses; the Uri constructor throws for null or
        /// malformed text.
        /// </summary>
        public void NavigateToUrl (string url) {
            NavigateToUrl(new Uri(url, UriKind.RelativeOrAbsolute));
        }

        public void NavigateToUrl(Uri url) {
            // Passes the scheme (https when IsWebHttps is set, otherwise http), the host, the web
            // port and the current HTTP session id; with no session the literal text "null" is
            // sent as the id.
            Common.NavigateToUrl(url, DataHubConnectionController.Instance.IsWebHttps ? "https" : "http", DataHubConnectionController.Instance.Host, DataHubConnectionController.Instance.WebPort, DataHubConnectionController.Instance?.HttpSession?.SessionId.ToString() ?? "null");
        }

        /// <summary>
        /// The title defaults to the application title; with branding requested and available, a
        /// non-empty ProductName takes its place.
        /// </summary>
        public void ShowAboutDialog(bool showBrandedInformation) {
            string title = string.Format(ResourceManagerHelper.GetResourceTextString("TITLE_HelpAbout"), GetApplicationTitle());
            string caption = string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_HelpAbout"));
            if (showBrandedInformation && ViewModel.BrandingData != null) {
                if (!string.IsNullOrEmpty(ViewModel.BrandingData.ProductName)) {
                    title = string.Format(ResourceManagerHelper.GetResourceTextString("TITLE_HelpAbout"), ViewModel.BrandingData.ProductName);
                }
                // The caption prefers ProductNameLong and falls back to ProductName, and keeps the
                // resource caption when both are empty. Example: ProductName "Alpha" with an empty
                // long name gives the caption "Alpha" followed by the version text.
                if (!string.IsNullOrEmpty(ViewModel.BrandingData.ProductName) || !string.IsNullOrEmpty(ViewModel.BrandingData.ProductNameLong)) {
                    caption = string.IsNullOrEmpty(ViewModel.BrandingData.ProductNameLong) ? ViewModel.BrandingData.ProductName : ViewModel.BrandingData.ProductNameLong;
                }
            }
            // The version and build date are appended in every case, branded or not.
            caption += AssemblyHelper.GetFormattedVersionAndBuildDate(true);

            StringBuilder contentResourceString = new StringBuilder();
            contentResourceString.AppendLine(ResourceManagerHelper.GetResourceTextString("LABEL_About_CopyrightNotice"));
            contentResourceString.AppendLine();
            contentResourceString.AppendLine(ResourceManagerHelper.GetResourceTextString("LABEL_About_ContainsSoftware"));
            contentResourceString.AppendLine();
            contentResourceString.AppendLine(ResourceManagerHelper.GetResourceTextString("LABEL_About_Trademarks"));
            contentResourceString.AppendLine(ResourceManagerHelper.GetResourceTextString("LABEL_About_AllOtherTrademarks"));
            contentResourceString.AppendLine();
            contentResourceString.AppendLine(ResourceManagerHelper.GetResourceTextString("LABEL_About_PatentNotice"));
            contentResourceString.AppendLine();
            contentResourceString.AppendLine(ResourceManagerHelper.GetResourceTextString("LABEL_About_Warning"));

            DialogIconType icon = DialogIconType.HelpAbout;
            // Without branding or a legal address the dialog offers only OK; otherwise a Custom1
            // button labelled from LABEL_About_LegalButtonText is added and the callback opens
            // LegalUrl.
            if (ViewModel.BrandingData == null || string.IsNullOrEmpty(ViewModel.BrandingData.LegalUrl)) {
                ShowPopupDialogAsync_OverrideRunSilently(title,
                                        caption,
                                        null,
                                        icon,
                                        DialogContentType.TextBlock,
                                        contentResourceString.ToString(),
                                        DialogButtons.OK,
                                        null,
                                        null,
                                        true,
                                        false,
                                        null,
                                        false,
                                        false,
                                        null,
                                        false,
                                        null);
            } else {
                // The callback reads LegalUrl when it runs, not when the dialog opens, and routes
                // it through the navigate command.
                Action<object> callback = o => {
                    var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_NavigateToUrl"];
                    if (commandToExecute.CanExecute(ViewModel.BrandingData.LegalUrl)) {
                        commandToExecute.Execute(ViewModel.BrandingData.LegalUrl);
                    }
                };
                ShowPopupDialogAsync_OverrideRunSilently(title,
                        caption,
                        null,
                        icon,
                        DialogContentType.TextBlock,
                        contentResourceString.ToString(),
                        DialogButtons.Custom1 | DialogButtons.OK,
                        ResourceManagerHelper.GetResourceTextString("LABEL_About_LegalButtonText"),
                        null,
                        true,
                        true,
                        null,
                        true,
                        false,
                        null,
                        false,
                        callback);
            }
        }
        #endregion

        #region Control Explorer Panels
        private void PagesDataGridOpenPageButton_Loaded(object sender, RoutedEventArgs e) {
            FrameworkElement button = sender as FrameworkElement;
            DataGridRow row = GetBoundItemDataGridRowParent(button);
            Control targetControl = button.Tag as Control;
        }

        private void PagesDataGridOpenPageButton_Click(object sender, RoutedEventArgs e) {
            // The button's Tag carries the page to open; a Tag that is not a PageConfig is
            // ignored.
            PageConfig target = (sender as FrameworkElement).Tag as PageConfig;
            if (target != null) {
                var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_OpenPage"];
                if (commandToExecute.CanExecute(target)) {
                    commandToExecute.Execute(target);
                }
            }
        }

        /// <summary>
        /// Only a selected row opens its bound page; the event is marked handled in every case so
        /// it goes no further up the element tree.
        /// </summary>
        private void PagesDataGridRow_DoubleClick(object sender, MouseButtonEventArgs e) {
            DataGridRow gridRow = sender as DataGridRow;
            var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_OpenPage"];
            if ((gridRow != null && gridRow.IsSelected) && commandToExecute.CanExecute(gridRow.DataContext)) {
                commandToExecute.Execute(gridRow.DataContext);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Double-clicking a selected control row adds ViewModel.ControlExplorerSelectedItem to the
        /// page and then runs the view-properties command.
        /// </summary>
        private void ControlsDataGridRow_DoubleClick(object sender, MouseButtonEventArgs e) {
            DataGridRow gridRow = sender as DataGridRow;
            if (gridRow.IsSelected) {
                CreateAndExecuteAddControlCommand(ViewModel.ControlExplorerSelectedItem);

                var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewProperties"];
                if (commandToExecute.CanExecute(null)) {
                    commandToExecute.Execute(null);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// These four grids share SelectDataGridRowByMousePosition so the context menu opened on
        /// button-up targets the row under the pointer.
        /// </summary>
        private void PagesDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            SelectDataGridRowByMousePosition(sender as DataGrid, e.GetPosition(this));
        }

        private void ControlsDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            SelectDataGridRowByMousePosition(sender as DataGrid, e.GetPosition(this));
        }

        private void PropertiesDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            SelectDataGridRowByMousePosition(sender as DataGrid, e.GetPosition(this));
        }

        private void PagePropertiesDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            SelectDataGridRowByMousePosition(sender as DataGrid, e.GetPosition(this));
        }

        /// <summary>
        /// Works like the list box helper but selects by the row's index; a click outside any row
        /// sets the index to -1.
        /// </summary>
        private void SelectDataGridRowByMousePosition(DataGrid datagrid, Point p) {
            DataGridRow row = datagrid.FindElementsInHostCoordinates(p).FirstOrDefault(el => el is DataGridRow) as DataGridRow;
            if (row == null) {
                datagrid.SelectedIndex = -1;
            } else {
                datagrid.SelectedIndex = row.GetIndex();
            }
        }

        private void PagesDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            ShowContextMenu(sender, e);
        }

        private void ControlsDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            ShowContextMenu(sender, e);
        }

        private void PagePropertiesDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            ShowContextMenu(sender, e);
        }

        private void PropertiesDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            ShowContextMenu(sender, e);
        }

        private void ControlsDataGridAddControlToPageButton_Click(object sender, RoutedEventArgs e) {
            // The clicked control becomes ControlExplorerSelectedItem first, so the add command
            // and the properties view work on this row's item rather than on an earlier selection.
            EditableObjectConfig target = (sender as FrameworkElement).Tag as EditableObjectConfig;
            if (target != null) {
                ViewModel.ControlExplorerSelectedItem = target;

                CreateAndExecuteAddControlCommand(ViewModel.ControlExplorerSelectedItem);

                var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewProperties"];
                if (commandToExecute.CanExecute(null)) {
                    commandToExecute.Execute(null);
                }
            }
        }

        /// <summary>
        /// Each text change reruns the control filter through its command.
        /// </summary>
        private void ControlExplorerFilterTextBox_TextChanged(object sender, RoutedEventArgs e) {
            var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_ApplyFilter"];
            if (commandToExecute.CanExecute(null)) {
                commandToExecute.Execute(null);
            }
        }

        /// <summary>
        /// Selecting all text on focus lets new typing replace the previous filter.
        /// </summary>
        private void ControlExplorerFilterTextBox_GotFocus(object sender, RoutedEventArgs e) {
            ControlExplorerFilterTextBox.SelectAll();
        }

        public void PageExplorerPanel_IsVisibleChanged(object sender, EventArgs e) {
            if (ViewModel != null) {
                // The View menu entry for the pages panel is offered only in design mode, and
                // only while the panel is hidden. It gives a way to bring back a panel that was
                // closed.
                if (ViewModel.CurrentEditorMode == EditorModes.Design) {
                    // sender is cast directly to the AvalonDock LayoutAnchorable, so any other
                    // sender type throws InvalidCastException here.
                    if (((LayoutAnchorable)sender).IsVisible) {
                        ViewModel.PagesPanelViewMenuVisibility = Visibility.Collapsed;
                    } else {
                        ViewModel.PagesPanelViewMenuVisibility = Visibility.Visible;
                    }
                } else {
                    ViewModel.PagesPanelViewMenuVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Copies the panel's visibility into the view model, reading the messagesPanel field
        /// rather than sender, and does nothing while no view model exists.
        /// </summary>
        public void MessagesPanel_IsVisibleChanged(object sender, EventArgs e) {
            if (ViewModel == null) {
                return;
            }
            ViewModel.IsMessagesPanelVisible = messagesPanel.IsVisible;
        }

        /// <summary>
        /// Same mirroring for the controls panel.
        /// </summary>
        public void ControlsPanel_IsVisibleChanged(object sender, EventArgs e) {
            if (ViewModel == null) {
                return;
            }
            ViewModel.IsControlsPanelVisible = controlsPanel.IsVisible;
        }

        /// <summary>
        /// Same mirroring for the scripts panel.
        /// </summary>
        public void ScriptsPanel_IsVisibleChanged(object sender, EventArgs e) {
            if (ViewModel == null) {
                return;
            }
            ViewModel.IsScriptsPanelVisible = scriptsPanel.IsVisible;
        }

        /// <summary>
        /// Same mirroring for the debug panel, stored as the script debug window flag.
        /// </summary>
        public void DebugPanel_IsVisibleChanged(object sender, EventArgs e) {
            if (ViewModel == null) {
                return;
            }
            ViewModel.IsScriptDebugWindowVisible = debugPanel.IsVisible;
        }

        /// <summary>
        /// Each text change reruns the page filter through its command.
        /// </summary>
        private void PageExplorerFilterTextBox_TextChanged(object sender, RoutedEventArgs e) {
            var commandToExecute = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PageExplorer_ApplyFilter"];
            if (commandToExecute.CanExecute(null)) {
                commandToExecute.Execute(null);
            }
        }

        /// <summary>
        /// Selecting all text on focus lets new typing replace the previous filter.
        /// </summary>
        private void PageExplorerFilterTextBox_GotFocus(object sender, RoutedEventArgs e) {
            PageExplorerFilterTextBox.SelectAll();
        }

        /// <summary>
        /// Shows the page explorer's column chooser while its expander is checked; Unchecked
        /// collapses it.
        /// </summary>
        private void PageExplorerColumnsExpanderButton_Checked(object sender, RoutedEventArgs e) {
            PageExplorerColumnsStackPanel.Visibility = Visibility.Visible;
        }

        private void PageExplorerColumnsExpanderButton_Unchecked(object sender, RoutedEventArgs e) {
            PageExplorerColumnsStackPanel.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
