/*
 * Deletes a page after a permission check and a Yes/No confirmation. CanExecuteInternal accepts
 * only a PageConfig parameter in design mode. ExecuteInternal picks the permission to check by
 * whether the user owns the page. It then hands the page, wrapped in CommandArguments, to
 * Common.ConfirmCommand with ExecuteDelete as the callback, and that callback performs the actual
 * App.DeletePage call.
 */
using System;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView.Core;

namespace DataHubWebView
{
    using TA = Valrotia.DataHubWebView.ConfirmationReasonFlags;

    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_DeletePage", "WebDesignMode_DeleteOtherOwnerPage" })]
    public partial class DeletePageCommand : WebViewCommand
    {
        public override string Text      { get { return _("Delete Page"); } }
        public override string Name      { get { return "COMMAND_DeletePage";         } }
        // The null-conditional chain yields null when there is no view model or no selected page.
        public override string PermissionContext { get { return App.ViewModel?.SelectedPage?.GetPermissionContext();  } }

        // Checks run in order: design mode, then a PageConfig parameter, then not read-only, then
        // no pending file operation confirmation; the first failure returns false.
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
            if (parameter != null)
            {
                var page = parameter as PageConfig;
                if (page != null)
                {
                    // Ownership is a case-insensitive match of the user identity against
                    // page.Owner, so "ABC" and "abc" count as the same owner. Owners need
                    // WebDesignMode_DeletePage and everyone else needs
                    // WebDesignMode_DeleteOtherOwnerPage, both checked in the page's own
                    // permission context.
                    var canExecute = PermissionManagement.UserProfile.Identity.Equals(page.Owner, StringComparison.InvariantCultureIgnoreCase)
                                 ? PermissionManagement.HasWebPermission(page.GetPermissionContext(), "WebDesignMode_DeletePage")
                                 : PermissionManagement.HasWebPermission(page.GetPermissionContext(), "WebDesignMode_DeleteOtherOwnerPage");
                    if (!canExecute)
                    {
                        var message = string.Format(_("You do not have permission to delete page '{0}',"), page.PageName);
                        // The same text is both traced as a warning and shown to the user, and no
                        // confirmation is asked.
                        Trace.TraceWarning(message, true);
                        Common.ShowMessage(message);
                        return;
                    }

                    var pageFileName = page.FileName;
                    var confirmationText = string.Format(ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_DeletePage"), pageFileName);
                    // The page is wrapped together with the command name, and the deletion itself
                    // is left to ExecuteDelete.
                    Common.ConfirmCommand(new CommandArguments("COMMAND_DeletePage", page, TA.CommandDefault), TA.CommandDefault, confirmationText, DialogButtons.Yes | DialogButtons.No, ExecuteDelete);
                }
            }
        }

        /// <summary>
        /// Deletes the confirmed page (the command arguments' parameter).
        /// </summary>
        private void ExecuteDelete(object parameter)
        {
            // Nothing is deleted if the callback argument is not a CommandArguments or its
            // Parameter is not a PageConfig.
            var page = (parameter as CommandArguments)?.Parameter as PageConfig;
            if (page != null)
            {
                App.DeletePage(page);
            }
        }
    }
}
