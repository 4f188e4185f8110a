using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Net;
using System.Net.Browser;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security;

using Valrotia.DataHub.Serialization;
using Valrotia.DataHub.Security;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Helpers;
using System.Reflection;
using Valrotia.DataHub;
using System.Windows.Browser;
using System.Linq;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubConnection : UserControl, Valrotia.DataHubWebView.IAsyncReadQueueConnection
    {
        public void ChangeUserPassword ( string password, string newPassword )
        {
            // An empty or null password is sent as an empty value instead of being encrypted;
            // encryption needs the current session key, so Current.HttpSession must exist.
            string safePassword = ( string.IsNullOrEmpty ( password ) )
                ? string.Empty
                : Current.HttpSession.EncryptWithSessionKey ( password );

            string safeNewPassword = ( string.IsNullOrEmpty ( newPassword ) )
                ? string.Empty
                :  Current.HttpSession.EncryptWithSessionKey ( newPassword );

            // Escape the plaintext contents so that they do not break URL formatting
            safePassword = HttpUtility.UrlEncode ( safePassword );
            safeNewPassword = HttpUtility.UrlEncode ( safeNewPassword );

            string parameters = string.Format("evidence={0}&newevidence={1}", safePassword, safeNewPassword);

            // The plaintext new password travels as userdata so the response handler can update
            // the cached credentials only once the server confirms the change.
            ReadXMLFromURL(
                "Security/ChangeUserPassword.dhreq", 
                parameters,
                new XMLReadDelegate(ChangeUserPassword_Response), 
                newPassword, 
                true);
        }

        private void ChangeUserPassword_Response ( object sender, string result, HttpStatusCode statusCode, object userdata )
        {
            string errMessage;
            RequestError requestError;

            // A non-OK status skips parsing the body, and the status name itself becomes the
            // warning text.
            if ( statusCode != HttpStatusCode.OK )
            {
                errMessage = statusCode.ToString();
            }
            else
            {
                requestError = SerializationHelper.DeserializeObject<RequestError>(result);
                // Only a reply starting with "(success" counts as a change; any other body gives
                // the "Unknown reason." warning.
                if ( requestError != null )  // DeserializeObject() returns null if this wasn't a Request Error.
                {
                    errMessage = requestError.Message;
                }
                else
                {
                    // We'll be optimistic about the intent with which this request was initiated.
                    if ( result.StartsWith("(success") )
                    {
                        // Update the cached password that we have for this logged on user.
                        m_Password = (string)userdata;
                        // The new password is cached only after the server accepts it, so a failed
                        // change leaves the old credentials in place.
                        m_Conn.SetUser ( m_Organization, m_Username, m_Password, false );
                        if ( m_UserPasswordChangeSucceeded != null )
                            m_UserPasswordChangeSucceeded ( this, EventArgs.Empty );
                        return;
                    }

                    errMessage = "Unknown reason.";
                }
            }

            // Every failure path ends here; only the success path returns early.
            if ( m_UserPasswordChangeFailed != null )
                m_UserPasswordChangeFailed ( this, new StatusEventArgs ( StatusSeverity.Warning, errMessage ) );
        }

        private Uri GetUriFromUrlFragment ( string urlFragment, bool forceRefresh = true )
        {
            // Runs at most once, because the break at the end always exits; a false forceRefresh
            // skips the cache-busting and credential parameters entirely.
            while ( forceRefresh )
            {
                // Urls that contain a ? already contain parameters
                // therefore add the & character for successive parameters
                // otherwise prefix with the ? character
                if ( urlFragment.Contains ( '?' ) )
                    urlFragment = urlFragment + "&";
                else
                    urlFragment = urlFragment + "?";

                // This will allow the browser to bypass its cache and always
                // pull the file from the server.
                urlFragment = urlFragment + "_sldummy=" + Guid.NewGuid().ToString();

                // The password is only appended after a username has been appended; with no
                // username, neither is sent.
                if ( String.IsNullOrWhiteSpace ( Username ) == false )
                {
                    // The username is appended without URL encoding, so characters such as '&' or
                    // '#' in it alter the query string.
                    urlFragment = urlFragment + "&username=" + Username;

                    if ( String.IsNullOrWhiteSpace ( PasswordHash ) == false )
                        urlFragment = urlFragment + "&password=" + PasswordHash;
                }

                break;
            }


            return new Uri ( CreateDynamicURL ( urlFragment ), UriKind.Relative );
        }

        #region Callback Helpers
        /// <summary>
        /// Callbacks always run through the dispatcher because this method can be called from
        /// network threads. Streams go only to StreamReadDelegate and strings only to
        /// XMLReadDelegate; any other delegate type throws.
        /// </summary>
        private void InvokeCallback ( Delegate d, object sender, object result, HttpStatusCode status, object userdata )
        {
            if ( d == null )
                return;

            if ( d is StreamReadDelegate )
                StaticDispatcher.BeginInvoke(d, new object[] { sender, result as Stream, status, userdata });
            else if ( d is XMLReadDelegate )
                StaticDispatcher.BeginInvoke(d, new object[] { sender, result as string, status, userdata });
            else
                throw new ArgumentException(string.Format("Unexpected delegate type: {0}", d.GetType().Name));
        }

        private void InvokeCallback ( CallbackData d, object sender, object result, HttpStatusCode status, object userdata )
        {
            if ( d != null )
                InvokeCallback(d.Callback, sender, result, status, userdata);
        }
        #endregion

        #region Main Connection
        /// <summary>
        /// This method handles all of the generic logic around formatting,
        /// sending, and receiving responses from the target Url.
        /// Callers can specify a delegate, name/value pair set, or leave both
        /// set to null. It is assumed that while this Method will ultimately
        /// handle the server side processing, it's Callers should check for 
        /// the success of the operation.
        /// </summary>
        /// <param name="target">Target Url to pull data from.</param>
        /// <param name="parameters">Name/Value pair set to pass to the URI query string via Http POST messaging.</param>
        /// <param name="callback">Delegate that will be invoked once the asynchronous oepration has completed. This is typically one of the delegate
        /// methods that live in the DataHubConnection class.  Consult the documentation for usage info.
        /// </param>
        /// <param name="userdata">Whatever the Caller wants...this instance will be passed through to the final callback.</param>
        /// <param name="expectStream"></param>
        public static void ReadXMLFromURL ( string target, string parameters, Valrotia.DataHubWebView.DataHubConnection.XMLReadDelegate callback, object userdata = null, bool expectStream = true )
        {
            CallbackData cd = new CallbackData(callback, parameters, userdata);
            ReadXMLFromURL(target, cd, expectStream);
        }

        public static void ReadXMLFromURL ( string target, CallbackData callbackData, bool expectStream = true)
        {
            if ( callbackData != null )
                callbackData.Caller = GetCallerInfo("ReadXMLFromURL");

            Current.ReadXMLFromURL_worker(
                new Uri(CreateDynamicURL(target), UriKind.Relative), 
                callbackData, 
                expectStream);
            return;
        }

        public static void ReadStreamFromURL ( string target, string parameters, StreamReadDelegate callback, object userdata = null )
        {
            CallbackData cd = new CallbackData(callback, parameters, userdata);

            // The null check can never fail right after construction. The exclude prefix is
            // "ReadXMLFromURL" here as well, so this method's own frame is reported as the caller.
            if ( cd != null )
                cd.Caller = GetCallerInfo("ReadXMLFromURL");

            Current.ReadXMLFromURL_worker(
                new Uri(CreateDynamicURL(target), UriKind.Relative), 
                cd, 
                true);
            return;
        }

        /// <summary>
        /// This method handles all of the generic logic around formatting,
        /// sending, and receiving responses from the target Url.
        /// </summary>
        /// <param name="target">Target Url to pull data from.</param>
        /// <param name="callbackData">Parameters, callback and user data for the request.</param>
        /// <param name="expectStream"></param>
        private void ReadXMLFromURL_worker ( Uri target, CallbackData callbackData, bool expectStream)
        { 
            string parameters = ( callbackData != null ) 
                ? callbackData.Parameters
                : null;
            AsyncReadQueue.AsyncHttpRequest(target, parameters, callbackData, new AsyncReadRequestEventHandler(OpenReadCompleted), false, expectStream);
        }


        /// <summary>
        /// Frame 0 is this method. Frames whose names begin with excludeString are skipped so that
        /// the overload chain reports the outside caller; returns null when every frame matches.
        /// </summary>
        private static string GetCallerInfo(string excludeString)
        {
            // Start by accessing the second frame of the Stack.
            // This avoids this method, and the method that invoked this method
            // as being mentioned in the StackTrace...which would be pointless :)
            System.Diagnostics.StackTrace e;
            MethodBase info;
            int i;

            e = new System.Diagnostics.StackTrace();
            i = 1;
            while ( i < e.FrameCount )
            {
                info = ( e.GetFrame(i) ).GetMethod();
                if ( info.Name.StartsWith(excludeString, StringComparison.Ordinal) == false )
                {
                    return string.Format(
                        "{0}.{1}",
                        info.DeclaringType.Name,
                        info.Name);
                }
                i++;
            }

            return null;
        }

        private void OpenReadCompleted ( object sender, AsyncReadRequestEventArgs e )
        {
            CallbackData cd;
            object result;
            HttpStatusCode status;

            cd = e.UserState as CallbackData;
            result = null;

            // Starts as MultipleChoices, a placeholder every branch below overwrites, so the
            // callback never sees this value.
            status = HttpStatusCode.MultipleChoices;

            // Even if an error occured, execute the callback
            // and allow the user to determine how to proceed.
            if ( e.Error != null )
            {
                result = e.Error.Message;
                
                // A SecurityException becomes Unauthorized; when its own message is empty, the
                // inner exception's message is passed on so the callback still gets readable text.
                if ( e.Error is SecurityException )
                {
                    status = HttpStatusCode.Unauthorized;
                    if ( string.IsNullOrEmpty(e.Error.Message) && e.Error.InnerException != null )
                    {
                        result = e.Error.InnerException.Message;
                    }
                }
                else if ( e.Error is WebException )
                {
                    // A WebException keeps the server's real status when a response exists;
                    // without one the status stays MultipleChoices.
                    HttpWebResponse resp = ( e.Error as WebException ).Response as HttpWebResponse;
                    if ( resp != null )
                    {
                        status = resp.StatusCode;
                    }
                }
                else
                {
                    // Any other error is reported as NotFound, so callers only have to check for
                    // OK.
                    status = HttpStatusCode.NotFound;
                }
                Trace.TraceWarning(string.Format("{0}: Status: {1}. {2}", (cd == null ) ? string.Empty : cd.Caller, status, result), true);
            }
            else
            {
                // Raw-stream requests get the reply Stream itself; all others get it decoded to a
                // string through ZipHelper, and a null Result gives a null string.
                if ( cd != null && cd.ReturnRawStream )
                    result = e.Result;
                else
                    result = ( e.Result != null ) ? ZipHelper.GetStringFromEncodedStream(e.Result) : null;

                status = HttpStatusCode.OK;
            }

            // Without CallbackData there is nowhere to deliver the result, so it is dropped after
            // any trace.
            if ( cd != null )
                InvokeCallback(cd, sender, result, status, cd.UserData);
        }
        #endregion

        #region Http Session-related
        public void AddSessionAndSecurityHeaders ( WebClient client )
        {
            AddSessionAndSecurityHeaders(client.Headers);
        }

        void IAsyncReadQueueConnection.IpAddressMismatchDetected ( string message )
        {
            m_Conn.onIpAddressMismatchDetected(message);
        }

        private void AddSessionAndSecurityHeaders ( WebHeaderCollection headers )
        {
            // With no session, nothing is added and the request goes out without session headers.
            if ( HttpSession != null )
            {
                // Generate the header for the session validation sequence
                headers["X-Session-ID"] = HttpSession.SessionId.ToString();

                // The security token is added only after the handshake, because it must be
                // encrypted with the session key, which exists only from then on.
                if ( HttpSession.IsSecureHandshakeComplete )
                {
                    string token = HttpSession.EncryptWithSessionKey ( GetNextSecurityToken() );

                    headers["X-Security-Token"] = token;
                }
            }
        }

        private void GetRequestStreamHandler ( IAsyncResult asyncresult )
        {
            CallbackData cbd = asyncresult.AsyncState as CallbackData;
            HttpStatusCode status = HttpStatusCode.MultipleChoices;
            try
            {
                // The body is written only when there are parameters, but the stream is always
                // closed before the response is requested, so an empty POST is still sent.
                using (var postStream = cbd.Request.EndGetRequestStream(asyncresult))
                {
                    UTF8Encoding encoding = new UTF8Encoding();

                    if ( !string.IsNullOrEmpty ( cbd.Parameters ) )
                    {
                        byte[] postBuffer = encoding.GetBytes ( cbd.Parameters );
                        postStream.Write(postBuffer, 0, postBuffer.Length);
                    }

                    postStream.Close();

                    cbd.Request.BeginGetResponse(this.GetResponseHandler, cbd);

                }

            }
            catch ( Exception ex )
            {
                string message = ex.Message;

                if ( ex.InnerException != null )
                    message = message + ": " + ex.InnerException.Message;

                // A WebException with no response is reported as BadRequest; other exceptions
                // leave the MultipleChoices placeholder.
                if ( ex is WebException )
                {
                    HttpWebResponse resp = ( ex as WebException ).Response as HttpWebResponse;
                    if ( resp != null )
                    {
                        status = resp.StatusCode;
                    }
                    else
                    {
                        status = HttpStatusCode.BadRequest;
                    }
                }


                Trace.TraceWarning(string.Format("{0}: Status: {1}. {2}", (cbd == null ) ? string.Empty : cbd.Caller, status, message), true);
                // This uses cbd before any null check, and the trace line above guards against a
                // null cbd only for its own text.
                this.InvokeCallback(cbd, cbd.Caller, message, status, cbd.UserData);
            }
        }

        private void GetResponseHandler ( IAsyncResult asyncresult )
        {
            string result = string.Empty;
            HttpStatusCode statusCode = HttpStatusCode.MultipleChoices;
            Stream endDeliverable = null;

            var cbd = asyncresult.AsyncState as CallbackData;
            var callback = cbd.Callback;


            try
            {
                using (var response = cbd.Request.EndGetResponse(asyncresult))
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        if ( cbd.ReturnRawStream )
                        {
                            // Copied, because the using blocks dispose the reply before the callback runs.
                            endDeliverable = new MemoryStream();
                            responseStream.CopyTo(endDeliverable);
                            endDeliverable.Position = 0;
                        }
                        else
                        {
                            result = ZipHelper.GetStringFromEncodedStream(responseStream);
                        }

                        statusCode = HttpStatusCode.OK;
                    }


                }

            }
            catch ( Exception ex )
            {
                result = ex.Message;
                
                if ( ex is SecurityException )
                {
                    statusCode = HttpStatusCode.Unauthorized;
                    if ( string.IsNullOrEmpty(ex.Message) && ex.InnerException != null )
                    {
                        result = ex.InnerException.Message;
                    }
                    // StifleInterimWarnings lets callers that expect transient failures, such as
                    // polling, keep them out of the trace log.
                    if ( cbd.StifleInterimWarnings == false )
                    {
                        Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(
                            string.Format("{0}: Status: {1}. {2}", (cbd == null) ? string.Empty : cbd.Caller, statusCode, result), 
                            true);
                    }
                }
                else if ( ex is WebException )
                {
                    HttpWebResponse resp = ( ex as WebException ).Response as HttpWebResponse;
                    if ( resp != null )
                    {
                        statusCode = resp.StatusCode;
                        // StatusDescription replaces the exception message, so the callback gets
                        // the server's reason phrase rather than the client-side error text.
                        result = resp.StatusDescription;
                    }

                    if ( cbd.StifleInterimWarnings == false )
                    {
                        SayWarning(
                            string.Format("{0}: {1}", statusCode, result));
                    }
                }
            }

            // A successful XML reply is handed to the dispatcher before InvokeCallback is called,
            // which queues the delegate through the dispatcher again.
            if ( statusCode == HttpStatusCode.OK && result.StartsWith("<?xml") )
            {
                StaticDispatcher.BeginInvoke(new Action(() =>
                {
                    InvokeCallback(cbd, cbd.Caller, result, statusCode, cbd.UserData);
                }));
            }
            else if ( cbd.ReturnRawStream )
            {
                InvokeCallback(cbd, cbd.Caller, endDeliverable, statusCode, cbd.UserData);
            }
            else
            {
                InvokeCallback(cbd, cbd.Caller, result, statusCode, cbd.UserData);
            }
        }
        #endregion  // Http Session-related ...

        #region Http Session creation & management...
        /// <summary>
        /// This method will start a new HttpSession instance (and thereby start whatever processing is required to complete
        /// the secure handshake.)
        /// </summary>
        public void StartNewHttpSession()
        {
            StartNewHttpSession(false);
        }

        /// <summary>
        /// This method will start a new HttpSession instance (and thereby start whatever processing is required to complete
        /// the secure handshake.)
        /// </summary>
        public void StartNewHttpSession( bool initialLogin)
        {
            Trace.TraceVerbose("Starting new session...", true);

            // A non-cloud setup always gets a full reset; a cloud setup resets only after a later
            // login and not on the first one.
            if ( IsCloudConfiguration == false )
                ResetHttpSession(false, true);
            else
                ResetHttpSession(!initialLogin, false);

            // Check with the DataHub and see if it's ready to talk to us
            ReadXMLFromURL(
                "Security/IsWebContentReady.dhreq", 
                (string)null, 
                new XMLReadDelegate ( IsDataHubReadyForWebViewClients_Response ),
                initialLogin, 
                true);
        }


        private void IsDataHubReadyForWebViewClients_Response ( object sender, string result, HttpStatusCode statusCode, object userdata )
        {
            bool initialLogin = false;
            // A missing or non-bool userdata falls back to false.
            if ( userdata is bool )
            {
                initialLogin = (bool)userdata;
            }

            if ( statusCode == HttpStatusCode.OK && result.StartsWith("(success") )
            {
                Trace.TraceVerbose("DataHub is ready for WebView clients.", true);
                AttemptLogin(initialLogin);
            }
            else
            {
                Trace.TraceVerbose(string.Format("DataHub is not ready...retrying in {0}StatusChanged.", NORMAL_RETRY_INTERVAL), true);
                // Any failure, including network errors, retries after NORMAL_RETRY_INTERVAL with
                // no limit on attempts.
                StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithBooleanArgument(StartNewHttpSession), new object[] { initialLogin });
            }
        }

        /// <summary>
        /// Store a copy of the current session identifier.
        /// </summary>
        private void CaptureOriginalSessionId()
        {
            if ( HttpSession == null )
                return;

            if ( HttpSession.SessionId == Guid.Empty )
                return;

            // Non-cloud setups overwrite the id every time; cloud setups keep the first non-empty
            // id they see.
            if ( HttpSession.IsCloudConfiguration == false )
            {
                OriginalHttpSessionId = HttpSession.SessionId;
                return;
            }

            if ( OriginalHttpSessionId != Guid.Empty )
                return;

            OriginalHttpSessionId = HttpSession.SessionId;
            return;
        }

        public void CheckHttpSessionIntegrity ( bool reestablishIfNecessary = true )
        {
            if ( HttpSession != null )
            {
                if ( HttpSession.SessionId != Guid.Empty )
                {
                    ReadXMLFromURL(
                        "Security/CheckSessionIntegrity.dhreq",
                        (string)null,
                        new XMLReadDelegate(CheckHttpSessionIntegrity_Response),
                        reestablishIfNecessary,
                        true);
                    return;
                }
            }

            // A missing session or an empty id leads straight to a new session instead of an
            // integrity check.
            StartNewHttpSession();
        }

#endregion
    }
}
