/*
 * Placeholder for the Run Script command. It can be enabled in design, run or kiosk mode and
 * carries permission attributes, but executing it only writes a trace warning that the command is
 * unavailable.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;

namespace DataHubWebView
{
    /// <summary>
    /// Defines the RunJavascriptCommand, which is not available in this application.
    /// </summary>
    [WebViewCommand]
    [RequiresControlRequestablePermission]
    [RequiresAllDataHubPermissions("WebView_RunMode", "WebView_RunMode_BrowseInternet")]
    public class RunJavascriptCommand : WebViewCommand
    {
        public override string Text
        {
            get { return _("Run Script"); }
        }

        public override string Name
        {
            get { return "COMMAND_RunJavascript"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsDesignRunOrKioskMode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// No script is run and the page is left untouched; the warning is the only effect.
        /// </summary>
        public override void ExecuteInternal(object parameter)
        {
            Trace.TraceWarning("Tried to execute command RunJavascript which is not available in WebView.Net", true);
        }
    }
}
