namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface used to reconstitute a DataHub identity in a trusted zone
    /// (i.e., no authentication required).  This interface is typically used
    /// in scenarios where other software services need to create a DataHub
    /// user wrapper, but trusts the contents.
    /// </summary>
    public interface IDataHubIdentityTrustedAuthentication
    {
        /// <summary>
        /// Test authentication to be set for the DataHub identity instance
        /// </summary>
        /// <param name="authenticationFactor">authentication factor to set</param>
        /// <param name="isAuthenticated">authentication flag for <paramref name="authenticationFactor"/> to set</param>
        /// <param name="authenticationProhibitedReason">authentication prohibited reason for <paramref name="authenticationFactor"/> to set</param>
        void SetAuthenticationFactor(string authenticationFactor, bool isAuthenticated, string authenticationProhibitedReason = null);
    }
}
