using System.Diagnostics;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Represents an authenticated user and his/her level of security clearance.
    /// </summary>
    internal sealed class InternalDataHubPrincipal : BaseDataHubPrincipal
    {
        /// <summary>
        /// Instantiates a new permission authority using the provided user identity.
        /// </summary>
        /// <param name="identity"></param>
        public InternalDataHubPrincipal(IDataHubIdentity identity) :
            this(identity, (identity != null) ? identity.IpAddress?.ToString() : null)
        {
        }

        /// <summary>
        /// Instantiates a new permission authority using the provided user identity
        /// and user host address.
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="ipAddress"></param>
        [DebuggerStepThrough]
        public InternalDataHubPrincipal(IDataHubIdentity identity, string ipAddress) :
            base(identity, ipAddress)
        {
            // Only internal accounts may back this principal.
            if (identity.AccountType != DataHubAccountType.Internal)
            {
                throw new AuthenticationException(
                    $"User '{identity.FullUserName}' has an invalid AccountType for this type of principal.");
            }

            if (string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = "null";
            }
        }

        /// <summary>
        /// Return true to force the principal to be associated with an authenticated identity.
        /// An unauthenticated principal will be treated as a special case with locked down permissions.
        /// Return false to ignore the authentication state.
        /// WARNING: Do not change this without fully understting the security ramifications.
        /// </summary>
        public override bool MustBeAuthenticated
        {
            // An internal principal is always tied to an authenticated identity.
            [DebuggerStepThrough]
            get { return true; }
        }

        /// <summary>
        /// Return true to treat a null IP address as if it is equal to any IP address for the purpose of security.
        /// WARNING: Do not change this without fully understting the security ramifications.
        /// </summary>
        public override bool TreatNullIpAsAnyIp
        {
            // A missing address never matches every address for this principal.
            [DebuggerStepThrough]
            get { return false; }
        }
    }
}
