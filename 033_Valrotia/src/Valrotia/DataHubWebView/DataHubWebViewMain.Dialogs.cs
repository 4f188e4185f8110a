/*
 * Builds and shows the application's dialogs and handles what they return: Save Page As, Rename
 * Page, options and script cookies, message history, wait dialogs, logout and clearing the cache
 * of accepted control assemblies. ShowPopupDialogAsync_Worker turns a PopupDialogProperties into
 * the view model for its content type and hands it to IoC.UI. It stores the properties object as
 * the model's CallbackObject, so each result callback can recover the properties and the page or
 * command key in their AsyncState. The methods share the main control's state: the page list, the
 * option dictionaries, the busy and wait-dialog flags, and ViewModel.WaitDialogViewModel.
 */
namespace Valrotia.DataHubWebView
{
	#region " Using "

	using global::DataHubWebView;
	using global::DataHubWebView.Core;

	using Valrotia;
	using Valrotia.DataHubWebView.Controls;
	using Valrotia.DataHubWebView.Diagnostics;
	using Valrotia.DataHubWebView.Literals;
    using Valrotia.Helper;

	using DataHubWebView;

	using Microsoft.Win32;

	using Scripting.SSharp.Runtime;



	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Windows.Threading;
	using System.Web;

	using Trace = Valrotia.DataHubWebView.Diagnostics.Trace;

	#endregion

    /// <summary>
    /// Interaction logic for DataHubWebViewMain.xaml
    /// </summary>
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData, global::DataHubWebView.IWebViewMain
    {
		#region "Helpers"

        /// <summary>
        /// Result callback of the Save Page As dialog; the worker installs it as the
        /// CommandCallback for that content type. It resolves the typed name and folder into one
        /// target path, then either saves at once when no page is there, or refuses, or asks
        /// whether to overwrite. Every refusal or No answer puts the page's file name, folder and
        /// page name back as they were.
        /// </summary>
        private void SavePageAsCallback(object e)
        {
            SavePageDialogViewModel viewModel = e as SavePageDialogViewModel;
            PopupDialogProperties props = viewModel?.CallbackObject as PopupDialogProperties;
            if (props == null)
            {
                Trace.TraceError("Unable to save Page. CallbackObject must be PopupDialogProperties.", true);
                return;
            }

            // The typed values are copied onto the properties object, and the path logic below
            // reads them from there rather than from the dialog model.
            props.SavePageAs_Filename = viewModel?.FileName;
            props.SavePageAs_Folder = viewModel?.FolderName;

            PageConfig pageToSave = props?.AsyncState as PageConfig;
            if (pageToSave == null)
            {
                Trace.TraceError("Unable to save Page. AsyncState is null.", true);
                return;
            }

            // The first location is recorded only when none is held yet. When Cancel re-runs Save
            // As further down, the Old fields are still set, so the page's original location
            // survives repeated attempts.
            if (pageToSave.OldFileName == null)
            {
                pageToSave.OldFileName = pageToSave.FileName;
                pageToSave.OldFolder = pageToSave.Folder;
            }

            if (string.IsNullOrEmpty(pageToSave.Folder))
            {
                if (Literals.Configuration.FileIO.Pages.SaveNewPagesInUserStore)
                {
                    // if a new page is being saved, it needs a folder location...
                    pageToSave.Folder = PermissionManagement.UserProfile.PersonalFolder;
                }
                else
                {
                    pageToSave.Folder = string.Empty;
                }
            }

            string filename = props.SavePageAs_Filename.Trim();
            string folder = null;
            string before = null;
            // Backslashes become forward slashes, so "Pages\x.xml" and "Pages/x.xml" resolve the
            // same way.
            filename = filename.Replace("\\", "/");

            // A name that starts with Pages/ or Areas/ gets a leading slash so it takes the rooted
            // branch below. For example, "Areas/a.xml" becomes "/Areas/a.xml".
            if (filename.StartsWith("Pages/", StringComparison.InvariantCultureIgnoreCase) ||
                filename.StartsWith("Areas/", StringComparison.InvariantCultureIgnoreCase))
            {
                filename = "/" + filename;
            }

            // Rooted names resolve under the organization's content folder. With organization
            // value "Org1", "/Pages/x.xml" gives "/Content/Organizations/Org1/Pages/x.xml", and
            // "/x.xml" also lands in Pages as "/Content/Organizations/Org1/Pages/x.xml". A
            // relative name is joined to the typed folder: folder "F" and "x.xml" give "F/x.xml".
            if (filename.StartsWith("/"))
            {
                folder = string.Format("/Content/Organizations/{0}", PermissionManagement.UserProfile.Organization.Value);
                if (filename.StartsWith("/Pages/", StringComparison.InvariantCultureIgnoreCase) ||
                    filename.StartsWith("/Areas/", StringComparison.InvariantCultureIgnoreCase))
                {
                    before = folder + filename;
                }
                else
                {
                    before = folder + "/Pages" + filename;
                }
            }
            else
            {
                folder = props.SavePageAs_Folder.Trim();
                before = folder + "/" + filename;
            }

            // The target is looked up before the page's own location fields are overwritten next.
            var existingPage = FindPageByUrl(before, true);
            // The page name is kept because the next lines overwrite it, and the refusal and No
            // paths restore it.
            string oldPageName = pageToSave.PageName;
            pageToSave.Folder = Path.GetDirectoryName(before);
            pageToSave.FolderDisplayName = null;
            pageToSave.FileName = Path.GetFileName(before);
            // The page name is the file name without its extension, so "x.xml" gives "x".
            pageToSave.PageName = Path.GetFileNameWithoutExtension(pageToSave.FileName);

            // When no page exists at the target path, the page is saved directly with an
            // auto-assigned page name and no prompt. As on Yes below, the old location is cleared
            // first, so a later Save As starts over from the new location.
            if (existingPage == null)
            {
                pageToSave.OldFolder = pageToSave.OldFileName = null;
                var command = new SavePageCommand();
                command.AutoAssignPageName = true;
                command.PermissionContext = pageToSave.GetPermissionContext();
                if (command.CanExecute(pageToSave))
                {
                    command.Execute(pageToSave);
                }
            }
            else
            {
                string message = null;
                string title = ResourceManagerHelper.GetResourceTextString("TITLE_SavePageAs");
                // Ownership is checked before save permission. Both failures warn, restore the old
                // file name, folder and page name, and clear the Old fields, which leaves the page
                // as it was before the dialog.
                if (!IsOwnershipSavable(existingPage))
                {
                    message = string.Format(ResourceManagerHelper.GetResourceTextString("WARNING_PageOwnedByOtherUser"), existingPage.Owner);
                    ShowMessageBoxAsync(title, message, null, DialogIconType.Warning, DialogButtons.OK, null, false, null, true, true, null, null, null, null);
                    pageToSave.FileName = pageToSave.OldFileName;
                    pageToSave.Folder = pageToSave.OldFolder;
                    pageToSave.PageName = oldPageName;
                    pageToSave.OldFileName = pageToSave.OldFolder = null;
                    return;
                }

                if (!IsPageSavable(existingPage))
                {
                    message = ResourceManagerHelper.GetResourceTextString("WARNING_NoPermissionToSavePage");
                    ShowMessageBoxAsync(title, message, null, DialogIconType.Warning, DialogButtons.OK, null, false, null, true, true, null, null, null, null);
                    pageToSave.FileName = pageToSave.OldFileName;
                    pageToSave.Folder = pageToSave.OldFolder;
                    pageToSave.PageName = oldPageName;
                    pageToSave.OldFileName = pageToSave.OldFolder = null;
                    return;
                }

                // The warning names the full resolved target path, not the name as typed.
                message = string.Format(ResourceManagerHelper.GetResourceTextString("WARNING_PageExistsSavingWillOverwrite"), before);
                // The three delegates handle Yes, No and Cancel in that order. Yes clears the old
                // location and overwrites. No restores the old file name, page name and folder.
                // Cancel runs the Save As command again so the user can pick another name.
                ShowMessageBoxAsync(title, message, null, DialogIconType.Question, DialogButtons.Yes | DialogButtons.No | DialogButtons.Cancel, null, true,
                pageToSave, true, true, delegate(object o)
                {
                    pageToSave.OldFolder = pageToSave.OldFileName = null;
                    // Unlike the save into a free path, this overwrite does not set
                    // AutoAssignPageName, so the page name stays the one taken from the file name.
                    SavePageCommand saveCommand = new SavePageCommand();
                    saveCommand.PermissionContext = pageToSave.GetPermissionContext();
                    if (saveCommand.CanExecute(pageToSave))
                    {
                        saveCommand.Execute(pageToSave);
                    }
                }, delegate(object o)
                {
                    pageToSave.FileName = pageToSave.OldFileName;
                    pageToSave.Folder = pageToSave.OldFolder;
                    pageToSave.PageName = oldPageName;
                    pageToSave.OldFileName = pageToSave.OldFolder = null;
                }, delegate(object o)
                {
                    // The Save As command is looked up by its key on the current edit canvas and
                    // run with the same page. The Old fields are left set here, so the next
                    // attempt still restores to the first location.
                    var command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_SavePageAs"];
                    if (command.CanExecute(pageToSave))
                    {
                        command.Execute(pageToSave);
                    }
                },
                null);
            }
        }

        /// <summary>
        /// Result callback of the rename input dialog. ResultText holds the new file name, and the
        /// page travels in the properties' AsyncState.
        /// </summary>
        private void RenamePageCallback(object e)
        {
            InputDialogViewModel viewModel = e as InputDialogViewModel;
            PopupDialogProperties props = viewModel?.CallbackObject as PopupDialogProperties;
            if (props == null)
            {
                Trace.TraceError("Unable to rename Page. CallbackObject must be PopupDialogProperties.", true);
                return;
            }

            PageConfig pageToRename = props?.AsyncState as PageConfig;
            if (pageToRename == null || pageToRename.FileName == null)
            {
                Trace.TraceError("Unable to rename Page. AsyncState is null.", true);
                return;
            }

            if (string.IsNullOrEmpty(pageToRename.Folder))
            {
                Trace.TraceWarning("Unable to rename Page. Folder is not set (which means the page has never been saved).", true);
                return;
            }

            // The trimmed text becomes the new FileName exactly as typed; no ".xml" is added to
            // it.
            string toTitle = viewModel?.ResultText?.Trim();
            string fileExtension = ".xml";
            // Renaming to an empty name, or to the same name, with or without the ".xml" extension
            // and ignoring case, does nothing. For example, "a.xml" to "A" returns here.
            if (string.IsNullOrEmpty(toTitle) || pageToRename.FileName.Equals(toTitle, StringComparison.InvariantCultureIgnoreCase) ||
                StringFunctions.TrimEndsWith(pageToRename.FileName, fileExtension).Equals(StringFunctions.TrimEndsWith(toTitle, fileExtension), StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // The old location is recorded before FileName changes. DoesPageExist can then test
            // the new name, and a clash can be rolled back.
            pageToRename.OldFolder = pageToRename?.Folder;
            pageToRename.OldFileName = pageToRename?.FileName;
            pageToRename.FileName = toTitle;

            if (DoesPageExist(pageToRename))
            {
                // The message is built before the rollback, so it names the attempted new name,
                // not the old one.
                var message = string.Format(ResourceManagerHelper.GetResourceTextString("WARNING_UnableToRenamePageAlreadyExists"), pageToRename.FileName);
                var title = ResourceManagerHelper.GetResourceTextString("TITLE_RenamePage");

                pageToRename.FileName = pageToRename.OldFileName;
                pageToRename.OldFolder = pageToRename.OldFileName = null;
                ShowMessageBoxAsync(title, message, null, DialogIconType.Warning, DialogButtons.OK, null, false, null, true, true, null, null, null, null);
                return;
            }

            // RenamePage gets the page with FileName set to the new name and OldFolder and
            // OldFileName still set to the old location.
            RenamePage(pageToRename);
        }

        /// <summary>
        /// True when another page in m_AllPages has the same full name, ignoring case, after ".xml"
        /// is appended if missing. For example, FullName "F/a" is compared as "F/a.xml" and matches
        /// a page named "f/A.XML". A null page or an empty name gives false.
        /// </summary>
        private bool DoesPageExist(PageConfig page)
        {
            if (page == null || string.IsNullOrEmpty(page.FullName))
            {
                return false;
            }

            var fileExtension = ".xml";
            var fullNameToCompare = page.FullName + (page.FullName.EndsWith(fileExtension) ? "" : fileExtension);
            // The reference test p != page keeps a page from clashing with its own entry in the
            // list.
            return m_AllPages.Any(p => fullNameToCompare.Equals(p.FullName, StringComparison.InvariantCultureIgnoreCase) && p != page);
        }

        /// <summary>
        /// The wait dialog's cancel callback runs first, with its callback object. Then
        /// server-dependent initialization is marked aborted and the wait dialog is closed.
        /// </summary>
        private void BusyIndicatorCancelButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = ViewModel.WaitDialogViewModel;
            vm?.CancelCallback?.Invoke(vm.CallbackObject);
            m_ServerDependentInitializationState = ServerDependentInitializationState.Aborted;
            this.CloseWaitDialog();
        }

        /// <summary>
        /// Runs the shared body of popup display. It picks the icon, creates the view model for the
        /// content type, copies the common text, buttons and callbacks, then adds the per-type
        /// setup and calls the matching IoC.UI show method.
        /// </summary>
        private void ShowPopupDialogAsync_Worker(PopupDialogProperties popParm)
        {
            BaseDialogViewModel model;

            ImageSource icon = null;

            // A branded icon is used only when branding data has a product image source and it
            // yields a non-empty dynamic URL.
            if (popParm.Icon == DialogIconType.BrandedProductImage)
            {
                if (!string.IsNullOrEmpty(ViewModel.BrandingData?.ProductImageSource))
                {
                    string url = DataHubConnectionController.CreateDynamicURL(ViewModel.BrandingData.GetRootRelativeImageSource(ViewModel.BrandingData.ProductImageSource));
                    icon = string.IsNullOrEmpty(url) ? null : ImageHelper.CreateBitmapImage(null, new Uri(url, UriKind.Absolute));
                }
            }

            if (icon == null)
            {
                // Fallback for every other case, including a branded request with no image: the
                // icon path comes from the icon type's name at size 32.
                icon = ImageHelper.CreateBitmapImage(null, new Uri(ResourceManagerHelper.GetIconPath(popParm.Icon.ToString(), 32), UriKind.Relative));
            }

            // TextBlock, None and any type not listed get a plain message-box model. WaitMessage
            // and WaitProgressMessage also land here, but the second switch shows them through
            // ShowWaitDialog, and this model is not used for them.
            switch (popParm.ContentType)
            {
                case DialogContentType.InputBox:
                    model = new InputDialogViewModel();
                    break;
                case DialogContentType.MessageHistory:
                    model = new MessageHistoryViewModel();
                    break;
                case DialogContentType.Options:
                    model = new OptionsDialogViewModel();
                    break;
                case DialogContentType.PropertyEditor:
                    model = new PropertyEditorDialogViewModel();
                    break;
                case DialogContentType.SavePageAs:
                    model = new SavePageDialogViewModel();
                    break;
                case DialogContentType.Security:
                    model = new SecurityDialogViewModel();
                    break;
                case DialogContentType.TraceFilterConfiguration:
                    model = new TraceFilterConfigViewModel();
                    break;
                case DialogContentType.RemapPointBindings:
                    model = new RemapPointBindingsDialogViewModel();
                    break;
                case DialogContentType.EditPointBindings:
                    model = new EditPointBindingsDialogViewModel();
                    break;
                case DialogContentType.TextBlock:
                case DialogContentType.WaitMessage:
                case DialogContentType.None:
                default:
                    model = new MessageBoxDialogViewModel();
                    break;
            }

            model.WindowTitle = GetApplicationTitle();

            // A null or empty title falls back to the information severity label.
            model.Title = (popParm.Title != null && popParm.Title.Length > 0) ? popParm.Title : ResourceManagerHelper.GetResourceTextString("LABEL_MessageSeverityInformation");
            model.Icon = icon;
            model.Caption = popParm.Caption;
            // With no Message, ContentSource is shown when it is a string; otherwise the message
            // is null.
            model.Message = popParm.Message ?? popParm.ContentSource as string;

            // Each button is shown according to whether its flag is set in the Buttons
            // combination.
            model.ShowOk = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.OK);
            model.ShowCancel = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.Cancel);
            model.ShowYes = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.Yes);
            model.ShowNo = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.No);
            model.ShowCustom1 = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.Custom1);
            model.ShowCustom2 = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.Custom2);
            model.ShowCustom3 = global::DataHubWebView.Core.Common.GetButtonVisibility(popParm.Buttons, DialogButtons.Custom3);

            model.Custom1Text = popParm.Custom1ButtonText;
            model.Custom2Text = popParm.Custom2ButtonText;
            model.Custom3Text = popParm.Custom3ButtonText;

            // Storing the properties here is what lets callbacks such as SavePageAsCallback,
            // RenamePageCallback and the options handlers reach the AsyncState.
            model.CallbackObject = popParm;
            // The default is ResultCallback when no callback is given. The MessageHistory and
            // SavePageAs cases below replace it whatever the caller passed.
            model.CommandCallback = popParm.Callback != null ? (Action<object>)popParm.Callback : ResultCallback;
            model.CancelCommandCallback = popParm.CancelCallback;
            model.NoCommandCallback = popParm.NoCallback;
            model.Custom1CommandCallback = popParm.Custom1Callback;
            model.Custom2CommandCallback = popParm.Custom2Callback;
            model.Custom3CommandCallback = popParm.Custom3Callback;

            switch (popParm.ContentType)
            {
                case DialogContentType.InputBox:
                    (model as InputDialogViewModel).ResultText = popParm.ContentSource == null ? string.Empty : popParm.ContentSource.ToString();
                    global::DataHubWebView.Core.IoC.UI.ShowInputDialog(model as InputDialogViewModel);
                    break;
                case DialogContentType.MessageHistory:
                    // In the history dialog the OK button reads "Filter" and runs
                    // MessageHistoryCallback, while the Cancel button reads "OK".
                    model.OkText = "Filter";
                    model.CancelText = "OK";
                    (model as MessageHistoryViewModel).ListItems = popParm.ContentSource as IEnumerable<Trace.TraceMessageEventArgs>;
                    (model as MessageHistoryViewModel).MouseRightButtonDownCallback += MessageHistoryListBox_MouseRightButtonDown;
                    (model as MessageHistoryViewModel).MouseRightButtonUpCallback += MessageHistoryListBox_MouseRightButtonUp;
                    (model as MessageHistoryViewModel).CopyTraceToClipboardCommand = new RelayCommand(() =>
                    {
                        // The copy command writes one line per listed message, as timestamp, tab,
                        // message, and puts the text on the clipboard as plain text.
                        StringBuilder sb = new StringBuilder();
                        foreach (Trace.TraceMessageEventArgs message in (model as MessageHistoryViewModel).ListItems)
                        {
                            sb.AppendLine(string.Format("{0} \t {1}", message.Timestamp, message.Message));
                        }

                        System.Windows.DataObject data = new System.Windows.DataObject();
                        data.SetData(DataFormats.Text, sb.ToString());
                        System.Windows.Clipboard.SetDataObject(data);
                    });
                    model.CommandCallback = MessageHistoryCallback;

                    global::DataHubWebView.Core.IoC.UI.ShowMessageHistoryDialog(model as MessageHistoryViewModel);
                    break;
                case DialogContentType.Options:
                    (model as OptionsDialogViewModel).ResetText = popParm.Custom1ButtonText;
                    model.Message = popParm.Caption;

                    var options = new List<OptionAttribute>();
                    foreach (var o in popParm.ContentSource as IEnumerable)
                    {
                        options.Add(o as OptionAttribute);
                    }

                    (model as OptionsDialogViewModel).SetOptions(options);
                    (model as OptionsDialogViewModel).ResetCallback = ShowOptionsDialog_ResetOptions;
                    global::DataHubWebView.Core.IoC.UI.ShowOptionsDialog(model as OptionsDialogViewModel);
                    break;
                case DialogContentType.SavePageAs:
                    // Save Page As lists the pages from ContentSource and always reports back to
                    // SavePageAsCallback.
                    model.Message = ResourceManagerHelper.GetResourceTextString("LABEL_Filename");
                    (model as SavePageDialogViewModel).SetPages(popParm.ContentSource as IEnumerable);
                    (model as SavePageDialogViewModel).ComboBoxLabel = ResourceManagerHelper.GetResourceTextString("TEXT_SavePageAs");
                    model.CommandCallback = SavePageAsCallback;

                    global::DataHubWebView.Core.IoC.UI.ShowSavePageAsDialog(model as SavePageDialogViewModel);
                    break;
                case DialogContentType.TraceFilterConfiguration:
                    (model as TraceFilterConfigViewModel).Config = popParm.AsyncState as TraceFilterConfiguration;
                    global::DataHubWebView.Core.IoC.UI.ShowTraceFilterConfigurationDialog(model as TraceFilterConfigViewModel);
                    break;
                case DialogContentType.PropertyEditor:
                    (model as PropertyEditorDialogViewModel).Property = popParm.ContentSource;
                    (model as PropertyEditorDialogViewModel).PropertyPath = "Value";
                    global::DataHubWebView.Core.IoC.UI.ShowPropertiesEditorDialog(model as PropertyEditorDialogViewModel);
                    break;
                case DialogContentType.Security:
                    (model as SecurityDialogViewModel).Username = DataHubConnectionController.Instance.FullUsername;

                    global::DataHubWebView.Core.IoC.UI.ShowSecurityDialog(model as SecurityDialogViewModel);
                    break;
                case DialogContentType.WaitMessage:
                case DialogContentType.WaitProgressMessage:
                    // Both wait types skip the view model built above. They open the wait dialog
                    // with the properties' texts, cancel-button flag and cancel callback, and no
                    // OK callback.
                    this.ShowWaitDialog(popParm.Title, popParm.Caption, popParm.Message, null, null, popParm.ShowWaitCancelButton, popParm.CancelCallback);
                    break;
                case DialogContentType.RemapPointBindings:
                    global::DataHubWebView.Core.IoC.UI.ShowRemapPointBindingsDialog(model as RemapPointBindingsDialogViewModel);
                    break;
                case DialogContentType.EditPointBindings:
                    global::DataHubWebView.Core.IoC.UI.ShowEditPointBindingsDialog(model as EditPointBindingsDialogViewModel);
                    break;
                default:
                    global::DataHubWebView.Core.IoC.UI.ShowDialogMessage(model as MessageBoxDialogViewModel);

                    break;
            }

            // The busy flag is cleared once the show call returns, for every content type.
            m_PopupDialogIsBusy = false;
        }

        /// <summary>
        /// Each call creates a fresh wait view model that shares the control's loadingIndicator. It
        /// is stored in ViewModel.WaitDialogViewModel so BusyIndicatorCancelButton_Click can reach
        /// its cancel callback and callback object.
        /// </summary>
        private void ShowWaitDialog(string title, string caption, string message = null, Action<object> callback = null, object callbackObject = null, bool showCancelButton = false, Action<object> cancelCallback = null)
        {
            var vm = new WaitDialogViewModel<ContentControl>();
            vm.LoadingIndicator = loadingIndicator;
            vm.Title = title;
            vm.Caption = caption;
            vm.Message = message;
            // The cancel button is collapsed, not hidden, when it is not wanted.
            vm.ShowCancelButton = showCancelButton ? Visibility.Visible : Visibility.Collapsed;
            vm.CommandCallback = callback;
            vm.CallbackObject = callbackObject;
            vm.CancelCallback = cancelCallback;
            ViewModel.WaitDialogViewModel = vm;

            global::DataHubWebView.Core.IoC.UI.ShowWaitMessage(vm);
        }

        /// <summary>
        /// Sets m_WaitDialogIsNeeded before asking for a WaitMessage popup with the Wait icon;
        /// CloseWaitDialog clears the flag again.
        /// </summary>
        private void ShowCriticalWaitDialog(string title, string caption, string message, bool showWaitCancelButton = false, Action<object> cancelCallback = null)
        {
            m_WaitDialogIsNeeded = true;
            this.ShowPopupDialogAsync(title, caption, message, DialogIconType.Wait, DialogContentType.WaitMessage,
                null, DialogButtons.OK, null, true, false, null, true, true, null, showWaitCancelButton, cancelCallback, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Public progress variant. It also sets m_WaitDialogIsNeeded, then asks for a
        /// WaitProgressMessage popup with a starting percentage, 0 unless given. It goes through
        /// ShowPopupDialogAsync_Common, and overrideRunSilently defaults to true.
        /// </summary>
        public void ShowWaitProgressDialog(string title, string caption, string message, int initialProgressPercentage = 0, bool overrideRunSilently = true, bool showWaitCancelButton = false)
        {
            m_WaitDialogIsNeeded = true;
            this.ShowPopupDialogAsync_Common(title, caption, message, DialogIconType.Wait, DialogContentType.WaitProgressMessage,
                null, DialogButtons.OK, null, true, false, initialProgressPercentage, overrideRunSilently: overrideRunSilently, showWaitCancelButton: showWaitCancelButton);
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously on the UI thread, so a caller on another thread
        /// waits until the flag is cleared, the wait message is hidden and the cursor is reset to
        /// its default by passing null.
        /// </summary>
        private void CloseWaitDialog()
        {
            this.Dispatcher.Invoke(() =>
            {
                m_WaitDialogIsNeeded = false;

                global::DataHubWebView.Core.IoC.UI.HideWaitMessage();
                this.SetApplicationCursor(null);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// The logout activity notification is sent at once. The rest is queued on the dispatcher,
        /// where RestartOnExit is set before the connection logs out and the application shuts
        /// down.
        /// </summary>
        public void SecurityLogout(bool restart)
        {
            this.SendActivityEventNotification("Logout");
            StaticDispatcher.BeginInvoke(new Action(() =>
            {
                Trace.TraceConnectionStatus("Security logout initiated");
                RestartOnExit = restart;
                DataHubConnectionController.Instance.Logout();
                Application.Current.Shutdown();
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Offers Cancel, "this domain only" and "all domains". Each custom button runs the
        /// matching clear command from the current edit canvas by key, and the message names the
        /// current domain string.
        /// </summary>
        public void PromptUserToClearAcceptanceControlAssemblies()
        {
            var title = ResourceManagerHelper.GetResourceTextString("TITLE_CacheOfAcceptedControlAssemblies");
            var caption = ResourceManagerHelper.GetResourceTextString("CAPTION_ClearAcceptanceControlAssemblies");
            var message = string.Format(ResourceManagerHelper.GetResourceTextString("TEXT_ClearAcceptanceControlAssemblies"), GetThisAppDataDomain());
            this.ShowPopupDialogAsync(title, caption, message, icon: DialogIconType.Question, contentType: DialogContentType.None,
                buttons: DialogButtons.Cancel | DialogButtons.Custom1 | DialogButtons.Custom2, custom1ButtonText: ResourceManagerHelper.GetResourceTextString("LABEL_ThisDomainOnly"),
                custom1Callback: (x) =>
                {
                    ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_SecurityClearAcceptanceControlAssembliesThisDomain"].Execute(null);
                },
                custom2ButtonText: ResourceManagerHelper.GetResourceTextString("LABEL_AllDomains"),
                custom2Callback: (x) =>
                {
                    ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_SecurityClearAcceptanceControlAssembliesAllDomains"].Execute(null);
                });
        }

        /// <summary>
        /// Deletes the cached assembly folder under the roaming application data folder and reports
        /// the outcome in a message box. For all domains, the empty domain makes Path.Combine stop
        /// at the cache root, so the whole cache is removed. A missing folder still counts as
        /// success.
        /// </summary>
        public void ClearAcceptanceControlAssemblies(bool allDomains)
        {
            string message;
            string path = null;
            try
            {
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (string.IsNullOrEmpty(appData)) { throw new Exception("special folder '" + "AppData" + "' not found"); }
                string domain = allDomains ? string.Empty : GetThisAppDataDomain();
                string control = Path.Combine(appData, "Lormelin\\Cache", domain);
                DirectoryInfo parentDi = new DirectoryInfo(appData);
                DirectoryInfo controlCacheDi = new DirectoryInfo(control);
                path = Path.Combine(parentDi.Parent.Name, parentDi.Name, "Lormelin\\Cache", domain);
                if (controlCacheDi.Exists)
                {
                    DeleteDirectoryRecursively(controlCacheDi);
                }
                message = ResourceManagerHelper.GetResourceTextString("CAPTION_ClearAcceptanceControlAssembliesSucceeded");
            }
            catch (Exception e)
            {
                // Any failure is reported with the exception text. The path is added in
                // parentheses only when it was built before the failure; an error before that
                // leaves it out.
                message = string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ClearAcceptanceControlAssembliesFailed"),
                    string.IsNullOrEmpty(path) ? null : " (" + path + ")",
                    e.Message);
            }
            var title = ResourceManagerHelper.GetResourceTextString("TITLE_CacheOfAcceptedControlAssemblies");
            this.ShowMessageBox(title, message, null, DialogIconType.Information);
        }

        /// <summary>
        /// The domain is the host, plus an underscore and the port unless the port is 80. For
        /// example, host "srv" with port 8080 gives "srv_8080", and port 80 gives "srv".
        /// </summary>
        private string GetThisAppDataDomain()
        {
            string domain = DataHubConnectionController.Instance.Host;
            if (DataHubConnectionController.Instance.WebPort != 80) { domain = domain + "_" + DataHubConnectionController.Instance.WebPort; }
            return domain;
        }

        /// <summary>
        /// Deletes depth-first. Files go first, each set to Normal attributes so read-only files
        /// can be removed, then each subfolder recursively. The final non-recursive Delete works
        /// only because the folder is empty by then.
        /// </summary>
        private void DeleteDirectoryRecursively(DirectoryInfo di)
        {
            FileInfo[] files = di.GetFiles();
            DirectoryInfo[] subDirectories = di.GetDirectories();
            foreach (FileInfo file in files)
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo subDi in subDirectories)
            {
                DeleteDirectoryRecursively(subDi);
            }
            di.Delete(false);
        }

        /// <summary>
        /// Shows the options dialog with the static and dynamic options filtered by CategoryKey.
        /// For example, with TheseCategories and ["A"], only options in category A are shown, while
        /// NotTheseCategories shows every other category. A filter value not handled below yields
        /// an empty list.
        /// </summary>
        public void ShowOptionsWithFilter(string commandName, OptionCategoryFilter filter, List<string> categories, string focusedCategory, bool refreshValues)
        {
            // TheseCategories and NotTheseCategories need at least one category. The All filter ignores the
            // category list.
            if (filter != OptionCategoryFilter.All && (categories == null || categories.Count == 0))
            {
                throw new ArgumentException("At least one option category must be specified.", "categories");
            }

            if (refreshValues)
            {
                // The dictionary is replaced with the one returned, so later reads and saves use
                // the refreshed values.
                m_Options = UserOptions.PopulateOptionsDictionary(m_Options, false, false);
            }

            var options = new List<OptionAttribute>();
            options.AddRange(m_Options.Values);
            options.AddRange(m_DynamicOptions.Values);
            List<OptionAttribute> filteredOptions = null;
            switch (filter)
            {
                case OptionCategoryFilter.All:
                    // The filtered lists hold the same OptionAttribute objects as the
                    // dictionaries. Edits made in the dialog therefore reach m_Options and
                    // m_DynamicOptions directly.
                    filteredOptions = options.ToList();
                    break;
                case OptionCategoryFilter.TheseCategories:
                    filteredOptions = options.Where(o => categories.Contains(o.CategoryKey)).ToList();
                    break;
                case OptionCategoryFilter.NotTheseCategories:
                    filteredOptions = options.Where(o => !categories.Contains(o.CategoryKey)).ToList();
                    break;
                default:
                    filteredOptions = new List<OptionAttribute>();
                    break;
            }
            
            this.ShowOptionsDialog(commandName, filteredOptions, focusedCategory);
        }

        /// <summary>
        /// Snapshots each option's current value into BackupValue before the dialog edits the
        /// shared objects. It then shows the options sorted by category, with script-cookie or
        /// general options wording.
        /// </summary>
        private void ShowOptionsDialog(string commandName, List<OptionAttribute> options, string focusedCategory)
        {
            foreach (var o in options)
            {
                o.BackupValue = o.Value;
            }

            // OrderBy is lazy, so the sorting happens when the worker enumerates ContentSource.
            var sorted = options.OrderBy((opt) => opt.CategoryKey);
            string title;
            string caption;
            DialogButtons buttons;
            DialogIconType icon;
            // The script cookies command loads the cookies first and gets its own title and icon
            // with no Reset button. Any other command gets a Custom1 Reset button.
            // ShowOptionsDialog_SaveOptions tells the two apart by comparing AsyncState with this
            // same command key.
            if (commandName == "COMMAND_ShowScriptCookiesDialog")
            {
                this.InitializeScriptCookies();
                title = ResourceManagerHelper.GetResourceTextString("TITLE_ScriptCookies");
                caption = ResourceManagerHelper.GetResourceTextString("CAPTION_ScriptCookies");
                icon = DialogIconType.ScriptCookies;
                buttons = DialogButtons.Cancel | DialogButtons.OK;
            }
            else
            {
                title = ResourceManagerHelper.GetResourceTextString("TITLE_Options");
                caption = ResourceManagerHelper.GetResourceTextString("CAPTION_Options");
                icon = DialogIconType.Options;
                buttons = DialogButtons.Cancel | DialogButtons.OK | DialogButtons.Custom1;
            }

            this.ShowPopupDialogAsync_OverrideRunSilently(title, caption, null, icon, DialogContentType.Options, sorted, buttons, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_Reset"),
                focusedCategory, true, true, commandName, false, false, this.ShowOptionsDialog_SaveOptions, false, null);
        }

        /// <summary>
        /// Runs from the Reset button. It asks Yes or No, passes the original AsyncState through,
        /// and leaves the Yes handling to ResetOptionsDialog_PopupDialogCompleted.
        /// </summary>
        private void ShowOptionsDialog_ResetOptions(object e)
        {
            var viewModel = e as OptionsDialogViewModel;
            PopupDialogProperties props = viewModel?.CallbackObject as PopupDialogProperties;
            var title = string.Format(ResourceManagerHelper.GetResourceTextString("TITLE_Options"));
            var message = string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ResetOptionsToDefaultValues"));
            ShowMessageBoxAsync(title, message, null, DialogIconType.Question, DialogButtons.Yes | DialogButtons.No, null, true,
                props?.AsyncState, true, true, this.ResetOptionsDialog_PopupDialogCompleted, null, null, null);
        }

        /// <summary>
        /// Applies every static and dynamic option, not only the ones shown, then saves either the
        /// script cookies or the user options depending on the command key. The drawing surface is
        /// always told about the change, but the application event fires only when
        /// ApplyOptionSettings reports a change.
        /// </summary>
        private void ShowOptionsDialog_SaveOptions(object e)
        {
            var model = e as OptionsDialogViewModel;
            bool optionsChanged = UserOptions.ApplyOptionSettings(m_Options, m_DynamicOptions);
            if ((model?.CallbackObject as PopupDialogProperties)?.AsyncState as string == "COMMAND_ShowScriptCookiesDialog")
            {
                this.SaveScriptCookies();
            }
            else
            {
                this.SaveUserOptions();
            }

            this.DrawingSurface.OptionsChanged();

            if (optionsChanged)
            {
                FireApplicationOptionsChangedEvent();
            }
        }

		#endregion
	}
}
