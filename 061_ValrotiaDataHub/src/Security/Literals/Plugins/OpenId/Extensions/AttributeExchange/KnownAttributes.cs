namespace Valrotia.DataHub.Security.Literals.Plugins.OpenId.Extensions.AttributeExchange {
    /// <summary>
    /// Attributes that may appear in an OpenID AttributeExchange 'fetch' message.
    /// 
    /// The set below shouldn't be limited to just this set, which have labels that are defined in the OpenID specification.
    /// 
    /// Some of the OpenID providers and/or clients may recognize non-standard attribute types, perhaps
    /// e.g., OpenId.Attributes.Claims.UserName indicating the username (as accepted by the Management UI login page)
    /// of the requesting person.
    /// </summary>
    public static class KnownAttributes {
        /// <summary>
        /// The values are claim type URIs and must match the attribute types a provider sends
        /// exactly.
        /// </summary>
        public const string
            UserName                = "http://openid.vendor.example/claims/username",
            OrganizationName        = "http://openid.vendor.example/claims/organizationname",
            FullUserName            = "http://openid.vendor.example/claims/fullusername",
            SessionId               = "http://openid.vendor.example/claims/sessionid";
    }
}
