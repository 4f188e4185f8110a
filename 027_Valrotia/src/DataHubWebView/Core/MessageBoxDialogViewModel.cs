/*
 * Message box dialog state that sets the window to NoResize.
 */
namespace DataHubWebView.Core
{
  using System.Windows;

  public class MessageBoxDialogViewModel : BaseDialogViewModel
  {
    public MessageBoxDialogViewModel()
    {
      ResizeMode = ResizeMode.NoResize;
    }
  }
}
