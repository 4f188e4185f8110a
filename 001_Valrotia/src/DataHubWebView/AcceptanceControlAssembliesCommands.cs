/*
 * Menu commands for clearing the recorded acceptance of control assemblies, all built on one base
 * class. The base enables them only in Design editor mode and overrides IsCommandPermitted to
 * return true, so they skip whatever permission check WebViewCommand would otherwise make. Each
 * derived command supplies only a name and text and forwards to an App method. One prompts the
 * user, and the other two call ClearAcceptanceControlAssemblies with a flag that selects this
 * domain (false) or all domains (true).
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;

    /// <summary>
    /// Holds the shared tooltip, the Design-mode check and the permission override. It has no
    /// WebViewCommand attribute of its own and its ExecuteInternal does nothing, so the behaviour
    /// comes from the subclasses.
    /// </summary>
    public class AcceptanceControlAssembliesCommand : WebViewCommand
    {
        public override string Tooltip
        {
            get { return _("When starting the application, you choose which control assemblies to accept (control assemblies contain the executable code associated with controls)"); }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
        }

        /// <summary>
        /// Returning true without calling the base bypasses the inherited permission check for
        /// every command in this file, since none of the subclasses overrides it again.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            return true;
        }
    }

    [WebViewCommand]
    public class PromptAcceptanceControlAssembliesCommand : AcceptanceControlAssembliesCommand
    {
        public override string Name
        {
            get { return "COMMAND_SecurityPromptClearAcceptanceControlAssemblies"; }
        }

        public override string Text
        {
            get { return _("Clear acceptance of control assemblies..."); }
        }

        public override void ExecuteInternal(object parameter)
        {
            App.PromptUserToClearAcceptanceControlAssemblies();
        }
    }

    [WebViewCommand]
    public class ClearAcceptanceControlAssembliesThisDomainCommand : AcceptanceControlAssembliesCommand
    {
        public override string Name
        {
            get { return "COMMAND_SecurityClearAcceptanceControlAssembliesThisDomain"; }
        }

        public override string Text
        {
            get { return _("Clear acceptance of control assemblies (this domain)"); }
        }

        public override void ExecuteInternal(object parameter)
        {
            App.ClearAcceptanceControlAssemblies(false);
        }
    }

    [WebViewCommand]
    public class ClearAcceptanceControlAssembliesAllDomainsCommand : AcceptanceControlAssembliesCommand
    {
        public override string Name
        {
            get { return "COMMAND_SecurityClearAcceptanceControlAssembliesAllDomains"; }
        }

        public override string Text
        {
            get { return _("Clear acceptance of control assemblies (all domains)"); }
        }

        public override void ExecuteInternal(object parameter)
        {
            App.ClearAcceptanceControlAssemblies(true);
        }
    }
}
