/*
 * Holds two menu item keys, each being its member name prefixed with MENUITEM_.
 */
namespace Valrotia.DataHubWebView.Literals.UI
{
    public static class MenuItems
    {
        public const string Tools = "MENUITEM_Tools";
        public const string ToolsIncreaseIsolatedStorageQuota = "MENUITEM_ToolsIncreaseIsolatedStorageQuota";
    }
}
