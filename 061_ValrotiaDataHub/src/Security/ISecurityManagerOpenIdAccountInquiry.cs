using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Security manager helper methods for accessing OpenId account login provider information
    /// </summary>
    /// <remarks>
    /// <para><b>Thread Safety:</b>  Clients should ensure this methods are called in a thread-safe manner; clients should not
    /// assume thread-safety implementation details of this interface type.
    /// </para>
    /// </remarks>
    public interface ISecurityManagerOpenIdAccountInquiry
    {
        #region IInfrastructureServiceHelper-aware members

        /// <summary>
        /// The identity overload and the email overload look up the same key by different inputs.
        /// </summary>
        string GetLocalOpenIdProviderKey(IDataHubIdentity identity);
        string GetLocalOpenIdProviderKey(string emailAddress);

        /// <summary>
        /// Returns true when this provider and key pair is already tied to an account.
        /// </summary>
        bool IsOpenIdProviderKeyRegistered(string loginProvider, string providerKey);
        /// <summary>
        /// userId comes back as a string, not a Guid.
        /// </summary>
        void ParseOpenIdProviderKey(string loginProvider, string providerKey, out string organizationName, out string userName, out string userId);

        #endregion
    }
}
