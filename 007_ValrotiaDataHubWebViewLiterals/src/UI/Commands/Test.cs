/*
 * Holds one test command key, COMMAND_TestCommand.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Test
    {
        public const string TestCommand = "COMMAND_TestCommand";
    }
}
