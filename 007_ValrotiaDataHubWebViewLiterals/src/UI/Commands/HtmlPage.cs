/*
 * Holds the single key for the run-JavaScript command.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class HtmlPage
    {
        public const string RunJavascript = "COMMAND_RunJavascript";
    }
}
