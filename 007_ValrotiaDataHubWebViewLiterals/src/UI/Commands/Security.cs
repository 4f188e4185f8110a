/*
 * Holds the single logout key, whose value joins Security and Logout with no underscore.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Security
    {
        public const string Logout = "COMMAND_SecurityLogout";
    }
}
