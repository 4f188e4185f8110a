using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Net;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Threading;
using Scripting;
using Valrotia.DataHub.Serialization;
using DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Resources;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Represents the data communication between a client and a DataHub
	/// </summary>
    public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection
    {
        /// <summary>
        /// Loads the user settings from the repository.
        /// </summary>
        /// <param name="result">The raw user settings retrieved from the service.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessUserSettings(string result)
        {
            Exception ex = null;

            // Empty settings are reported as an error and no settings-loaded event is raised.
            if (string.IsNullOrEmpty(result))
            {
                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsFailedEmpty"));
                return;
            }

            try
            {
                RequestError response = SerializationHelper.DeserializeObject<RequestError>(result);

                if (response != null)
                    SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsFailed"), response.Message));
                else
                {
                    // Deserialize contant of string result into a Dictionary object
                    DataContractSerializer ser = new DataContractSerializer(typeof(Dictionary<string, string>));
                    MemoryStream memStream = new MemoryStream();
                    XmlDictionaryReader serializeReader = XmlDictionaryReader.CreateDictionaryReader(XmlReader.Create(new StringReader(result)));
                    // The settings arrive as an XML-serialized Dictionary<string, string>.
                    // Anything else is reported as unavailable and no event is raised.
                    object storedResult = ser.ReadObject(serializeReader);

                    // Assure content result is a valid Dictionary object.
                    if (storedResult == null || !(storedResult is IDictionary<string, string>))
                        SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsNA"));
                    else
                        FireUserSettingsLoaded(storedResult as IDictionary<string, string>, ex);
                }
            }
            catch (Exception inEx)
            {
                // The exception is kept, but only the status message reports it, because
                // FireUserSettingsLoaded is reached only on success.
                ex = inEx;
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsFailed"), inEx.Message));
            }
        }

        /// <summary>
        /// Removes any user credentials for this connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Logout()
        {
            // Close the HTTP session and reset
            ResetHttpSession(false, true);
            // Both the current and the default credentials are cleared, along with the password
            // box, so nothing can be reused for a later automatic login.
            m_Organization = string.Empty;
            m_Username = string.Empty;
            m_Password = string.Empty;
            m_DefaultOrganization = string.Empty;
            m_DefaultUsername = string.Empty;
            m_DefaultPassword = String.Empty;
            tbPassword.Password = string.Empty;
            // The cleared credentials are pushed to the underlying connection so that it stops
            // using the old user.
            m_Conn.SetUser(m_Organization, m_Username, m_Password, true);

            Trace.TraceConnectionStatus("DataHub Connection credentials cleared");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFullLogin(bool show)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOrganizationLoginVisibility(bool show)
        {
            // The argument is ignored. Visibility follows IsCloudConfiguration alone, and the text
            // box always mirrors its label.
            this.lblOrganization.Visibility = IsCloudConfiguration ? Visibility.Visible : Visibility.Collapsed;
            this.tbOrganization.Visibility = this.lblOrganization.Visibility;
        }
        /// <summary>
        /// Validates a user's credentials against the remote service.
        /// </summary>
        /// <remarks>Login credentials are cached by this object for use when communicating with the service.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateCredentials()
        {
			ValidateCredentials(m_Organization, m_Username, m_Password);
        }

        /// <summary>
        /// Validates a user's credentials against the remote service.
        /// </summary>
        /// <remarks>Login credentials are cached by this object for use when communicating with the service.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateCredentials(string organization, string user, string password)
        {
            if (StatusChanged != null)
                StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_ValidatingCredentials")));

            // An empty or null password is sent as empty evidence rather than encrypted. Otherwise
            // it is encrypted with the current HTTP session key and URL-encoded, because the base
            // string may contain '+', '/' or '='.
            string encryptedPassword = string.IsNullOrEmpty(password) ? string.Empty : Current.HttpSession.EncryptWithSessionKey(password);
            string evidence = HttpUtility.UrlEncode(encryptedPassword);

            // The organization and user are URL-encoded before being placed into the form data.
            string dataString = string.Format("organization={0}&user={1}&evidence={2}", HttpUtility.UrlEncode(organization), HttpUtility.UrlEncode(user), evidence);
            ReadXMLFromURL("Security/ValidateCredentials.dhreq", dataString, ReceivedValidateCredentialsResponse, null, true);

        }

        /// <summary>
        /// Processes the response of the remote service after validating a user's credentials.
        /// </summary>
        /// <param name="sender">The sender of the notification.</param>
        /// <param name="result">The response from the service, which should be an XML document.</param>
        /// <param name="userdata">The user data supplied with the request.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReceivedValidateCredentialsResponse(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            string message = null;

            // The wait dialog is dismissed before the response is examined, so it closes on
            // success, refusal and HTTP failure alike.
            AppHelper.GetApplication().DismissWaitDialog(this);

            // A RequestError payload means the server refused the request even when the status is
            // OK, so it is checked before any other interpretation of the result.
            RequestError response = SerializationHelper.DeserializeObject<RequestError>(result);

            if (response != null)
                message = response.Message;

            // Login stays in progress only if it already was and this response is a 200 with no
            // RequestError. Any refusal or transport failure clears it here, before the branches
            // below report why.
            m_LoginAttemptInProgress &= statusCode == HttpStatusCode.OK && response == null;

            if (statusCode == HttpStatusCode.OK)
            {
                if (response == null)
                {
                    // The session id is captured only after a clean validation, ahead of the
                    // profile request that the dispatcher runs later.
                    CaptureOriginalSessionId();
                    // Try to request the user profile which we need 
                    // for IsAuthenticated
                    StaticDispatcher.BeginInvoke(new ProcessUserProfileDelegate(ProcessUserProfile), new object[] { result });
                }
                else
                {
                    Trace.TraceWarning(message, true);
                    FireLoginFailed(m_Organization, m_Username, message);
                }
            }
            else
            {
                Trace.TraceError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ValidatingCredentialsFailedEmpty"), ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName")), true);
                FireLoginFailed(m_Organization, m_Username, null);
            }
        }

        /// <summary>
        /// Processes the user's profile information loaded from the service.
        /// </summary>
        /// <param name="result">The raw user profile information retrieved from the service.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessUserProfile(string result)
        {
            try
            {
                RequestError response = SerializationHelper.DeserializeObject<RequestError>(result);

                if (response != null)
                    SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailed"), response.Message));
                else
                {
                    UserProfile userProfile = SerializationHelper.DeserializeObject<UserProfile>(result);

                    if (userProfile != null)
                    {
                        // The profile is accepted only if its identity matches the organization
                        // and user this connection logged in with. The stored names are then
                        // replaced by the server's values, so later identity checks use the
                        // server's form of the names.
                        if (PermissionManagement.ConfirmIdentityMatch(userProfile.Identity, m_Organization, m_Username))
                        {
                            m_Organization = userProfile.Organization.Value;
                            m_Username = userProfile.UserName.Value;

                            FireUserProfileLoaded(userProfile);

                            // Auto-connect is enabled and login success raised only for an
                            // authenticated profile. Permissions are requested last, so their
                            // response is checked against the names set just above.
                            if (userProfile.IsAuthenticated)
                            {
                                m_Conn.SetAutoConnect(true);
                                FireLoginSucceeded(m_Organization, m_Username);
                                GetInitialPermissions();
                            }
                            else
                            {
                                // Factors are checked in a fixed order: restriction, password,
                                // then certificate. The first one that is missing or not
                                // authenticated decides the warning shown. If all three are
                                // present and authenticated while the profile itself is not, the
                                // generic message is used.
                                var restrictionFactor = userProfile.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase));
                                var passwordFactor = userProfile.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals("Password", StringComparison.InvariantCultureIgnoreCase));
                                var certificateFactor = userProfile.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals("Certificate", StringComparison.InvariantCultureIgnoreCase));

                                if (restrictionFactor == null)
                                    SayWarning(string.Format("Unable to login. Login restrictions are missing. {0}", userProfile.AuthenticationProhibitedReason));
                                else if (!restrictionFactor.IsAuthenticated)
                                    SayWarning(string.Format("Unable to login. Login restrictions are in effect ({0}).", restrictionFactor.AuthenticationProhibitedReason));
                                else if (passwordFactor == null)
                                    SayWarning(string.Format("Unable to login. OpenId authentication factor is missing. {0}", userProfile.AuthenticationProhibitedReason));
                                else if (!passwordFactor.IsAuthenticated)
                                    SayWarning(string.Format("Unable to login. Invalid credentials ({0}).", passwordFactor.AuthenticationProhibitedReason));
                                else if (certificateFactor == null)
                                    SayWarning(string.Format("Unable to login. Certificate authentication factor is missing. {0}", userProfile.AuthenticationProhibitedReason));
                                else if (!certificateFactor.IsAuthenticated)
                                    SayWarning("This account requires a Client Certificate. This program does not currently support certificate authentication. Please use a different account.");
                                else
                                    SayWarning("Something has gone wrong!");
                            }
                        }
                        else
                            SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailedIdentityMismatch"));
                    }
                    else
                        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailed"), "invalid UserProfile."));
                }
            }
            catch (Exception ex)
            {
                string resultString = ex.Message;

                // Text starting with "The remote" is shown in place of the exception message, so
                // that message reaches the status line as it is.
                if (result.StartsWith("The remote", StringComparison.Ordinal))
                    resultString = result;

                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailed"), resultString));
            }
        }

        /// <summary>
        /// Issues a request to retrieve all permissions that this user is allowed when in system permissions mode.
        /// </summary>
        /// <remarks>When web permissions are used this request is unnecessary because the user's roles determine what is allowed.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetInitialPermissions()
        {
            GetAllPermissions();
        }

        /// <summary>
        /// Issues a request to retrieve all permissions that this user is allowed when in system permissions mode.
        /// </summary>
        /// <remarks>When web permissions are used this request is unnecessary because the user's roles determine what is allowed.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAllPermissions()
        {
            if (StatusChanged != null)
                StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissions")));

            ReadXMLFromURL("Security/GetAllPermissions.dhreq", null, ReceivedPermissions, null, true);
        }

        /// <summary>
        /// Gets permissions for the current account on the specified web path.
        /// </summary>
        /// <param name="webPath">The web-path context for which to retrieve permissions.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetWebPermissions(string webPath)
        {
            if (StatusChanged != null)
                StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissions")));

            string dataString = string.Format("context={0}", webPath);
            ReadXMLFromURL("Security/GetWebPermissions.dhreq", dataString, ReceivedPermissions, null, true);
        }

        /// <summary>
        /// Processes the response of the remote service as it relates to getting the current user's permissions.
        /// </summary>
        /// <param name="sender">The sender of the notification.</param>
        /// <param name="result">The response from the service, which should be an XML document.</param>
        /// <param name="userdata">The user data supplied with the request.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReceivedPermissions(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // The login attempt ends as soon as the permissions response arrives, whether it
            // succeeded or failed, before the result is parsed.
            EndLoginAttempt();

            if (statusCode == HttpStatusCode.OK)
            {
                // Parsing is queued on the dispatcher, as with the profile, so that it runs apart
                // from the response callback.
                StaticDispatcher.BeginInvoke(new ProcessAllPermissionsDelegate(ProcessPermissions), new object[] { result });
            }
            else
            {
                string message = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedEmpty"), ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));
                SayError(message);
            }
        }

        /// <summary>
        /// Processes the permissions that the authenticated user has retrieved from the server.
        /// </summary>
        /// <param name="result">The user permissions retrieved from the server.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessPermissions(string result)
        {
            Valrotia.DataHub.Serialization.PermissionRecord permissionRecord = null;
            Exception ex = null;

            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    RequestError response = SerializationHelper.DeserializeObject<RequestError>(result);

                    if (response != null)
                        SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailed"), response.Message));
                    else
                    {
                        permissionRecord = SerializationHelper.DeserializeObject<Valrotia.DataHub.Serialization.PermissionRecord>(result);

                        if (permissionRecord != null)
                        {
                            // The identity check uses the names set while processing the profile,
                            // so permissions for a different account are rejected.
                            if (PermissionManagement.ConfirmIdentityMatch(permissionRecord.Identity, m_Organization, m_Username))
                            {
                                // An empty permission list is reported as a failure and never
                                // replaces the permissions already held.
                                if (permissionRecord.Permissions.Count > 0)
                                {
                                    PermissionManagement.SetPermissions(permissionRecord);
                                    SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsSucceeded"));
                                }
                                else
                                {
                                    string message = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedEmpty"), ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));
                                    SayError(message);
                                }
                            }
                            else
                                SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedIdentityMismatch"));
                        }
                        else
                            SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailed"), "invalid PermissionRecord."));
                    }
                }
                catch (Exception inEx)
                {
                    string resultString = inEx.Message;

                    if (result.StartsWith("The remote", StringComparison.Ordinal))
                        resultString = result;

                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailed"), resultString));

                    ex = inEx;
                }

                // FirePermissionsFailed is raised only when an exception was thrown. A
                // RequestError, an identity mismatch or an empty list only produce a status
                // message.
                if (ex != null)
                    FirePermissionsFailed(ex);
            }
            else
            {
                string message = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedEmpty"), ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));
                SayError(message);
            }
        }

        /// <summary>
        /// Creates a properly formed URL for a given string, adding the server where necessary.
        /// </summary>
        /// <param name="url">The partial or complete URL to create.</param>
        /// <returns>A properly formed URL.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateDynamicURL(string url)
        {
            return Current.CreateDynamicURL_worker(url);
        }

        /// <summary>
        /// Creates a properly formed URL for a given string, adding the server where necessary.
        /// </summary>
        /// <param name="url">The partial or complete URL to create.</param>
        /// <returns>A properly formed URL.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateDynamicURL_worker(string url)
        {
            // Absolute URLs are returned unchanged. Relative ones get a scheme, host and port.
            if (!(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri))
            {
                Uri source = GetApplicationHostSource();
                string host = m_Conn.Host;
                string scheme;
                string vUrl = "";

                // A missing, "*" or blank connection host falls back to the application's host, or
                // to "localhost" when that is empty.
                if (host == null || host == "*" || host.Trim() == "")
                    host = string.IsNullOrEmpty(source.Host) ? "localhost" : source.Host;

                // A separator is added only when the relative path lacks a leading '/'. For
                // example, "a.dhreq" and "/a.dhreq" both become "/a.dhreq".
                if (!string.IsNullOrEmpty(url) && url[0] == '/')
                    vUrl = "";
                else
                    vUrl = "/";

                scheme = source.Scheme.ToLower();

                // A page loaded from a file has no usable scheme, so it is chosen from the
                // configured port: 443 and 453 give https, and anything else gives http.
                if (scheme == "file")
                {
                    if (m_WebPort == 443)
                        scheme = "https";
                    else if (m_WebPort == 453)
                        scheme = "https";
                    else
                        scheme = "http";
                }
                else if (m_WebPort != source.Port)
                {
                    if (source.Port != 0)
                        m_WebPort = source.Port;
                }

                return string.Format("{0}://{1}{2}{3}{4}"
                   , scheme
                   , host, m_WebPort == 80 ? string.Empty : ":" + m_WebPort
                   , vUrl, url);
            }

            return url;
        }

        /// <summary>
        /// Sets session level properties of the DataHub session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSessionProperties(int timeoutInMinutes)
        {
            // Set the number of minutes of idle connection time until the DataHub considers the connection defunct.
            string dataString = string.Format("timeout={0}", timeoutInMinutes);
            // No callback is passed, so the server's response is not examined.
            ReadXMLFromURL("Session/SetSessionProperties.dhreq", dataString, null, null, true);
        }

        /// <summary>
        /// Compare the specified connection password with the current connection user password.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CompareUserPassword(string password)
        {
            // This is a plain ordinal comparison against the cached password, which Logout sets to
            // empty.
            return (m_Password == password);
        }
    }
}
