namespace DataHubWebView.Core
{
  /// <summary>
  /// The dialog in which a test command is chosen from a list rather than typed: the test-command
  /// handler (TestCommand_PopupDialogCompleted) takes it besides the input dialog, with its choice,
  /// a SelectCommandResult, as the callback object. Only the input dialog is shown at present.
  /// </summary>
  public class SelectCommandDialogViewModel : BaseDialogViewModel
  {
    /// <summary>
    /// The command chosen in the dialog.
    /// </summary>
    public class SelectCommandResult
    {
    }
  }
}
