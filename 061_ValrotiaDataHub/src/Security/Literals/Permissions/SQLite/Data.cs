/*
 * Holds seven permission name strings, each equal to its own member name and carrying no prefix.
 */
namespace Valrotia.DataHub.Security.Literals.Permissions.SQLite {
    public static class Data {
        public const string
            ChangeModel = "ChangeModel",
            CreateDomain = "CreateDomain",
            CreatePoint = "CreatePoint",
            Force = "Force",
            HistoryRead = "HistoryRead",
            Read = "Read",
            Write = "Write";
    }
}
