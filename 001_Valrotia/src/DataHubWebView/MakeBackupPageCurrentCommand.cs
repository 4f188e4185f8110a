/*
 * Promotes a backup page to the current version after a yes/no confirmation. CanExecute requires
 * design mode and a current page that exists, is not new, is a backup and has no pending file
 * operation. Execute checks the save permission matching page ownership, then calls
 * Core.Common.ConfirmCommand with ExecuteSave as callback, which writes a non-backup, writable
 * copy through App.SavePage.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using System;
using PermissionManagement = Valrotia.DataHubWebView.PermissionManagement;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_SavePage", "WebDesignMode_SaveOtherOwnerPage")]
    public partial class MakeBackupPageCurrentCommand : WebViewCommand
    {
        #region new WebViewCommand methods and properties
        public override string Text { get { return _("Make Backup Current"); } }

        public override string Tooltip { get { return _("Make Backup Current"); } }

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.Pages.MakeBackupPageCurrent;
            }
        }

        #endregion //new WebViewCommand methods and properties

        public MakeBackupPageCurrentCommand()
        {
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            if (App.ViewModel.CurrentPage == null)
            {
                return false;
            }
            else if (App.IsNew)
            {
                return false;
            }
            else if (!App.ViewModel.CurrentPage.IsBackup)
            {
                return false;
            }
            else if (App.ViewModel.CurrentPage.PendingFileOperationConfirmation != FileOperation.None)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // An explicit PageConfig parameter wins; anything else falls back to the current page.
            PageConfig pageConfig = (parameter is PageConfig) ? parameter as PageConfig : App.ViewModel.CurrentPage;

            if (pageConfig != null && pageConfig.IsBackup)
            {
                //User must have ownerAdmin premissions to save other owner pages.
                if (!(PermissionManagement.UserProfile.Identity.Equals(pageConfig.Owner, StringComparison.InvariantCultureIgnoreCase)
                    ? PermissionManagement.HasWebPermission(pageConfig.GetPermissionContext(), "WebDesignMode_SavePage")
                    : PermissionManagement.HasWebPermission(pageConfig.GetPermissionContext(), "WebDesignMode_SaveOtherOwnerPage")))
                {
                    // The denial is both traced and shown to the user, and nothing is saved.
                    Trace.TraceWarning($"You do not have permission to change page '{pageConfig.PageName}',", true);
                    Core.Common.ShowMessage($"You do not have permission to change page '{pageConfig.PageName}',");
                    return;
                }

                // ExecuteSave receives the CommandArguments built here, which is why it reads the
                // page from their Parameter.
                Core.Common.ConfirmCommand(new Core.CommandArguments(Valrotia.DataHubWebView.Literals.UI.Commands.Pages.MakeBackupPageCurrent, pageConfig, ConfirmationReasonFlags.CommandDefault), ConfirmationReasonFlags.CommandDefault,
                    buttons: DialogButtons.Yes | DialogButtons.No, callback: ExecuteSave);
                return;
            }
            else
            {
                // Reached both when the page is null and when it is not a backup.
                Trace.TraceWarning($"Tried to execute command SavePage, but page is null.", true);
            }

            return;
        }

        /// <summary>
        /// Saves the confirmed backup page (the command arguments' parameter) as its source page:
        /// "Report.page~" goes back to "Report.page", no longer a read-only backup.
        /// </summary>
        private void ExecuteSave(object parameter)
        {
            PageConfig backup = (parameter as Core.CommandArguments)?.Parameter as PageConfig;
            if (backup != null)
            {
                // Working on a copy leaves the backup PageConfig itself marked as a backup.
                PageConfig current = backup.Copy();
                // TrimEnd strips every trailing '~', e.g. "a.page~~" becomes "a.page".
                current.FileName = current.FileName.TrimEnd('~');
                current.IsBackup = false;
                current.IsReadOnly = false;
                App.SavePage(current);
            }
        }
    }
}
