using System.Security.Cryptography.X509Certificates;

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
    /// <seealso cref="SecurityManagerOpenIdAdmin"/>
    public interface ISecurityManagerOpenIdProviderAdmin
    {
        /// <summary>
        /// Applies the login provider, the key prefix and the inference flag together in one call.
        /// </summary>
        void SetLocalOpenIdProviderSettings(string loginProvider, string providerKeyPrefix, bool enableInferences);
    }
}
