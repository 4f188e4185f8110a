/*
 * Deletes the selected canvas elements by forwarding to the canvas view model's own
 * "COMMAND_Delete" command. This class adds only the design-mode, non-empty selection and
 * editable-page conditions.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    using TA = Valrotia.DataHubWebView.ConfirmationReasonFlags;
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class DeleteSelectedElementsCommand : WebViewCommand
    {
        public override string Text => _("Delete Selected Elements");
        public override string Name => "COMMAND_DrawingSurface_DeleteSelectedElements";

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
            {
                return false;
            }
            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // The parameter is passed through unchanged, and the lookup is done by name each time
            // the command executes.
            CurrentCanvas.CanvasViewModel.Commands["COMMAND_Delete"].Execute(parameter);
        }
    }
}
