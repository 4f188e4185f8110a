namespace Valrotia.DataHub.Security.Literals.Plugins.OpenId {
    public static class LocalProvider {
        /// <summary>
        /// Login provider inference is on unless configuration overrides it.
        /// </summary>
        public const bool
            DefaultLoginProviderInference               = true;
        public const string 
            /// <summary>
            /// Identifiers for a local Evidence authentication principal are constructed using a general format string, applying the general format
            /// string to structured data provided by the DataHub principal, and then parsed using the same format string.
            /// </summary>
            FormatString                                = "{0}/user/{1}/{2}/{3}"; // <configured url prefix>/user/<org name>/<user name>/<user id>; needed as the IOpenIdAuthenticationManager::DetermineIdentifierAsync can't receive this information.

        /// <summary>
        /// Splitting "pre/user/org/bob/42" by '/' gives ["pre","user","org","bob","42"]. The last
        /// four entries are the ones this count covers. A user or org name containing '/' shifts
        /// the offsets.
        /// </summary>
        public const int
            ExpectedPartsOtherThanPrefix                = 4; // number of entries expected after splitting the identifier by '/'

        /// <summary>
        /// Indices for each of the three format string "parts" expected in the general format string.
        /// </summary>
        public static class FormatStringPartsOffsetFromEnd {
            /// <summary>
            /// Offsets count back from the last part. For ["pre","user","org","bob","42"], offset 0
            /// is "42", 1 is "bob" and 2 is "org".
            /// </summary>
            public const int
                OrganizationName                        = 2,  // index of the "org name" baked into the OpenID identifier
                UserName                                = 1,  // index of the "user name" baked into the OpenID identifier
                UserId                                  = 0;  // index of the "user id" baked into the OpenID identifier
        }
    }
}
