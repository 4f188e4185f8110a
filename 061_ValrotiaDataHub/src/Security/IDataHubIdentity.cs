using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Describes a DataHub identity
    /// </summary>
    public interface IDataHubIdentity : IIdentity, IOpenIdAuthenticate
    {
        /// <summary>
        /// Gets the identity's user id
        /// </summary>
        Guid UserId { get; }

        /// <summary>
        /// Gets the identity's user name
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Gets the identity's organization id
        /// </summary>
        Guid OrganizationId { get; }

        /// <summary>
        /// Gets the identity's organization name
        /// </summary>
        string OrganizationName { get; }

        /// <summary>
        /// Read-only, like every member here; nothing in this contract lets a caller change the
        /// identity's profile fields.
        /// </summary>
        string OrganizationShortName { get; }  // shortened, displayable form of org name, or full name if org doesn't have a short name

        string OrganizationDisplayName { get; }  // shortened, shortName, or full name, depening on org settings

        /// <summary>
        /// Separate from IsSpecial, which describes the account itself rather than its
        /// organization.
        /// </summary>
        bool IsOrganizationSpecial { get; }

        string FullUserName { get; }  // OrganizationName/UserName, or UserName if organization name is empty
        string FirstName { get; }
        string LastName { get; }
        string FullName { get; }
        string Address1 { get; }
        string Address2 { get; }
        string City { get; }
        string Province { get; }
        string PostalCode { get; }
        string Country { get; }
        string Phone { get; }
        string Notes { get; }  // internal use only

        string EmailAddress { get; }
        bool EmailAddressIsValidated { get; }
        /// <summary>
        /// DateTime is a value type, so there is no null; callers need a convention for "never
        /// requested" or "never validated".
        /// </summary>
        DateTime EmailAddressValidationRequestDate { get; }
        DateTime EmailAddressValidatedDate { get; }

        /// <summary>
        /// When false, the other profile fields have no stored account behind them.
        /// </summary>
        bool IsRecognized { get; }                   // if account exists in our database, false if it doesn't
        bool IsReconstituted { get; }
        /// <summary>
        /// Shares its type with the accountType argument of the CreateDataHubIdentity and
        /// AssociateIdentityWithSession overloads.
        /// </summary>
        DataHubAccountType AccountType { get; }
        bool IsSpecial { get; }                      // a special account (has no password/evidence and guest)
        bool IsLocked { get; }                       // administrator has locked the account (has nothing to do with invalid logins thus far)
        bool PasswordCannotChange { get; }           // user is prohibited from changing their current password
        bool PasswordMustBeChanged { get; }          // when they log in, they must change their password
        DateTime LastPasswordChange { get; }
        /// <summary>
        /// A DateTime cannot be null, so "not set" has to be told apart by value, not by a null
        /// check.
        /// </summary>
        DateTime ExpiryDate { get; }                 // if set, account will stop working after this date
        int LoginCount { get; }
        DateTime LastLogin { get; }

        string AuthenticationProhibitedReason { get; }  // returns a one-word upper case error code



        /// <summary>
        /// The overloads return true or false; those with an out reason also give a string
        /// explaining the result.
        /// </summary>
        bool Authenticate(string evidence, AuthenticateOptions options);

        bool Authenticate(X509Certificate certificate);
        bool Authenticate(X509Certificate certificate, out string reason);

        /// <summary>
        /// The factor names which entry of AuthenticationFactors the evidence is checked against.
        /// </summary>
        bool Authenticate(string authenticationFactor, string evidence);
        bool Authenticate(string authenticationFactor, string evidence, out string reason);

        bool Authenticate(string authenticationFactor, string evidence, AuthenticateOptions options);
        bool Authenticate(string authenticationFactor, string evidence, AuthenticateOptions options, out string reason);

        /// <summary>
        /// No evidence is passed, so any decision rests on state the identity already holds.
        /// </summary>
        bool AutoAuthenticate();   // called before a connection is passed to the query server

        // containing list of auth info (x509 cert stuff) and user identity (organization/username) for the user
        List<AuthenticationFactor> AuthenticationFactors { get; }

        /// <summary>
        /// Each setter returns a bool, so a refusal comes back as false rather than only as an
        /// exception.
        /// </summary>
        bool SetInitialPassword(string evidence);
        bool ConfirmCurrentPasswordAndChange(string currentEvidence, string newEvidence);
        bool SetClientCertificate(X509Certificate certificate);

        /// <summary>
        /// LoginProvider and ProviderKey form the pair checked by
        /// ISecurityManagerOpenIdAccountInquiry.IsOpenIdProviderKeyRegistered.
        /// </summary>
        string LoginProvider { get; }

        string ProviderKey { get; }

        // local open id only - a string containing the standard "local-openid-login-provider" query string entry for many security manager calls
        string LocalOpenIdProviderKey { get; }

        /// <summary>
        /// Lets two identities compare equal even when only one of them has been authenticated.
        /// </summary>
        bool Equals(object obj, bool ignoreIsAuthenticated);
    }
}
