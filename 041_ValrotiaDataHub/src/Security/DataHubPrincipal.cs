using System;
using System.Diagnostics;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Represents an authenticated user and his/her level of security clearance.
    /// </summary>
    internal sealed class DataHubPrincipal : BaseDataHubPrincipal
    {

        /// <summary>
        /// Instantiates a new permission authority using the provided user identity.
        /// </summary>
        /// <param name="identity"></param>
        public DataHubPrincipal(IDataHubIdentity identity) :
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
        public DataHubPrincipal(IDataHubIdentity identity, string ipAddress) :
            base(identity, ipAddress)
        {
            // Only standard accounts may back this principal. Internal accounts go through
            // InternalDataHubPrincipal, which checks for the opposite type.
            if (identity.AccountType != DataHubAccountType.Standard)
            {
                throw new AuthenticationException(
                    $"User '{identity.FullUserName}' has an invalid AccountType for this type of principal.");
            }
        }

        /// <summary>
        /// Both identity and address are required, because the copy is built through the
        /// two-argument constructor, which checks the account type again.
        /// </summary>
        internal DataHubPrincipal Clone()
        {
            if (this.Identity == null) { throw new Exception("Unable to clone DataHubPrincipal. Identity is null."); }
            if (this.IpAddress == null) { throw new Exception("Unable to clone DataHubPrincipal. IPAddress is null."); }

            // The address is turned back into text because that is the form the constructor
            // accepts.
            return new DataHubPrincipal(this.Identity, this.IpAddress.ToString());
        }

        /// <summary>
        /// Return true to force the principal to be associated with an authenticated identity.
        /// An unauthenticated principal will be treated as a special case with locked down permissions.
        /// Return false to ignore the authentication state.
        /// WARNING: Do not change this without fully understting the security ramifications.
        /// </summary>
        public override bool MustBeAuthenticated
        {
            // A standard principal is always tied to an authenticated identity.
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
