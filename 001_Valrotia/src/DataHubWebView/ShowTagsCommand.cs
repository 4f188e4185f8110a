/*
 * Shows the tags that the selected canvas elements share, by calling
 * App.ShowCommonTagsForSelectedElements. It requires design mode and a non-empty selection.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class ShowTagsCommand : WebViewCommand
    {
        public override string Text    => _("Show Common Tags");
        public override string Name    => "COMMAND_ShowCommonTagsForSelectedElements";
        public override string Tooltip => _("Displays a list of tags shared by all selected elements");

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;              
            }

            // Unlike the add and remove tag commands, there is no editable-page check here, so
            // read-only pages still allow it.
            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            App.ShowCommonTagsForSelectedElements();
        }
    }
}
