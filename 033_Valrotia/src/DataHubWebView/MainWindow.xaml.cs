/*
 * Main window that guards closing when there are unsaved changes and answers window messages sent
 * by other processes. On close, if the root view is dirty, it shows a confirmation dialog whose
 * callback clears a cancel flag; otherwise the close is cancelled. After the window handle exists,
 * a message helper hooks the window procedure and registers handlers for exit, page opening and
 * WM_COPYDATA string requests. A string request is split into a command and an argument, and page
 * opening is the default command.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;
    using DataHubWebView.Core;
    using global::WebViewEmbedding;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    public partial class MainWindow : Window
    {
        CustomMessageHelper CustomMessenger;

        public MainWindow()
		{
            this.InitializeComponent();
            this.Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Cleared only by ResultCallback; nothing in this class sets it back to true.
        /// </summary>
        bool _CancelClose = true;

        /// <summary>
        /// Any call lets the close go ahead; the argument is ignored.
        /// </summary>
        private void ResultCallback(object e)
        {
            _CancelClose = false;
        }

        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (DataHubWebViewMain.GetRootVisual().IsDirty)
            {
                ImageSource ins =
                    ImageHelper.CreateBitmapImage(null, new Uri(ResourceManagerHelper.GetIconPath("Information", 32), UriKind.Relative));
                MessageBoxDialogViewModel mb = new MessageBoxDialogViewModel();
                mb.Title = ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_Exit_Application");
                mb.Message = ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_Exit_IsDirty");
                mb.Icon = ins;
                mb.ShowOk = Visibility.Visible;
                mb.ShowCancel = Visibility.Visible;
                mb.CommandCallback = mb.CommandCallback + ResultCallback;
                IoC.UI.ShowDialogMessage(mb);

                // Read right after ShowDialogMessage returns, so the dialog's callback must
                // already have run for the close to go ahead.
                if (_CancelClose)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// The hook is added here because an HwndSource for the window exists only once its handle
        /// has been created.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
			base.OnSourceInitialized(e);

            CustomMessenger = new CustomMessageHelper(Process.GetCurrentProcess());
			var window = PresentationSource.FromVisual(this) as HwndSource;
            window.AddHook(CustomMessenger.WndProc);
            // The exit is queued on the dispatcher, so the handler returns 1 before the process
            // ends; wParam becomes the exit code.
            CustomMessenger.RegisterMessage("Exit", (x, y, z) => { this.Dispatcher.BeginInvoke(new Action(() => { Environment.Exit(y.ToInt32()); })); return 1; });
            CustomMessenger.RegisterMessage("OpenPage", (x, y, z) => { string pagename = CustomMessenger.GetString(z); return OpenPage(pagename); });
            // For WM_COPYDATA the text is read from lParam, and wParam is passed along in case the
            // request is an exit.
            CustomMessenger.RegisterMessage(CustomMessageHelper.WM_COPYDATA, (x, y, z) => { string request = CustomMessenger.GetString(z); return StringRequest(request, y); });
        }

        private int StringRequest(string request, IntPtr wParam)
        {
            string command;
            string arg;
            int ret = 1;
            // Splits at the first colon only, so "OpenPage:a:b" opens "a:b" and plain "Main" opens
            // "Main".
            int pos = request.IndexOf(":");
            if (pos == -1)
            {
                command = "OpenPage";
                arg = request;
            } else
            {
                command = request.Substring(0, pos);
                arg = request.Substring(pos+1);
            }
            // "ClosePage" only returns 0, and an unknown command does nothing and returns 1.
            switch (command)
            {
                case "OpenPage":
                    OpenPage(arg);
                    break;
                case "ClosePage":
                    ret = 0;
                    break;
                case "Exit":
                    this.Dispatcher.BeginInvoke(new Action(() => { Environment.Exit(wParam.ToInt32()); }));
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns 1 whether or not a page matched; an unknown name is ignored without any message.
        /// </summary>
        private int OpenPage(string pageName)
        {
            DataHubWebViewMain dv = DataHubWebViewMain.GetRootVisual();
            PageConfig pageConfig = dv.FindPageByUrl(pageName, false);
            if (pageConfig != null)
            {
                dv.ExecuteCommand("COMMAND_OpenPage", pageConfig, DataHubWebViewMain.ConfirmationReasonFlags.None);
            }
            return 1;
        }
    }
}
