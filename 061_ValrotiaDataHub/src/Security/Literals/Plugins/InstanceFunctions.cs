namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// These names select functions on a plugin instance by string. Each value is identical to its
    /// constant name.
    /// </summary>
    public static class InstanceFunctions {
        public const string
            GetTestData                               = "GetTestData",

            /// <summary>
            /// Finish initialization of the session object using the Public Key
            /// stored in the instance.
            /// </summary>
            InitializeDataHubSession_UsingWebViewPublicKey = "InitializeDataHubSession_UsingWebViewPublicKey",

            /// <summary>
            /// Finish initialization of the session object using the credentials
            /// provided in the session properties.
            /// </summary>
            InitializeDataHubSession_UsingCredentials = "InitializeDataHubSession_UsingCredentials",

            AreSecurityHeadersValid    = "AreSecurityHeadersValid",

            ValidateCredentials        = "ValidateCredentials",
            ChangeUserPassword         = "ChangeUserPassword",

            GetPermissions             = "GetPermissions";
    }
}
