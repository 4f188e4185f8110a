/*
 * Selects all elements on the current canvas through CurrentCanvas.SelectAll. The command is
 * enabled only in design mode and only while the canvas has dynamic elements to select.
 */
using DataHubWebView.Core;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class SelectAllCommand : WebViewCommand
    {
        public override string Name => "COMMAND_SelectAll";
        public override string Text => _("Select All");
        public override string Tooltip => _("Selects all elements on this page");

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            // Both arguments are false; if the resulting collection is empty, the command is
            // disabled.
            if (CurrentCanvas.GetAllDynamicElements(false, false).Count == 0)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            CurrentCanvas.SelectAll();
        }
    }
}
