/*
 * Renames the single selected canvas element to the text of the command parameter. The renamed
 * element is then handed to the canvas undo service, so its undo stack knows about the updated
 * element.
 */
using System.Linq;
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class RenameSelectedElementCommand : WebViewCommand
    {
        public override string Text => _("Rename...");
        public override string Name => "COMMAND_DrawingSurface_RenameSelectedElement";

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            // Requires exactly one selected element; zero or two or more both disable the command.
            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count != 1)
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
            // Re-checks the single selection and also requires a parameter, so a direct call with
            // null or with several selected elements does nothing.
            if (CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count == 1 && parameter != null)
            {
                var dynamicElement = CurrentCanvas.SelectedElements.First();
                // The new name is parameter.ToString(), so a non-string parameter is renamed to
                // its string form.
                App.RenameDynamicElement(dynamicElement, parameter.ToString(), true);
                CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(new System.Collections.Generic.List<DynamicElement> { dynamicElement});
            }
        } 
    }
}
