/*
 * Removes tags from the selected canvas elements and adds them back on undo, mirroring the
 * add-tags command. A non-null parameter is stored in PreExecuteTags before
 * App.RemoveTagsFromSelectedElements is called. Undo passes the same value to
 * App.AddTagsToSelectedElements. RemoveThisTagFromSelectedElements reuses all of this behaviour
 * under another command name.
 */
using System.Linq;
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    using TA = ConfirmationReasonFlags;
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class RemoveTagsCommand: UndoableWebViewCommand
    {
        private object preExecuteTags;

        public override string Text    => _("Tags...");
        public override string Tooltip => _("Remove tag(s) from each of the currently selected elements");
        public override string Name    => "COMMAND_RemoveTagsFromSelectedElements";

        public object PreExecuteTags
        {
            get { return preExecuteTags; }
            set
            {
                // Equal values, null included, are not stored and raise no change notification.
                if (Equals(preExecuteTags, value)) return;
                preExecuteTags = value;
                this.OnPropertyChanged(nameof(PreExecuteTags));
            }    
        }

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
            if (parameter != null)
            {
                // With a null parameter the tags from the previous execution are removed again.
                PreExecuteTags = parameter;
            }
            App.RemoveTagsFromSelectedElements(PreExecuteTags);
        }

        public override void Undo()
        {
            try
            {
                // The flag is reset in finally even if re-adding throws; a null PreExecuteTags
                // makes Undo do nothing beyond toggling the flag.
                CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = true;
                if (PreExecuteTags != null)
                {
                    App.AddTagsToSelectedElements(PreExecuteTags);
                }
            }
            finally
            {
                CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = false;
            }
        }
        #region Overridden methods

        public override void PostExecute(object parameter)
        {
        }

        #endregion
    }

    /// <summary>
    /// Differs from RemoveTagsCommand only in Name, so it shares Text, Tooltip, conditions,
    /// execution and undo.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] {"WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage"})]
    public class RemoveThisTagFromSelectedElements : RemoveTagsCommand
    {
        public override string Name => "COMMAND_RemoveThisTagFromSelectedElements";
    }
}
