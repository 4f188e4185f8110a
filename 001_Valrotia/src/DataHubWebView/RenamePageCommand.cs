/*
 * Opens a rename dialog for a page passed as the command parameter. The same conditions as page
 * deletion apply: design mode, a PageConfig that is not read-only, and no pending file operation
 * confirmation. After the dialog call, App.ResetForNextOperation is called.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_SavePage", "WebDesignMode_SaveOtherOwnerPage" })]
    public class RenamePageCommand : WebViewCommand
    {
        public override string Text      { get { return _("Rename");                            } }
        public override string Name      { get { return "COMMAND_PageExplorer_RenameSelectedPage"; } }
        // Evaluates to null when there is no view model or no selected page.
        public override string PermissionContext { get { return App.ViewModel?.SelectedPage?.GetPermissionContext(); } }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;          
            }

            var page = parameter as PageConfig;
            if (page == null)
            {
                return false;
            }
            if (page.IsReadOnly)
            {
                return false;
            }
            if (page.PendingFileOperationConfirmation != FileOperation.None)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // A null or non-PageConfig parameter does nothing; CanExecuteInternal already rejects
            // both cases, but ExecuteInternal checks again.
            if (parameter != null)
            {
                var page = parameter as PageConfig;
                if (page != null)
                {
                    App.ShowRenamePageDialog(page);
                    // Runs after ShowRenamePageDialog returns, whatever the dialog did.
                    App.ResetForNextOperation();
                }
            }
        }
    }
}
