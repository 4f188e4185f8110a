/*
 * Holds login and expiry restriction names as plain strings equal to their member names, with no
 * prefix.
 */
namespace Valrotia.DataHub.Security.Literals.Permissions.SQLite {
    public static class Restrictions {
        public const string
            ConcurrentLoginLimit = "ConcurrentLoginLimit",
            Expires = "Expires",
            ExpiryDate = "ExpiryDate",
            LimitConcurrentLogins = "LimitConcurrentLogins",
            LimitTotalLogins = "LimitTotalLogins",
            MaxLoginLimit = "MaxLoginLimit";
    }
}
