/*
 * Carries a command's name, its parameter and the confirmation reasons gathered so far;
 * ConfirmCommand ORs each reason it asks about into Confirmations and hands the same object to the
 * dialog callback.
 */
using Valrotia.DataHubWebView;

namespace DataHubWebView.Core
{
    public class CommandArguments
    {
        public object Parameter;
        public ConfirmationReasonFlags Confirmations;
        public string CommandName = string.Empty;

        public CommandArguments(string commandName, object parameter, ConfirmationReasonFlags confirmations)
        {
            CommandName = commandName;
            Parameter = parameter;
            Confirmations = confirmations;
        }
    }
}
