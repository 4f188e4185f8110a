using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DataHubWebView.Core;
using WebViewEmbedding;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Null until OnSourceInitialized creates it; only the message handlers registered there use
    /// it.
    /// </summary>
    private CustomMessageHelper CustomMessenger;
    /// <summary>
    /// Starts true so that closing with unsaved changes is cancelled unless the prompt callback
    /// clears it.
    /// </summary>
    bool _CancelClose = true;

    public MainWindow()
    {
      InitializeComponent();

      // Hooked in the constructor so every close of the window, including one from the title bar,
      // passes through the dirty check.
      this.Closing += MainWindow_Closing;

    }


    /// <summary>
    /// Handles the Result callback when the user prompts to close the DataHubWebView.
    /// </summary>
    /// <param name="e">The dialog view model.</param>
    private void ResultCallback(object e)
    {
      // Any button that reaches this callback lets the window close; a dialog closed without one
      // leaves the close cancelled.
      this._CancelClose = false;
    }

    /// <summary>
    /// Handles the closing event of the Main Window. This determines if the Root Visual is Dirty, and provides a yes/no prompt to the user.
    /// </summary>
    /// <param name="sender">Object</param>
    /// <param name="e">CancelEventArg</param>
    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
      //Only prompt for Save if the Root Visual is currently Dirty
      if (DataHubWebViewMain.GetRootVisual().IsDirty)
      {
        var exitImage = ImageHelper.CreateBitmapImage(null, new Uri(ResourceManagerHelper.GetIconPath("Information", 32), UriKind.Relative));
        MessageBoxDialogViewModel vm = new MessageBoxDialogViewModel()
        {
          Title = ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_Exit_Application"),
          Message = ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_Exit_IsDirty"),
          Icon = exitImage,
          ShowOk = Visibility.Visible,
          ShowCancel = Visibility.Visible
       };
        // Subscribed before the dialog is shown, so the callback can clear _CancelClose before the
        // check below reads it.
        vm.CommandCallback += this.ResultCallback;
        IoC.UI.ShowDialogMessage(vm);

        // Only works because ShowDialogMessage is expected to block until the dialog closes; if it
        // returns earlier the flag is still true and closing is always cancelled.
        if (this._CancelClose)
        {
          e.Cancel = true;
        }  
      }

    }

        /// <summary>
    /// Called when [source initialized].  Do basic bootstrapping.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);

      // The hook needs the window handle, which exists only from OnSourceInitialized on, not in
      // the constructor.
      CustomMessenger = new CustomMessageHelper(Process.GetCurrentProcess());
      (PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource).AddHook(CustomMessenger.WndProc);

      CustomMessenger.RegisterMessage("Exit", (m, w, l) => 
      {
        // Exit is posted to the dispatcher so the window procedure can return its result before
        // the process ends; wParam becomes the exit code.
        System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() => { System.Environment.Exit((int)w); }));
        // This 1 goes back to the sender, because the exit is queued on the dispatcher and runs
        // only after this handler returns.
        return 1;
      });

      CustomMessenger.RegisterMessage("OpenPage", (m, w, l) => 
      {
        var xaml = CustomMessenger.GetString(l);
        return OpenPage(xaml);
      });

      // WM_COPYDATA carries a "type:param" string; with no colon the whole string is taken as a
      // page to open.
      CustomMessenger.RegisterMessage(CustomMessageHelper.WM_COPYDATA, (m, w, l) =>
      {
        var xaml = CustomMessenger.GetString(l);
        return StringRequest(xaml, w);
      });
    }


    /// <summary>
    /// request must not be null, since IndexOf would throw. OpenPage and Exit also return 1.
    /// </summary>
    private int StringRequest(string request, IntPtr wParam)
    {
      string type;
      string param;
      int res = 1;

      int pos = request.IndexOf(":");

      if (pos == -1)
      {
        type = "OpenPage";
        param = request;
      }
      else
      {
        type = request.Substring(0, pos);
        // Splits at the first colon only, so "OpenPage:a:b" opens page "a:b".
        param = request.Substring(pos+1);
      }

      switch (type)
      {
        case "OpenPage":
          // The return value of OpenPage is ignored here, so res stays 1.
          OpenPage(param);
          break;

        case "ClosePage":
          // ClosePage does nothing here apart from returning 0; unknown types return 1.
          res = 0;
          break;

        case "Exit":
          // Queued on the dispatcher like the registered Exit handler, so the sender still gets
          // res before the process ends.
          this.Dispatcher.BeginInvoke(new Action(() => { Environment.Exit((int)wParam); }));
          break;
      }

      return res;
    }


    private int OpenPage(string pageName)
    {
      DataHubWebViewMain root = DataHubWebViewMain.GetRootVisual();
      var pc = root.FindPageByUrl(pageName, false);
      root.PrepareAndLoadPage(pc);

      // Always returns 1; the result does not depend on what FindPageByUrl found.
      return 1;
    }


  }
}
