/*
 * Starts manual placement of a new control: in design mode on an editable page it hands the config
 * to App.CreateNewControlAsDragImage instead of adding it directly. As a plain WebViewCommand,
 * this step records nothing for undo.
 */
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class CreateDragImageCommand : WebViewCommand
    {
        public override string Text => _("Add To Page (manual placement)");
        public override string Name => Valrotia.DataHubWebView.Literals.UI.Commands.ControlExplorer.CreateDragImage;

        public CreateDragImageCommand() : base() { }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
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
            // A parameter that is not an EditableObjectConfig reaches the call as null through the
            // as cast.
            App.CreateNewControlAsDragImage(parameter as EditableObjectConfig);
        }
    }
}
