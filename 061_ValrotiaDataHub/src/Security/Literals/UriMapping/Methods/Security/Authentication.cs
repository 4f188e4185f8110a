/*
 * Holds URI method names, all lowercase with no separators. "authenticate" here differs from the
 * certificate and Urqui variants, which append "with…".
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Security {
    public static class Authentication {
        public const string
            GetServerPublicKey          = "getserverpublickey",
            ValidateCredentials         = "validatecredentials",
            ChangeUserPassword          = "changeuserpassword",
            Authenticate                = "authenticate",
            GetMyUserProfile            = "getmyuserprofile";
    }
}
