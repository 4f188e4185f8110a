/*
 * Toggles a page's read-only flag and saves the page, after a permission check, a dirty check and
 * a confirmation. ExecuteInternal checks the same ownership-based save permissions as used for
 * deleting pages. It refuses while App.IsDirty is set, and otherwise passes the page to
 * Common.ConfirmCommand. ExecuteSetPageReadonlyFlag, the callback, flips the flag and calls
 * App.SavePage.
 */
using System;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView.Core;

namespace DataHubWebView
{
    using TA = Valrotia.DataHubWebView.ConfirmationReasonFlags;
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_SavePage", "WebDesignMode_SaveOtherOwnerPage" })]
    public partial class TogglePageReadOnlyCommand : WebViewCommand
    {
        public override string Text { get { return _("Read only");                       } }
        public override string Name { get { return "COMMAND_TogglePageReadOnlyFlag";     } }

        // All conditions use the current page: design mode, a page that has been saved at least
        // once, not a backup, and no pending file operation confirmation.
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;          
            }
            if (App.ViewModel.CurrentPage == null || !App.ViewModel.CurrentPage.HasEverBeenSaved)
            {
                return false;
            }
            if (App.ViewModel.CurrentPage.IsBackup)
            {
                return false;
            }
           
            if (App.ViewModel.CurrentPage.PendingFileOperationConfirmation != FileOperation.None)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // A PageConfig parameter is used; otherwise the current page is used, and a null
            // result does nothing.
            var page = parameter is PageConfig ? parameter as PageConfig : App.ViewModel.CurrentPage;
            if (page != null)
            {
                // Owners, matched case-insensitively, need WebDesignMode_SavePage and other users
                // need WebDesignMode_SaveOtherOwnerPage, both in the page's permission context.
                var canExecute =  PermissionManagement.UserProfile.Identity.Equals(page.Owner, StringComparison.InvariantCultureIgnoreCase)
                                     ? PermissionManagement.HasWebPermission(page.GetPermissionContext(), "WebDesignMode_SavePage")
                                     : PermissionManagement.HasWebPermission(page.GetPermissionContext(), "WebDesignMode_SaveOtherOwnerPage");
                if (!canExecute)
                {
                    Trace.TraceWarning($"You do not have permission to change page '{page.PageName}',", true);
                    Common.ShowMessage($"You do not have permission to change page '{page.PageName}',");
                    return;
                }

                // Unsaved changes block the toggle entirely; the resource key is the prefix
                // followed by the string form of TA.IsDirty.
                if (App.IsDirty)
                {
                    Common.ShowMessage(ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_TogglePageReadOnlyFlag_" + TA.IsDirty));  
                    return;
                }

                var pageFileName = page.FileName;
                var confirmationText = string.Format(ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_TogglePageReadOnlyFlag"), pageFileName);
                // Unlike page deletion, this dialog also offers Cancel, and only the callback
                // changes the page.
                Common.ConfirmCommand(new CommandArguments("COMMAND_TogglePageReadOnlyFlag", page, TA.CommandDefault), TA.CommandDefault, confirmationText, DialogButtons.Yes | DialogButtons.No | DialogButtons.Cancel, ExecuteSetPageReadonlyFlag);
            }
        }

        /// <summary>
        /// Turns the confirmed page's read-only flag over and saves the page.
        /// </summary>
        private void ExecuteSetPageReadonlyFlag(object parameter)
        {
            var page = (parameter as CommandArguments)?.Parameter as PageConfig;
            if (page != null)
            {
                // Flips the flag in both directions: a read-only page becomes writable and a
                // writable page becomes read-only, and then the page is saved.
                page.IsReadOnly = !page.IsReadOnly;
                App.SavePage(page);
            }
        }
    }

}
