using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Xml.Serialization;

using Valrotia;
using Valrotia.DataHub.Security.Serialization;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security {
   internal class DataHubIdentity : IDataHubIdentity, IIdentity, IOpenIdAuthenticate, IDataHubIdentityTrustedAuthentication {
      /// <summary>
      /// Never read in the shown code; auto-authentication is controlled by
      /// AllowCallToAutoAuthenticate instead.
      /// </summary>
      private const bool AUTO_AUTHENTICATE_SYSTEM_IDENTITIES = true;
      #region Constructors

      protected enum AuthenticationTypes {
         DataHub,
      }

      protected string m_OriginalOrganizationName, m_OriginalUserName;

      protected bool m_LoginInfoNeedsToBeUpdated = true;
      protected Serialization.User m_User;

      private Guid? m_SessionId;
      private System.Net.IPAddress m_IpAddress;

      internal event EventHandler<DataHubIdentityAuthenticationEventArgs> Authenticated;
      internal event EventHandler<DataHubIdentityAuthenticationEventArgs> AuthenticationFailed;

      private void FireAuthenticatedEvent() {
         if (Authenticated != null) {
            Authenticated(this, new DataHubIdentityAuthenticationEventArgs());
         }
      }

      private void FireAuthenticationFailedEvent(string authenticationFactor, string reason) {
         if (AuthenticationFailed != null) {
            AuthenticationFailed(this, new DataHubIdentityAuthenticationEventArgs(authenticationFactor, reason));
         }
      }

      internal static DataHubIdentity CreateInstance(string userName, DataHubAccountType accountType = DataHubAccountType.Normal) {
         var retval = new DataHubIdentity(userName, accountType);
         return retval;
      }
     
      /// <summary>Constructor that creates a blank (unrecognized) DataHubIdentity instance.</summary>
      /// <remarks>Actual identity established via <link>Recognize</link> method.</remarks>
      [System.Diagnostics.DebuggerStepThrough]
      protected DataHubIdentity() {
         m_AuthenticationType = AuthenticationTypes.DataHub;
         m_User = null;

         AuthenticationFactors = new List<AuthenticationFactor>();
         // Starts with a required, unauthenticated LoginRestrictions factor, so IsAuthenticated is
         // false until the restrictions pass.
         SetAuthenticationFactor("LoginRestrictions", true, false, "Identity under construction.");

         AccountType = DataHubAccountType.Normal;
      }

      /// <summary>Constructor that creates a DataHub identity for an account by specifying the user name.</summary>
      /// <param name="userName">Name associated with the account.</param>
      /// <param name="accountType"><para>An enumeration type describing the type of account.</para>
      /// <para>Use <see cref="AccountType.Normal"/> for regular user accounts and <see cref="AccountType.System"/> for system accounts.</para>
      /// <para>The default is <see cref="AccountType.Normal"/>.</para></param>
      /// <exception>Thrown if the account type is unidentified or does not match the account name.</exception>
      [System.Diagnostics.DebuggerStepThrough]
      protected DataHubIdentity(string userName, DataHubAccountType accountType = DataHubAccountType.Normal) {
         m_AuthenticationType = AuthenticationTypes.DataHub;

         AuthenticationFactors = new List<AuthenticationFactor>();
         SetAuthenticationFactor("LoginRestrictions", true, false, "Identity under construction.");

         // Verify valid and matched account type.
         AccountType = accountType;

         m_OriginalUserName = userName;

         // AccountType must be set before Recognize, because Recognize and IsOkayToAuthenticate
         // branch on it.
         Recognize();

         string s = null;
         // Rejects a mismatch between the requested account type and the database's special flag.
         // For System accounts an unknown user is also an error, while an unknown Normal user is
         // allowed but stays unrecognized.
         switch (AccountType) {
         case DataHubAccountType.Normal:
            if (m_User != null && m_User.IsSpecial == true) {
               s = string.Format("System account '{0}' can only be instantiated by specifying accountType of AccountType.System.", userName);
            }
            break;

         case DataHubAccountType.System:
            if (m_User == null) {
               s = string.Format("'{0}' is not a recognized system account.", userName);
            } else if (m_User.IsSpecial == false) {
               s = string.Format("Non-system account '{0}' can only be instantiated by specifying AccountType.Normal.", userName);
            }
            break;

         default:
            s = string.Format("'{0}' is not a recognized DataHubAccountType.", AccountType);
            break;
         }
         
         if (!string.IsNullOrEmpty(s)) {
            throw new AuthenticationException(s);
         }
      }

      #endregion

      #region IDataHubIdentity

      /// <summary>
      /// Produces a copy with fresh factor objects, a copied IP address and a cloned user, no event
      /// subscribers, and authentication evidence cleared. LoginRestrictions state is kept for
      /// every account type, and OpenId is also kept for System accounts.
      /// </summary>
      internal DataHubIdentity Clone() {
         // MemberwiseClone shares reference fields, so each mutable member is replaced below to
         // keep the clone from altering this instance.
         var clone = (DataHubIdentity) MemberwiseClone();
         clone.m_IpAddress = (IpAddress != null) ? IPAddress.Parse(IpAddress.ToString()) : null;
         clone.AuthenticationFactors = new List<AuthenticationFactor>(
            from x in this.AuthenticationFactors select x.Clone());

         // Eliminate all event handlers.
         clone.Authenticated = null;
         clone.AuthenticationFailed = null;

         // Clear any authentication yet to be established
         if (this.AccountType == DataHubAccountType.System) {
            // Only need to verify that there is one(1) authentication factor for system account identities.
            foreach (var af in clone.AuthenticationFactors) {
               if (!af.Key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase) &&
                   !af.Key.Equals("OpenId", StringComparison.InvariantCultureIgnoreCase)) {
                  af.IsAuthenticated = false;
                  af.AuthenticationProhibitedReason = null;
               }
            }
         } else {
            // Remove evidence of authentication.
            foreach (var af in clone.AuthenticationFactors) {
               if (!af.Key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase)) {
                  af.IsAuthenticated = false;
                  af.AuthenticationProhibitedReason = null;
               }
            }
         }

         // The names are captured from the current user so that the clone still reports them
         // through UserName and OrganizationName if it later becomes unrecognized.
         clone.m_OriginalOrganizationName = this.OrganizationName;
         clone.m_OriginalUserName = this.UserName;
         clone.m_User = (m_User != null) ? (User) m_User.Clone() : null;
         return clone;
      }

      void IDataHubIdentityTrustedAuthentication.SetAuthenticationFactor(string authenticationFactor, bool isAuthenticated, string authenticationProhibitedReason) {
         SetAuthenticationFactor(authenticationFactor, null, isAuthenticated, authenticationProhibitedReason, false);
      }

      #endregion

      protected void SetAuthenticationFactor(string key, bool isAuthenticated, string authenticationProhibitedReason) {
         SetAuthenticationFactor(key, null, isAuthenticated, authenticationProhibitedReason, false);
      }

      private void SetAuthenticationFactor(string key, bool isRequired, bool isAuthenticated, string authenticationProhibitedReason) {
         SetAuthenticationFactor(key, isRequired, isAuthenticated, authenticationProhibitedReason, true);
      }

      /// <summary>
      /// Central factor setter: keys match case-insensitively, null isRequired or isAuthenticated
      /// leaves that field unchanged, and the prohibited reason is always overwritten, including
      /// with null. Unknown keys are only added when addIfMissing is true, so the public and
      /// trusted overloads can never create new factors.
      /// </summary>
      private void SetAuthenticationFactor(string key, bool? isRequired, bool? isAuthenticated, string authenticationProhibitedReason, bool addIfMissing) {
         var factor = AuthenticationFactors.FirstOrDefault(f => f.Key.Equals(key.ToString(), StringComparison.InvariantCultureIgnoreCase));

         if ((factor == null) && addIfMissing) {
            // N.B. Because of dependencies between certain factors (e.g. IP address `white-list` precludes authentication with valid password),
            // it's important to have LoginRestrictions factor processed *before* others. Set order appropriately during construction/validation of
            // DataHubIndentity. Not critical because SetAuthenticationFactor can be called in arbitrary order *during* validation, but not convenient.
            int order = (key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase)) ? 1 : 99;
            factor = new AuthenticationFactor {
               Key = key, 
               ProcessOrder = order
            };
            factor = factor.CreateDerivedInstance();
            AuthenticationFactors.Add(factor);
         }

         if (factor != null) {
            // Fire securityIdentityAuthenticated event when the last remaining unauthenticated factor MAKES ME authenticated.
            bool wasAuthenticated = IsAuthenticated;

            if (isRequired != null && factor.IsRequired != isRequired.Value) {
               factor.IsRequired = isRequired.Value;
            }
            if (isAuthenticated != null && factor.IsAuthenticated != isAuthenticated.Value) {
               factor.IsAuthenticated = isAuthenticated.Value;
            }
            factor.AuthenticationProhibitedReason = authenticationProhibitedReason;

            // Setting a factor that is not itself authenticated cannot trigger the event, even if
            // the overall state changes.
            if (factor.IsAuthenticated && IsAuthenticated && !wasAuthenticated) {
               UpdateLoginInfo();
               FireAuthenticatedEvent();
            }
         }
      }

      #region Properties

      /// <summary>An enumeration value indicating the Identity's authentication type.
      /// <para>Currently, only <see cref="AuthenticationTypes.DataHub"/> (the default) is supported.</para></summary>
      protected AuthenticationTypes m_AuthenticationType { get; set; }
      public string AuthenticationType { get { return m_AuthenticationType.ToString(); } }

      /// <summary>A flag that indicates if this instance represents a user that is recognized by DataHub.
      /// <para>If not recognized, all other return values are empty, false, or MaxValue, as appropriate.</para></summary>
      public bool IsRecognized { get { return m_User != null; } }

      /// <summary>A flag that indicates if this instance was formed by serialization and deserialization or 
      /// from a cached security token.</summary>
      public bool IsReconstituted { get; protected set; }
 
      public List<AuthenticationFactor> AuthenticationFactors { get; protected set; }
      protected virtual bool AllowCallToAutoAuthenticate { get { return false; } }
      protected virtual bool ValidateSessionIdWhenSet { get { return this.AccountType != DataHubAccountType.System; } } // false for DataHubAccountType.System
      protected virtual bool StifleAuthenticationSucceededSignificantEvent { get { return false; } }
      protected virtual string AuthSucceededEventName { get { return null; } }
      protected virtual string AuthSucceededEventData { get { return null; } }
      protected virtual string AuthFailedEventName { get { return null; } }
      protected virtual string AuthFailedEventData { get { return null; } }

      /// <summary>
      /// Looks up the account named by m_OriginalUserName and replaces m_User with the result, or
      /// with null when no single row matches or the query throws; the exception is logged as a
      /// warning and never propagated, so callers see an unrecognized identity instead of an error.
      /// </summary>
      protected void Recognize() {
         lock (this) {
            User user = null;
            Valrotia.SQLiteResultSet result = null;
            try {
               // Query for the information about the specific user, as indicated by the claims.
               if (m_AuthenticationType == AuthenticationTypes.DataHub) {
                  result = DataOperator.Selector.SelectUserByUserName(m_OriginalUserName);
                  // Exactly one row is required; zero rows or more than one row both leave the
                  // identity unrecognized.
                  if (result != null && result.NRows == 1) {
                     user = SecurityDatabaseQueryInterface.CreateSerializedObject<User>(result, 0);
                  }
               }
            } catch (Exception e) {
               SecurityManager.LogMessage(LogLevel.WARN, "DataHubIdentity.Recognize: " + e.Message, true);
            }

            // Spit out a user object.
            m_User = user;

            // Factor defaults and login restrictions are only evaluated for a recognized user, so
            // an unrecognized identity keeps whatever factors it already had.
            if (m_User != null && result != null) {
               EnsureAuthenticationFactorsAreComplete();

               // Set the default authentication factors.
               if (this.AccountType == DataHubAccountType.System) {
                  // System accounts have LoginRestrictions made optional and unauthenticated, and
                  // Password reset to unauthenticated, before IsOkayToAuthenticate re-evaluates
                  // them.
                  SetAuthenticationFactor("LoginRestrictions", false, false, null);
                  SetAuthenticationFactor("Password", true, null);
               }

               // Set the authentication status
               IsOkayToAuthenticate();   // Could set the authentication status
            }
         }
      }

      /// <summary>
      /// Walks unmet required factors in ProcessOrder and returns the first one that carries a
      /// reason, without a key prefix for LoginRestrictions and OpenId. If none carries a reason,
      /// all unmet keys are joined, for example "Invalid LoginRestrictions|Password". Returns empty
      /// when nothing is pending.
      /// </summary>
      public string AuthenticationProhibitedReason {
         get {
            // pending is a deferred query, so Count() below evaluates it again against the current
            // factors.
            var pending = AuthenticationFactors.OrderBy(f => f.ProcessOrder).ToList().Where(f => f.IsRequired && !f.IsAuthenticated && !f.IsBypassed);
            
            // Compose reason from unmet
            var unmet = new StringBuilder();
            foreach (var af in pending) {
               unmet.AppendFormat("{0}{1}", (unmet.Length > 0) ? "|" : "", af.Key);

               if (!string.IsNullOrEmpty(af.AuthenticationProhibitedReason)) {
                  return string.Format("{0}{1}",
                     (af.Key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase) ||
                      af.Key.Equals("OpenId", StringComparison.InvariantCultureIgnoreCase)) ? string.Empty : af.Key + ": ",
                     af.AuthenticationProhibitedReason);
               }
            }

            if (pending.Count() > 0) {
               return String.Format("Invalid {0}", unmet.ToString());
            } else {
               return String.Empty;
            }
         }
      }
      /// <summary>A flag that indicates if this instance has been authenticated after a successful call to 
      /// <see cref="Authenticate(string)"/>.
      /// <para>A value of true should be given the same degree of consideration as, for example, a valid user 
      /// name and password being supplied to a login page. It is always advisable to check this value before 
      /// attempting to make a service request.</para></summary>
      public bool IsAuthenticated {
         // Authenticated requires a recognized user and every required factor authenticated or
         // bypassable. Normal accounts additionally need at least one authenticated factor that
         // identifies the user; System accounts do not.
         get {
            bool value = IsRecognized;
            value &= AuthenticationFactors.Where(af => af.IsRequired).All(af => af.IsAuthenticated || af.IsBypassable());
            if (AccountType == DataHubAccountType.Normal) {
               value &= AuthenticationFactors.Any(af => af.IsAuthenticated && af.IsUserIdentifier);
            }
            return value;
         }
      }

      private void EnsureAuthenticationFactorsAreComplete() {
         // Ensure a LoginRestrictions authentication factor exists (preferably the user object contains this).
         EnsureAuthenticationFactorExists(new LoginRestrictionsAuthenticationFactor(), true, false);

         // Ensure a Password authentication factor exists (preferably the user object contains this).
         EnsureAuthenticationFactorExists(new PasswordAuthenticationFactor(), true, false);
      }

      /// <summary>
      /// Only adds when the key is absent, with an exact, case-sensitive match unlike
      /// SetAuthenticationFactor. When merging, the incoming factor's required flag, evidence flag,
      /// bypass time and order overwrite the existing ones.
      /// </summary>
      private void EnsureAuthenticationFactorExists(AuthenticationFactor af, bool addIfMissing = true, bool mergeIfExists = true) {
         var factor = AuthenticationFactors.FirstOrDefault(f => f.Key == af.Key);

         if (factor == null) {
            if (addIfMissing) {
               AuthenticationFactors.Add(af);
            }
         } else if (mergeIfExists) {
            if (factor.IsRequired != af.IsRequired) {
               factor.IsRequired = af.IsRequired;
            }

            if (factor.IsEvidenceSet != af.IsEvidenceSet) {
               factor.IsEvidenceSet = af.IsEvidenceSet;
            }

            if (factor.BypassTimestamp != af.BypassTimestamp) {
               factor.BypassTimestamp = af.BypassTimestamp;
            }

            if (factor.ProcessOrder != af.ProcessOrder) {
               factor.ProcessOrder = af.ProcessOrder;
            }
         }
      }

      /// <summary>A globally-unique identifier for use in proving identity.</summary>
      /// <exception cref="AuthenticationException">Thrown when attempting to set to a readonly value or one that has been authenticated.</exception>
      public Guid? SessionId {
         get { return m_SessionId; }
         // Write-once: the value may not be null or empty, and may not be set after authentication
         // except on System accounts. Unless ValidateSessionIdWhenSet is false, it must also refer
         // to a cached, open session.
         set {
            if (m_SessionId != null) {
               throw new AuthenticationException("SessionId cannot be changed.");
            }
            if (value == null || value == Guid.Empty) {
               throw new AuthenticationException("SessionId cannot be null or empty.");
            }
            if (IsAuthenticated && this.AccountType != DataHubAccountType.System) {
               throw new AuthenticationException("SessionId cannot be set after the identity has been authenticated.");
            }
            if (this.ValidateSessionIdWhenSet && !SecurityManager.IsSessionCachedAndOpen(value.Value)) {
               throw new AuthenticationException(String.Format("SessionId {0} not found.", value));
            }
            m_SessionId = value;
         }
      }

      /// <summary>An IPAddress that indicates the client's IP address.</summary>
      /// <remarks>If null, the host is dictating that the client initiates use of this instance; if non-null, the host is accepting a client request.</remarks>
      /// <exception cref="AuthenticationException">Thrown when attempting to set to a readonly value or one that has been authenticated.</exception>
      public System.Net.IPAddress IpAddress {
         get { return m_IpAddress; }
         // Write-once like SessionId, and likewise rejected after authentication except on System
         // accounts.
         set {
            if (m_IpAddress != null) {
               throw new AuthenticationException("IpAddress cannot be changed.");
            }
            if (value == null) {
               throw new AuthenticationException("IpAddress cannot be null.");
            }
            if (IsAuthenticated && this.AccountType != DataHubAccountType.System) {
               throw new AuthenticationException("IpAddress cannot be set after the identity has been authenticated.");
            }
            m_IpAddress = value;
         }
      }

      #endregion

      #region Methods

      /// <summary>
      /// Only derived types that enable AllowCallToAutoAuthenticate can reach the authenticated
      /// state this way. The return value reflects the resulting state even when the call was not
      /// allowed.
      /// </summary>
      public bool AutoAuthenticate() {
         // Require special flag to allow auto-authentication of identities.
         if (this.AllowCallToAutoAuthenticate) {
            if (IsAuthenticated) {
               // Log, but carry on.
               SecurityManager.LogMessage(LogLevel.WARN, string.Format("Unexpected call to AutoAuthenticate. Identity '{0}' is already authenticated.", this.FullUserName), true);
            } else {
               // Check for any overriding authentication prohibitions (e.g. account locked)
               if (this.IsOkayToAuthenticate()) {
                  // If no explicit prohibitions, or implicit proscriptions, then put identity into authenticated state.
                  this.SetAuthenticationFactorsForAutoAuthenticate();
               }
            }

            if (!IsAuthenticated) {
               SecurityManager.LogMessage(LogLevel.WARN, string.Format("{0} '{1}' should have been auto-authenticated, but was not.", this.GetType().Name, FullUserName), true);
            }
         } else {
            SecurityManager.LogMessage(LogLevel.WARN, string.Format("Unexpected call to AutoAuthenticate(). Not allowed for {0}.", this.GetType().Name), true);
         }
         return IsAuthenticated;
      }

      protected virtual void SetAuthenticationFactorsForAutoAuthenticate() {
         // Seemingly redundant... but useful in case a derived class supports this callback.
      }

      public bool Authenticate(string evidence) {
         string reasonNotUsed;
         return Authenticate_worker("Password", evidence, AuthenticateOptions.None, out reasonNotUsed);
      }

      public bool Authenticate(string evidence, AuthenticateOptions options) {
         string reasonNotUsed;
         return Authenticate_worker("Password", evidence, options, out reasonNotUsed);
      }

      public bool Authenticate(X509Certificate certificate) {
         string reason;
         return Authenticate(certificate, out reason);
      }

      public bool Authenticate(X509Certificate certificate, out string reason) {
         throw new AuthenticationException("Certificate authentication is not supported.");
      }

      bool IOpenIdAuthenticate.Authenticate(string evidence) {
         // We don't actually support any OpenId authentication.
         // What we don't want is for the user to be asked for a password, so we use a password that is never
         // mean to be accepted as a reasonable evidence. This will allow the login restrictions check to determine login status.
         string reasonNotUsed;
         return Authenticate_worker("Password", evidence, AuthenticateOptions.SuppressRecordTimestamps, out reasonNotUsed);
      }

      public bool Authenticate(string authenticationFactor, string evidence) {
         string reasonNotUsed;
         return Authenticate_worker(authenticationFactor, evidence, AuthenticateOptions.None, out reasonNotUsed);
      }

      public bool Authenticate(string authenticationFactor, string evidence, out string reason) {
         return Authenticate_worker(authenticationFactor, evidence, AuthenticateOptions.None, out reason);
      }

      public bool Authenticate(string authenticationFactor, string evidence, AuthenticateOptions options) {
         string reasonNotUsed;
         return Authenticate_worker(authenticationFactor, evidence, options, out reasonNotUsed);
      }

      public bool Authenticate(string authenticationFactor, string evidence, AuthenticateOptions options, out string reason) {
         return Authenticate_worker(authenticationFactor, evidence, options, out reason);
      }

      /// <summary>
      /// Performs the login restriction check first, so an unrecognized account, a mismatched
      /// account type, or a missing session and address fails before any evidence is compared. Only
      /// the Password factor can be authenticated directly.
      /// </summary>
      private bool Authenticate_worker(string authenticationFactor, string evidence, AuthenticateOptions options, out string reason) {
         if (options.HasFlag(AuthenticateOptions.SuppressRecordTimestamps)) {
            // Turning the flag off here stops UpdateLoginInfo from recording this login when the
            // password succeeds.
            m_LoginInfoNeedsToBeUpdated = false;
         }

         bool authenticated = false;

         // Check for other possible prohibitions to authentication for this identity (e.g. password-expired)
         reason = null;
         LogLevel level;
         if (IsOkayToAuthenticate(out reason, out level)) {
            if (authenticationFactor.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase)) {
               // Sanity Check. Shouldn't happen.
               authenticationFactor = "LoginRestrictions";
               SecurityManager.LogMessage(LogLevel.WARN, string.Format("{0} authentication does not support direct call to Authenticate().", "LoginRestrictions"), true);
               return false;
            } else if (authenticationFactor.Equals("Password", StringComparison.InvariantCultureIgnoreCase)) {
               authenticationFactor = "Password";
               authenticated = Authenticate_Password(evidence, out reason);
            } else {
               SecurityManager.LogMessage(LogLevel.WARN, string.Format("{0} authentication is not supported.", authenticationFactor), true);
               return false;
            }

            // The level is only recomputed when the restrictions passed; otherwise the level
            // chosen by IsOkayToAuthenticate is kept.
            level = authenticated ? LogLevel.DEBUG4 : (this.AccountType == DataHubAccountType.System) ? LogLevel.DEBUG1 : LogLevel.DEBUG2;
         }
            
         if (!authenticated && string.IsNullOrWhiteSpace(reason)) {
            reason = "Unknown reason.";
         }
         string s = string.Format("{0} authentication {1} for account {2}{3}", authenticationFactor, authenticated ? "succeeded" : "failed", FullUserName, 
            authenticated ? "." : ": " + reason);

         // Successful System authentication is not logged, and failures raise the event only for
         // non-System accounts.
         if (!authenticated || this.AccountType != DataHubAccountType.System) {
            // Messages about SYSTEM authentication factors succeeding are stifled.
            SecurityManager.LogMessage(level, s, true);
         }

         if (!authenticated && this.AccountType != DataHubAccountType.System) {
            // Log the last authentication failure (for this instance)
            FireAuthenticationFailedEvent(authenticationFactor, reason);
         }

         return authenticated;
      }
      
      /// <summary>
      /// System accounts never compare evidence; they must already be authenticated, and otherwise
      /// this throws rather than returning false. For other accounts, the result of the comparison
      /// drives the Password factor.
      /// </summary>
      private bool Authenticate_Password(string evidence, out string reason) {
         bool authenticated = false;

         if (this.AccountType == DataHubAccountType.System) {
            // For system user accounts, we don't need/want to authenticate here.
            // We rely on special processes (e.g. signing out when process terminates) 
            // to validate these accounts.
            if (this.IsAuthenticated) {
               authenticated = true;
            } else {
               throw new SecurityInfrastructureException(String.Format("System identity '{0}' should have already been authenticated, but is not.", this.UserName));
            }
         } else {
            authenticated = SecurityDatabase.Instance.ComparePassword(this, evidence);
         }

         reason = (authenticated == false) ? "Invalid credentials." : null;
         SetAuthenticationFactor("Password", authenticated, reason);   // (Could set the authentication status)
         return authenticated;
      }

      protected bool IsOkayToAuthenticate() {
         string reason;
         LogLevel logLevel;
         return IsOkayToAuthenticate(out reason, out logLevel);
      }
      /// <summary>
      /// System accounts only pass when already authenticated. Otherwise the checks are: a
      /// recognized user, an account type that matches the user's special flag, and a known session
      /// or IP address. The result is written into the LoginRestrictions factor, with the reason on
      /// failure.
      /// </summary>
      private bool IsOkayToAuthenticate(out string reason, out LogLevel logLevel) {
         // Assume no problems being authenticated.
         reason = String.Empty;
         logLevel = LogLevel.DEBUG2;

         if (this.AccountType == DataHubAccountType.System) {
            // Ensure login restriction 
            SetAuthenticationFactor("LoginRestrictions", false, false, null);
            if (!this.IsAuthenticated) {
               var bogus = AuthenticationFactors.FirstOrDefault(f => f.IsRequired && !f.IsAuthenticated);
               reason = string.Format("This System account should have been automatically authenticated. {0}: {1}",
                  (bogus != null) ? bogus.Key : "null", 
                  (bogus != null) ? bogus.AuthenticationProhibitedReason : "null");
               logLevel = LogLevel.DEBUG1;
               return false;
            }
            return true;
         }

         if (m_AuthenticationType == AuthenticationTypes.DataHub) {

            if (IsRecognized) {
               switch (AccountType) {
               case DataHubAccountType.Normal:
                  if (m_User.IsSpecial == true) {
                     reason = "This System account can only be instantiated by specifying accountType of AccountType.System.";
                     logLevel = LogLevel.WARN;
                  }

                  break;
               case DataHubAccountType.System:
                  if (m_User.IsSpecial == false) {
                     reason = "This non-system account can only be instantiated by specifying AccountType.Normal.";
                     logLevel = LogLevel.WARN;
                  }

                  break;
               default:
                  reason = String.Format("'{0}' is not a recognized DataHubAccountType.", AccountType);
                  logLevel = LogLevel.DEBUG1;
                  break;
               }

               // This overrides any account-type reason set above, so the reported reason may be
               // the session and address one even when the account type is also wrong.
               if (m_SessionId == null && m_IpAddress == null) {
                  reason = "Login restriction: sessionId or ipAddress must be known at time of authentication.";
               }
            } else {
               reason = "Unrecognized account.";
            }
            
            if (string.IsNullOrEmpty(reason)) {
               // Ensure login restriction is OK.
               SetAuthenticationFactor("LoginRestrictions", true, true, null);
               return true;
            } else {
               // Ensure login restriction is forbidden.
               SetAuthenticationFactor("LoginRestrictions", true, false, reason);
               return false;
            }

         }
         reason = String.Format("'{0}' is not a supported AuthenticationType.", this.AuthenticationType);
         logLevel = LogLevel.DEBUG1;

         // Ensure login restriction is forbidden.
         SetAuthenticationFactor("LoginRestrictions", true, false, reason);
         return false;
      }

      public virtual string LoginProvider { get { return "Evidence"; } }
      public virtual string ProviderKey { get { return LocalOpenIdProviderKey; } }

      /// <summary>
      /// Only valid when no password has been set yet. Success also marks the OpenId factor
      /// authenticated, but only if that factor already exists, since this overload never adds
      /// factors.
      /// </summary>
      public bool SetInitialPassword(string evidence) {
         if (SecurityDatabaseManager.IsCredentialEvidenceSet(this, "Password")) {
            throw new AuthenticationException("Unable to set password. Initial password already set. Use ChangeUserPassword instead.");
         }

         bool changed = SecurityDatabaseManager.ChangeUserPassword(this, evidence);
         if (changed) {
            // Let's assume that because a password was successfully created, then the user must used HIS email address too.
            SetAuthenticationFactor("OpenId", true, true, null);
         }
         return changed;
      }

      /// <summary>
      /// Returns false without an error when the identity is not authenticated or the current
      /// evidence does not match; it throws only when the user may not change the password.
      /// </summary>
      public bool ConfirmCurrentPasswordAndChange(string currentEvidence, string newEvidence) {
         if (IsAuthenticated) {
            if (m_User.PasswordCannotChange) {
               throw new AuthenticationException("Unable to set password. The password for this user is not allowed to change.");
            }

            if (SecurityDatabaseManager.ComparePassword(this, currentEvidence)) {
               bool changed = SecurityDatabaseManager.ChangeUserPassword(this, newEvidence);
               if (changed) {
                  SetAuthenticationFactor("Password", true, true, null);
               }
               return changed;
            }
         }
         return false;
      }

      public bool SetClientCertificate(X509Certificate certificate) {
         return false;
      }

      internal void RefreshProfile() {
         //  request to refresh user profile data externally will not refresh the password information
         Recognize();
      }

      #endregion

      #region Properties from IDataHubIdentity...

      public static string GetFullUserName(string organizationName, string userName) {
         return !String.IsNullOrEmpty(organizationName) ? organizationName + "/" + userName : userName;
      }

      public string Name { get { return this.UserName; } }
      public Guid UserId { get { return m_User != null ? m_User.Id : Guid.Empty; } }
      public string UserName { get { return m_User != null ? m_User.UserName : m_OriginalUserName; } }
      public Guid OrganizationId { get { return m_User != null ? m_User.OrganizationId : Guid.Empty; } }
      public string OrganizationName { get { return m_User != null ? m_User.OrganizationName : m_OriginalOrganizationName; } }
      public string FullUserName { get { return m_User != null ? DataHubIdentity.GetFullUserName(m_User.OrganizationName, m_User.UserName) : DataHubIdentity.GetFullUserName(m_OriginalOrganizationName, m_OriginalUserName); } }
      public string FirstName { get { return m_User != null ? m_User.FirstName : null; } }
      public string LastName { get { return m_User != null ? m_User.LastName : null; } }
      public string FullName { get { return this.FirstName + " " + this.LastName; } }
      public string OrganizationShortName { get; private set; }
      public string OrganizationDisplayName { get; private set; }
      public bool IsOrganizationSpecial { get { return m_User != null && m_User.IsOrganizationSpecial; } }
      public string EmailAddress { get { return m_User != null ? m_User.EmailAddress : null; } }
      public bool EmailAddressIsValidated { get { return m_User != null && m_User.EmailAddressIsValidated; } }
      public DateTime EmailAddressValidationRequestDate { get { return m_User != null ? m_User.EmailAddressValidationRequestDate : DateTime.MinValue; } }
      public DateTime EmailAddressValidatedDate { get { return m_User != null ? m_User.EmailAddressValidatedDate : DateTime.MaxValue; } }
      public string Address1 { get { return null; } }
      public string Address2 { get { return null; } }
      public string City { get { return null; } }
      public string Province { get { return null; } }
      public string PostalCode { get { return null; } }
      public string Country { get { return null; } }
      public string Phone { get { return null; } }

      public string Notes { get { return null; } }
      public DataHubAccountType AccountType { get; protected set; }
      public bool IsSpecial { get { return m_User != null && m_User.IsSpecial; } }
      public bool IsLocked { get { return false; } }
      public bool PasswordCannotChange { get { return false; } }
      public bool PasswordMustBeChanged { get { return false; } }
      public DateTime LastPasswordChange { get { return DateTime.MinValue; } }
      public DateTime ExpiryDate { get { return DateTime.MaxValue; } }
      public int LoginCount { get { return m_User != null ? m_User.LoginCount : 0; } }
      public DateTime LastLogin { get { return m_User != null ? m_User.LastLogin : DateTime.MinValue; } }

      /// <summary>
      /// Clears the flag unconditionally, so login info is recorded at most once per instance. The
      /// database write runs asynchronously on the service thread and is skipped for System
      /// accounts.
      /// </summary>
      protected void UpdateLoginInfo() {
         if (m_LoginInfoNeedsToBeUpdated && this.AccountType != DataHubAccountType.System) {
            SecurityManager.InternalInstance.ServiceThread.RunInThreadAsync(() => {
               DataOperator.Updater.UpdateUserLoginInformation(this.UserName);
            });
         }
         m_LoginInfoNeedsToBeUpdated = false;
      }
      
      public string LocalOpenIdProviderKey { get { return null; } }

      #endregion

      #region Overrides from Object

      /// <summary>
      /// Two identities are equal only if both are authenticated, of the same authentication type,
      /// and have the same UserId. An unauthenticated identity is not even equal to itself.
      /// </summary>
      public override bool Equals(object obj) {
         if (obj is DataHubIdentity) {
            var dataHubIdentity = obj as DataHubIdentity;
            return this.AuthenticationType == dataHubIdentity.AuthenticationType && this.IsAuthenticated && dataHubIdentity.IsAuthenticated ? this.UserId.Equals(dataHubIdentity.UserId) : false;
         } else {
            return false;
         }
      }

      public bool Equals(object obj, bool ignoreIsAuthenticated) {
         if (ignoreIsAuthenticated) {
            var dataHubIdentity = obj as DataHubIdentity;
            // When obj is not a DataHubIdentity, the null-conditional gives null, which never
            // equals the type string, so the result is false instead of throwing.
            return this.AuthenticationType == dataHubIdentity?.AuthenticationType ? this.UserId.Equals(dataHubIdentity?.UserId) : false;
         } else {
            return Equals(obj);
         }
      }

      public override string ToString() {
         return String.Format("{0} {{{1}}}", FullUserName, GetType());
      }

      /// <summary>
      /// Hashes by FullUserName, which stays consistent with Equals because equal identities share
      /// a UserId.
      /// </summary>
      public override int GetHashCode() {
         return FullUserName.GetHashCode();
      }
      #endregion
   }
}
