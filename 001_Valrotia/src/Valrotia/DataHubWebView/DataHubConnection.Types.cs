using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Helpers = Valrotia.DataHubWebView.Helpers;
using System.Security.Cryptography;
using System.Text;
using Valrotia.DataHub.Security;
using System.Text.RegularExpressions;
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using System.Net.Browser;
using System.Windows.Browser;
using System.Diagnostics;
using System.Xml.Schema;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.IO;
using Valrotia.DataHubWebView.Helpers;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Markup;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Singleton that manages the connection to the WebView server.
    /// </summary>
    public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection
    {
        #region Delegates

        /// <summary>
        /// Method signature of XML read callback handlers.
        /// When reading from URLs, the URL contains the request type.
        /// Often this will be ".do", but the DataHubWebView webserver also handles other types of requests like ".dhreq".
        /// </summary>
        public delegate void XMLReadDelegate(object sender, string result, HttpStatusCode statusCode, object userdata);

        /// <summary>
        /// Method signature of Stream read callback handlers.
        /// </summary>
        public delegate void StreamReadDelegate(object sender, Stream resultStream, HttpStatusCode statusCode, object userdata);

        /// <summary>
        /// Handler signature for processing downloaded content item types.
        /// </summary>
        /// <param name="contentItemType"></param>
        /// <param name="result"></param>
        private delegate void ContentItemProcessHandler(ContentItemType contentItemType, string result);

        /// <summary>
        /// Handler signature for processing downloaded user setting types.
        /// </summary>
        /// <param name="result"></param>
        private delegate void UserSettingProcessHandler(string result);

        /// <summary>
        /// Handler signature for processing all downloaded permission records.
        /// </summary>
        /// <param name="result"></param>
        private delegate void ProcessAllPermissionsDelegate(string result);

        /// <summary>
        /// Handler signature for processing downloaded user profile records.
        /// </summary>
        /// <param name="result"></param>
        private delegate void ProcessUserProfileDelegate(string result);
        /// <summary>
        /// Handler signature for processing downloaded permission records.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="permissionType"></param>
        /// <param name="context"></param>
        private delegate void ProcessPermissionRecordDelegate(string result, PermissionType permissionType, string context);

        #endregion Delegates

        #region Methods

        /// <summary>
        /// Upload a byte payload to the DataHub via the webview server.
        /// </summary>
        /// <param name="uploadURL"></param>
        /// <param name="payload"></param>
        public void UploadFile(string uploadURL, byte[] payload)
        {
            var bridgeUri = new Uri(GetApplicationHostSource().AbsoluteUri + uploadURL);
            var client = new System.Net.WebClient();
            client.OpenWriteCompleted += (o, e) =>
            {
                try
                {
                    var writeStream = e.Result;
                    writeStream.SetLength(payload.Length);
                    writeStream.Write(payload, 0, payload.Length);
                    writeStream.Flush();
                    writeStream.Close();
                }
                catch (Exception ex)
                {
                    Diagnostics.Trace.TraceError(ex.Message);
                    DataHubConnection.Current.SayError(String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_FileUploadFailed"), ex.Message));
                }
            };
            client.OpenWriteAsync(bridgeUri, "POST");
        }

        #endregion Methods

        #region Types

        /// <summary>
        /// Helper class that manages the encryption handshake with the DataHub when the WebView is a Client of a chained DataHub.
        /// It also manages the creation of Security Tokens used to authenticate requests with the DataHub.
        /// </summary>
        public partial class SecureHandshake
        {
            /// <summary>
            /// Starts the key exchange for the session.
            /// </summary>
            public SecureHandshake(WebViewSession session)
            {
                Session = session;
                m_SecurityTokenGenerator = new SecurityTokenGenerator(session);
                SendKeysToDataHub();
            }

            #region Methods

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ProcessAuthenticationHandshake(string result)
            {
                if (string.IsNullOrEmpty(result))
                {
                    // Error, cannot continue login
                    DataHubConnection.Current.EndLoginAttempt();
                    return;
                }

                // Check whether the server answered with an error.
                var requestError = SerializationHelper.DeserializeObject<RequestError>(result);
                if (result.StartsWith("(error ") || requestError != null)
                {
                    DataHubConnection.Current.SayError(requestError != null ? requestError.Message : string.Format("Error with SessionHandshakeResponse {0}.", result));
                    DataHubConnection.Current.EndLoginAttempt();
                    return;
                }

                try
                {
                    // Remove the HTML attribute that throws off the serializer.
                    result = Regex.Replace(result, "x:Class=[\"][^\"]*[\"]", "");

                    // Handshake part 2.
                    SessionHandshakeResponse response = (SessionHandshakeResponse)XamlReader.Parse(result);

                    if (response != null)
                    {
                        DataHubConnection.Current.SayInfo("SessionHandshakeResponse received.");
                        bool failed = false;
                        string bad_response = null;
                        IsHandshakeComplete = false;

                        ServerVersion = response.ServerVersion;
                        if (VersionHelper.GetVersionMajorMinor(response.ServerVersion) < 9.1)
                        {
                            failed = true;
                            bad_response = string.Format("The version of the server{0} is not compatible with the version of this application ({1:0.0}).", string.IsNullOrEmpty(response.ServerVersion) ? null : string.Format(" ({0})", response.ServerVersion), VersionHelper.GetVersionMajorMinor(VersionHelper.AppVersion));
                        }

                        // Check that the DataHub sent us a valid SessionId.
                        Session.SessionId = Guid.Parse(response.SessionId);
                        if (Session.SessionId == Guid.Empty)
                        {
                            failed = true;
                            if (bad_response == null)
                                bad_response = "Error with SessionHandshakeResponse (SessionId not set).";
                        }

                        Session.IsCloudConfiguration = response.IsCloudConfiguration;

                        // Check that the DataHub sent us an IP address.
                        if (!string.IsNullOrWhiteSpace(response.IPAddress))
                            Session.IPAddress = response.IPAddress;
                        else
                        {
                            failed = true;
                            if (bad_response == null)
                                bad_response = "Error with SessionHandshakeResponse (IPAddress not set).";
                        }

                        // Check that the message encryption key was received.
                        if (string.IsNullOrWhiteSpace(response.SKey) || string.IsNullOrWhiteSpace(response.SIV))
                        {
                            failed = true;
                            if (bad_response == null)
                                bad_response = "Error with SessionHandshakeResponse (encryption key not set).";
                        }
                        else if (!bypassEncryptionHandshake)
                        {
                            m_SessionKey = new AesManaged();
                            m_SessionKey.Key = WebViewRsa.Decrypt(Convert.FromBase64String(response.SKey));
                            m_SessionKey.IV = WebViewRsa.Decrypt(Convert.FromBase64String(response.SIV));
                        }

                        if (!bypassEncryptionHandshake && m_SessionKey != null && !string.IsNullOrEmpty(response.TestData))
                        {
                            // Check that we were able to decode our test data with the session key.
                            byte[] encodedTestData = Convert.FromBase64String(response.TestData);
                            var testData = m_SessionKey.CreateDecryptor().TransformFinalBlock(encodedTestData, 0, encodedTestData.Length);
                            if (Encoding.UTF8.GetString(testData, 0, testData.Length).Equals("Hello World!"))
                                DataHubConnection.Current.SayInfo("SessionHandshakeResponse test data match confirmed.");
                            else
                                DataHubConnection.Current.SayError("SessionHandshakeResponse test data mismatch.");
                        }

                        if (failed)
                        {
                            DataHubConnection.Current.SayError(bad_response);
                            DataHubConnection.Current.EndLoginAttempt();
                        }
                        else
                        {
                            DataHubConnection.Current.SayInfo("SessionId received.");
                            IsHandshakeComplete = true;
                            // Got through handshake; complete login.
                            if (AuthenticationHandshakeComplete != null)
                                AuthenticationHandshakeComplete(DataHubConnection.Current, EventArgs.Empty);
                        }
                    }
                    // Error; could not deserialize result.
                    else
                        DataHubConnection.Current.SayError(ResourceManagerHelper.GetResourceTextString("Error with AuthenticationHandshakeResponse."));
                }
                catch (Exception ex)
                {
                    string text = ex.Message;
                    if (result.StartsWith("The remote", StringComparison.Ordinal))
                        text = result;
                    else
                        text += "\nWith input:\n" + result.Substring(0, Math.Min(80, result.Length)) + (result.Length > 80 ? "..." : "");
                    DataHubConnection.Current.SayError("AuthenticationHandshakeResponse generated an Exception.\n" + text);
                    DataHubConnection.Current.EndLoginAttempt();
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static string EncodeAndEncryptWithDataHubPublicKey(string data)
            {
                string urlEncodedString = null;

                try
                {
                    // Get bytes of plain text string.
                    byte[] plainText = Encoding.UTF8.GetBytes(data);

                    // Encrypt with the RSA key provided with the DataHub.
                    byte[] codedBytes = DataHubRsa.Encrypt(plainText);
                    urlEncodedString = HttpUtility.UrlEncode(Convert.ToBase64String(codedBytes, 0, codedBytes.Length));
                }
                catch { }

                // Return the URL encoded string.
                return (urlEncodedString);
            }
            /// <summary>
            /// Decodes a session Id sent by the server.
            /// </summary>
            /// <param name="encryptedSessionId"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Guid DecryptDataHubSessionId(string encryptedSessionId)
            {
                byte[] sessionIdBytes = Convert.FromBase64String(encryptedSessionId);
                return new Guid(m_SessionKey.CreateDecryptor().TransformFinalBlock(sessionIdBytes, 0, sessionIdBytes.Length));
            }

            /// <summary>
            /// Encodes a string using the symmetric algorithm
            /// </summary>
            /// <param name="text"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string EncryptWithSessionKey(string text)
            {
                // get bytes of plain text string
                byte[] bytes = Encoding.UTF8.GetBytes(text);

                return Convert.ToBase64String(m_SessionKey.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }

            /// <summary>
            /// Decodes data sent by the server.
            /// </summary>
            /// <param name="text">Encrypted Base64 string.</param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string DecryptWithSessionKey(string text)
            {
                byte[] bytes = Convert.FromBase64String(text);

                var result = m_SessionKey.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                return Encoding.UTF8.GetString(result, 0, result.Length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void CheckSessionAndSecurityHttpHeaders()
            {
                DataHubConnection.ReadXMLFromURL("Security/CheckSessionAndSecurityHttpHeaders.dhreq", null, ReceivedSessionAndSecurityHttpHeadersResponse, null, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void ReceivedSessionAndSecurityHttpHeadersResponse(object sender, string result, HttpStatusCode statusCode, object userdata)
            {
                if (statusCode != HttpStatusCode.OK)
                {
                    DataHubConnection.Current.SayError("Failed to complete the Header check: " + statusCode.ToString());
                    return;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetNextSecurityToken()
            {
                return (m_SecurityTokenGenerator.GetNextToken());
            }

            #endregion Methods

            private class SecurityTokenGenerator
            {
                #region Fields

                public WebViewSession Session { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

                public long LastTransactionId;

                #endregion Fields

                public SecurityTokenGenerator(WebViewSession session)
                {
                    Session = session;
                }

                #region Methods

                [MethodImpl(MethodImplOptions.NoInlining)]
                public string GetNextToken()
                {
                    return (String.Format("{0}#{1}#{2}", Session.SessionId, Session.IPAddress, ++LastTransactionId));
                }

                #endregion Methods
            }
        }

        #endregion Types
    }

    #region DataHubConnection -Supporting Types

    /// <summary>
    /// Class used to store data about change to the status in a connection.
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The prior connection, if any.
        /// </summary>
        public DataHubConnection OldConnection;

        /// <summary>
        /// The new connection, if any.
        /// </summary>
        public DataHubConnection NewConnection;

        #endregion Fields

        public ConnectionChangedEventArgs(DataHubConnection oldConnection, DataHubConnection newConnection)
        {
            OldConnection = oldConnection;
            NewConnection = newConnection;
        }
    }

    /// <summary>
    /// Class used to store data about changes to the connection's status.
    /// </summary>
    public partial class StatusEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The text describing the status change.
        /// </summary>
        public string Message;

        /// <summary>
        /// The severity of the status change.
        /// </summary>
        public StatusSeverity Severity;
        #endregion Fields

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatusEventArgs(string message)
          : this(StatusSeverity.Information, message)
        {
        }

        public StatusEventArgs(StatusSeverity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Class used to store data about data errors reported by the connection.
    /// </summary>
    public partial class DataErrorEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The text describing the error.
        /// </summary>
        public string Message;

        /// <summary>
        /// The severity of the error.
        /// </summary>
        public StatusSeverity Severity;

        /// <summary>
        /// The point name associated to the error, if any.
        /// </summary>
        public string PointName;

        /// <summary>
        /// The DataHub Status code associated to the error, if any.
        /// </summary>
        public int DataHubStatusCode;

        #endregion Fields

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataErrorEventArgs(string message, string pointName, int dhStatusCode)
          : this(StatusSeverity.Information, message, pointName, dhStatusCode)
        {
        }

        public DataErrorEventArgs(StatusSeverity severity, string message, string pointName, int dhStatusCode)
        {
            Severity = severity;
            Message = message;
            PointName = pointName;
            DataHubStatusCode = dhStatusCode;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Class used to store data about a login attempt.
    /// </summary>
    public class LoginArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The name of the organization for which the user is logging in.
        /// </summary>
        public string Organization;

        /// <summary>
        /// The user name of the user being logged in.
        /// </summary>
        public string UserName;

        /// <summary>
        /// The reason for the login attempt.
        /// </summary>
        public string Reason;

        #endregion Fields

        public LoginArgs(string organization, string userName, string reason)
        {
            Organization = organization;
            UserName = userName;
            Reason = reason;
        }
    }

    /// <summary>
    /// Class used to store user profile info about when the profile is loaded
    /// </summary>
    public class UserProfileArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The UserProfile object.  
        /// </summary>
        public UserProfile UserProfile;

        #endregion Fields

        public UserProfileArgs(UserProfile userProfile)
        {
            UserProfile = userProfile;
        }
    }


    /// <summary>
    /// Class used to store permissions in response to pulling permissions for this user.
    /// </summary>
    public class PermissionsLoadedArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The permissions loaded for the user.
        /// </summary>
        public PermissionRecord Permissions;

        public System.Exception Error;

        #endregion Fields

        public PermissionsLoadedArgs(PermissionRecord permissions, System.Exception error)
        {
            Permissions = permissions;
            Error = error;
        }
    }

    #endregion DataHubConnection -Supporting Types
}
