namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Reasons for a session being considered invalid
    /// </summary>
    public enum InvalidSessionReasons
    {
        /// <summary>
        /// The values are explicit, so numbers stored or sent elsewhere keep their meaning if
        /// members are reordered.
        /// </summary>
        NoError = 0,
        NotFoundInCache = 1,
        NotFoundInDatabase = 2,
        /// <summary>
        /// Equals NotFoundInCache | NotFoundInDatabase, that is 1 | 2 = 3.
        /// </summary>
        NotFoundInCacheOrDatabase = 3,
        /// <summary>
        /// 17 = 16 + 1 and 18 = 16 + 2; the high part groups these two reasons.
        /// </summary>
        NullPrincipal = 17,
        NullIdentity = 18,
        NotAuthenticated = 33,
        InvalidSessionStatus = 49,
        /// <summary>
        /// The values are not in order, so compare members by name, never by size.
        /// </summary>
        IpAddressMismatch = 511,
        UnknownError = 500
    }
}
