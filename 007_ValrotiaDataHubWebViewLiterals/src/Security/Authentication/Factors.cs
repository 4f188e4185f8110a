namespace Valrotia.DataHubWebView.Literals.Security.Authentication
{
    /// <summary>
    /// Names of the sign-in checks. Each value must match the name the security system uses for
    /// that check.
    /// </summary>
    public static class Factors
    {
        // Login restrictions check.
        public const string LoginRestrictions = "LoginRestrictions";
        // OpenId check
        public const string OpenId = "OpenId";
        // Certificate check
        public const string Certificate = "Certificate";
        // Urqui key check
        public const string Urqui = "Urqui";
    }
}
