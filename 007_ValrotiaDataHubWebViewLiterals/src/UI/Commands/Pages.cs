/*
 * Holds the keys for creating, opening, saving, saving as, printing and deleting pages. Further
 * keys save and apply a user's default page properties and open the default page. The values put
 * the verb first, as in COMMAND_SavePageAs.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Pages
    {
        public const string Create = "COMMAND_CreatePage";
        public const string Open = "COMMAND_OpenPage";
        public const string Save = "COMMAND_SavePage";
        public const string SaveAs = "COMMAND_SavePageAs";
        public const string Print = "COMMAND_PrintPage";
        public const string Delete = "COMMAND_DeletePage";
        public const string SaveUserDefaultPageProperties = "COMMAND_SaveUserDefaultPageProperties";
        public const string ApplyUserDefaultPageProperties = "COMMAND_ApplyUserDefaultPageProperties";
        public const string OpenDefaultPage = "COMMAND_OpenDefaultPage";
    }
}
