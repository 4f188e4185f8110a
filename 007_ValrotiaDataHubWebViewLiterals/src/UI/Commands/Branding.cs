/*
 * Holds the keys for the branded help and about commands. Each value begins with
 * COMMAND_HelpBranded, which keeps it distinct from the Help keys.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Branding
    {
        public const string BrandedViewHelp = "COMMAND_HelpBrandedViewHelp";
        public const string BrandedAbout = "COMMAND_HelpBrandedAbout";
        public const string BrandedAboutCompany = "COMMAND_HelpBrandedAboutCompany";
    }
}
