/*
 * Serves the HTTP methods under the security URI prefix. The base class sets the method name; the
 * request then goes first to handlers that need a session validated from the security headers,
 * then, if nothing was sent, to public probes and to the session-creation and authentication entry
 * points, and last to an unexpected-method reply. Session creation goes through CreateSession,
 * which needs ready web content and picks credentials, credentials plus a second factor
 * (certificate or Urqui), or a WebView public key. The cloud-only authenticate method either
 * checks all evidence in one request (flat) or keeps an AuthenticationRequest across requests and
 * runs one factor procedure per request (orchestrated). Whether a stage answered is read from
 * SentBytes, so a handler that sends nothing lets the request fall through to the next stage.
 */
using Valrotia.DataHub;
using Valrotia.DataHub.Serialization;
using Plugin_AspHost;
using System;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;
using System.Net;


namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// One instance handles one request. Process is the entry point, and the credential fields
    /// below are filled by ExtractCommonQueryParams before the handlers read them.
    /// </summary>
    public class SecurityRequestThread : SecurityManagerRequestThreadBase
    {
        /// <summary>
        /// Static, so the map built by MapQueryParamsToValidationType is shared by every instance
        /// and built on the first access of QP_ValidationType_Dictionary.
        /// </summary>
        private static IDictionary<string, QueryParamValidationDelegate> m_QP_ValidationType = null;  // This dictionary maps http query parameters to their validation delegates.

        /// <summary>
        /// 'organization' is the name of the credential organization, which groups a set of users.
        /// </summary>
        protected string m_CredentialOrganizationNameQueryParam = null;

        /// <summary>
        /// 'user' is the user name.
        /// </summary>
        protected string m_CredentialUserNameQueryParam = null;

        /// <summary>
        /// 'password' is evidence of identity provided by a user. The name 'password' is retained for backward (API) compatibility.
        /// </summary>
        protected string m_CredentialPasswordQueryParam = null;

        /// <summary>
        /// 'evidence' is evidence of identity provided by a user, such as a password.
        /// </summary>
        protected string m_CredentialEvidenceQueryParam = null;

        /// <summary>
        /// 'newevidence' is new evidence provided by a user, such as a new password.
        /// </summary>
        protected string m_CredentialNewEvidenceQueryParam = null;

        /// <summary>
        /// 'context' is the context passed on to the permission requests.
        /// </summary>
        protected string m_ContextQueryParam = null;

        /// <summary>
        /// A static constructor runs once, before the first use of the type, so the Session method
        /// literals are registered with the base class before any request is processed.
        /// </summary>
        static SecurityRequestThread()
        {
            SecurityManagerRequestThreadBase.MapMethodFieldInfo(typeof(Literals.UriMapping.Methods.Security.Session));
        }

        /// <summary>
        /// The base class reads this prefix through the override; every method handled here lives
        /// under /Security.
        /// </summary>
        protected override string RootUriPrefix { get { return "/Security"; } }


        /// <summary>
        /// Chooses the branch in CreateSession. Credentials sends the session message at once,
        /// TwoFactorAuthentication holds it back until the second factor passes, and
        /// WebViewPublicKey hands the work to the security plugin.
        /// </summary>
        private enum CreateSessionAuthenticationType
        {
            Credentials,
            TwoFactorAuthentication,
            WebViewPublicKey
        }

        /// <summary>
        /// Runs three stages in order. Stage one holds the methods that need a valid session, stage
        /// two the public and session-creating methods, and stage three replies with
        /// UnexpectedMethod if nothing was sent. For example, getmyuserprofile with missing headers
        /// skips stage one, matches nothing in stage two, and ends in UnexpectedMethod carrying the
        /// header error. Exceptions are turned into error replies, and in the cloud configuration
        /// the finally block records the activity even after a failure.
        /// </summary>
        protected override void Process(AspHostRequest request)
        {
            // Declared outside the try so that the final UnexpectedMethod call can tell whether to
            // pass on the header error.
            bool sessionValid = false;

            try
            {
                base.Process(request);  // m_Method will be be set by this call.

                // Every method, public probes included, fails here if the security manager is not
                // ready. The generic catch below then turns that failure into the error reply.
                ManagerAccessor.ConfirmSecurityManagerIsReady($"{GetType().Name} method {m_Method}");

                // This pre-check runs before any session lookup. Credentials that reach a non-SSL
                // connection are refused with 403, and the thread ends without reading them.
                switch (m_Method.ToLowerInvariant())
                {
                    case "createsessionusingcredentials":
                        #region if (!m_ClientRequestIsSsl) {send 403}

                        // Credentials must not be passed in plain text. If the request does not
                        //  have SSL rights, then we deny the request.
                        if (!m_ClientRequestIsSsl)
                        {
                            string description = "Unable to accept security request. SSL communication is required.";
                            SecurityManager.LogMessage(LogLevel.Warning, description, true);

                            // The reply is sent before SelfTerminate and the return, so the client
                            // gets the reason. The finally block still runs after the return.
                            SendError((int)HttpStatusCode.Forbidden, description);
                            this.SelfTerminate();
                            return;
                        }

                        #endregion
                        break;
                }

                // The case-insensitive comparer lets the names listed here match query keys
                // written in any case. The dictionary starts empty and only the stage-two handlers
                // fill it before calling ValidateQueryParams.
                IDictionary<string, bool> validationRequiredQueryParams = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

                string sessionProcessingError;
                // On failure the reason is kept in sessionProcessingError and used only if no
                // later stage answers.
                sessionValid = IsSessionValidBasedOnSecurityHeaders(out sessionProcessingError);
                if (sessionValid)
                {
                    #region SslSecurityHeaders(method) = valid

                    // The session id from the headers must parse as a Guid. A malformed id throws
                    // here, and the generic catch turns that into an error reply.
                    m_Session = SecurityManager.GetSession(new Guid(m_SessionId), m_ClientIpAddress);
                    // Any method below this point requires the session's principal to be
                    // authenticated. A session that exists but has not finished authenticating
                    // fails here, even when its headers are valid.
                    m_Session.AssertTargetPrincipalIsAuthenticated();

                    switch (m_Method.ToLowerInvariant())
                    {
                        case "terminatesession":
                            #region TerminateSession

                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            // The session is closed before the reply is written. A client that
                            // hangs up at once still gets its session closed, and the socket error
                            // that follows is swallowed.
                            SecurityManager.CloseSession(m_Session);

                            try
                            {
                                Send(HttpHead);
                                Send($"(success {m_Method})");
                            }
                            catch (System.Net.Sockets.SocketException)
                            {
                                // The client may already have closed the connection.
                            }

                            #endregion
                            break;

                        case "transitionsession":
                            #region TransitionSession

                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            // The null-conditional call sends success even when no session object
                            // was found.
                            m_Session?.Transition();
                            Send(HttpHead);
                            Send($"(success {m_Method})");

                            #endregion
                            break;

                        case "getallpermissions":
                            #region GetAllPermissions

                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            // The security manager function is named by string, and the extra
                            // arguments, if any, are passed as its parameters. This case asks for
                            // all permissions, the next ones narrow the request to DataHub, Data
                            // or Web.
                            CallSecurityManagerFunctionAndSendResult("GetPermissions");
                            break;

                        #endregion

                        case "getdatahubpermissions":
                            #region GetDataHubPermissions

                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            CallSecurityManagerFunctionAndSendResult("GetPermissions", "DataHub");
                            break;

                        #endregion

                        case "getdatapermissions":
                            #region GetDataPermissions

                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            // The context query parameter may be null when the client sends none.
                            // It is passed on unchanged.
                            CallSecurityManagerFunctionAndSendResult("GetPermissions", "Data", m_ContextQueryParam);
                            break;

                        #endregion

                        case "getwebpermissions":
                            #region GetWebPermissions

                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            CallSecurityManagerFunctionAndSendResult("GetPermissions", "Web", m_ContextQueryParam);
                            break;

                        #endregion

                        case "changeuserpassword":
                            #region ChangeUserPassword

                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            // Evidence already falls back to the password parameter (see
                            // ExtractCommonQueryParams), so old clients that send only password
                            // still supply the current evidence here.
                            CallSecurityManagerFunctionAndSendResult("ChangeUserPassword", m_CredentialEvidenceQueryParam, m_CredentialNewEvidenceQueryParam);
                            break;

                        #endregion

                        case "getmyuserprofile":
                            #region GetMyUserProfile

                            m_ActivitySeverity = ActivitySeverity.ReadPersonal;

                            // No parameter names were added for this method. The call only checks
                            // the query against an empty list, using the same flags as the other
                            // handlers.
                            ValidateQueryParams(request, validationRequiredQueryParams, true, true);

                            // The profile comes from the session's target principal. This cast
                            // assumes every session returned by GetSession implements
                            // IDataHubSessionTargetPrincipal.
                            Valrotia.DataHub.Serialization.UserProfile sessionUserProfile = ((IDataHubSessionTargetPrincipal)m_Session).GetSerializableUserProfile();

                            SetActivityResultAndSendSerializableObject(sessionUserProfile);

                            break;

                        #endregion

                        default:
                            break;
                    }

                    #endregion
                }

                // Stage two runs only if stage one sent nothing. That covers methods stage one
                // does not handle and session methods whose headers were not valid.
                if (SentBytes == 0)
                {
                    switch (m_Method.ToLowerInvariant())
                    {
                        case "isserveravailable":
                            #region IsServerAvailable

                            m_ActivitySeverity = ActivitySeverity.ReadPublic;

                            // A bare liveness probe. Reaching this line already means the security
                            // manager passed the readiness check at the top of Process.
                            SendOK();

                            break;

                        #endregion

                        case "iswebcontentready":
                            #region IsWebContentReady

                            m_ActivitySeverity = ActivitySeverity.ReadPublic;

                            // The comparison with true treats a missing content manager the same
                            // as one that is not ready, so both get 503.
                            if (ManagerAccessor.ContentManager?.IsReady == true)
                            {
                                SendSuccess(m_Method);
                            }
                            else
                            {
                                SendError((int)HttpStatusCode.ServiceUnavailable, "Web content is not ready.");
                            }
                            break;

                        #endregion

                        case "iscloudconfig":
                            #region IsCloudConfig

                            m_ActivitySeverity = ActivitySeverity.ReadPublic;

                            Send(HttpHead);
                            // The reply body is the text form of a bool, "True" or "False", with
                            // no success wrapper.
                            Send(IsCloudConfiguration.ToString());

                            break;

                        #endregion

                        case "isfilemanagerrunning":
                            #region IsFileManagerRunning

                            m_ActivitySeverity = ActivitySeverity.ReadPublic;

                            // A missing setting becomes an empty string before parsing, and
                            // ParseAsBoolean falls back to false. So an unset or unreadable
                            // setting reports "False" and throws no error.
                            bool isFileManagerRunning = ((object)GetSetting("IsFileManagerRunning") ?? string.Empty).ToString().ParseAsBoolean(false);

                            Send(HttpHead);
                            Send(isFileManagerRunning.ToString());

                            break;

                        #endregion

                        case "getclientipaddress":
                            #region GetClientIpAddress

                            m_ActivitySeverity = ActivitySeverity.ReadPublic;

                            Send(HttpHead);
                            // Returns the address this thread resolved for the caller, which is
                            // the same address used for session binding and logging.
                            Send(m_ClientIpAddress);

                            break;

                        #endregion

                        case "terminatesession":
                        case "transitionsession":
                            #region Send OK

                            // TerminateSession and TransitionSession are handled above, except when their headers are missing or not valid, in which case we just return OK.
                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            SendOK();

                            break;

                        #endregion

                        case "createsession":
                            #region CreateSession

                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            // The bare createsession method always uses the WebView public key
                            // path. Credential and 2FA creation have their own method names below.
                            CreateSession(request, CreateSessionAuthenticationType.WebViewPublicKey);
                            break;

                        #endregion

                        case "checksessionintegrity":
                            #region CheckSessionIntegrity

                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            // Re-runs the header check on its own. A valid session would normally
                            // have been served in stage one, so this case mostly answers 401 with
                            // the reason the headers failed.
                            if (IsSessionValidBasedOnSecurityHeaders(out string integrityError))
                            {
                                SendSuccess(m_Method);
                            }
                            else
                            {
                                SendError((int)HttpStatusCode.Unauthorized, integrityError);
                            }

                            break;

                        #endregion

                        case "getserverpublickey":
                            #region GetServerPublicKey

                            m_ActivitySeverity = ActivitySeverity.ReadPublic;

                            Send(HttpHead);
                            // Only the public key is returned here.
                            Send(SecureHandshake.DataHubPublicKey);

                            break;

                        #endregion

                        case "validatecredentials":
                            #region ValidateCredentials

                            m_ActivitySeverity = ActivitySeverity.Authentication;
                            // The validation result is sent by the security manager call inside
                            // ValidateCredentials. No session is created.
                            ValidateCredentials();

                            break;

                        #endregion

                        case "authenticate":
                            #region Authenticate

                            // Authenticate exists only in the cloud configuration. Elsewhere the
                            // exception reaches the generic catch, which sends it back as a
                            // request error.
                            if (ManagerAccessor.IsCloudConfiguration)
                            {
                                m_ActivitySeverity = ActivitySeverity.Authentication;

                                // All query params are allowed at this stage, though some may be ignored inside the method.
                                validationRequiredQueryParams.Add("authenticationrequesttoken", false);
                                validationRequiredQueryParams.Add("authenticationfactor", false);
                                validationRequiredQueryParams.Add("evidence", false);
                                validationRequiredQueryParams.Add("submit", false);  // 'submit' is an HTML 'submit' button.
                                validationRequiredQueryParams.Add("authenticationmessage", false);
                                validationRequiredQueryParams.Add("authenticationerrormessage", false);
                                validationRequiredQueryParams.Add("returnurl", false);

                                ValidateQueryParams(request, validationRequiredQueryParams, true, true);

                                // m_Session is set only when stage one found valid headers.
                                // Otherwise it is passed as null, and the orchestrated flow then
                                // looks up the session through the stored authentication request.
                                ProcessAuthenticationRequest(request, m_Session);
                            }
                            else
                            {
                                throw new NotImplementedException($"{m_Method} not supported with Local DataHub.");
                            }
                            break;

                        #endregion

                        case "createsessionusing2fa":
                            #region CreateSessionUsing2FA

                            // Second-factor session creation is cloud-only, like authenticate. It
                            // shares CreateSession with the other creation methods.
                            if (ManagerAccessor.IsCloudConfiguration)
                            {
                                m_ActivitySeverity = ActivitySeverity.Authentication;

                                validationRequiredQueryParams.Add("organization", false);
                                validationRequiredQueryParams.Add("user", false);
                                validationRequiredQueryParams.Add("password", false);
                                validationRequiredQueryParams.Add("authenticationfactor", false);
                                validationRequiredQueryParams.Add("evidence", false);
                                ValidateQueryParams(request, validationRequiredQueryParams, true, true);

                                CreateSession(request, CreateSessionAuthenticationType.TwoFactorAuthentication);
                            }
                            else
                            {
                                throw new NotImplementedException($"{m_Method} not supported with Local DataHub.");
                            }
                            break;

                        #endregion

                        case "createsessionusingcredentials":
                            #region CreateSessionUsingCredentials

                            m_ActivitySeverity = ActivitySeverity.Authentication;

                            // password and evidence are both allowed because evidence falls back
                            // to password. sessiontype is parsed later into a SessionTypes value.
                            validationRequiredQueryParams.Add("organization", false);
                            validationRequiredQueryParams.Add("user", false);
                            validationRequiredQueryParams.Add("password", false);
                            validationRequiredQueryParams.Add("evidence", false);
                            validationRequiredQueryParams.Add("sessiontype", false);
                            ValidateQueryParams(request, validationRequiredQueryParams, true, true);

                            // Reaching this point means the SSL check at the top of Process
                            // passed, because a non-SSL request has already returned.
                            CreateSession(request, CreateSessionAuthenticationType.Credentials);

                            break;

                        #endregion


                        default:
                            break;
                    }
                }

                // If neither stage sent anything, either the method is unknown here or a session
                // method arrived without valid headers. Only in that case is the header error
                // passed on.
                if (SentBytes == 0)
                {
                    UnexpectedMethod(m_Method, !sessionValid ? sessionProcessingError : null);
                }
            }
            catch (QueryParamException exception)
            {
                // The query-parameter and serialized-object exceptions each get their own error
                // reply. Every other exception except IOException falls through to the generic
                // handler below.
                QueryParamError(m_Method, exception);
            }
            catch (InvalidSerializedObjectPropertyException exception)
            {
                SerializedObjectError(m_Method, exception);
            }
            catch (System.IO.IOException exception)
            {
                // An IOException wrapping a socket error usually means the client went away, so it
                // is logged at the Detailed level. Other IO errors are logged as errors. No reply
                // is attempted in either case.
                LogLevel level = exception.InnerException is System.Net.Sockets.SocketException ? LogLevel.Detailed : LogLevel.Error;
                this.DataHubLog(LogFacility.Security, level, $"{exception.GetType().Name} calling {m_Method}: {exception.Message}");
            }
            catch (Exception exception)
            {
                // Builds a request error from the exception, session and method, and also stores
                // it as the activity result before logging it.
                SetActivityResultAndSendRequestError(RequestErrorFactory.Create(exception, m_Session, m_Method));
                LogException(m_Session, m_Method, exception);
            }
            finally
            {
                // The activity is recorded only in the cloud configuration. The values saved are
                // whatever the handlers set, including the severity chosen in the case that ran.
                if (ManagerAccessor.IsCloudConfiguration)
                {
                    SetActivity();
                    // m_Session may still be null here, for example for public probes or requests
                    // with invalid headers.
                    DataOperator.Updater.UpdateSessionAndInsertSessionActivity(m_Session, m_Activity, m_ActivityNamespace, m_ActivityType, m_ActivitySeverity.ToString(), m_ActivityResult);
                }
            }
        }

        /// <summary>
        /// The getter builds the shared map on first use. Every later call, from any instance,
        /// returns the same dictionary.
        /// </summary>
        protected override IDictionary<string, QueryParamValidationDelegate> QP_ValidationType_Dictionary
        {
            get
            {
                // Two requests reaching this null check at once can both build the map. The one
                // assigned last replaces the field.
                if (m_QP_ValidationType == null)
                {
                    MapQueryParamsToValidationType();
                }

                return m_QP_ValidationType;
            }
        }

        /// <summary>
        /// Runs the base extraction first and then reads the credential and context parameters. The
        /// handlers assume these fields are set before they run.
        /// </summary>
        protected override void ExtractCommonQueryParams(AspHostRequest request)
        {
            base.ExtractCommonQueryParams(request);

            m_CredentialOrganizationNameQueryParam = request.SafeQueryParams("organization");
            m_CredentialUserNameQueryParam = request.SafeQueryParams("user");

            // m_CredentialPasswordQueryParam being initialized first helps in the copy back up to m_CredentialEvidenceQueryParam
            m_CredentialPasswordQueryParam = request.SafeQueryParams("password");

            m_CredentialEvidenceQueryParam = request.SafeQueryParams("evidence");
            m_CredentialNewEvidenceQueryParam = request.SafeQueryParams("newevidence");

            // Example: password=abc and no evidence gives evidence "abc". If both are sent,
            // evidence is used and password is ignored for the check.
            if (string.IsNullOrEmpty(m_CredentialEvidenceQueryParam))
            {
                m_CredentialEvidenceQueryParam = m_CredentialPasswordQueryParam;
            }

            m_ContextQueryParam = request.SafeQueryParams("context");
        }

        /// <summary>
        /// Maps each query parameter name to the validator its value must pass. Session ids and
        /// request tokens must be Guids, organization a DNS name, password and evidence use the
        /// evidence rule, and the rest are free text.
        /// </summary>
        private void MapQueryParamsToValidationType()
        {
            m_QP_ValidationType = new Dictionary<string, QueryParamValidationDelegate>();

            try
            {
                // Dictionary.Add throws on a duplicate key. The catch below logs such a failure
                // instead of letting it reach the request.
                m_QP_ValidationType.Add("sid", QPValidator.ConfirmValidGuid);
                m_QP_ValidationType.Add("sessionid", QPValidator.ConfirmValidGuid);
                m_QP_ValidationType.Add("sessionname", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("sessiontype", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("sessionstatus", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("authenticationrequesttoken", QPValidator.ConfirmValidGuid);
                m_QP_ValidationType.Add("organization", QPValidator.ConfirmValidDnsName);
                m_QP_ValidationType.Add("user", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("authenticationmessage", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("authenticationerrormessage", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("password", QPValidator.ConfirmValidEvidence);
                m_QP_ValidationType.Add("evidence", QPValidator.ConfirmValidEvidence);
                m_QP_ValidationType.Add("certificateevidence", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("urquievidence", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("submit", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("authenticationfactor", QPValidator.ConfirmValidText);
                m_QP_ValidationType.Add("returnurl", QPValidator.ConfirmValidText);
            }
            catch (Exception exception)
            {
                this.DataHubLog(LogFacility.Security, LogLevel.Error, $"{exception.GetType().Name} in {GetMethodName()}: {exception.Message}");
            }
        }

        /// <summary>
        /// Refuses every creation method with 500 until the web content manager is ready, then
        /// sends the request to the path for its authentication type. Each path sends its own
        /// reply.
        /// </summary>
        private void CreateSession(AspHostRequest request, CreateSessionAuthenticationType authenticationType)
        {
            string errorDescription;

            if (ManagerAccessor.ContentManager?.IsReady == true)
            {
                switch (authenticationType)
                {
                    case CreateSessionAuthenticationType.Credentials:
                        CreateSessionUsingCredentials(request);
                        break;

                    case CreateSessionAuthenticationType.TwoFactorAuthentication:
                        CreateSessionUsing2FA(request);
                        break;

                    case CreateSessionAuthenticationType.WebViewPublicKey:
                        CreateSessionUsingWebViewPublicKey(request);
                        break;

                    // Every enum value has a case above, so this branch runs only for a cast value
                    // outside the enum.
                    default:
                        #region Unrecognized authentication type (unexpected, indicates an error)
                        errorDescription = $"Unable to create session. Unrecognized authentication type ({authenticationType}).";
                        this.DataHubLog(errorDescription);
                        SendError((int)HttpStatusCode.InternalServerError, errorDescription);

                        #endregion
                        break;
                }
            }
            else
            {
                #region Web content is not ready

                errorDescription = "Unable to InitializeDataHubSession. Web Content Manager is not ready.";
                this.DataHubLog(errorDescription);
                SendError((int)HttpStatusCode.InternalServerError, errorDescription);

                #endregion
            }
        }

        /// <summary>
        /// Requires the wvpk query parameter. Checks that the client names a known product and a
        /// version of at least 9.1, then asks the security plugin to initialize the session. The
        /// plugin's text result is sent back unchanged.
        /// </summary>
        private void CreateSessionUsingWebViewPublicKey(AspHostRequest request)
        {
            if (request.QueryParams.ContainsKey("wvpk"))
            {
                #region Query param exists

                string clientIpAddress = HttpHelper.GetClientIpAddress(request);
                string webViewPublicKey = request.SafeQueryParams("wvpk");
                string originalSessionId = request.SafeQueryParams("originalsid");
                string majorMinorRevisionBuild = Version;
                string majorMinorRevisionBuild_Server = GetVersionMajorMinorRevisionBuild(majorMinorRevisionBuild);
                string clientProductName = request.SafeQueryParams("client")?.Trim();
                if (string.IsNullOrEmpty(clientProductName))
                {
                    // A client that does not name itself is treated as WebView.
                    clientProductName = "WebView";
                }
                // A missing or non-numeric version leaves versionNumber at 0, and the check below
                // then rejects the request as too old.
                Double.TryParse(request.SafeQueryParams("version"), out double versionNumber);

                #region Check the validity of the provided data

                bool isBadRequest = false;
                string badRequestReason = null;
                // The comparison is case-insensitive through the upper-cased copy. "webview",
                // "slwv" and "dtwv" in any case are accepted.
                string clientProductNameUpper = clientProductName?.ToUpperInvariant();
                if ((clientProductNameUpper != "WEBVIEW") &&
                     (clientProductNameUpper != "SLWV") &&
                     (clientProductNameUpper != "DTWV"))
                {
                    isBadRequest = true;
                    // The ?? keeps the first reason found. Example: client "foo" with version 8.0
                    // reports only "client 'foo' is not recognized".
                    badRequestReason = badRequestReason ?? $"client '{clientProductName}' is not recognized";
                }

                // Example: version "9.0" parses to 9.0, which is below 9.1 and is rejected. "9.1"
                // or higher passes.
                if (versionNumber < 9.1)
                {
                    isBadRequest = true;
                    badRequestReason = badRequestReason ?? $"client {versionNumber:0.0} is too old for server {majorMinorRevisionBuild_Server}";
                }

                if (isBadRequest)
                {
                    // Unrecognized or too old clients are rejected with a conflict error.
                    string badRequestSummary = $"The client application is not compatible with this server ({badRequestReason}).";
                    // The client gets 409 with the reason. The log line adds the client address,
                    // which the reply does not contain.
                    SendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Conflict, badRequestSummary));

                    badRequestSummary = $"Unable to create WebView session (ip address {clientIpAddress}). {badRequestSummary}";
                    this.DataHubLog(badRequestSummary);

                    // Done.
                    return;
                }

                #endregion

                // The plugin is called with its operation name followed by the client address, the
                // public key and the original session id, which may be null if not supplied.
                var resultObject = base.CallPluginThreadRaw(SecurityPluginName, "Security Manager", new string[] { "InitializeDataHubSession_UsingWebViewPublicKey", clientIpAddress, webViewPublicKey, originalSessionId });
                // A null result from the plugin is the only failure checked here. Any other result
                // is sent as text with the normal header.
                if (resultObject != null)
                {
                    Send(HttpHead);
                    Send(resultObject.ToString());
                }
                else
                {
                    string errorDescription = "Unable to InitializeDataHubSession. Null result.";
                    SendError((int)HttpStatusCode.InternalServerError, errorDescription);
                    this.DataHubLog(errorDescription);
                }
                #endregion
            }
            else
            {
                string errorDescription = "Unable to InitializeDataHubSession. WVPK is missing.";
                SendError((int)HttpStatusCode.InternalServerError, errorDescription);
                this.DataHubLog(errorDescription);
            }
        }

        private void CreateSessionUsingCredentials(AspHostRequest request)
        {
            // The one-factor form sends the session message itself, so the out values are not
            // needed here.
            CreateSessionUsingCredentials(request, false, out IDataHubSessionInfo newSession, out SessionMessage sessionMessage);
        }

        /// <summary>
        /// Opens a session for the user whose credentials (organization, user, password or
        /// evidence) the request carries, from the client's address, of the session type it names.
        /// A wrong password, an unknown user or a user who may not connect is answered 401 or 403
        /// and gets no session. The session's id goes back in a SessionMessage, at once unless a
        /// second factor is still to come.
        /// </summary>
        private void CreateSessionUsingCredentials(AspHostRequest request, bool secondFactorFollows, out IDataHubSessionInfo newSession, out SessionMessage sessionMessage)
        {
            // The out values stay null on every failure path. Callers that continue after this
            // call get a session and message only when a session was actually added.
            newSession = null;
            sessionMessage = null;
            string organization = m_CredentialOrganizationNameQueryParam;
            string user = m_CredentialUserNameQueryParam;
            // When only user is given, it may carry both organization and user. It is split here
            // so the identity lookup gets them separately.
            if (string.IsNullOrEmpty(organization) && !string.IsNullOrEmpty(user))
            {
                SecurityManager.Authentication.ParseOrganizationAndUserFromIdentity(user, out organization, out user);
            }

            string reason = "Invalid credentials.";
            // An empty user never reaches the identity lookup. Like an unrecognized identity, it
            // falls through to the 401 at the end.
            IDataHubIdentity identity = string.IsNullOrEmpty(user) ? null : SecurityManager.Authentication.CreateDataHubIdentity(organization, user);
            if (identity != null && identity.IsRecognized)
            {
                // IPAddress.Parse throws on an address it cannot read. The generic catch in
                // Process then answers with a request error.
                identity.IpAddress = IPAddress.Parse(m_ClientIpAddress);
                // Checks the Password factor against the evidence field, which already holds the
                // password parameter when evidence was not sent. On failure, reason is overwritten
                // and used in the log line.
                if (identity.Authenticate("Password", m_CredentialEvidenceQueryParam, out reason))
                {
                    SessionTypes sessionType;
                    // A missing or unknown session type leaves sessionType at the default
                    // SessionTypes value, because Enum.TryParse sets its output to default when
                    // parsing fails.
                    Enum.TryParse(request.SafeQueryParams("sessiontype") ?? string.Empty, true, out sessionType);
                    IDataHubPrincipal principal = SecurityManager.Authentication.CreateDataHubPrincipal(identity, m_ClientIpAddress);
                    // Authentication alone is not enough. A user whose connection is refused for
                    // this session type gets 403 with the refusal reason, and no session is added.
                    if (!SecurityManager.Authorization.CanUserConnect(principal, sessionType, out reason))
                    {
                        SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, reason));
                        return;
                    }

                    // The session is built with Guid.Empty and registered through AddSession. The
                    // id read afterwards comes from the returned session.
                    DataHubSession session = SecurityManager.InternalInstance.AddSession(new DataHubSession(Guid.Empty, principal));
                    session.SessionType = sessionType;
                    newSession = session;
                    sessionMessage = new SessionMessage { Request = "CreateSessionUsingCredentials", Response = "Success", SessionId = session.SessionId, IpAddress = m_ClientIpAddress };
                    this.DataHubLog(LogFacility.Security, LogLevel.Information, $"Session {session.SessionId} created for {identity.FullUserName} [{m_ClientIpAddress}]");
                    // For 2FA the message is held back. CreateSessionUsing2FA changes its Request
                    // name and sends it only after the second factor passes.
                    if (!secondFactorFollows)
                    {
                        SetActivityResultAndSendSerializableObject(sessionMessage);
                    }
                    return;
                }
            }

            // The log records the specific reason, but the client always gets the same generic 401
            // text, so a wrong password cannot be told apart from an unknown user.
            this.DataHubLog(LogFacility.Security, LogLevel.Warning, $"Unable to create a session for {organization}/{user} [{m_ClientIpAddress}]: {reason}");
            SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Unauthorized, "Invalid credentials."));
        }

        private void CreateSessionUsing2FA(AspHostRequest request)
        {
            // Passing true means the credential check creates and registers the session but sends
            // nothing when it succeeds.
            CreateSessionUsingCredentials(request, true, out IDataHubSessionInfo newSession, out SessionMessage sessionMessage);

            // The identity checked for the second factor is the one that just passed the password
            // check, taken from the new session's target principal.
            IDataHubIdentity identity = (newSession as IDataHubSessionTargetPrincipal).Identity;
            // The request contains the second factor to use.
            string authenticationFactor = request.SafeQueryParams("authenticationfactor");
            // 'evidence' is whatever information the secondary factor identifies when the user authenticates, e.g. the certificate is the evidence of the certificate factor.
            string evidence = request.SafeQueryParams("evidence");

            // The factor name is matched case-insensitively against Certificate and Urqui. Any
            // other non-empty name is answered with 403.
            if (!string.IsNullOrEmpty(authenticationFactor))
            {
                string errorDescription;
                #region Certificate

                if (authenticationFactor.Equals("Certificate", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Evidence of certificate authentication is the certificate itself, which is passed as a query parameter
                    //  (in the URI) in a DER-encoded format.

                    // Deserialize the evidence back into an object.
                    X509Certificate certificate = AuthenticationHelper.CreateX509CertificateFromDER(evidence);

                    // Stays false unless both date checks finish without an exception, and only
                    // then is the certificate checked against the identity.
                    bool certificateIsValid = false;
                    if (certificate == null)
                    {
                        errorDescription = "Unable to process certificate authentication request. Certificate could not be deserialized.";
                        this.DataHubLog(errorDescription);
                        SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, errorDescription));

                        return;
                    }

                    // Check the validity period of the certificate.
                    try
                    {
                        // The certificate's effective and expiry dates are read as strings and
                        // converted to DateTime before the window check.
                        DateTime certificateEffectiveDate = Convert.ToDateTime(certificate.GetEffectiveDateString());
                        DateTime certificateExpirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());

                        // A certificate outside its validity window is refused with 403 before it
                        // is matched against the identity.
                        if (certificateEffectiveDate > DateTime.UtcNow)
                        {
                            errorDescription = $"Unable to process certificate authentication request. Certificate '{certificate.Subject}' is not yet effective (EffectiveDate: {certificate.GetEffectiveDateString()}).";
                            this.DataHubLog(errorDescription);
                            SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, errorDescription));

                            return;
                        }

                        if (certificateExpirationDate < DateTime.UtcNow)
                        {
                            errorDescription = $"Unable to process certificate authentication request. Certificate '{certificate.Subject}' has expired (ExpirationDate: {certificate.GetExpirationDateString()}).";
                            this.DataHubLog(errorDescription);
                            SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, errorDescription));

                            return;
                        }

                        certificateIsValid = true;
                    }
                    catch (Exception) { }

                    // Check if the certificate is valid before proceeding.
                    if (certificateIsValid)
                    {
                        // 'Authenticate' authenticates the identity's certificate factor against the given certificate.
                        if (identity.Authenticate(certificate, out errorDescription))
                        {
                            // The message built by the credential step is reused, and only its
                            // Request name changes to show which method produced it.
                            sessionMessage.Request = "CreateSessionUsing2FA";
                            SetActivityResultAndSendSerializableObject(sessionMessage);
                        }
                        else
                        {
                            this.DataHubLog(errorDescription);
                            SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, errorDescription));
                        }
                    }

                    return;
                }

                #endregion
                #region Urqui

                if (authenticationFactor.Equals("Urqui", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The Urqui factor is checked through the same string-based Authenticate call
                    // as the password, with the raw evidence text.
                    if (identity.Authenticate("Urqui", evidence, out errorDescription))
                    {
                        sessionMessage.Request = "CreateSessionUsing2FA";
                        SetActivityResultAndSendSerializableObject(sessionMessage);
                    }
                    else
                    {
                        this.DataHubLog(errorDescription);

                        SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, errorDescription));
                    }

                    return;
                }

                #endregion
                #region Unrecognized

                else
                {
                    // The reply names the unrecognized factor. The session created by the
                    // credential step stays registered.
                    errorDescription = $"Unable to process 'flat' authentication request. Second authentication factor '{authenticationFactor}' is not recognized.";

                    this.DataHubLog(errorDescription);
                    SetActivityResultAndSendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Forbidden, errorDescription));

                    return;
                }

                #endregion
            }
        }

        /// <summary>
        /// Does the same check as the iswebcontentready case in Process, but replies with a plain
        /// "(success)" body instead of SendSuccess.
        /// </summary>
        private void IsDataHubWebContentReady()
        {
            if (ManagerAccessor.ContentManager?.IsReady == true)
            {
                Send(HttpHead);
                Send("(success)");
            }
            else
            {
                string errorDescription = "Web content is not ready.";
                SendError((int)HttpStatusCode.ServiceUnavailable, errorDescription);
            }
        }

        private void ValidateCredentials()
        {
            // Only the user name is required. The organization may be empty, and the evidence may
            // be empty or fall back to the password.
            if (string.IsNullOrEmpty(m_CredentialUserNameQueryParam))
            {
                string errorDescription = "Unable to ValidateCredentials. Credentials are missing.";
                SendRequestError(RequestErrorFactory.Create((int)HttpStatusCode.Unauthorized, errorDescription));

                this.DataHubLog(errorDescription);
            }
            else
            {
                // The security manager function does the validation and sends its result, given
                // organization, user and evidence in that order.
                CallSecurityManagerFunctionAndSendResult("ValidateCredentials", m_CredentialOrganizationNameQueryParam, m_CredentialUserNameQueryParam, m_CredentialEvidenceQueryParam);
            }
        }


        #region Authentication Requests


        /// <summary>
        /// Uses orchestrated authentication when a request token is passed or the user or password is missing, otherwise flat authentication.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="session"></param>
        private void ProcessAuthenticationRequest(AspHostRequest request, DataHubSession session)
        {
            // These are read straight from the request, not from the fields filled by
            // ExtractCommonQueryParams, so the evidence fallback does not apply here.
            string user = request.SafeQueryParams("user");
            string password = request.SafeQueryParams("password");
            string authRequestToken = request.SafeQueryParams("authenticationrequesttoken");

            // Orchestrated authentication processes one authentication factor per request.
            //  Flat authentication: all evidence is provided in a single request.
            if (!string.IsNullOrEmpty(authRequestToken) || 
                string.IsNullOrEmpty(user) || 
                string.IsNullOrEmpty(password))
            {
                // Example: user=a and password=b with no token go to the flat path. user=a alone,
                // or any request that carries a token, goes to the orchestrated path.
                ProcessAuthenticationRequest_Orchestrated(request, session);
            }
            else
            {
                ProcessAuthenticationRequest_Flat(request, session);
            }
        }

        /// <summary>
        /// Orchestrated authentication opens a new authentication request, or continues the one identified by the request token.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="session"></param>
        private void ProcessAuthenticationRequest_Orchestrated(AspHostRequest request, DataHubSession session)
        {
            // Finds or creates the AuthenticationRequest, checks that an existing one is known, no
            // older than five minutes and tied to this session, then acts on its state. Every
            // failure is reported through a redirect to returnUrl.
            AuthenticationRequest authRequest = null;
            string message;
            string authRequestToken = request.SafeQueryParams("authenticationrequesttoken");
            string returnUrl = request.SafeQueryParams("returnurl");

            // No token means a new flow. The request keeps the caller's address, session id and
            // return URL for the later steps.
            if (string.IsNullOrEmpty(authRequestToken))
            {
                #region New authentication request

                // Guid.Empty stands for "no session yet", which is the case on the first, OpenId
                // step.
                authRequest = new AuthenticationRequest(m_ClientIpAddress, session != null ? session.SessionId : Guid.Empty, returnUrl);
                // TryAdd leaves the collection unchanged if the id is already present.
                AuthenticationHelper.AuthenticationRequests.TryAdd(authRequest.Id, authRequest);

                #endregion
            }
            else
            {
                #region Existing authentication request

                // Continuing requests are looked up by token in AuthenticationRequestTokens, not
                // by id. An unknown token fails with the factor reported as "Unknown".
                if (!AuthenticationHelper.AuthenticationRequestTokens.TryGetValue(authRequestToken, out authRequest))
                {
                    message = $"Unable to authenticate. Request token {authRequestToken} not found.";
                    SendRedirectResponse(returnUrl, "Unknown", AuthenticationRequestState.Failed, message);

                    return;
                }

                // The check uses > 5, so exactly five minutes is still accepted. Example: created
                // at 10:00 and continued at 10:06 gives 6 minutes, and the request fails.
                if (DateTime.UtcNow.Subtract(authRequest.Timestamp).TotalMinutes > 5)
                {
                    message = $"Unable to process certificate authentication request. Request {authRequest.Id} has expired.";
                    SendRedirectResponse(returnUrl, authRequest.CurrentAuthenticationFactor, AuthenticationRequestState.Failed, message);

                    return;
                }

                // Without valid headers the session comes from the id stored in the authentication
                // request. That lets a browser redirect without session headers continue the flow.
                if (session == null)
                {
                    session = SecurityManager.GetSession(authRequest.SessionId, null);
                    if (session == null)
                    {
                        message = $"Unable to process certificate authentication request. Unable to find session {authRequest.SessionId}.";
                        SendRedirectResponse(returnUrl, authRequest.CurrentAuthenticationFactor, AuthenticationRequestState.Failed, message);

                        return;
                    }
                }

                // Rejects a token that is presented with a different session than the one its
                // request was created for.
                if (authRequest.SessionId != session.SessionId)
                {
                    message = $"Unable to process certificate authentication request. Expected session {authRequest.SessionId}, but received {session.SessionId}.";
                    SendRedirectResponse(returnUrl, authRequest.CurrentAuthenticationFactor, AuthenticationRequestState.Failed, message);

                    return;
                }

                #endregion
            }

            // New starts the next factor. PendingFactorResponse means a factor procedure is
            // waiting for the user's answer. Any other state, such as Complete or Failed, ends
            // with a failed redirect.
            switch (authRequest.State)
            {
                case AuthenticationRequestState.New:
                    ProcessNextAuthenticationFactor(authRequest, request, session);
                    break;

                case AuthenticationRequestState.PendingFactorResponse:
                    HandleAuthenticationFactorResponse(authRequest, request, session);
                    break;

                default:
                    message = $"Unable to authenticate. Authentication request has unexpected state ({authRequest.State}).";
                    SendRedirectResponse(returnUrl, authRequest.CurrentAuthenticationFactor, AuthenticationRequestState.Failed, message);
                    break;
            }
        }


        /// <summary>
        /// Starts the procedure for the next required, unauthenticated and not bypassable authentication factor of the session identity,
        ///  preferring factors whose evidence is already set. Without a session identity, the OpenId procedure is started.
        /// </summary>
        /// <param name="authRequest"></param>
        /// <param name="request"></param>
        /// <param name="session"></param>
        private void ProcessNextAuthenticationFactor(AuthenticationRequest authRequest, AspHostRequest request, DataHubSession session)
        {
            // Decides which factor procedure runs next, or finishes the request. Each branch
            // either runs a procedure that must send a response or sends a redirect itself.
            IDataHubIdentity identity = null;
            AuthenticationProcedure authProcedure = null;
            string message;

            #region OpenId scenario or generic second+ factor request

            // A session with an identity means the user is part-way through. Otherwise the OpenId
            // procedure starts the sign-in.
            if (session != null && ((IDataHubSessionTargetPrincipal)session).Identity != null)
            {
                identity = ((IDataHubSessionTargetPrincipal)session).Identity;

                #region Signed in

                // Once every required factor has passed, the identity reports itself as
                // authenticated, and the request is marked Complete and redirected back.
                if (((IIdentity)identity).IsAuthenticated)
                {
                    message = $"User {identity.FullUserName} has been authenticated.";
                    authRequest.SetState(AuthenticationRequestState.Complete, null, message);

                    // We've added the last one, are done.
                    SendRedirectResponse(authRequest);

                    return;
                }

                #endregion
                #region Not authenticated

                // Only required factors that have not passed and cannot be bypassed are
                // candidates, sorted by ProcessOrder so lower values run first.
                List<AuthenticationFactor> necessaryFactors_Actionable = identity.AuthenticationFactors
                    .Where(af => af.IsRequired && !af.IsAuthenticated && !af.IsBypassable())
                    .OrderBy(af => af.ProcessOrder)
                    .ToList();

                if (necessaryFactors_Actionable.Count == 0)
                {
                    message = $"User {identity.FullUserName} is not yet authenticated, but there are no authentication factors to try.";
                    authRequest.SetState(AuthenticationRequestState.Failed, null, message);

                    SendRedirectResponse(authRequest);

                    return;
                }

                // Filter for the (already ordered) required, authentication factors that have their evidence provided.
                List<AuthenticationFactor> necessaryFactors_Evidenced = necessaryFactors_Actionable
                    .Where(af => af.IsEvidenceSet)
                    .ToList();

                // Factors whose evidence is already set are taken first, even against
                // ProcessOrder. Example: Password (order 1, no evidence) and Certificate (order 2,
                // evidence set) give Certificate.
                if (necessaryFactors_Evidenced.Count > 0)
                {
                    #region Evidenced

                    // Only the first candidate runs in this request. The rest are reached on later
                    // requests through HandleAuthenticationFactorResponse.
                    string necessaryFactorKey = necessaryFactors_Evidenced.First().Key;

                    authProcedure = AuthenticationProcedure.Create(authRequest, identity, necessaryFactorKey, this, request);
                    #endregion
                }
                else {

                    #region Not Evidenced
                    
                    // The actionable list is non-empty and none of its entries is evidenced here,
                    // so this list holds every candidate, still in ProcessOrder.
                    List<AuthenticationFactor> necessaryFactors_NotEvidenced = necessaryFactors_Actionable
                        .Where(af => !af.IsEvidenceSet)
                        .ToList();

                    if (necessaryFactors_NotEvidenced.Count > 0)
                    {
                        string necessaryFactorKey = necessaryFactors_NotEvidenced.First().Key;

                        authProcedure = AuthenticationProcedure.Create(authRequest, identity, necessaryFactorKey, this, request);
                    }
                    #endregion
                }

                #endregion
            }
            else
            {
                #region No identity passed in (first request). Produce 'signin' webpage.

                // The OpenId procedure is created without an identity. Its response is expected to
                // be the sign-in page.
                authProcedure = AuthenticationProcedure.Create(authRequest, null, "OpenId", this, request);

                #endregion
            }

            #endregion

            // Attempt to perform the requested Authentication Factor action. For example, return the webpage so the user can provide OpenId credentials.
            if (authProcedure != null)
            {
                // A procedure must write an HTTP response. The check below turns silence into an
                // exception, which Process answers through its generic catch.
                authProcedure.ProcessRequest();

                if (SentBytes == 0)
                {
                    throw new System.Exception($"Call to {authProcedure.GetType().Name}.ProcessRequest should have generated an Http response, but did not.");
                }
            }
            else
            {
                // Reached only when AuthenticationProcedure.Create returned null for the chosen
                // factor.
                message = $"User {identity.FullUserName} is not yet authenticated, but an authentication procedure was not set.";
                authRequest.SetState(AuthenticationRequestState.Failed, null, message);

                // All processing completed. Return to the client.
                SendRedirectResponse(authRequest);
            }
        }

        /// <summary>
        /// Processes the response to the authentication factor procedure that is pending for the authentication request,
        ///  then continues with the next authentication factor.
        /// </summary>
        /// <param name="authRequest"></param>
        /// <param name="request"></param>
        /// <param name="session"></param>
        private void HandleAuthenticationFactorResponse(AuthenticationRequest authRequest, AspHostRequest request, DataHubSession session)
        {
            // Finishes the pending factor by letting its procedure process the user's answer, then
            // either moves to the next factor in the same request or relies on the procedure's own
            // reply.
            string message;

            // The factor's result belongs to the session's identity, so without a session identity
            // there is nothing to record it against.
            if (session == null || ((IDataHubSessionTargetPrincipal)session).Identity == null)
            {
                message = $"Unable to authenticate. Session identity is missing.";
                SendRedirectResponse(authRequest.ReturnUrl, authRequest.CurrentAuthenticationFactor, AuthenticationRequestState.Failed, message);

                return;
            }
            else
            {
                IDataHubIdentity identity = ((IDataHubSessionTargetPrincipal)session).Identity;

                // Process already dispatches here only in this state. The check guards direct
                // calls.
                if (authRequest.State != AuthenticationRequestState.PendingFactorResponse)
                {
                    message = $"Unable to authenticate request {authRequest.Id} for user {identity.FullUserName}. Authentication request is not in the expected state.";
                    authRequest.SetState(AuthenticationRequestState.Failed, "Certificate", message);

                    SendRedirectResponse(authRequest);

                    return;
                }
                else
                {
                    // The procedure is rebuilt from the factor name stored on the request, because
                    // no procedure object survives between HTTP requests.
                    AuthenticationProcedure authProcedure =
                        AuthenticationProcedure.Create(authRequest, identity, authRequest.CurrentAuthenticationFactor, this, request);

                    // If ProcessResponse returns false, there is no next request to present, so an HttpResponse has already been sent.
                    if (authProcedure.ProcessResponse() == true)
                    {
                        // Success moves straight on, so several factors may be settled in one
                        // request if their evidence is ready.
                        ProcessNextAuthenticationFactor(authRequest, request, session);
                    }
                    else
                    {
                        // A false result without any bytes sent breaks the rule that the procedure
                        // answers, and it is raised as an exception.
                        if (SentBytes == 0)
                        {
                            throw new System.Exception($"Call to {authProcedure.GetType().Name}.ProcessResponse should have generated an Http response, but did not.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flat authentication is where the user performs a single call providing all evidence.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="session"></param>
        private void ProcessAuthenticationRequest_Flat(AspHostRequest request, DataHubSession session)
        {
            // Checks password and an optional second factor in one request, then redirects to
            // returnUrl with Complete or Failed. No AuthenticationRequest is stored, and the
            // session passed in is not used.
            string organization = request.SafeQueryParams("organization");
            string user = request.SafeQueryParams("user");
            string password = request.SafeQueryParams("password");
            string authenticationFactor = request.SafeQueryParams("authenticationfactor");
            string evidence = request.SafeQueryParams("evidence");
            string returnUrl = request.SafeQueryParams("returnurl");

            // Organization and user can also be provided together in 'user', combined with a \ character.
            if (string.IsNullOrEmpty(organization) && !string.IsNullOrEmpty(user))
            {
                SecurityManager.Authentication.ParseOrganizationAndUserFromIdentity(user, out organization, out user);
            }

            // In the calls that pass both, errorMessage is the text for the client and logMessage
            // the text for the log. Several later calls pass only one message.
            string errorMessage;
            string logMessage;
            
            // Validate identity parameters.
            if (string.IsNullOrEmpty(organization) ||
                string.IsNullOrEmpty(user) ||
                string.IsNullOrEmpty(password))
            {
                errorMessage = "Complete credentials not passed.";
                logMessage = "Unable to process 'flat' authentication request. Parameters organization, user and password must all be specified.";
                
                SendRedirectResponse(returnUrl, "Password", AuthenticationRequestState.Failed, true, errorMessage, logMessage);

                return;
            }

            // Validate evidence parameters.
            if (string.IsNullOrEmpty(authenticationFactor) != string.IsNullOrEmpty(evidence))
            {
                // Factor and evidence must come together. Example: authenticationfactor=Urqui
                // without evidence gives "Evidence is missing for second authentication factor
                // (Urqui).", and evidence without a factor gives the other text.
                errorMessage = string.IsNullOrEmpty(authenticationFactor) ? "Second authentication factor not specified, but evidence was passed." : $"Evidence is missing for second authentication factor ({authenticationFactor}).";
                logMessage = "Unable to process 'flat' authentication request. " + (string.IsNullOrEmpty(authenticationFactor) ? "Second authentication factor not specified, but evidence was passed." : $"Evidence is missing for second authentication factor ({authenticationFactor}).");

                SendRedirectResponse(returnUrl, "Password", AuthenticationRequestState.Failed, true, errorMessage, logMessage);

                return;
            }

            // Authenticate password.
            IDataHubIdentity identity = SecurityManager.Authentication.CreateDataHubIdentity(organization, user);
            // A null identity means the user is unknown. The reply names the organization and user
            // that were tried.
            if (identity == null)
            {
                errorMessage = $"User {organization}/{user} does not exist.";
                logMessage = $"Unable to process 'flat' authentication request. User {organization}/{user} does not exist.";

                SendRedirectResponse(returnUrl, "Password", AuthenticationRequestState.Failed, true, errorMessage, logMessage);

                return;
            }

            // The password is checked through the IOpenIdAuthenticate interface. On failure, the
            // identity's prohibition reason is both shown and logged.
            if (!((IOpenIdAuthenticate)identity).Authenticate(password))
            {
                errorMessage = identity.AuthenticationProhibitedReason;
                logMessage = identity.AuthenticationProhibitedReason;

                SendRedirectResponse(returnUrl, "Password", AuthenticationRequestState.Failed, true, errorMessage, logMessage);

                return;
            }

            // With no second factor the password alone is enough, and the method goes straight to
            // the Complete redirect.
            if (!string.IsNullOrEmpty(authenticationFactor))
            {
                #region Certificate


                // Same certificate steps as in CreateSessionUsing2FA: deserialize from DER, check
                // the validity window, then match it against the identity. Failures here redirect
                // instead of sending 403.
                if (authenticationFactor.Equals("Certificate", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Evidence of certificate authentication is the certificate itself, which is passed as a query parameter (in the URI) in a DER-encoded format.

                    // Deserialize the evidence back into an object.
                    X509Certificate certificate = AuthenticationHelper.CreateX509CertificateFromDER(evidence);

                    // Undecodable evidence fails the request before any date check.
                    if (certificate == null)
                    {
                        logMessage = "Unable to process certificate authentication request. Certificate could not be deserialized.";

                        SendRedirectResponse(returnUrl, authenticationFactor, AuthenticationRequestState.Failed, logMessage);

                        return;
                    }

                    // Check the validity period of the certificate.
                    try
                    {
                        // The certificate's date strings are converted and compared with the
                        // current time, the same way as in the 2FA path.
                        DateTime certificateEffectiveDate = Convert.ToDateTime(certificate.GetEffectiveDateString());
                        DateTime certificateExpirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());

                        if (certificateEffectiveDate > DateTime.UtcNow)
                        {
                            logMessage = $"Unable to process certificate authentication request. Certificate '{certificate.Subject}' is not yet effective (EffectiveDate: {certificate.GetEffectiveDateString()}).";

                            SendRedirectResponse(returnUrl, authenticationFactor, AuthenticationRequestState.Failed, logMessage);

                            return;
                        }

                        if (certificateExpirationDate < DateTime.UtcNow)
                        {
                            logMessage = $"Unable to process certificate authentication request. Certificate '{certificate.Subject}' has expired (ExpirationDate: {certificate.GetExpirationDateString()}).";

                            SendRedirectResponse(returnUrl, authenticationFactor, AuthenticationRequestState.Failed, logMessage);

                            return;
                        }
                    }
                    catch (Exception) { }

                    // The certificate is matched against the identity's certificate factor. The
                    // prohibition reason is reported on a mismatch.
                    if (!identity.Authenticate(certificate))
                    {
                        logMessage = identity.AuthenticationProhibitedReason;

                        SendRedirectResponse(returnUrl, authenticationFactor, AuthenticationRequestState.Failed, logMessage);
                        return;
                    }
                }
                #endregion
                #region Urqui

                else if (authenticationFactor.Equals("Urqui", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The factor result is recorded through this interface, both when the Urqui
                    // check passes and when it fails.
                    IDataHubIdentityTrustedAuthentication trustedIdentity = identity as IDataHubIdentityTrustedAuthentication;

                    // A null evidence becomes empty, and surrounding whitespace is removed before
                    // the check.
                    evidence = evidence != null ? evidence.Trim() : string.Empty;

                    if (identity.Authenticate("Urqui", evidence, out string urquiErrorDescription))
                    {
                        // Recording the factor as passed lets later checks on this identity see
                        // Urqui as done.
                        trustedIdentity.SetAuthenticationFactor("Urqui", true, null);
                    }
                    else
                    {
                        errorMessage = "Incorrect URQUi evidence.";
                        trustedIdentity.SetAuthenticationFactor("Urqui", false, errorMessage);

                        SendRedirectResponse(returnUrl, authenticationFactor, AuthenticationRequestState.Failed, errorMessage);

                        return;
                    }
                }
                #endregion
                #region Unrecognized
                else
                {
                    // Any factor name other than Certificate and Urqui, in any case, ends the
                    // request with a failed redirect.
                    logMessage = $"Unable to process 'flat' authentication request. Second authentication factor '{authenticationFactor}' is not recognized.";

                    SendRedirectResponse(returnUrl, authenticationFactor, AuthenticationRequestState.Failed, logMessage);

                    return;
                }

                #endregion
            }

            // The factor reported as completed is "Password" when no second factor was given, and
            // otherwise the second factor's name as sent.
            SendRedirectResponse(returnUrl, string.IsNullOrEmpty(authenticationFactor) ? "Password" : authenticationFactor, AuthenticationRequestState.Complete, $"User {identity.FullUserName} has been authenticated.");
        }
        #endregion
    }
}
