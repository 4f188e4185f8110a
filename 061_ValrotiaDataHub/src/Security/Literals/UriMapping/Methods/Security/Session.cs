/*
 * Holds lowercase URI method names for sessions. "createsession" is the leading substring of
 * "createsessionusingcredentials" and "createsessionusing2fa", so a prefix test on it matches all
 * three.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Security {
    public static class Session {
        public const string
            CreateSession               = "createsession",
            CreateSessionUsingCredentials="createsessionusingcredentials",
            CreateSessionUsing2FA       = "createsessionusing2fa",
            CheckSessionIntegrity       = "checksessionintegrity",
            SetSessionProperties        = "setsessionproperties",
            TerminateSession            = "terminatesession",
            TransitionSession           = "transitionsession";
    }
}
