/*
 * Switches trace logging on or off through App.ToggleTraceLogging. IsCommandPermitted always
 * returns true, so only CanExecuteInternal limits who may use it.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    public class ToggleTraceLoggingCommand : WebViewCommand
    {
        public override string Text { get { return _("Enable Trace Logging");             } }
        public override string Name { get { return "COMMAND_ToggleTraceLogging";                   } }

        public override bool CanExecuteInternal(object parameter)
        {
            // While logging is off, anyone can run the command. While it is on, only users with
            // WebView_DesignMode_Troubleshoot can run it, so other users can turn logging on but
            // not off.
            if (Trace.TraceLoggingIsEnabled && !PermissionManagement.HasDataHubPermission("WebView_DesignMode_Troubleshoot"))
            {
                return false;          
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            App.ToggleTraceLogging();
        }

        protected override bool IsCommandPermitted()
        {
            return true;
        }
    }
}
