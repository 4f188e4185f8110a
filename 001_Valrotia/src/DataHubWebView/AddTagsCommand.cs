/*
 * Adds tags to the elements selected on the current canvas, and takes them off again on undo.
 * ExecuteInternal stores a non-null parameter in PreExecuteTags and hands that property to
 * App.AddTagsToSelectedElements. Undo later reads the same property and calls
 * App.RemoveTagsFromSelectedElements, so an undo removes the tags of the last execution.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    using TA = ConfirmationReasonFlags;
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class AddTagsCommand : UndoableWebViewCommand
    {
        private object preExecuteTags;

        public override string Text    => _("Add Tags...");
        public override string Name    => "COMMAND_AddTagsToSelectedElements";
        public override string Tooltip => _("Add tag(s) to each of the currently selected elements");

        public object PreExecuteTags
        {
            get { return preExecuteTags; }
            set
            {
                // Equals(object, object) copes with null on either side; an equal value is not
                // stored again and raises no change notification.
                if (Equals(preExecuteTags, value)) return;
                preExecuteTags = value;
                this.OnPropertyChanged(nameof(PreExecuteTags));
            }            
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return  false;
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
            // A null parameter keeps the earlier tags, so a second execution without a parameter
            // re-applies the last tags, or passes null if none were ever given.
            if (parameter != null)
            {
                PreExecuteTags = parameter;
            }
            App.AddTagsToSelectedElements(PreExecuteTags);
        }

        public override void PostExecute(object parameter)
        {
        }

        public override void Undo()
        {
            try
            {
                // The finally block clears the flag even when the tag call throws, so it is never
                // left set; the removal acts on whatever elements are selected when Undo runs.
                CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = true;
                if (PreExecuteTags != null)
                {
                    App.RemoveTagsFromSelectedElements(PreExecuteTags);
                }
            }
            finally
            {
                CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = false;
            }
        }

    }
}
