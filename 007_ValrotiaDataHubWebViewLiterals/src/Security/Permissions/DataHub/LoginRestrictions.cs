namespace Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub
{
    // Literals that correspond to permissions on login restrictions in Valrotia DataHub's security system.
    public static class LoginRestrictions
    {
        // No data context needed
        public const string LimitConcurrentLogins = "LimitConcurrentLogins";

        // No data context needed
        public const string LimitTotalLogins = "LimitTotalLogins";

        // No data context needed
        public const string Expires = "Expires";

        // When restricted by total logins, this is the limit.
        public const string MaxLoginLimit = "MaxLoginLimit";

        // When restricted by concurrent logins, this is the limit.
        public const string ConcurrentLoginLimit = "ConcurrentLoginLimit";

        // When restricted by expiry date, this is the expiry date.
        public const string ExpiryDate = "ExpiryDate";
    }
}
