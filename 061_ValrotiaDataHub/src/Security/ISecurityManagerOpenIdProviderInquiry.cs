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
    public interface ISecurityManagerOpenIdProviderInquiry
    {
        /// <summary>
        /// Call before reading the members below.
        /// </summary>
        void InitializeOpenIdProviderInquiry();

        string LocalOpenIdLoginProvider { get; }
        /// <summary>
        /// Each ReadOnly flag tells whether the matching value can be changed through
        /// SetLocalOpenIdProviderSettings.
        /// </summary>
        bool LocalOpenIdLoginProviderIsReadOnly { get; }
        string LocalOpenIdProviderKeyPrefix { get; }
        bool LocalOpenIdProviderKeyPrefixIsReadOnly { get; }
        /// <summary>
        /// Matches the enableInferences argument of SetLocalOpenIdProviderSettings.
        /// </summary>
        bool EnableLocalOpenIdLoginProviderInference { get; }

        /// <summary>
        /// Counts the accounts tied to this login provider; zero means none are linked.
        /// </summary>
        int GetCountOfOpenIdLoginProvider(string loginProvider);
    }
}
