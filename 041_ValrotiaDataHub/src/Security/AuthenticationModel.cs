using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using Valrotia.DataHub.Serialization;
using Plugin_AspHost;

namespace Valrotia.DataHub.Security
{
    #region AuthenticationRequest

    /// <summary>
    /// This is used to track a multi-round request-response authentication cycle.
    /// </summary>
    public class AuthenticationRequest
    {
        /// <summary>
        /// This Id keys AuthenticationHelper.AuthenticationRequests, and procedures look the
        /// request up by it on every access.
        /// </summary>
        public Guid Id { get; private set; }
        public string IpAddress { get; private set; }
        public Guid SessionId { get; private set; }
        public string ReturnUrl { get; private set; }
        public DateTime Timestamp { get; private set; }
        public AuthenticationRequestState State { get; private set; }

        public string CurrentAuthenticationFactor { get; private set; }
        public string StateMessage { get; private set; }

        /// <summary>
        /// A new request starts in the New state with a fresh Id, a UTC timestamp and no current
        /// factor.
        /// </summary>
        public AuthenticationRequest(string ipAddress, Guid sessionId, string returnUrl)
        {
            Id = Guid.NewGuid();
            IpAddress = ipAddress;
            SessionId = sessionId;
            ReturnUrl = returnUrl;
            Timestamp = DateTime.UtcNow;
            State = AuthenticationRequestState.New;
            StateMessage = null;
        }

        /// <summary>
        /// Replaces state, factor and message together. Omitting the message clears any earlier
        /// StateMessage.
        /// </summary>
        public void SetState(AuthenticationRequestState state, string authenticationFactor, string message = null)
        {
            State = state;
            CurrentAuthenticationFactor = authenticationFactor;
            StateMessage = message;
        }
    }
    #endregion

    #region AuthenticationHelper

    /// <summary>
    /// Provides common functions to multiple classes.
    /// </summary>
    internal static class AuthenticationHelper
    {
        // tracks all ongoing authentication requests by their Guid
        public static System.Collections.Concurrent.ConcurrentDictionary<Guid, AuthenticationRequest> AuthenticationRequests = new System.Collections.Concurrent.ConcurrentDictionary<Guid, AuthenticationRequest>();

        // tracks all ongoing authentication requests via their AuthenticationRequestToken
        public static System.Collections.Concurrent.ConcurrentDictionary<string, AuthenticationRequest> AuthenticationRequestTokens = new System.Collections.Concurrent.ConcurrentDictionary<string, AuthenticationRequest>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Create an instance of a X509 certificate from DER.
        /// </summary>
        /// <param name="certificateDER"></param>
        /// <returns></returns>
        public static X509Certificate CreateX509CertificateFromDER(string certificateDER)
        {
            // The input is hex text with two characters per byte, e.g. "3082" gives 0x30, 0x82.
            // Any parse failure returns null instead of throwing, as does a certificate without
            // issuer, subject or public key.
            try
            {
                string hexString = certificateDER;
                byte[] der = new byte[hexString.Length / 2];
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hexString.Length; i += 2)
                {
                    string hexValue = hexString.Substring(i, 2);
                    der[i / 2] = Convert.ToByte(Convert.ToUInt32(hexValue, 16));
                }
                X509Certificate certificate = new X509Certificate(der);
                if (certificate != null && 
                    !string.IsNullOrWhiteSpace(certificate.Issuer) && 
                    !string.IsNullOrWhiteSpace(certificate.Subject) &&
                    !string.IsNullOrWhiteSpace(certificate.GetPublicKeyString()))
                {
                    return certificate;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Create the DER encoded representation of a X509 certificate.
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public static string CreateDERFromX509Certificate(X509Certificate certificate)
        {
            // Inverse of CreateX509CertificateFromDER: uppercase hex with two digits per byte,
            // e.g. 0x0A becomes "0A". Returns null for a null certificate or a failed export.
            try
            {
                if (certificate != null)
                {
                    byte[] der = certificate.Export(X509ContentType.Cert);
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < der.Length; i++)
                    {
                        sb.Append(Convert.ToInt32(der[i]).ToString("X2"));
                    }
                    return sb.ToString();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Extract the organization and user names from the DataHubIdentity.Identity.
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="organization"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static bool ParseOrganizationAndUserFromIdentity(string identity, out string organization, out string user)
        {
            // Defaults to Administrator, so outside cloud configuration an identity without a
            // slash gets organization Local.
            return ParseOrganizationAndUserFromIdentity(identity, DataHubAccountType.Administrator, out organization, out user);
        }

        /// <summary>
        /// Extract the organization and user names from the DataHubIdentity.Identity.
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="organization"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static bool ParseOrganizationAndUserFromIdentity(string identity, DataHubAccountType defaultAccountType, out string organization, out string user)
        {
            const string unknwonUser = "Anonymous";
            // A slash marks a qualified identity. "OrgA/user1" and "x/OrgA/user1" both give OrgA
            // and user1; of three segments the first is dropped.
            if (identity?.Contains("/") ?? false)
            {
                string[] tokens = identity.Split(new string[] { "/" }, StringSplitOptions.None);
                if (tokens.Length == 2)
                {
                    organization = tokens[0];
                    user = tokens[1];
                }
                else if (tokens.Length == 3)
                {
                    organization = tokens[1];
                    user = tokens[2];
                }
                else
                {
                    // Any other segment count throws, e.g. "a/b/c/d". Empty segments are kept, so
                    // "/" parses as an empty organization and an empty user.
                    throw new AuthenticationException($"Invalid identity: '{identity}' does not use a valid format.");
                }

                // Returns true only for the slash form; the out values are filled on every path
                // that does not throw.
                return true;
            }

            // A null or empty identity maps to Anonymous.
            user = string.IsNullOrEmpty(identity) ? unknwonUser : identity;

            // Cloud configuration always uses Internal, whatever the account type.
            if (ManagerAccessor.IsCloudConfiguration)
            {
                organization = "Internal";
            }
            else
            {
                organization = defaultAccountType == DataHubAccountType.Administrator ? "Local" : "Internal";
            }

            return false;
        }
    }
    #endregion

    #region AuthenticationProcedure

    /// <summary>
    /// Provides a common interface for procedures that initiate an authentication request.
    /// </summary>
    internal abstract class AuthenticationProcedure
    {
        /// <summary>
        /// Only the request id is kept; the live AuthenticationRequest is fetched from the shared
        /// dictionary each time it is used.
        /// </summary>
        protected Guid RequestId;                       // AuthenticationRequest.Id
        protected Guid SessionId;                       // AuthenticationRequest.SessionId

        protected IDataHubIdentity Identity;            // The user identity
        protected string AuthenticationFactorKey;       // The authentication factor being proceed with

        protected SecurityManagerRequestThreadBase RequestThread;// The thread to which events are dispatched
        protected AspHostRequest AspHostRequest;        // The original AspHost request object
        protected string ReturnUrl;                     // Where AspHost should forward the original request
        
        // The authentication request that is actively processing this authentication factor
        protected AuthenticationRequest AuthenticationRequest
        {
            get
            {
                // Throws once the request is gone from AuthenticationRequests, so every procedure
                // step depends on it still being registered.
                if (AuthenticationHelper.AuthenticationRequests.TryGetValue(RequestId, out AuthenticationRequest authRequest))
                {
                    return authRequest;
                }

                throw new Exception($"Unable to process authentication request. Request {RequestId} not found.");
            }
        }

        // The configuration of the authentication factor being proceed with
        protected Valrotia.DataHub.Serialization.AuthenticationFactor AuthenticationFactor
        {
            get
            {
                // Matches the factor key case-insensitively. Null when there is no identity or no
                // factor with that key.
                return Identity?.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals(AuthenticationFactorKey, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        #region public Create method

        /// <summary>
        /// Create an AuthenticationProcedure of the specified type.
        /// </summary>
        /// <param name="authRequest">The authentication request</param>
        /// <param name="identity">The user identity instance (DataHubIdentity)</param>
        /// <param name="authenticationFactor">The authentication factor being processed</param>
        /// <param name="requestThread">The dispatch thread that is associated with the authentication request</param>
        /// <param name="request">The original AspHost Security request object (to access environmental data)</param>
        /// <returns></returns>
        internal static AuthenticationProcedure Create(AuthenticationRequest authRequest, IDataHubIdentity identity, string authenticationFactor, SecurityRequestThread requestThread, AspHostRequest request)
        {
            // Copies id, session and return URL out of the request; the request object itself is
            // not stored on the procedure.
            return Create(authRequest.Id, authRequest.SessionId, identity, authenticationFactor, requestThread, request, authRequest.ReturnUrl);
        }

        #endregion
        #region private Create method

        /// <summary>
        /// Create an AuthenticationProcedure of the specified type.
        /// </summary>
        /// <param name="requestId">The authentication request</param>
        /// <param name="identity">The user identity instance (DataHubIdentity)</param>
        /// <param name="authenticationFactor">The authentication factor being processed</param>
        /// <param name="requestThread">The dispatch thread that is associated with the authentication request</param>
        /// <param name="request">The original AspHost Security request object (to access environmental data)</param>
        /// <param name="returnUrl">The URL to which system should be returned once the authentication work is complete</param>
        /// <returns></returns>
        private static AuthenticationProcedure Create(Guid requestId, Guid sessionId, IDataHubIdentity identity, string authenticationFactor, SecurityRequestThread requestThread, AspHostRequest request, string returnUrl)
        {
            // validate params

            if (requestId == Guid.Empty)
            {
                throw new Exception($"AuthenticationProcedure: reference to RequestId is missing.");
            }
            // Only OpenId may arrive with both session and identity missing. If just one of them
            // is missing, even OpenId fails here.
            if (!(sessionId == Guid.Empty && identity == null && authenticationFactor.Equals("OpenId", StringComparison.InvariantCultureIgnoreCase)))
            {
                if (sessionId == Guid.Empty)
                {
                    throw new Exception($"AuthenticationProcedure: reference to SessionId is missing.");
                }
                if (identity == null)
                {
                    throw new Exception($"AuthenticationProcedure: reference to DataHubIdentity is missing.");
                }
            }
            if (authenticationFactor == null)
            {
                throw new Exception($"AuthenticationProcedure: reference to AuthenticationFactor is missing.");
            }
            if (requestThread == null)
            {
                throw new Exception($"AuthenticationProcedure: reference to AspHostThread is missing.");
            }
            if (request == null)
            {
                throw new Exception($"AuthenticationProcedure: reference to AspHostRequest is missing.");
            }

            // instantiate proper authentication procedure
            AuthenticationProcedure procedure;

            // Factor keys are matched case-insensitively, and an unknown key throws.
            if (authenticationFactor.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase))
            {
                // validates IP address, IP address range, and that the account is active
                procedure = new AuthenticationProcedureForLoginRestrictions();
            }
            else if (authenticationFactor.Equals("OpenId", StringComparison.InvariantCultureIgnoreCase))
            {
                // authenticates user using current OpenId password
                procedure = new AuthenticationProcedureForOpenId();
            }
            else if (authenticationFactor.Equals("Certificate", StringComparison.InvariantCultureIgnoreCase))
            {
                // authenticates user via X509 cert directly with authentication server
                procedure = new AuthenticationProcedureForCertificate();
            }
            else if (authenticationFactor.Equals("Urqui", StringComparison.InvariantCultureIgnoreCase))
            {
                // authenticates user via U-R-Q-Ui directly with authentication server
                procedure = new AuthenticationProcedureForUrqui();
            }
            else
            {
                throw new Exception($"AuthenticationProcedure: unexpected AuthenticationFactor ({authenticationFactor}).");
            }

            if (procedure == null)
            {
                throw new Exception($"AuthenticationProcedure: procedure was not instantiated.");
            }

            // initialize references

            procedure.RequestId = requestId;
            procedure.SessionId = sessionId;
            procedure.Identity = identity;
            procedure.AuthenticationFactorKey = authenticationFactor;
            procedure.RequestThread = requestThread;
            procedure.AspHostRequest = request;
            procedure.ReturnUrl = returnUrl;

            return procedure;
        }
        #endregion

        protected AuthenticationProcedure()
        {

        }

        // executes once a request is made by a client
        public virtual bool ProcessRequest()
        {
            // Every request counts as an attempt before subclasses call ConfirmAttemptsOkay, so
            // the first request already sees AttemptsMade at 1.
            AuthenticationRequest.SetState(AuthenticationRequestState.ProcessingFactorRequest, AuthenticationFactorKey);
            if (AuthenticationFactor != null)
            {
                AuthenticationFactor.AttemptsMade++;
            }

            return true;
        }

        // executes once a request is relayed back from a different system
        public virtual bool ProcessResponse()
        {
            // Responses change the state but do not count as attempts.
            AuthenticationRequest.SetState(AuthenticationRequestState.ProcessingFactorResponse, AuthenticationFactorKey);
            return true;
        }

        #region helper method for attempt threshold

        /// <summary>
        /// Convenience method to confirm number of failed attempts is below the maximum threshold specified by this factor.
        /// </summary>
        /// <param name="maxAttempts"></param>
        /// <param name="exceededMessage"></param>
        /// <returns></returns>
        protected bool ConfirmAttemptsOkay(int maxAttempts, string exceededMessage)
        {
            // evaluate attempt threshold

            if (AuthenticationFactor != null && AuthenticationFactor.AttemptsMade > maxAttempts)
            {
                // Reached only when AttemptsMade > maxAttempts. With maxAttempts 3, the fourth
                // request fails because AttemptsMade is then 4. The client is redirected to
                // ReturnUrl as Failed.
                string message = $"Unable to authenticate user {Identity.FullUserName}. {exceededMessage}";

                RequestThread.SendRedirectResponse(ReturnUrl, AuthenticationFactorKey, AuthenticationRequestState.Failed, message);

                return false;
            }

            // Also true when the identity has no matching factor, since no attempts are counted
            // for it.
            return true;
        }
        #endregion
    }
    #endregion

    #region AuthenticationProcedureForLoginRestrictions

    /// <summary>
    /// Validates IP address and range at initial request time.
    /// </summary>
    internal class AuthenticationProcedureForLoginRestrictions : AuthenticationProcedure
    {
        // execute
        public override bool ProcessRequest()
        {
            base.ProcessRequest();

            // LoginRestrictions is never satisfied by an explicit request. It always redirects as
            // Failed and returns false.
            string message = $"Unable to authenticate user {Identity.FullUserName}. Unexpected attempt to explicitly authenticate LoginRestrictions.";

            RequestThread.SendRedirectResponse(ReturnUrl, AuthenticationFactorKey, AuthenticationRequestState.Failed, message);

            return false;
        }
    }
    #endregion

    #region AuthenticationProcedureForOpenId

    /// <summary>
    /// Validates OpenId password.
    /// </summary>
    internal class AuthenticationProcedureForOpenId : AuthenticationProcedure
    {
        // execute
        public override bool ProcessRequest()
        {
            // One request is allowed; a second redirects as Failed.
            base.ProcessRequest();

            // confirm maximum attempts threshold is okay
            if (!ConfirmAttemptsOkay(1, "Maximum attempts to authenticate password exceeded."))
            {
                return false;
            }

            throw new NotSupportedException();
        }
    }
    #endregion

    #region AuthenticationProcedureForCertificate

    /// <summary>
    /// Acquires X509 user certificate from certificate authentication server.
    /// </summary>
    internal class AuthenticationProcedureForCertificate : AuthenticationProcedure
    {
        // execute
        public override bool ProcessRequest()
        {
            // Certificate authentication allows a single request; a second redirects as Failed.
            base.ProcessRequest();

            // confirm maximum attempts threshold is okay
            if (!ConfirmAttemptsOkay(1, "Certificate authentication can only be attempted once. Close your browser and restart the login process."))
            {
                return false;
            }

            // attempt to acquire a reusable authentication request token from the authentication server

            try
            {
                // Fetches a fresh request token from the auth subdomain on port 8000. Any network
                // or deserialization failure goes to the catch below.
                string jsonToken = new System.IO.StreamReader(((HttpWebRequest)HttpWebRequest.Create(HttpHelper.CreateRequestUriForCertificateAuthentication("createrequesttoken"))).GetResponse().GetResponseStream()).ReadToEnd();

                AuthenticationRequestToken authenticationRequestToken = SerializationHelper.DeserializeObject<AuthenticationRequestToken>(jsonToken, false);

                // The token is stored on the factor because ProcessResponse needs its symmetric
                // key and IV to decrypt the reply.
                AuthenticationFactor.AuthenticationRequestToken = authenticationRequestToken;

                // Registering by token lets the callback, which only carries
                // authenticationrequesttoken, find this request. Token lookup ignores case, and
                // TryAdd leaves an existing entry for the same token unchanged.
                AuthenticationHelper.AuthenticationRequestTokens.TryAdd(authenticationRequestToken.Token, AuthenticationRequest);

                // direct user to authentication server to either (1) provide user evidence, or (2) prompt for certificate capture

                // the context of how the authentication server is being used is embedded into the method name specified by the Procedure parameter
                string method = AuthenticationFactor.IsEvidenceSet ? "authenticatewithcertificate" : "setcertificateevidence";

                // The callback target on this host is /Security/authenticate.dhreq, with the token
                // as its query.
                Uri authenticationResponseUri = HttpHelper.CreateRequestUriForThisHost(AspHostRequest, "/Security", "authenticate", $"authenticationrequesttoken={authenticationRequestToken.Token}");

                List<KeyValuePair<string, string>> queryParameters = new List<KeyValuePair<string, string>>();
                // CreateQueryString drops pairs with empty values, so an empty FullUserName leaves
                // out the user parameter.
                queryParameters.Add(new KeyValuePair<string, string>("authenticationrequesttoken", AuthenticationFactor.AuthenticationRequestToken.Token));
                queryParameters.Add(new KeyValuePair<string, string>("user", Identity.FullUserName));
                queryParameters.Add(new KeyValuePair<string, string>("returnurl", authenticationResponseUri.AbsoluteUri));
                
                UriBuilder uri = new UriBuilder(HttpHelper.CreateRequestUriForCertificateAuthentication(method, HttpHelper.CreateQueryString(queryParameters)));

                string message = $"Authenticating user {Identity.FullUserName}. Redirecting to authentication server to capture certificate...";

                // The state is set to PendingFactorResponse before the redirect, so the callback
                // finds the request waiting for a response.
                AuthenticationRequest.SetState(AuthenticationRequestState.PendingFactorResponse, AuthenticationFactorKey, message);

                RequestThread.SendRedirectResponse(uri.ToString(), AuthenticationFactorKey);

                return true;
            }
            catch (Exception e)
            {
                string message = $"Unable to authenticate user {Identity.FullUserName}. Unexpected exception: {e.Message}";

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, message);

                // The failed request itself is sent, carrying the message set just above.
                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }
        }

        // respond
        public override bool ProcessResponse()
        {
            base.ProcessResponse();

            // validate authentication message

            IDataHubIdentityTrustedAuthentication identity = Identity as IDataHubIdentityTrustedAuthentication;
            // Only identities implementing IDataHubIdentityTrustedAuthentication can record the
            // factor outcome; any other identity throws rather than redirecting.
            if (identity == null)
            {
                throw new Exception($"DataHubIdentity does not implement IDataHubIdentityTrustedAuthentication.");
            }

            string authenticationErrorMessage = AspHostRequest.SafeQueryParams("authenticationerrormessage");
            // An error reported by the server takes precedence over the message parameter and is
            // recorded on the identity as a failed factor.
            if (!string.IsNullOrEmpty(authenticationErrorMessage))
            {
                identity.SetAuthenticationFactor(AuthenticationFactorKey, false, authenticationErrorMessage);

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, authenticationErrorMessage);

                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }

            string encryptedMessage = AspHostRequest.SafeQueryParams("authenticationmessage");

            AuthenticationMessage authenticationMessage = null;
            if (!string.IsNullOrEmpty(encryptedMessage))
            {
                // Decrypts with the key and IV of the token stored on this factor during
                // ProcessRequest.
                AuthenticationRequestToken token = AuthenticationFactor.AuthenticationRequestToken;

                EncryptionHelper.SymmetricTransform cryptoTransform = new EncryptionHelper.SymmetricTransform();
                authenticationMessage = cryptoTransform.Decrypt<AuthenticationMessage>(encryptedMessage, token.SymmetricKey, token.SymmetricIV);
            }

            // Covers both a missing parameter and a payload that deserializes to null.
            if (authenticationMessage == null)
            {
                string message = $"Unable to authenticate request {AuthenticationRequest.Id}. Authentication message is missing.";

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, message);

                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }

            // The decrypted claim must name this identity, compared case-insensitively, or the
            // request fails.
            if (!Identity.FullUserName.Equals(authenticationMessage.ClaimedIdentity, StringComparison.InvariantCultureIgnoreCase))
            {
                string message = $"Unable to authenticate request {AuthenticationRequest.Id}. Claimed identity mismatch (expected:{Identity.FullUserName} | claimed:{authenticationMessage.ClaimedIdentity}).";

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, message);

                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }

            // validate certificate authentication result
            bool authenticated = authenticationMessage.Result.ParseAsBoolean(false);
            // Result is parsed with a default of false, so a missing or unreadable value counts as
            // refused.
            if (authenticated)
            {
                // On success the request state stays ProcessingFactorResponse; only the identity
                // records the passed factor.
                identity.SetAuthenticationFactor(AuthenticationFactorKey, authenticated);

                return true;
            }
            else
            {
                string message = $"Unable to authenticate request {AuthenticationRequest.Id}. Externally prohibited by authentication server.";

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, message);

                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }
        }
    }
    #endregion

    #region AuthenticationProcedureForUrqui

    /// <summary>
    /// Acquires U-R-Q-Ui from URQUi authentication server.
    /// </summary>
    internal class AuthenticationProcedureForUrqui : AuthenticationProcedure
    {
        // execute
        public override bool ProcessRequest()
        {
            // Three requests are allowed; the fourth redirects as Failed.
            base.ProcessRequest();

            // confirm maximum attempts threshold is okay
            if (!ConfirmAttemptsOkay(3, "Maximum attempts to authenticate password exceeded."))
            {
                return false;
            }

            // attempt to acquire a reusable authentication request token from the authentication server

            try
            {
                // The token comes from the security subdomain on the default HTTPS port.
                string jsonToken = new System.IO.StreamReader(((HttpWebRequest)HttpWebRequest.Create(HttpHelper.CreateRequestUriForUrquiAuthentication("createrequesttoken"))).GetResponse().GetResponseStream()).ReadToEnd();

                AuthenticationRequestToken authenticationRequestToken = SerializationHelper.DeserializeObject<AuthenticationRequestToken>(jsonToken, false);

                AuthenticationFactor.AuthenticationRequestToken = authenticationRequestToken;

                AuthenticationHelper.AuthenticationRequestTokens.TryAdd(authenticationRequestToken.Token, AuthenticationRequest);

                // direct user to authentication server

                Uri authenticationResponseUri = HttpHelper.CreateRequestUriForThisHost(AspHostRequest, "/Security", "authenticate", $"authenticationrequesttoken={authenticationRequestToken.Token}");

                List<KeyValuePair<string, string>> queryParameters = new List<KeyValuePair<string, string>>();
                // Unlike the certificate flow, only the return URL is sent and no user is named.
                queryParameters.Add(new KeyValuePair<string, string>("returnurl", authenticationResponseUri.AbsoluteUri));

                UriBuilder uri = new UriBuilder(HttpHelper.CreateRequestUriForUrquiAuthentication("authenticatewithurqui", HttpHelper.CreateQueryString(queryParameters)));

                string message = $"Authenticating user {Identity.FullUserName}. Redirecting to authentication server to capture URQUi...";

                AuthenticationRequest.SetState(AuthenticationRequestState.PendingFactorResponse, AuthenticationFactorKey, message);

                RequestThread.SendRedirectResponse(uri.ToString(), AuthenticationFactorKey);

                return true;
            }
            catch (Exception e)
            {
                string message = $"Unable to authenticate user {Identity.FullUserName}. Unexpected exception: {e.Message}";

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, message);

                RequestThread.SendRedirectResponse(AuthenticationRequest, AuthenticationFactorKey);

                return false;
            }
        }

        // respond
        public override bool ProcessResponse()
        {
            base.ProcessResponse();

            // validate authentication message

            IDataHubIdentityTrustedAuthentication identity = Identity as IDataHubIdentityTrustedAuthentication;
            if (identity == null)
            {
                throw new Exception($"DataHubIdentity does not implement IDataHubIdentityTrustedAuthentication.");
            }

            string authenticationErrorMessage = AspHostRequest.SafeQueryParams("authenticationerrormessage");
            if (!string.IsNullOrEmpty(authenticationErrorMessage))
            {
                identity.SetAuthenticationFactor(AuthenticationFactorKey, false, authenticationErrorMessage);

                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, authenticationErrorMessage);

                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }

            // The evidence is handed to Identity.Authenticate as received; the token's key and IV
            // are not used on this path.
            string urqui = AspHostRequest.SafeQueryParams("evidence");
            if (!Identity.Authenticate(AuthenticationFactorKey, urqui, out string authenticationMessage))
            {
                // authentication by the URQUi authentication factor failed, return the user back to the login (failure) page
                AuthenticationRequest.SetState(AuthenticationRequestState.Failed, AuthenticationFactorKey, authenticationMessage);

                RequestThread.SendRedirectResponse(AuthenticationRequest);

                return false;
            }

            // Success leaves the request state as ProcessingFactorResponse.
            return true;
        }
    }
    #endregion
}
