/*
 * Hosts a user control as the content of a modal dialog window that the control creates in its own
 * constructor. ShowDialog copies the control's size limits and title onto the window's view model,
 * with the given view model's title, icon and sizing settings taking precedence where set. It then
 * rebuilds the dialog commands around that view model's callbacks and shows the window on the UI
 * dispatcher. Every rebuilt command runs its callback, if one is set, and then closes the window.
 * The returned task completes once the window has closed or showing it has thrown.
 */
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows.Controls;
using DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
  public class BaseDialogUserControl : UserControl
  {
    #region Constants
    /// <summary>
    /// Each Minimum_ constant equals the next smaller Maximum_ constant, so the size bands meet end
    /// to end, e.g. Small spans 250 to 400.
    /// </summary>
    public const double Minimum_Tiny = 100;
    public const double Minimum_Small = 250;
    public const double Minimum_Medium = 400;
    public const double Minimum_Large = 600;
    public const double Maximum_Tiny = 250;
    public const double Maximum_Small = 400;
    public const double Maximum_Medium = 600;
    public const double Maximum_Large = double.NaN; //100%
    #endregion Constants

    #region ICommand Properties
    public ICommand CloseCommand { get; private set; }
    public ICommand OkCommand { get; private set; }
    public ICommand CancelCommand { get; private set; }
    public ICommand YesCommand { get; private set; }
    public ICommand NoCommand { get; private set; }
    public ICommand Custom1Command { get; private set; }
    public ICommand Custom2Command { get; private set; }
    public ICommand Custom3Command { get; private set; }
    #endregion ICommand Properties

    #region Public Properties
    public DialogWindow DialogWindow { get; private set; }
    public string Title { get; set; }

    /// <summary>
    /// Size constraints of the DialogWindow.
    /// </summary>
    public double WindowMinimumWidth { get; set; } = Minimum_Small;
    /// <summary>
    /// By default width ranges from 250 to 400 and height from 100 to 250; ShowDialog reads these
    /// at each call, so changes must be made before it.
    /// </summary>
    public double WindowMaximumWidth { get; set; } = Maximum_Small;
    public double WindowMinimumHeight { get; set; } = Minimum_Tiny;
    public double WindowMaximumHeight { get; set; } = Maximum_Tiny;
    public double TitleHeight { get; set; } = 30;

    #endregion Public Properties

    public BaseDialogUserControl()
    {
      DialogWindow = new DialogWindow();
      DialogWindow.ViewModel = new DialogWindowViewModel(DialogWindow);
      // Until ShowDialog runs, Close and Cancel only close the window; ShowDialog replaces
      // CancelCommand with a version that runs the cancel callback first.
      CloseCommand = new RelayCommand(() => { DialogWindow.Close(); }); //Close window only
      CancelCommand = new RelayCommand(() => { DialogWindow.Close(); });
    }

    //// Dialog Show / Hide
    public virtual Task ShowDialog<T>(T viewModel) where T : BaseDialogViewModel
    {
      var tcs = new TaskCompletionSource<bool>();

      // Invoke runs the delegate synchronously on the UI thread and the window's ShowDialog blocks
      // until it closes, so the task is already complete when this method returns.
      Application.Current.Dispatcher.Invoke(() =>
      {
        try
        {
          // An empty or null WindowTitle or Title on the view model falls back to this control's
          // Title.
          DialogWindow.ViewModel.WindowTitle = string.IsNullOrEmpty(viewModel.WindowTitle) ? Title : viewModel.WindowTitle;
          DialogWindow.ViewModel.WindowMinimumWidth = WindowMinimumWidth;
          DialogWindow.ViewModel.WindowMinimumHeight = WindowMinimumHeight;
          DialogWindow.ViewModel.WindowMaximumHeight = WindowMaximumHeight;
          DialogWindow.ViewModel.WindowMaximumWidth = WindowMaximumWidth;
          DialogWindow.ViewModel.TitleHeight = TitleHeight;
          DialogWindow.ViewModel.Title = string.IsNullOrEmpty(viewModel.Title) ? Title : viewModel.Title;
          DialogWindow.ViewModel.Icon = viewModel.Icon;
          DialogWindow.ViewModel.ResizeMode = viewModel.ResizeMode;
          DialogWindow.ViewModel.SizeToContent = viewModel.SizeToContent;

          //Default the initial Width and Height when SizeToContent is not set and no size was given
          if (DialogWindow.ViewModel.SizeToContent == SizeToContent.Manual)
          {
            if (double.IsNaN(DialogWindow.ViewModel.WindowInitialWidth))
            {
              DialogWindow.ViewModel.WindowInitialWidth = DialogWindow.ViewModel.WindowMinimumWidth * 1.5;
            }

            if (double.IsNaN(DialogWindow.ViewModel.WindowInitialHeight))
            {
              DialogWindow.ViewModel.WindowInitialHeight = DialogWindow.ViewModel.WindowMinimumHeight * 1.5;
            }
            
          }

          DialogWindow.ViewModel.Content = this;

          // Commands are rebuilt on every call so they capture the current view model; Ok and Yes
          // run the same CommandCallback.
          OkCommand = new RelayCommand(GetRelayCommandAction(viewModel.CommandCallback, viewModel, DialogWindow));
          CancelCommand = new RelayCommand(GetRelayCommandAction(viewModel.CancelCommandCallback, viewModel, DialogWindow));
          YesCommand = new RelayCommand(GetRelayCommandAction(viewModel.CommandCallback, viewModel, DialogWindow));
          NoCommand = new RelayCommand(GetRelayCommandAction(viewModel.NoCommandCallback, viewModel, DialogWindow));



          Custom1Command = new RelayCommand(GetRelayCommandAction(viewModel.Custom1CommandCallback, viewModel, DialogWindow));
          Custom2Command = new RelayCommand(GetRelayCommandAction(viewModel.Custom2CommandCallback, viewModel, DialogWindow));
          Custom3Command = new RelayCommand(GetRelayCommandAction(viewModel.Custom3CommandCallback, viewModel, DialogWindow));

          this.DataContext = viewModel;
          DialogWindow.ShowDialog();
        }
        finally
        {
          // The result is set even when showing fails; the exception still propagates out of
          // Invoke.
          tcs.TrySetResult(true);
        }
      });

      return tcs.Task;
    }

    /// <summary>
    /// Builds a parameterless action that passes the view model to the callback when one is given
    /// and always closes the dialog afterwards.
    /// </summary>
    private System.Action GetRelayCommandAction(System.Action<object> commandCallback, BaseDialogViewModel viewModel, DialogWindow dialogWindow)
    {
      return () =>
      {
        if (commandCallback != null)
        {
          commandCallback(viewModel);
        }

        dialogWindow.Close();
      };
    }

    /// <summary>
    /// Closes the window rather than hiding it.
    /// </summary>
    public void HideDialog()
    {
      DialogWindow.Close();
    }
  }
}
