/*
 * Undoes the last entry on the current canvas's undo stack by calling its UndoService. It is
 * enabled only in design mode with a non-empty stack.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class UndoCommand : WebViewCommand
    {
        public override string Text    => _("Undo");
        public override string Name    => "COMMAND_Undo";
        public override string Tooltip => _("Undo");

        public override bool CanExecuteInternal(object parameter)
        {
            // The stack is checked before the mode; either an empty stack or a mode other than
            // design disables the command.
            if (CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Count == 0)
            {
                return false;
            }
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;          
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            CurrentCanvas.CanvasViewModel.UndoService.Undo();
        }
    }
}
