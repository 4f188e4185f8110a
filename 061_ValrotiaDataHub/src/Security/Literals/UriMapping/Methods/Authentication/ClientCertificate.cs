namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Authentication {
    public static class ClientCertificate {
        /// <summary>
        /// Call SetEvidence before Authenticate on the same TLS connection, because the evidence is
        /// tied to the certificate already presented there.
        /// </summary>
        public const string
            /// <summary>
            /// Authenticate a client that has presented an SSL client certificate which uses the current connection
            /// and suitably-prepared evidence provided by the caller using 'setevidence'.
            /// </summary>
            Authenticate    = "authenticatewithcertificate",

            /// <summary>
            /// Store a set of authentication evidence corresponding to a certificate that has already been presented
            /// (sent) over TLS/SSL on the current connection, and return an authentication request token that can be
            /// used in one call to 'authorize'.
            ///
            /// Note that this method should be authorized with the credential supplied to initially open a control connection to the DataHub.
            /// </summary>
            SetEvidence     = "setcertificateevidence";
    }
}
