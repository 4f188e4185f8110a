namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Authentication {
    public static class Common {
        /// <summary>
        /// Each token is good for one use within its lifetime, so a retry needs a new token.
        /// </summary>
        public const string
            /// <summary>
            /// Create a request token for an 'authorize'-type call.
            ///
            /// The tokens are maintained in a temporary store with a lifetime
            /// during which it can be used one time with a call to 'authenticate'.
            /// </summary>
            CreateRequestToken= "createrequesttoken";
    }
}
