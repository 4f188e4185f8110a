/*
 * Holds one permission name, "Connect", which is also the value of SQLite.WebView.Connect.
 */
namespace Valrotia.DataHub.Security.Literals.Permissions.SQLite {
    public static class HTTP {
        public const string
            Connect = "Connect";
    }
}
