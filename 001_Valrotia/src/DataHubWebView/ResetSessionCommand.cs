/*
 * Starts a new HTTP session with the DataHub connection controller whenever it is invoked.
 * CanExecuteInternal and IsCommandPermitted both return true, so no mode or permission gate
 * applies.
 */
using System;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls.Helpers;

namespace DataHubWebView
{
    [WebViewCommand]
    public class ResetSessionCommand : WebViewCommand
    {
        public override string Text      { get { return _("Reset Session");          } }
        public override string Name      { get { return "COMMAND_ResetSession";       } }
        public override string Tooltip   { get { return _("Drops the current session and starts a new secure session");       } }

        public override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // A bool parameter is used as is. Anything else is turned into a string, with null
            // becoming String.Empty, and parsed by ParseAsBoolean with true as the second
            // argument.
            var keepComObjects =  parameter is bool ? (bool)parameter: (parameter??String.Empty).ToString().ParseAsBoolean(true);
            DataHubConnectionController.Instance.StartNewHttpSession(false, keepComObjects, "User-initiated reset");
        }

        /// <summary>
        /// Returning true here lets the command run for every user, since the class carries no
        /// permission attributes.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            return true;
        }    
    }
}
