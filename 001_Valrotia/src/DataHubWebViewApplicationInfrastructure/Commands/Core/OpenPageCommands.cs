/*
 * Commands that open a page, open its backup, reload the current page, or open the configured
 * default page. OpenPageBaseCommand resolves the parameter to a PageConfig and checks view and
 * edit permissions in the page's permission context. It then either routes through a confirmation
 * with ExecuteOpen as the continuation or loads the page directly through App.PrepareAndLoadPage.
 * Subclasses choose the backup through OpenBackup and set their own enablement.
 * OpenDefaultPageCommand delegates entirely to App.PrepareOpenDefaultPage.
 */
using System;
using Valrotia.DataHubWebView;
using DataHubWebView;
using DataHubWebView.Core;
using Valrotia.DataHubWebView.Diagnostics;

namespace DataHubWebViewApplicationInfrastructure.Commands.Core
{
    public abstract partial class OpenPageBaseCommand : WebViewCommand
    {
        /// <summary>
        /// Decides whether PrepareAndLoadPage receives pageConfig.GetBackupPageConfig() instead of
        /// the page itself, in both the direct path and the confirmed path.
        /// </summary>
        protected abstract bool OpenBackup { get; }

        public OpenPageBaseCommand()
            : base()
        {
        }

        public override void ExecuteInternal(object parameter)
        {
            // The paste counter is reset on every attempt, even one that finds no page, is refused
            // or ends in a prompt.
            CurrentCanvas.CanvasViewModel.PasteCount = 0; // reset paste offset back to zero

            PageConfig pageConfig;

            // The parameter is either a PageConfig or a URL string looked up with
            // App.FindPageByUrl; any other type reaches the lookup as null. A null result ends the
            // command silently.
            if (parameter is PageConfig)
            {
                pageConfig = parameter as PageConfig;
            }
            else
            {
                pageConfig = App.FindPageByUrl(parameter as string);
            }

            if (pageConfig != null)
            {
                // The permission tested depends on ownership. If the user's identity equals the
                // page owner, ignoring case, the own-page permission is checked; otherwise the
                // OtherOwnerPage variant is checked.
                bool viewPagePermission = PermissionManagement.UserProfile.Identity.Equals(pageConfig.Owner, StringComparison.InvariantCultureIgnoreCase) ?
                    PermissionManagement.HasWebPermission(pageConfig.GetPermissionContext(), "WebRunMode_ViewPage") :
                    PermissionManagement.HasWebPermission(pageConfig.GetPermissionContext(), "WebRunMode_ViewOtherOwnerPage");

                bool editPagePermission = PermissionManagement.UserProfile.Identity.Equals(pageConfig.Owner, StringComparison.InvariantCultureIgnoreCase) ?
                    PermissionManagement.HasWebPermission(pageConfig.GetPermissionContext(), "WebDesignMode_EditPage") :
                    PermissionManagement.HasWebPermission(pageConfig.GetPermissionContext(), "WebDesignMode_EditOtherOwnerPage"); ;

                // Without view permission the refusal is both traced and shown to the user, and
                // nothing else happens.
                if (!viewPagePermission)
                {
                    Trace.TraceWarning(string.Format("You do not have permission to open page '{0}',", pageConfig.PageName), true);
                    Common.ShowMessage(string.Format("You do not have permission to open page '{0}',", pageConfig.PageName));
                    return;
                }

                // there are unsaved changes, so ask whether to discard them before opening the page
                if (App.IsDirty)
                {
                    // The resource key depends on whether the requested page is the current one.
                    // Reopening the current page looks up
                    // CONFIRM_COMMAND_ReopenCurrentPage_IsDirty; any other page uses
                    // CONFIRM_COMMAND_OpenPage_IsDirty.
                    string actionString = "CONFIRM_" + (pageConfig.Equals(App.ViewModel.CurrentPage) ? "COMMAND_ReopenCurrentPage" : "COMMAND_OpenPage") + "_IsDirty";
                    string message = ResourceManagerHelper.GetResourceTextString(actionString);
                    // The page is not loaded here. ExecuteOpen is handed over as the callback and
                    // reads the PageConfig back out of these CommandArguments.
                    Common.ConfirmCommand(new CommandArguments("COMMAND_OpenPage", pageConfig, ConfirmationReasonFlags.IsDirty), ConfirmationReasonFlags.IsDirty, message, DialogButtons.Yes | DialogButtons.No, this.ExecuteOpen);
                    return;
                }
                // Check for view permissions when not in run mode and user has no edit permissions
                else if (!editPagePermission && !CurrentCanvas.IsRunMode())
                {
                    // A user who may view but not edit the page, outside run mode, is also asked
                    // for confirmation, with the default reason and no custom message.
                    Common.ConfirmCommand(new CommandArguments("COMMAND_OpenPage", pageConfig, ConfirmationReasonFlags.CommandDefault),
                        ConfirmationReasonFlags.CommandDefault,
                        null,
                        DialogButtons.Yes | DialogButtons.No,
                        this.ExecuteOpen);
                    return;
                }

                // At this point, there are NO unsaved changes, so we can open the page including any changes on the backup
                App.PrepareAndLoadPage(this.OpenBackup ? pageConfig.GetBackupPageConfig() : pageConfig);
            }
        }

        /// <summary>
        /// Opens the confirmed page (the command arguments' parameter), or its backup.
        /// </summary>
        private void ExecuteOpen(object parameter)
        {
            // A parameter that is not CommandArguments, or whose Parameter is not a PageConfig,
            // makes this a no-op.
            PageConfig pageConfig = (parameter as CommandArguments)?.Parameter as PageConfig;
            if (pageConfig != null)
            {
                App.PrepareAndLoadPage(this.OpenBackup ? pageConfig.GetBackupPageConfig() : pageConfig);
            }
        }
    }

    [WebViewCommand]
    [RequiresAnyWebPermissions( "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" )]
    [RequiresControlRequestablePermission]
    public class OpenPageCommand : OpenPageBaseCommand
    {
        public override string Text
        {
            get { return _("Open Page"); }
        }

        public override string Name
        {
            get { return "COMMAND_OpenPage"; }
        }

        protected override bool OpenBackup
        {
            get { return false; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsDesignRunOrKioskMode)
            {
                return false;
            }

            return true;
        }
    }

    [WebViewCommand]
    [RequiresAnyWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class OpenPageBackupCommand : OpenPageBaseCommand
    {
        public override string Text
        {
            get { return _("Open Backup"); }
        }

        public override string Name
        {
            get { return "COMMAND_OpenPageBackup"; }
        }

        public override string Tooltip
        {
            get { return _("Open the backup version of the current page"); }
        }

        protected override bool OpenBackup
        {
            get { return true; }
        }

        /// <summary>
        /// Enabled only when a current page exists, has a backup and has no file operation awaiting
        /// confirmation. ExecuteInternal still resolves its own parameter to choose whose backup
        /// opens.
        /// </summary>
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentPage == null)
            {
                return false;
            }

            if (!App.ViewModel.CurrentPage.HasBackup)
            {
                return false;
            }

            var operation = App.ViewModel.CurrentPage.PendingFileOperationConfirmation;
            if (operation != Valrotia.DataHubWebView.FileOperation.None)
            {
                return false;
            }

            return true;
        }
    }

    [WebViewCommand]
    [RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
    [RequiresControlRequestablePermission]
    public class ReopenCurrentPageCommand : OpenPageBaseCommand
    {
        public override string Text
        {
            get { return _("Reopen Current Page"); }
        }

        public override string Name
        {
            get { return "COMMAND_ReopenCurrentPage"; }
        }

        public override string Tooltip
        {
            get { return _("Reloads the current page"); }
        }

        protected override bool OpenBackup
        {
            get { return false; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentPage == null || !App.ViewModel.CurrentPage.HasEverBeenSaved)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores its parameter and reruns the base flow with the current page, so a dirty-state
        /// prompt uses the ReopenCurrentPage key.
        /// </summary>
        public override void ExecuteInternal(object parameter)
        {
            // Call parent class to load the current page.
            base.ExecuteInternal(App.ViewModel.CurrentPage);
        }
    }

    [WebViewCommand]
    [RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
    [RequiresControlRequestablePermission]
    public class OpenDefaultPageCommand : WebViewCommand
    {
        public override string Text
        {
            get { return _("Open Default Page"); }
        }

        public override string Name
        {
            get { return "COMMAND_OpenDefaultPage"; }
        }

        /// <summary>
        /// Enabled only when the init parameters name a default page; no page-level permission
        /// check is made in this class.
        /// </summary>
        public override bool CanExecuteInternal(object parameter)
        {
            if (string.IsNullOrEmpty(InitParamSettings.DefaultPageName))
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
           App.PrepareOpenDefaultPage();
        }
    }
}
