/*
 * Manages the secure HTTP session between this web view and the DataHub server. A WebViewSession
 * owns a SecureHandshake. The handshake waits until two static keys are ready: the server's RSA
 * public key, fetched through RequestDataHubPublicKey, and the client's RSA key pair, generated on
 * a background thread. It then posts the encrypted client public key to CreateSession and passes
 * the reply to ProcessAuthenticationHandshake. ResetHttpSession clears permissions, optionally
 * transitions the session, then disposes it. Disposing terminates the session on the server unless
 * it was transitioned.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Windows.Threading;

using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView {
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

	public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection {

		#region CallbackData class

		/// <summary>
		/// Per-request context that travels with an HTTP read, so the response handler can reach
		/// its callback, user data and original request.
		/// </summary>
		public class CallbackData {
			public Delegate Callback;
			public object UserData;
			public string Parameters;
			public HttpWebRequest Request;
			public bool StifleInterimWarnings;

			//for connection status, in case the connection was restored
			public string PointName;

			public string Caller;

			/// <summary>
			/// True only when Callback is a StreamReadDelegate. Any other delegate type, or a null
			/// callback, gives false.
			/// </summary>
			public bool ReturnRawStream { get { return Callback is StreamReadDelegate; } }

			public CallbackData(Delegate callback, string parameters, object userData) {
				Callback = callback;
				Parameters = parameters;
				UserData = userData;
			}
		}

		#endregion

		#region WebViewSession class

		public class WebViewSession : IDisposable {
			public Guid SessionId { get; internal set; }
			public string IPAddress { get; internal set; }
			public bool IsCloudConfiguration { get; internal set; }
			public bool IsSecureHandshakeComplete { get { return SecureHandshake != null && SecureHandshake.IsHandshakeComplete; } }
			internal SecureHandshake SecureHandshake { get; set; }

			/// <summary>
			/// A new session; without a handshake of its own it starts one (the key exchange).
			/// </summary>
			public WebViewSession(SecureHandshake secureHandshake) {
				// With no handshake given, a new one is created and bound to this session. Passing
				// an existing handshake reuses its keys and state.
				SecureHandshake = secureHandshake ?? new SecureHandshake(this);
			}

			public string EncryptWithSessionKey(string text) {
				return SecureHandshake.EncryptWithSessionKey(text);
			}

			internal void TransitionSession() {
				// The flag is set after the request is issued, so a later Dispose skips
				// TerminateSession for a session that has been handed over.
				DataHubConnection.ReadXMLFromURL("Security/TransitionSession.dhreq", (CallbackData)null, true);
				m_SessionTransitioned = true;
			}

			private void TerminateSession() {
				Uri uri = new Uri(CreateDynamicURL("Security/TerminateSession.dhreq"), UriKind.Absolute);

				// Fire-and-forget POST with an empty body. The session and security headers are
				// what identify the session to the server.
				var wc = new WebClient();
				Current.AddSessionAndSecurityHeaders(wc);
				wc.UploadStringAsync(uri, string.Empty);

				m_SessionTransitioned = false;
				AsyncReadQueue.SetIsConnected(false);
			}

			private bool m_SessionTransitioned;

			public void Dispose() {
				if(!m_SessionTransitioned) TerminateSession();
			}
		}

		#endregion

		#region SecureHandshake class

		public partial class SecureHandshake {

			#region AuthenticationHandshakeComplete event

			public event EventHandler AuthenticationHandshakeComplete;

			#endregion

			#region Session

			public WebViewSession Session { get; private set; }

			#endregion

			#region IsHandshakeComplete

			public bool IsHandshakeComplete { get; private set; }

			#endregion

			#region ServerVersion

			public string ServerVersion { get; private set; }

			#endregion

			#region DataHub RSA key.

			/// <summary>
			/// The key state is static, so one fetched key is shared by every handshake and
			/// session.
			/// </summary>
			private static bool IsDataHubPublicKeySet { get; set; }

			private static RSACrypto DataHubRsa;
			private static string m_DataHubRsaKeyXml;

			public static void RequestDataHubPublicKey() {
				ReadXMLFromURL("Security/GetServerPublicKey.dhreq", null, ReceivedDataHubPublicKeyResponse, null, true);
			}

			private static void ReceivedDataHubPublicKeyResponse(object sender, string result, HttpStatusCode statusCode, object userdata) {

				// No retry here. The key simply stays unset, and SendKeysToDataHub keeps polling
				// until some later call sets it.
				if(statusCode != HttpStatusCode.OK) {
					DisplayPreLoginErrorDialog(string.Format("DataHub Public Key was not received.\n\t• Status code: {0}\n\t• Description: {1}", statusCode, result));
					return;
				}

				try {
					SetDataHubPublicKey(result);
				}
				catch(Exception e) {
					DisplayPreLoginErrorDialog(string.Format("DataHub Public Key could not be parsed.\n\t• Exception: {0}", e.Message));
				}
			}

			private static void DisplayPreLoginErrorDialog( string message ) {

				IApplication application = AppHelper.GetApplication();

				message = string.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_DuringInitialization"), message);
	
				application.RequestMessageDialog(null, message, Severity.Error);

			}

			public static void SetDataHubPublicKey(string keyXml) {
				// Passing the same XML again does nothing. For new XML, the flags are cleared
				// before parsing, so if FromXmlString throws, IsDataHubPublicKeySet stays false
				// and the old XML is forgotten, although DataHubRsa has already been replaced.
				if(m_DataHubRsaKeyXml != keyXml) {
					IsDataHubPublicKeySet = false;
					m_DataHubRsaKeyXml = null;

					DataHubRsa = new RSACrypto();
					DataHubRsa.FromXmlString(keyXml);
					m_DataHubRsaKeyXml = keyXml;
					IsDataHubPublicKeySet = true;
				}
			}

			#endregion

			#region WebView RSA key.

			private static RSACrypto WebViewRsa;
			private static bool m_WebViewRsaKeysGenerated;

			public static void GenerateWebViewRsaKeys() {
				// The flag is set only after WebViewRsa is assigned, because SendKeysToDataHub
				// polls this flag to decide when the key pair can be used.
				Thread thread = new Thread(() => {
					WebViewRsa = RSACrypto.CreateNewInstance();

					m_WebViewRsaKeysGenerated = true;
				})
				{ Name = "GenerateWebViewRsaKeys", IsBackground = true };

				thread.Start();
			}

			#endregion

			private SymmetricAlgorithm m_SessionKey;
			private bool bypassEncryptionHandshake;
			private SecurityTokenGenerator m_SecurityTokenGenerator;

			#region SendKeysToDataHub

			private void SendKeysToDataHub() {
				// Reschedules itself every NORMAL_RETRY_INTERVAL until both static keys are ready.
				// The shown code sets no limit on attempts.
				if(!IsDataHubPublicKeySet || !m_WebViewRsaKeysGenerated) {
					//Determine why the wait is happening
					string debugMessage = string.Format("IsDataHubPublicKeySet={0}, WebViewRsaKeysGenerated={1}",
						IsDataHubPublicKeySet, m_WebViewRsaKeysGenerated);

					Current.SayInfo("Waiting to start key exchange: " + debugMessage);

					//Retry at a later time.
					StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithNoArguments(SendKeysToDataHub));

					return;
				}

				Trace.TraceVerbose("Requesting new secure DataHub session (via SendKeysToDataHub).", true);
				// ToXmlString(false) exports only the public part of the client key, which is then
				// encrypted with the server's public key.
				string xml_RSAHandshake = EncodeAndEncryptWithDataHubPublicKey(WebViewRsa.ToXmlString(false));

				// Sends the encrypted key, the original HTTP session id, the fixed client tag
				// "SLWV" and the app's major.minor version.
				string parameters = string.Format("wvpk={0}&originalsid={1}&client={2}&version={3}",
					xml_RSAHandshake, Current.OriginalHttpSessionId, "SLWV", VersionHelper.GetVersionMajorMinor(VersionHelper.AppVersion));
				ReadXMLFromURL("Security/CreateSession.dhreq", parameters, ReceivedInitializeDataHubSessionResponse, null, true);
			}

			private void ReceivedInitializeDataHubSessionResponse(object sender, string result, HttpStatusCode statusCode, object userdata) {
				// Any non-OK status restarts the whole key exchange from SendKeysToDataHub after
				// the retry interval.
				if(statusCode != HttpStatusCode.OK) {
					Current.SayWarning("Failed to complete the Authentication Handshake: " + statusCode.ToString());
					StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithNoArguments(SendKeysToDataHub));
					return;
				}

				ProcessAuthenticationHandshake(result);
			}

			#endregion
		}

		#endregion

		public bool IsSecureHandshakeComplete {
			get {
				// Only the primary connection can report a complete handshake. A missing session
				// or handshake gives false.
				return IsPrimaryConnection && HttpSession != null && HttpSession.SecureHandshake != null && HttpSession.SecureHandshake.IsHandshakeComplete;
			}
		}

		private void CheckHttpSessionIntegrity_Response(object sender, string result, HttpStatusCode statusCode, object userdata) {
			Trace.TraceVerbose("Received session integrity response.", true);
			if(statusCode != HttpStatusCode.OK) {
				StartNewHttpSession();
				return;
			}

			// Integrity counts as confirmed only when the body begins with "(success". Any other
			// OK body is handled like a failed status and starts a new session.
			if(result.StartsWith("(success")) {
				Current.FireConnectionIntegrityConfirmed(StatusSeverity.Information, "Integrity of secure connection confirmed");
				return;
			}

			StartNewHttpSession();
		}

		#region ResetHttpSession

		public void ResetHttpSession(bool transitionCurrentSession = false, bool closeDataConnection = false) {
			Trace.TraceVerbose("Resetting Http session...", true);

			// Permissions are cleared first, before the old session is transitioned or disposed.
			PermissionManagement.ClearPermissions();

			// Transition happens only when the caller asks for it and the handshake is complete.
			// Otherwise Dispose sends TerminateSession.
			if(HttpSession != null && HttpSession.IsSecureHandshakeComplete && transitionCurrentSession) {
				HttpSession.TransitionSession();
			}

			if(HttpSession != null) {
				HttpSession.Dispose();
				// Nulled so IsSecureHandshakeComplete reports false and a repeated reset does not
				// dispose the same session again.
				HttpSession = null;
			}

			if(IsPrimaryConnection && PrimaryHttpSessionReset != null) PrimaryHttpSessionReset(null, EventArgs.Empty);

			if(closeDataConnection) {
				// The parent session id is cleared before auto-connect is turned off and the data
				// connection is reset.
				if(DataHubAPI.getConnector().ParentSessionId != Guid.Empty)
					DataHubAPI.getConnector().ParentSessionId = Guid.Empty;

				m_Conn.SetAutoConnect(false);
				m_Conn.ResetAndInitialize("Resetting HttpSession");
			}
		}

		#endregion

		public string GetNextSecurityToken() {
			// Requires HttpSession and its SecureHandshake to exist. With no session, the
			// dereference throws.
			return HttpSession.SecureHandshake.GetNextSecurityToken();
		}
	}
}
