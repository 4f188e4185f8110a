/*
 * Selects canvas elements by tag through App.SelectElementsWithTags, which receives the raw
 * command parameter. The command is available in design mode whenever the canvas has dynamic
 * elements. Two subclasses expose the same behaviour under their own names and texts, and both use
 * "By Tag" as Text.
 */
using DataHubWebView.Core;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class SelectElementsWithTagsCommand : WebViewCommand
    {
        public override string Name => "COMMAND_SelectElementsWithTags";

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            if (CurrentCanvas.GetAllDynamicElements(false, false).Count == 0)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // The parameter is not converted. The second argument is true only when at least two
            // elements are already selected, so a single selection gives false.
            App.SelectElementsWithTags(parameter, CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count >= 2);
        }
    }

    /// <summary>
    /// This subclass and SelectByTagCommand share Text and behaviour and differ in Name; only
    /// SelectByTagCommand adds a Tooltip.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class SelectElementsWithThisTagCommand : SelectElementsWithTagsCommand
    {
        public override string Name => "COMMAND_SelectElementsWithThisTag";
        public override string Text => _("By Tag");
    }

    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class SelectByTagCommand : SelectElementsWithTagsCommand
    {
        public override string Name    => "COMMAND_SelectByTag";
        public override string Text    => _("By Tag");
        public override string Tooltip => _("Select elements with matching tags");
    }
}
