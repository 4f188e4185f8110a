/*
 * Holds the keys for viewing help, the about commands and navigating to a URL. About's value is
 * the leading part of the other two about values, so only an exact comparison tells them apart.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Help
    {
        public const string ViewHelp = "COMMAND_HelpViewHelp";
        public const string About = "COMMAND_HelpAbout";
        public const string AboutTalmeNix = "COMMAND_HelpAboutTalmeNix";
        public const string AboutSilverlight = "COMMAND_HelpAboutSilverlight";
        public const string NavigateToUrl = "COMMAND_NavigateToUrl";
    }
}
