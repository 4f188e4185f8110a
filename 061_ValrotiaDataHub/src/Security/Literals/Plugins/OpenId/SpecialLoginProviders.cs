/*
 * Holds three reserved login provider names. "Evidence" is also the principal kind whose
 * identifiers LocalProvider.FormatString builds.
 */
namespace Valrotia.DataHub.Security.Literals.Plugins.OpenId {
    public static class SpecialLoginProviders {
        public const string
            Evidence                                    = "Evidence",
            EmailToken                                  = "EmailToken",
            Surrogate                                   = "Surrogate";
    }
}
