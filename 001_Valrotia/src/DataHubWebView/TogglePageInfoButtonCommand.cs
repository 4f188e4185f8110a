/*
 * Command for the option that shows the page-information button in Run Mode, enabled only in login
 * or design mode. ExecuteInternal does nothing. What this class adds is in IsCommandPermitted,
 * which puts an init-parameter switch on top of the base permission check.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;

    /// <summary>
    /// Shows the Page Information button in Run Mode.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class TogglePageInfoButtonCommand : WebViewCommand
    {
        public override string Text
        {
            get { return _("Show Page Info"); }
        }

        public override string Tooltip
        {
            get { return _("In Run Mode, show the button that enables the user to see Page Information (N/A for operators)"); }
        }

        public override string Name
        {
            get { return "COMMAND_ToggleShowPageInformationButtonInRunMode"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsLoginOrDesignMode)
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
        }

        /// <summary>
        /// Both conditions must hold: the base check passes first, then
        /// DisablePageInformationButton must be false. Setting that init parameter refuses the
        /// command even to users who hold the edit permissions.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            if (!base.IsCommandPermitted())
            {
                return false;
            }

            return !InitParamSettings.DisablePageInformationButton;
        }
    }
}
