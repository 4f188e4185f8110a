/*
 * Base for commands that open the message history dialog for one trace message type. Each subclass
 * supplies the type, and the command is usable only in design, run or kiosk mode.
 */
using System.Windows;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
    public abstract class MessageHistoryCommand : WebViewCommand
    {
        protected abstract Trace.TraceMessageType TraceMessageType { get; }

        public override bool CanExecuteInternal(object parameter)
        {
            // Can only be used during design or run modes.
            if (!App.ViewModel.IsDesignRunOrKioskMode)
                return false;

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            App.ShowMessageHistoryDialog(this.TraceMessageType);
        }
    }
}
