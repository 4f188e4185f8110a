/*
 * Connects the client to the DataHub web service through one shared controller. It keeps and
 * normalizes connection settings for each host, sets up an encrypted HTTP session, logs the user
 * in, and then loads permissions, user settings and content lists. A new session starts with two
 * server checks. Next comes a WebViewSession whose SecureHandshake swaps RSA keys with the hub to
 * receive an AES session key, while a once-a-second timer waits for the handshake before
 * credentials are sent, encrypted with that key. Every request goes through ReadXMLFromURL into
 * the read queue, and each reply returns through OpenReadCompleted as a status code plus a string
 * or stream on the UI dispatcher. Static state (the singleton, the hub's public key and the
 * client's RSA keys) outlives sessions, and most failures retry after a five-second delay.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Net;
using System.Text.RegularExpressions;
using Valrotia.Helper;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Helpers;
using DataHubWebView;
using System.Collections;
using System.Xml.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

#endregion // Using Directives

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// The DataHubConnectionController is the centralized location for connecting to the WebView
  /// service within DataHub. This controller also helps to manage indentity through authentication
  /// and session management.
  /// </summary>
  /// <NonSerializable/>
  public class DataHubConnectionController : DataConnection, INotifyPropertyChanged, IAsyncReadQueueConnection
  {
    #region Reference Types
    /// <summary>
    /// True only on Windows NT version 6.2 or later: 6.1 gives false, while 6.2 and 10.0 give true.
    /// It seeds m_SupportsWebSockets, which CheckConnectionSettings reads before it lets
    /// IsWebSocket stay on.
    /// </summary>
    private static readonly bool SupportsWebSockets_default
      = Environment.OSVersion.Platform == PlatformID.Win32NT &&
        (Environment.OSVersion.Version.Major > 6 ||
        (Environment.OSVersion.Version.Major == 6 &&
         Environment.OSVersion.Version.Minor >= 2));

    /// <summary>
    /// Null when WebSockets are supported; otherwise a message that names the OS version string. It
    /// seeds SupportsWebSocketsReason.
    /// </summary>
    private static readonly string SupportsWebSocketsReason_default
      = SupportsWebSockets_default
        ? null
        : string.Format("WebSockets are not supported on {0}", Environment.OSVersion.VersionString);

    /// <summary>
    /// The single controller. Only CreateInstance sets it and Instance reads it, so it is null
    /// until CreateInstance has run, and every static helper that goes through Instance needs it
    /// set.
    /// </summary>
    private static DataHubConnectionController m_DataHubConnectionControllerInstance = null;
    /// <summary>
    /// Last URI built by GetApplicationHostSource, returned unchanged when a later rebuild throws.
    /// </summary>
    private static Uri m_ApplicationHostSource = null;

    /// <summary>
    /// Carries one request's callback and context from ReadXMLFromURL through the read queue to
    /// OpenReadCompleted or GetResponseHandler. Those handlers choose string or stream delivery
    /// from the delegate type held here.
    /// </summary>
    public class CallbackData
    {
      public Delegate Callback;
      public Object UserData;
      public string Parameters;
      /// <summary>
      /// Read by GetRequestStreamHandler and GetResponseHandler, which need the request object to
      /// finish their asynchronous calls.
      /// </summary>
      public HttpWebRequest Request;
      /// <summary>
      /// When true, GetResponseHandler keeps security, web and error-body failures out of the trace
      /// and status output. The callback still receives them.
      /// </summary>
      public bool StifleInterimWarnings = false;
      public string PointName;
      /// <summary>
      /// Set by ReadXMLFromURL to "Type.Method" of the first stack frame outside the ReadXMLFromURL
      /// methods. Trace warnings for the request are prefixed with it.
      /// </summary>
      public string Caller;

      /// <summary>
      /// True only for StreamReadDelegate callbacks. The response handlers then hand over the raw
      /// stream instead of decoding it to a string.
      /// </summary>
      public bool ReturnRawStream
      {
        get { return Callback is StreamReadDelegate; }
      }

      /// <summary>
      /// Callback constructor for XMLReadDelegate calls.
      /// </summary>
      /// <param name="d"></param>
      /// <param name="parameters"></param>
      /// <param name="userdata"></param>
      public CallbackData(XMLReadDelegate d, string parameters, Object userdata)
      {
        Callback = d;
        UserData = userdata;
        Parameters = parameters;
      }

      /// <summary>
      /// Callback constructor for StreamReadDelegate calls.
      /// </summary>
      /// <param name="d"></param>
      /// <param name="parameters"></param>
      /// <param name="userdata"></param>
      public CallbackData(StreamReadDelegate d, string parameters, Object userdata)
      {
        Callback = d;
        UserData = userdata;
        Parameters = parameters;
      }

      /// <summary>
      /// Callback constructor for HistoricalData read calls.
      /// </summary>
      /// <param name="d"></param>
      /// <param name="userdata"></param>
      public CallbackData(HistoricalDataResultDelegate d, Object userdata)
      {
        // Parameters stays null here, so a request built from this data sends no body parameters.
        Callback = d;
        UserData = userdata;
      }
    }

    /// <summary>
    /// Packs what a new-session request needs so it can ride as userdata through the availability
    /// check, the readiness check and every delayed retry without being rebuilt.
    /// </summary>
    private class StartNewHttpSessionArguments
    {
      public bool IsInitialLogin { get; set; }
      public DataConnectionAction DataConnectionAction { get; set; }
      public string Reason { get; set; }

      public StartNewHttpSessionArguments(bool isInitialLogin, DataConnectionAction dataConnectionAction, string reason)
      {
        IsInitialLogin = isInitialLogin;
        DataConnectionAction = dataConnectionAction;
        Reason = reason;
      }
    }


    /// <summary>
    /// Provide a data structure that provides access to the current WebView HTTP session. This session
    /// is initiated when the application is bound to the secure data handshake.
    /// </summary>
    public class WebViewSession : IDisposable
    {
      /// <summary>
      /// Gets the id that is sent to the service that is used by the server to find pending requests for this client.
      /// </summary>
      public Guid SessionId { get; internal set; } = Guid.Empty;

      /// <summary>
      /// Gets the id that is sent to the service that identifies the originating session when session has been serialized and transitioned.
      /// </summary>
      public Guid OriginalSessionId { get; internal set; } = Guid.Empty;

      /// <summary>
      /// Client address as the hub reported it in the handshake reply. Every security token
      /// includes it.
      /// </summary>
      public string IPAddress { get; internal set; }

      /// <summary>
      /// Identifies the UserName that is within the security boundary and valid for this session.
      /// </summary>
      public UserProfile UserProfile { get; internal set; }

      /// <summary>
      /// Gets a value that indicate when the session has been transitioned and will be resent to the client.
      /// </summary>
      public bool IsTransitioning { get; private set; } = false;

      /// <summary>
      /// False while no handshake object exists and while its key exchange has not finished.
      /// </summary>
      public bool IsSecureHandshakeComplete { get { return SecureHandshake?.IsHandshakeComplete ?? false; } }

      internal SecureHandshake SecureHandshake { get; set; }

      /// <summary>
      /// Constructor.
      /// </summary>
      public WebViewSession()
      {
        // Creating the handshake starts the key exchange at once, because the SecureHandshake
        // constructor calls SendKeysToDataHub.
        SecureHandshake = new SecureHandshake(this);
      }

      /// <summary>
      /// Needs a finished handshake. Before then the AES key is unset and the call throws.
      /// </summary>
      public string EncryptWithSessionKey(string text)
      {
        return SecureHandshake.EncryptWithSessionKey(text);
      }

      /// <summary>
      /// Called when session will be transitioned to a new secure browser tab/window.
      /// </summary>
      internal void TransitionSession()
      {
        TerminateOrTransitionSession(true);
      }

      /// <summary>
      /// Called when a session will be terminated.
      /// </summary>
      internal void TerminateSession()
      {
        TerminateOrTransitionSession(false);
      }

      /// <summary>
      /// Posts an empty body to the transition or terminate endpoint with the current session
      /// headers, then sets the flag and stops the read queue. Dispose reads the flag, so after a
      /// transition no terminate request follows.
      /// </summary>
      private void TerminateOrTransitionSession(bool transition)
      {
        var url = transition ? "Security/TransitionSession.dhreq" : "Security/TerminateSession.dhreq";
        var uri = new System.Uri(CreateDynamicURL(url), System.UriKind.Absolute);

        using (var wc = new System.Net.WebClient())
        {
          // Goes through Instance, so the headers carry the controller's current session id and a
          // fresh security token.
          Instance.AddSessionAndSecurityHeaders(wc);
          wc.UploadStringAsync(uri, string.Empty);
        }

        // Set after the request is queued. A terminate leaves it false.
        IsTransitioning = transition;
        AsyncReadQueue.SetIsConnected(false); // Stop reading for this session.
      }

      /// <summary>
      /// Terminates the session unless it is being transitioned.
      /// </summary>
      public void Dispose()
      {

        // ResetHttpSession calls TransitionSession before Dispose, so a transitioned session stays
        // open on the hub and only plain resets terminate it.
        if (!IsTransitioning)
        {
          TerminateSession();
        }
      }
    }

    /// <summary>
    /// Defines a packet that is used to create a secure handshake between the client and server.
    /// </summary>
    public class SecureHandshake
    {
      #region Properties

      /// <summary>
      /// Gets the client application session state.
      /// </summary>
      public WebViewSession Session { get; private set; }

      /// <summary>
      /// Set only by ProcessAuthenticationHandshake, after every check on the hub's reply has
      /// passed.
      /// </summary>
      public bool IsHandshakeComplete { get; private set; }

      /// <summary>
      /// Version string from the hub's handshake reply. The controller's ServerVersion property
      /// reads it.
      /// </summary>
      public string ServerVersion { get; private set; }

      #endregion // Properties

      #region Fields

      // These values are linked for the lifetime of the application.  We need to persist between sessions.
      static string m_DataHubRsaHost;
      /// <summary>
      /// Shared with m_DataHubRsaKeyXml and m_DataHubRsaHost by every session.
      /// IsDataHubPublicKeySet needs both key fields set, and m_DataHubRsaHost records which host
      /// the key came from.
      /// </summary>
      static RSACryptoServiceProvider m_DataHubRsa;  // DataHub public key
      static string m_DataHubRsaKeyXml;              // DataHub public key in XML format

      /// <summary>
      /// Holds the client's key pair, private part included. The hub wraps the AES key with the
      /// public half, and ProcessAuthenticationHandshake unwraps it here with the private half.
      /// </summary>
      static RSACryptoServiceProvider m_WebViewRsa;  // RSA Keys used for initial WebView Session
      /// <summary>
      /// Raised only by the GenerateWebViewRsaKeys worker, after the keys are imported.
      /// SendKeysToDataHub waits for it.
      /// </summary>
      static bool m_WebViewRsaKeysGenerated = false; // Flags the completion of key generation

      /// <summary>
      /// One per session. It is null until ProcessAuthenticationHandshake decrypts the key and IV,
      /// and every session encrypt and decrypt method below depends on it.
      /// </summary>
      SymmetricAlgorithm m_SessionKey;               // AES encryption for handshake via RSA exchange

      /// <summary>
      /// When true, ProcessAuthenticationHandshake skips unwrapping the AES key and checking the
      /// test data, so m_SessionKey stays null.
      /// </summary>
      bool bypassEncryptionHandshake = false;

      #endregion // Fields

      #region Events
      /// <summary>
      /// Raised by ProcessAuthenticationHandshake, with the controller instance as sender, right
      /// after IsHandshakeComplete becomes true.
      /// </summary>
      public event EventHandler AuthenticationHandshakeComplete;
      #endregion

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="session"></param>
      public SecureHandshake(WebViewSession session)
      {
        // Assigns the session and token generator first, then starts the key exchange, which sends
        // a request or schedules a retry.
        Session = session;
        m_SecurityTokenGenerator = new SecurityTokenGenerator(Session);
        SendKeysToDataHub();
      }

      #region Static Methods

      /// <summary>
      /// Needs both parts. A failed parse leaves the provider set but the XML null, so this stays
      /// false.
      /// </summary>
      private static bool IsDataHubPublicKeySet
      {
        get { return m_DataHubRsa != null && !string.IsNullOrEmpty(m_DataHubRsaKeyXml); }
      }

      /// <summary>
      /// Clears the cached key and records the current host so SendKeysToDataHub can notice a later
      /// host change. It then asks the hub for its key unless the last connection test ended in
      /// Error. While the key is cleared, SendKeysToDataHub keeps waiting.
      /// </summary>
      public static void RequestDataHubPublicKey()
      {
        ClearDataHubPublicKey();
        // We need to recapture this value in case
        // the DataHubConnectionController changed it since startup.
        m_DataHubRsaHost = DataHubConnectionController.GetCurrentConnectionHost();
        // save the key cache in relation to the dataHubHost that via through GetServerPublicKey().

        if (DataHubConnectionController.Instance.ConnectionSettingsResult != DataHubConnectionController.ConnectionResult.Error)
        {
          // No userdata and expectStream true. The reply goes to ReceivedDataHubPublicKeyResponse.
          DataHubConnectionController.ReadXMLFromURL("Security/GetServerPublicKey.dhreq", null, ReceivedDataHubPublicKeyResponse, null, true);
        }
      }

      private static void ReceivedDataHubPublicKeyResponse(object sender,
                                                           string result,
                                                           HttpStatusCode statusCode,
                                                           object userdata)
      {
        // Stores the key on an OK reply. A key that fails to parse, or a request that fails, is
        // shown in the pre-login error dialog and leaves the key unset.
        if (statusCode == HttpStatusCode.OK)
        {
          // result contains the XML representation of the RSA public key.
          try
          {
            SetDataHubPublicKey(result);
          }
          catch (Exception e)
          {
            DisplayPreLoginErrorDialog(string.Format("DataHub Public Key could not be parsed.\n\t• Exception: {0}", e.Message));
          }
        }
        else
        {
          DisplayPreLoginErrorDialog(string.Format("DataHub Public Key was not received.\n\t• Status code: {0}\n\t• Description: {1}", statusCode, result));
        }
      }

      /// <summary>
      /// Wraps the message in the localized initialization-error text and shows it as an error
      /// dialog with no owner.
      /// </summary>
      private static void DisplayPreLoginErrorDialog(string message)
      {
        var app = AppHelper.GetApplication();

        message = string.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_DuringInitialization"), message);

        app.RequestMessageDialog(null, message, Severity.Error);
      }

      /// <summary>
      /// Does nothing when the XML matches the cached copy, so repeated replies do not rebuild the
      /// provider. Otherwise the old key is cleared first and the XML is stored only after
      /// FromXmlString succeeds. A parse error therefore propagates to the caller and leaves
      /// IsDataHubPublicKeySet false.
      /// </summary>
      public static void SetDataHubPublicKey(string keyXml)
      {
        if (m_DataHubRsaKeyXml != keyXml)
        {
          ClearDataHubPublicKey();
          m_DataHubRsa = new RSACryptoServiceProvider();
          m_DataHubRsa.FromXmlString(keyXml);
          m_DataHubRsaKeyXml = keyXml;
        }
      }

      /// <summary>
      /// Runs on a background thread because 2048-bit key generation can take a while, and returns
      /// at once. A fresh pair is created, exported with its private parts and imported into the
      /// stored provider; the flag is raised last.
      /// </summary>
      public static void GenerateWebViewRsaKeys()
      {
        var worker = new Thread(() =>
        {
          // 768 bits is the minimum size for encrypting an AES 256-bit key; 2048 bits keeps the key exchange out of reach of factoring
          var parameters = new RSACryptoServiceProvider(2048).ExportParameters(true);
          m_WebViewRsa = new RSACryptoServiceProvider();
          m_WebViewRsa.ImportParameters(parameters);
          m_WebViewRsaKeysGenerated = true;
        })
        { Name = "GenerateWebViewRsaKeys", IsBackground = true };
        worker.Start();
      }

      /// <summary>
      /// Drops both halves of the cached hub key and leaves m_DataHubRsaHost as it is.
      /// </summary>
      private static void ClearDataHubPublicKey()
      {
        m_DataHubRsaKeyXml = null;
        m_DataHubRsa = null;
      }
      #endregion // Static Methods

      #region Private Methods
      /// <summary>
      /// Checks three cases in order. If both keys are ready but the host differs from the one the
      /// hub key came from (case-insensitive), a new session is started with the data connection
      /// closed and reset. If both keys are ready and the host matches, the client public key is
      /// encrypted and sent to CreateSession. Otherwise it re-queues itself every
      /// NORMAL_RETRY_INTERVAL until the hub key and the client keys exist.
      /// </summary>
      private void SendKeysToDataHub()
      {
        // Test for host change before asking for DataHub Public Key on startup
        if (IsDataHubPublicKeySet &&
            !string.Equals(DataHubConnectionController.GetCurrentConnectionHost(), 
                           m_DataHubRsaHost, 
                           StringComparison.InvariantCultureIgnoreCase))
        {
          DataHubConnectionController.Instance.StartNewHttpSession(true, true, "Host changed");
        }
        else if (IsDataHubPublicKeySet &&
                 m_WebViewRsaKeysGenerated)
        {
          Trace.TraceVerbose("Requesting new secure DataHub session (via SendKeysToDataHub).", true);

          // Communicate with the server
          var encrypted = EncodeAndEncryptWithDataHubPublicKey(m_WebViewRsa.ToXmlString(false));
          // Sends the encrypted key, the previous session id (an empty GUID when there is none), a
          // fixed client tag and the app's major.minor version.
          var parms = string.Format("wvpk={0}&originalsid={1}&client={2}&version={3}",
                  encrypted,
                  DataHubConnectionController.Instance.OriginalHttpSessionId,
                  "DTWV",
                  VersionHelper.GetVersionMajorMinor(VersionHelper.AppVersion)
                );
          DataHubConnectionController.ReadXMLFromURL("Security/CreateSession.dhreq", parms, ReceivedInitializeDataHubSessionResponse);
        }
        else
        {
          var msg = string.Format("IsDataHubPublicKeySet={0}, WebViewRsaKeysGenerated={1}", IsDataHubPublicKeySet, m_WebViewRsaKeysGenerated);
          DataHubConnectionController.Instance.SayInfo("Waiting to start key exchange: " + msg);
          // Keeps retrying with no limit. AttemptLogin's timer gives up on the login itself after
          // 30 seconds.
          StaticDispatcher.BeginInvokeWithDelay(DataHubConnectionController.NORMAL_RETRY_INTERVAL, new MethodInvokerWithNoArguments(SendKeysToDataHub));
        }
      }

      /// <summary>
      /// The AuthenticationHandshake has completed, we are now ready to make valid requests to the 
      /// DataHub server.
      /// </summary>
      /// <param name="result"></param>
      private void ReceivedInitializeDataHubSessionResponse(object sender,
                                                            string result,
                                                            HttpStatusCode statusCode,
                                                            object userdata)
      {
        if (statusCode == HttpStatusCode.OK)
        {
          ProcessAuthenticationHandshake(result);
        }
        else
        {
          DataHubConnectionController.Instance.SayWarning("Failed to complete the Authentication Handshake: " + statusCode.ToString());
          StaticDispatcher.BeginInvokeWithDelay(DataHubConnectionController.NORMAL_RETRY_INTERVAL, new MethodInvokerWithNoArguments(SendKeysToDataHub));
        }
      }


      /// <summary>
      /// Handles DataHub response to the Authentication Handshake on startup.
      /// </summary>
      /// <param name="result"></param>
      private void ProcessAuthenticationHandshake(string result)
      {
        // Every check below runs, but only the first failure's message is kept, so one reply can
        // fail several checks and still show a single message. An empty reply ends the login
        // attempt without any message.
        if (string.IsNullOrEmpty( result ))
        {
          DataHubConnectionController.Instance.EndLoginAttempt();
          return;
        }

        // Builds the Web Launch Page link, appended to version and error messages, from IsSsl,
        // Host and WebPort.
        var host = DataHubConnectionController.Instance.IsSsl ? "https" : "http";
        var uriBuilder = new UriBuilder(host, DataHubConnectionController.Instance.Host, DataHubConnectionController.Instance.WebPort);

        var msgFormat = "\nYou may be able to target a different host server or, for the selected host, you can launch the correct version of this application from the Web Launch Page:\n\t• [a href='{0}']{0}[/a]";
        var msg = string.Format(msgFormat, uriBuilder.ToString());

        var reqError = SerializationHelper.DeserializeObject<RequestError>(result);

        // Either a text reply beginning "(error " or a serialized RequestError ends the attempt.
        // The RequestError message is shown when there is one; otherwise the raw reply is shown.
        if (result.StartsWith("(error ") || reqError != null)
        {
          var message = string.Format("{0}\n{1}", reqError != null ? reqError.Message : result, msg);
          DataHubConnectionController.Instance.SayError(message);
          DataHubConnectionController.Instance.EndLoginAttempt();
          return;
        }

        try
        {
          // Removes any x:Class attribute so the XAML loader can create the response object
          // without looking for a code-behind class.
          result = Regex.Replace(result, "x:Class=[\"][^\"]*[\"]", "");
          var sessionHandshakeResponse = (SessionHandshakeResponse)Valrotia.Helper.NewXamlHelper.Load(result);
          if (sessionHandshakeResponse != null)
          {
            DataHubConnectionController.Instance.SayInfo("SessionHandshakeResponse received.");

            bool hasError = false;
            string firstErrorMessage = null;

            // Reset before the checks, so a failure below leaves the handshake marked incomplete.
            IsHandshakeComplete = false;
            ServerVersion = sessionHandshakeResponse.ServerVersion;

            // A server whose major.minor version is below 9.1 is refused. The message includes the
            // server version in brackets only when one was sent.
            if (VersionHelper.GetVersionMajorMinor(sessionHandshakeResponse.ServerVersion) < 9.1)
            {
              hasError = true;
              if (firstErrorMessage == null)
              {
                var sp = !string.IsNullOrEmpty(sessionHandshakeResponse.ServerVersion) ? string.Format(" ({0})", sessionHandshakeResponse.ServerVersion) : null;
                firstErrorMessage = string.Format("The version of the server{0} is not compatible with the version of this application ({1:0.0}).\n{2}",
                  sp,
                  VersionHelper.GetVersionMajorMinor(VersionHelper.AppVersion),
                  msg);
              }
            }

            // Cleared first, so an id that does not parse leaves Guid.Empty, which the next check
            // treats as an error.
            Session.SessionId = Guid.Empty;
            Guid sessionId;
            if (Guid.TryParse(sessionHandshakeResponse.SessionId, out sessionId))
            {
              Session.SessionId = sessionId;
            }

            if (Session.SessionId == Guid.Empty)
            {
              hasError = true;
              if (firstErrorMessage == null)
              {
                firstErrorMessage = "Error with SessionHandshakeResponse (SessionId not set).";
              }
            }

            // A blank address is an error. Otherwise the address is kept, because each security
            // token includes it.
            if (string.IsNullOrWhiteSpace(sessionHandshakeResponse.IPAddress))
            {
              hasError = true;
              if (firstErrorMessage == null)
              {
                firstErrorMessage = "Error with SessionHandshakeResponse (IPAddress not set).";
              }
            }
            else
            {
              Session.IPAddress = sessionHandshakeResponse.IPAddress;
            }

            // This value may not be set when the session is first created.
            Session.OriginalSessionId = Guid.Empty;
            // When parsing fails the id stays empty and the fallback below uses SessionId, so for
            // a first session both ids end up equal.
            Guid originalSessionId;
            if (Guid.TryParse(sessionHandshakeResponse.OriginalSessionId, out originalSessionId))
            {
              Session.OriginalSessionId = originalSessionId;
            }

            // If the originalSessionId is unset, then the current SessionId must serve as the OriginalSessionId.
            if (Session.OriginalSessionId == Guid.Empty)
            {
              Session.OriginalSessionId = Session.SessionId;
            }

            // The key and the IV are both required. If either is missing, the handshake fails.
            if (string.IsNullOrWhiteSpace(sessionHandshakeResponse.SKey) ||
                string.IsNullOrWhiteSpace(sessionHandshakeResponse.SIV))
            {
              hasError = true;
              if (firstErrorMessage == null)
              {
                firstErrorMessage = "Error with SessionHandshakeResponse (encryption key not set).";
              }
            }
            else if (!this.bypassEncryptionHandshake)
            {
              // The hub sends the AES key and IV in Base64, each encrypted to the client's public
              // key. They are decrypted with the private key using OAEP padding, which the true
              // argument selects.
              m_SessionKey = new AesManaged();
              byte[] encryptedKey = Convert.FromBase64String(sessionHandshakeResponse.SKey);
              byte[] encryptedIV = Convert.FromBase64String(sessionHandshakeResponse.SIV);
              m_SessionKey.Key = m_WebViewRsa.Decrypt(encryptedKey, true);
              m_SessionKey.IV = m_WebViewRsa.Decrypt(encryptedIV, true);
            }

            // m_SessionKey will be null when bypassing encryption handshake.
            if (!this.bypassEncryptionHandshake && 
                m_SessionKey != null && 
                !string.IsNullOrEmpty(sessionHandshakeResponse.TestData))
            {
              // Decrypts the sample with the new key and compares it to a fixed phrase. The
              // outcome is only reported; it does not set hasError.
              var decoded = Convert.FromBase64String(sessionHandshakeResponse.TestData);
              var testdata = m_SessionKey.CreateDecryptor().TransformFinalBlock(decoded, 0, decoded.Length);

              if (Encoding.UTF8.GetString(testdata, 0, testdata.Length).Equals("Hello World!"))
              {
                DataHubConnectionController.Instance.SayInfo("SessionHandshakeResponse test data match confirmed.");
              }
              else
              {
                DataHubConnectionController.Instance.SayError("SessionHandshakeResponse test data mismatch.");
              }
            }

            // Only now is the result applied. Errors end the login attempt; success marks the
            // handshake complete and raises the event, and AttemptLogin's timer also picks up the
            // change by polling.
            if (hasError)
            {
              DataHubConnectionController.Instance.SayError(firstErrorMessage);
              DataHubConnectionController.Instance.EndLoginAttempt();
            }
            else
            {
              DataHubConnectionController.Instance.SayInfo(string.Format("SessionId received ({0} [{1}]).",
                Session.SessionId, Session.IPAddress));
              IsHandshakeComplete = true;
              if (AuthenticationHandshakeComplete != null)
              {
                AuthenticationHandshakeComplete(DataHubConnectionController.Instance, EventArgs.Empty);
              }
            }
          }
          else
          {
            // A null load result only reports an error and leaves the handshake incomplete, so
            // AttemptLogin's timer ends the attempt after 30 seconds.
            DataHubConnectionController.Instance.SayError(ResourceManagerHelper.GetResourceTextString("Error with AuthenticationHandshakeResponse."));
          }
        }
        catch (Exception ex)
        {
          string msg2 = ex.Message;
          // A reply starting with "The remote" is transport error text and is shown whole.
          // Anything else shows the exception message plus up to 80 characters of the reply,
          // followed by "..." when cut, so a 200-character reply shows its first 80.
          if (result.StartsWith("The remote", StringComparison.Ordinal))
          {
            msg2 = result;
          }
          else
          {
            const int max_msg_size = 80;  // limit the size of returned data to fewer the max.
            msg2 = string.Concat(msg2, "\nWith input:\n", result.Substring(0, Math.Min(max_msg_size, result.Length)), (result.Length > max_msg_size) ? "..." : "");
          }

          DataHubConnectionController.Instance.SayError("AuthenticationHandshakeResponse generated an Exception.\n" + msg2);
          DataHubConnectionController.Instance.EndLoginAttempt();
        }
      }

      /// <summary>
      /// UTF-8 encodes the data, encrypts it with the hub public key using OAEP, then Base64 and
      /// URL encodes it so it can sit in a form parameter. Returns null on any failure.
      /// </summary>
      private static string EncodeAndEncryptWithDataHubPublicKey(string data)
      {
        string encodedSecretKey = null;
        try
        {
          var encodedData = Encoding.UTF8.GetBytes(data);
          var encryptedData = m_DataHubRsa.Encrypt(encodedData, true);
          encodedSecretKey = Valrotia.Helper.StringFunctions.UrlEncode(Convert.ToBase64String(encryptedData, 0, encryptedData.Length));
        }
        catch
        {
        }

        return encodedSecretKey;
      }

      /// <summary>
      /// Decrypts with the session AES key. The plaintext must be exactly 16 bytes or the Guid
      /// constructor throws.
      /// </summary>
      public Guid DecryptDataHubSessionId(string encryptedSessionId)
      {
        var transformer = m_SessionKey.CreateDecryptor();
        var tesiObj = Convert.FromBase64String(encryptedSessionId);
        var returnbyte = transformer.TransformFinalBlock(tesiObj, 0, tesiObj.Length);
        return new Guid(returnbyte);
      }

      /// <summary>
      /// Converts UTF-8 text to AES ciphertext under the session key and returns it as Base64.
      /// Needs a finished handshake.
      /// </summary>
      public string EncryptWithSessionKey(string text)
      {
        var plaintext = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(m_SessionKey.CreateEncryptor().TransformFinalBlock(plaintext, 0, plaintext.Length));
      }

      /// <summary>
      /// Reverses EncryptWithSessionKey: Base64, then AES, then UTF-8. Malformed Base64 or padding
      /// throws.
      /// </summary>
      public string DecryptWithSessionKey(string text)
      {
        var encrypted = Convert.FromBase64String(text);
        var plaintext = m_SessionKey.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
        return Encoding.UTF8.GetString(plaintext, 0, plaintext.Length);
      }

      /// <summary>
      /// Verifies that HTTP headers are set once the secured handshake is complete.  This is a sanity
      /// force test to make sure headers are able to be created on all requests.
      /// </summary>
      public static void CheckSessionAndSecurityHttpHeaders()
      {
        // Sends no userdata. Only a failure is reported, through
        // ReceivedSessionAndSecurityHttpHeadersResponse.
        DataHubConnectionController.ReadXMLFromURL("Security/CheckSessionAndSecurityHttpHeaders.dhreq", null, ReceivedSessionAndSecurityHttpHeadersResponse);
      }

      private static void ReceivedSessionAndSecurityHttpHeadersResponse(object sender,
                                                                        string result,
                                                                        HttpStatusCode statusCode,
                                                                        object userdata)
      {
        if (statusCode != HttpStatusCode.OK)
        {
          DataHubConnectionController.Instance.SayError("Failed to complete the Header check: " + statusCode.ToString());
        }
      }

      #endregion // Private Methods
      #region Security Token

      /// <summary>
      /// Each call uses up one transaction number, so a request should take exactly one token.
      /// </summary>
      public string GetNextSecurityToken()
      {
        return m_SecurityTokenGenerator.GetNextToken();
      }

      private SecurityTokenGenerator m_SecurityTokenGenerator;

      /// <summary>
      /// Tokens work with Session to prevent playback attacks.
      /// </summary>
      private class SecurityTokenGenerator
      {
        public WebViewSession Session { get; private set; }
        /// <summary>
        /// Starts at 0 for each generator, so the first token carries 1. A new session gets a new
        /// generator and the count starts over.
        /// </summary>
        public long LastTransactionId;

        internal SecurityTokenGenerator(WebViewSession session)
        {
          Session = session;
        }

        public string GetNextToken()
        {
          // Format "<SessionId>#<IPAddress>#<n>", with n going 1, 2, 3 on successive calls. The
          // caller encrypts the token before sending it.
          return string.Format("{0}#{1}#{2}", Session.SessionId, Session.IPAddress, ++LastTransactionId);
        }
      }
      #endregion // Security Token
    }
    #endregion // Reference Types

    #region Constructors

    /// <summary>
    /// Private so only CreateInstance can make controllers. It watches base property changes to
    /// re-check settings and forwards the base connection events to read-queue subscribers.
    /// </summary>
    private DataHubConnectionController()
      : base()
    {
      base.PropertyChanged += new PropertyChangedEventHandler(DataConnection_PropertyChanged);
      // No domains to register yet: MakeConnection reads the list when it connects.
      SetValue(DomainsProperty, new System.Collections.ObjectModel.ObservableCollection<Domain>());
      base.ConnectionSucceeded += DataConnection_ConnectionSucceeded;
      base.ConnectionFailed += DataConnection_ConnectionFailed;
    }

    /// <summary>
    /// Replaces any previous controller. The old one's connection is ended and its session reset
    /// with the data connection closed before the new controller is published through Instance.
    /// </summary>
    public static DataHubConnectionController CreateInstance()
    {
      if (m_DataHubConnectionControllerInstance != null)
      {
        m_DataHubConnectionControllerInstance.TerminateConnection();
        m_DataHubConnectionControllerInstance.ResetHttpSession(false, DataConnectionAction.CloseOnly);
        m_DataHubConnectionControllerInstance = null;
      }

      return m_DataHubConnectionControllerInstance = new DataHubConnectionController();
    }

    #endregion // Constructors

    #region Static Properties

    public static DataHubConnectionController Instance
    {
      get { return DataHubConnectionController.m_DataHubConnectionControllerInstance; }
    }

    /// <summary>
    /// Builds the page URI on localhost at the current WebPort. If that throws, for instance with
    /// no Instance yet, it logs and returns the last URI built, which is null the first time.
    /// </summary>
    public static Uri GetApplicationHostSource()
    {
      try
      {
        m_ApplicationHostSource = new Uri(
              string.Format("http://localhost:{0}/DotNet/DataHubWebView.asp", Instance.WebPort)
          );
      }
      catch (Exception ex)
      {
        string exceptionMsg = string.Format(@"Unexpected failure trying to access Host. {0}", ex.Message);
        Trace.TraceWarning(exceptionMsg);
        Trace.TraceError(exceptionMsg, false);
      }

      return m_ApplicationHostSource;
    }

    #endregion // Static Properties

    #region Data Connection

    private DataHubConnection m_DataHubConnection;
    private string m_PreviousHost;

    /// <summary>
    /// Throws on null. Makes this controller the view's data context, normalizes the settings
    /// without scheduling a reset, then resets immediately.
    /// </summary>
    public void AttachDataHubConnection(DataHubConnection dhc)
    {
      m_DataHubConnection = dhc ?? throw new ArgumentNullException("dhc", "DataHubConnection cannot be null");
      dhc.DataContext = this;

      CheckConnectionSettings(false);
      ResetDataConnection();
    }

    /// <summary>
    /// Cancels any delayed reset first, so a timer cannot fire a second reset right after this one.
    /// </summary>
    private void ResetDataConnection()
    {
      CancelDelayedResetConnection();

      ResetAndInitialize();
    }

    /// <summary>
    /// Settings saved for each host, keyed case-insensitively. Created on demand by
    /// SaveConnectionSettingsForHost or by the SerializedHostConnectionSettings setter.
    /// </summary>
    private Dictionary<string, DataConnectionSettings> m_ConnectionSettingsByHost;

    /// <summary>
    /// Milliseconds (5 s) between retries of the key exchange, content lists, user settings and the
    /// server checks.
    /// </summary>
    private const int NORMAL_RETRY_INTERVAL = 5000;

    /// <summary>
    /// A change to any port, security or transport setting re-checks the settings and may schedule
    /// a delayed reset. A host change first saves the settings under the previous host and loads
    /// any saved for the new one, so each host keeps its own ports and flags.
    /// </summary>
    private void DataConnection_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "IsWebHttps":
        case "AcceptUntrustedCert":
        case "IsSsl":
        case "WebPort":
        case "Port":
        case "IsWebSocket":
          CheckConnectionSettings(true);
          break;
        case "Host":
          SaveConnectionSettingsForHost(m_PreviousHost);
          m_PreviousHost = Host;
          LoadConnectionSettingsForHost(Host);
          CheckConnectionSettings(true);
          break;
      }
    }

    /// <summary>
    /// Separator used by RecentHostsAsDelimited for both joining and splitting.
    /// </summary>
    private const string m_RecentHostsDelimiter = "|";

    public bool EnableHeartbeatTimer
    {
      get { return m_EnableHeartbeatTimer; }
      set
      {
        if (m_EnableHeartbeatTimer == value) { return; }

        m_EnableHeartbeatTimer = value;
        NotifyPropertyChanged(DATACONNECTION.EnableHeartbeatTimer);
      }
    }
    private bool m_EnableHeartbeatTimer = true;

    /// <summary>
    /// Null until a session exists and its handshake reply has supplied a version.
    /// </summary>
    public string ServerVersion
    {
      get { return HttpSession?.SecureHandshake?.ServerVersion; }
    }

    /// <summary>
    /// Skips null and any name Uri.CheckHostName rejects, so such input never becomes a key.
    /// Creates the entry on first use, then copies the six current settings into it.
    /// </summary>
    private void SaveConnectionSettingsForHost(string host)
    {
      if (host != null && Uri.CheckHostName(host) != UriHostNameType.Unknown)
      {
        if (m_ConnectionSettingsByHost == null)
        {
          m_ConnectionSettingsByHost = new Dictionary<string, DataConnectionSettings>(StringComparer.InvariantCultureIgnoreCase);
        }

        if (!m_ConnectionSettingsByHost.ContainsKey(host))
          m_ConnectionSettingsByHost.Add(host, new DataConnectionSettings { Host = host });

        var settings = m_ConnectionSettingsByHost[host];
        settings.WebPort = WebPort;
        settings.Port = Port;
        settings.IsWebHttps = IsWebHttps;
        settings.IsSsl = IsSsl;
        settings.IsWebSocket = IsWebSocket;
        settings.AcceptUntrustedCert = AcceptUntrustedCert;
      }
    }

    /// <summary>
    /// Does nothing for a host with no saved entry, which leaves the current settings in place.
    /// </summary>
    private void LoadConnectionSettingsForHost(string host)
    {
      if ((m_ConnectionSettingsByHost != null) && m_ConnectionSettingsByHost.ContainsKey(host))
      {
        var settings = m_ConnectionSettingsByHost[host];
        WebPort = settings.WebPort;
        Port = settings.Port;
        IsWebHttps = settings.IsWebHttps;
        IsSsl = settings.IsSsl;
        IsWebSocket = settings.IsWebSocket;
        AcceptUntrustedCert = settings.AcceptUntrustedCert;
      }
    }

    public void CheckConnectionSettings()
    {
      CheckConnectionSettings(false);
    }

    /// <summary>
    /// 0 when free and 1 while CheckConnectionSettings runs.
    /// </summary>
    private int m_CheckConnectionSettingsInterlock = 0;

    /// <summary>
    /// With the interlock, a call made while another is running returns at once. The property sets
    /// below raise PropertyChanged, which calls back in here; those nested calls are dropped, so
    /// only the outer call's resetConnectionIfOkay counts.
    /// </summary>
    private void CheckConnectionSettings(bool resetConnectionIfOkay)
    {
      if (Interlocked.Exchange(ref m_CheckConnectionSettingsInterlock, 1) == 0)
      {
        try
        {
          CancelDelayedResetConnection();

          // Out-of-range web ports (zero, negative or above 65535) fall back to 443 or 80
          // depending on IsWebHttps; for example 0 with IsWebHttps false becomes 80.
          if ((WebPort <= 0) || (WebPort > UInt16.MaxValue))
          {
            WebPort = IsWebHttps ? 443 : 80;
          }

          if ((Port <= 0) || (Port > UInt16.MaxValue))
          {
            // Out-of-range data ports fall back to 4503 with IsSsl and to 4502 without it.
            Port = IsSsl ? 4503 : 4502;
          }

          // Keeps the standard web port in line with the scheme: 80 with IsWebHttps becomes 443,
          // and 443 without it becomes 80. Any other port number is left alone.
          if ((IsWebHttps) && (WebPort == 80))
          {
            WebPort = 443;
          }
          else if ((!IsWebHttps) && (WebPort == 443))
          {
            WebPort = 80;
          }

          // Applies the same swap to the data port: with IsSsl, 4502 becomes 4503, and without it
          // 4503 becomes 4502.
          if ((IsSsl) && (Port == 4502))
          {
            Port = 4503;
          }
          else if ((!IsSsl) && (Port == 4503))
          {
            Port = 4502;
          }

          // Switches WebSocket mode off on platforms without support, so it never stays selected
          // there.
          if ((IsWebSocket) && (!SupportsWebSockets))
          {
            IsWebSocket = false;
          }

          // Over WebSockets the data connection uses the web port and scheme. For example, WebPort
          // 8443 with IsWebHttps true forces Port to 8443 and IsSsl to true.
          if (IsWebSocket)
          {
            if (Port != WebPort)
            {
              Port = WebPort;
            }

            if (IsSsl != IsWebHttps)
            {
              IsSsl = IsWebHttps;
            }
          }

          // Valid when the host name is recognized and both ports are positive. A reset can be
          // scheduled only in that case.
          ConnectionSettingsAreOkay = Uri.CheckHostName(Host) != UriHostNameType.Unknown && WebPort > 0 && Port > 0;

          if ((resetConnectionIfOkay) && (ConnectionSettingsAreOkay))
          {
            RunDelayedResetConnection();
          }
        }
        finally
        {
          Interlocked.Exchange(ref m_CheckConnectionSettingsInterlock, 0);
        }
      }
    }

    /// <summary>
    /// Controls how ResetConnection and RunDelayedResetConnection respond: Normal resets at once,
    /// Ignore drops the request, and Delay schedules it.
    /// </summary>
    public enum ResetConnectionTreatmentType
    {
      Normal,
      Ignore,
      Delay
    }

    public ResetConnectionTreatmentType ResetConnectionTreatment = ResetConnectionTreatmentType.Normal;

    /// <summary>
    /// Guards RunDelayedResetConnection the same way m_CheckConnectionSettingsInterlock guards the
    /// settings check.
    /// </summary>
    private int m_DelayedResetConnectionInterlock = 0;
    private Timer m_DelayedResetConnectionTimer;

    /// <summary>
    /// Debounces resets. Each call restarts a one-shot timer of AutoTryConnectionDelay (3 s), so
    /// several quick settings changes end in a single ResetConnection, run on the root visual's
    /// dispatcher. Nothing is scheduled under Ignore treatment or while AutoTryConnection is off.
    /// </summary>
    private void RunDelayedResetConnection()
    {
      if (ResetConnectionTreatment == ResetConnectionTreatmentType.Ignore)
      {
        return;
      }

      if (Interlocked.Exchange(ref m_DelayedResetConnectionInterlock, 1) == 0)
      {
        try
        {
          if (AutoTryConnection)
          {
            // Update the result is Testing only when there is no already an other test in progress.
            if (ConnectionSettingsResult != ConnectionResult.Testing)
              ConnectionSettingsResult = ConnectionResult.TestPending;

            if (m_DelayedResetConnectionTimer == null)
            {
              // Created once and reused. Dispatcher.Invoke blocks the timer thread until
              // ResetConnection has finished on the UI thread.
              m_DelayedResetConnectionTimer = new Timer(_ => Valrotia.Helper.Extensions.RootVisual.Dispatcher.Invoke(new Action(ResetConnection)));
            }

            // Fires once after the delay and is never periodic; a later call pushes the due time
            // back.
            m_DelayedResetConnectionTimer.Change(AutoTryConnectionDelay, Timeout.Infinite);
          }
        }
        finally
        {
          Interlocked.Exchange(ref m_DelayedResetConnectionInterlock, 0);
        }
      }
    }

    /// <summary>
    /// Stops a scheduled reset without disposing the timer, so RunDelayedResetConnection can start
    /// it again.
    /// </summary>
    private void CancelDelayedResetConnection()
    {
      if (m_DelayedResetConnectionTimer != null)
      {
        m_DelayedResetConnectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
      }
    }

    /// <summary>
    /// Period in milliseconds (30 s) of the retry timer. A value of zero or less turns retries off
    /// in ShouldAutoRetryFailedConnection.
    /// </summary>
    private int m_AutoRetryFailedConnectionDelay = 30000;
    private Timer m_AutoRetryFailedConnectionTimer;

    /// <summary>
    /// Timer tick. It schedules a delayed reset while retries are still wanted and otherwise stops
    /// the timer.
    /// </summary>
    private void RunAutoRetryFailedConnection()
    {
      if (ShouldAutoRetryFailedConnection())
      {
        RunDelayedResetConnection();
      }
      else
      {
        CancelAutoRetryFailedConnection();
      }
    }

    /// <summary>
    /// Retries only before the initial login completes and only while the delay is positive. In
    /// that case an Error result always retries, and an OK result retries unless custom branding is
    /// loaded. A missing main page or view model gives false.
    /// </summary>
    private bool ShouldAutoRetryFailedConnection()
    {
      var mainPage = (Valrotia.Helper.Extensions.RootVisual as IWebViewMain);

      if (mainPage?.ViewModel?.InitialLoginIsComplete == false && // Initial Login is not completed (applicationstart.xml not loaded)
          AutoRetryFailedConnectionDelay > 0)
      {
        if (m_ConnectionSettingsResult == ConnectionResult.Error)
        {
          return true;
        }
        else
        {
          var isCustomBranding = mainPage?.ViewModel?.BrandingData?.IsDefaultBranding == false;

          if (m_ConnectionSettingsResult == ConnectionResult.OK && !isCustomBranding)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Stops the periodic timer without disposing it; the ConnectionSettingsResult setter restarts
    /// it through Change.
    /// </summary>
    private void CancelAutoRetryFailedConnection()
    {
      if (m_AutoRetryFailedConnectionTimer != null)
      {
        m_AutoRetryFailedConnectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
      }
    }


    public string CapsLockWarningText
    {
      get { return m_CapsLockWarningText; }
      set
      {
        if (string.Equals(m_CapsLockWarningText, value, StringComparison.Ordinal)) { return; }

        m_CapsLockWarningText = value;
        NotifyPropertyChanged(DATACONNECTION.CapsLockWarningText);
      }
    }
    private string m_CapsLockWarningText = "Warning: CAPS LOCK is on";

    /// <summary>
    /// What the last server availability test got back: empty when the server answered, else its
    /// reply, for the connection settings to show.
    /// </summary>
    public string InfoMessage
    {
      get { return m_InfoMessage; }
      set
      {
        if (string.Equals(m_InfoMessage, value, StringComparison.Ordinal)) { return; }

        m_InfoMessage = value;
        NotifyPropertyChanged("InfoMessage");
      }
    }
    private string m_InfoMessage;

    public Visibility CapsLockWarningVisibility
    {
      get { return m_CapsLockWarningVisibility; }
      set
      {
        if (m_CapsLockWarningVisibility == value) { return; }

        m_CapsLockWarningVisibility = value;
        NotifyPropertyChanged(DATACONNECTION.CapsLockWarningVisibility);
      }
    }
    private Visibility m_CapsLockWarningVisibility = Visibility.Collapsed;


    public string CapsLockWarningImageSource
    {
      get { return m_CapsLockWarningImageSource; }
      set
      {
        if (string.Equals(m_CapsLockWarningImageSource, value, StringComparison.Ordinal)) { return; }

        m_CapsLockWarningImageSource = value;
        NotifyPropertyChanged(DATACONNECTION.CapsLockWarningImageSource);
      }
    }
    private string m_CapsLockWarningImageSource = "/Icons/32/Warning.png";

    /// <summary>
    /// Organization can be edited only in the cloud configuration; elsewhere it is fixed.
    /// </summary>
    public bool IsOrganizationEditable
    {
      get { return IsAppRunningCloudConfiguration; }
    }

    /// <summary>
    /// True when the login form holds every credential a login needs: the user name, the password
    /// and, where the organization is asked for, the organization.
    /// </summary>
    public bool AreAllRequiredCredentialsSet()
    {
      return !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password) && (!IsOrganizationEditable || !string.IsNullOrEmpty(Organization));
    }

    public bool IsAppRunningFileManager
    {
      get { return __IsAppRunningFileManager; }
      set
      {
        if (__IsAppRunningFileManager == value) { return; }


        __IsAppRunningFileManager = value;
        NotifyPropertyChanged(DATACONNECTION.IsAppRunningFileManager);
      }
    }
    private bool __IsAppRunningFileManager = false;

    public bool IsAppRunningCloudConfiguration
    {
      get { return __IsAppRunningCloudConfiguration; }
      set
      {
        if (__IsAppRunningCloudConfiguration == value) { return; }

        __IsAppRunningCloudConfiguration = value;
        // Also raises IsOrganizationEditable, because that property reads this one.
        NotifyPropertyChanged(DATACONNECTION.IsOrganizationEditable);
        NotifyPropertyChanged(DATACONNECTION.IsAppRunningCloudConfiguration);
      }
    }
    private bool __IsAppRunningCloudConfiguration = false;

    /// <summary>
    /// Switch for scheduling delayed resets. While false, RunDelayedResetConnection does nothing.
    /// </summary>
    private bool AutoTryConnection
    {
      get { return m_AutoTryConnection; }
      set
      {
        if (m_AutoTryConnection == value) { return; }

        m_AutoTryConnection = value;
        NotifyPropertyChanged(DATACONNECTION.AutoTryConnection);
      }
    }
    private bool m_AutoTryConnection = true;

    /// <summary>
    /// Milliseconds (3 s) the delayed reset waits after the most recent settings change.
    /// </summary>
    private int AutoTryConnectionDelay
    {
      get { return m_AutoTryConnectionDelay; }
      set
      {
        if (m_AutoTryConnectionDelay == value) { return; }

        m_AutoTryConnectionDelay = value;
        NotifyPropertyChanged(DATACONNECTION.AutoTryConnectionDelay);
      }
    }
    private int m_AutoTryConnectionDelay = 3000;

    private int AutoRetryFailedConnectionDelay
    {
      get { return m_AutoRetryFailedConnectionDelay; }
      set
      {
        if (m_AutoRetryFailedConnectionDelay == value) { return; }

        m_AutoRetryFailedConnectionDelay = value;
        NotifyPropertyChanged(DATACONNECTION.AutoRetryFailedConnectionDelay);
      }
    }

    public bool SupportsWebSockets
    {
      get { return m_SupportsWebSockets; }
      set
      {
        if (m_SupportsWebSockets == value) { return; }

        m_SupportsWebSockets = value;
        NotifyPropertyChanged(DATACONNECTION.SupportsWebSockets);
      }
    }
    /// <summary>
    /// Seeded from the OS check. While false, CheckConnectionSettings turns IsWebSocket off.
    /// </summary>
    private bool m_SupportsWebSockets = SupportsWebSockets_default;

    public string SupportsWebSocketsReason
    {
      get { return m_SupportsWebSocketsReason; }
      set
      {
        if (string.Equals(m_SupportsWebSocketsReason, value, StringComparison.Ordinal)) { return; }

        m_SupportsWebSocketsReason = value;
        NotifyPropertyChanged(DATACONNECTION.SupportsWebSocketsReason);
      }
    }
    private string m_SupportsWebSocketsReason = SupportsWebSocketsReason_default;

    public List<string> RecentHosts
    {
      get { return m_RecentHosts; }
      set
      {
        // Compares references, so assigning a new list holding the same hosts still raises both
        // notifications.
        if (object.Equals(m_RecentHosts, value))
        {
          return;
        }

        m_RecentHosts = value;
        // The delimited form is derived from the list, so both names are raised.
        NotifyPropertyChanged(DATACONNECTION.RecentHostsAsDelimited);
        NotifyPropertyChanged(DATACONNECTION.RecentHosts);
      }
    }
    private List<string> m_RecentHosts = new List<string>();

    public string RecentHostsAsDelimited
    {
      // Skips empty entries: the list localhost, "", a reads as "localhost|a". A null list reads
      // as an empty string.
      get { return RecentHosts == null ? string.Empty : string.Join(m_RecentHostsDelimiter, RecentHosts.Where(x => !string.IsNullOrEmpty(x))); }
      set
      {
        if (string.Equals(RecentHostsAsDelimited, value, StringComparison.Ordinal))
        {
          return;
        }

        // Splits on "|" and drops empty parts, removes a "*" entry, and makes sure "localhost" is
        // present, inserting it first when missing. For example "a|*|b" becomes localhost, a, b,
        // which reads back as "localhost|a|b".
        var recentHosts = (value == null ? new List<string>() : value.Split(new[] { m_RecentHostsDelimiter }, StringSplitOptions.RemoveEmptyEntries).ToList());
        if (recentHosts.Contains("*", StringComparer.InvariantCultureIgnoreCase))
        {
          recentHosts.Remove("*");
        }

        if (!recentHosts.Contains("localhost", StringComparer.InvariantCultureIgnoreCase))
        {
          recentHosts.Insert(0, "localhost");
        }

        RecentHosts = recentHosts;

        NotifyPropertyChanged(DATACONNECTION.RecentHostsAsDelimited);
      }
    }

    /// <summary>
    /// XML form of every saved host setting. It reads whatever Serialize produces for the values
    /// array, or for null when nothing has been saved yet.
    /// </summary>
    public string SerializedHostConnectionSettings
    {
      get { return this.Serialize(m_ConnectionSettingsByHost?.Values.ToArray()); }
      set
      {
        // Setting the value the getter already returns is ignored. Any other value rebuilds the
        // dictionary from scratch.
        if (string.Equals(SerializedHostConnectionSettings, value, StringComparison.Ordinal))
        {
          return;
        }

        if (m_ConnectionSettingsByHost == null)
        {
          m_ConnectionSettingsByHost = new Dictionary<string, DataConnectionSettings>(StringComparer.InvariantCultureIgnoreCase);
        }
        else
        {
          m_ConnectionSettingsByHost.Clear();
        }

        var connectionSettingsArray = this.Deserialize<DataConnectionSettings[]>(value);
        // A value that cannot be read deserializes to null and leaves the dictionary empty. Two
        // entries whose hosts differ only by case make Add throw.
        foreach (var dataConnectionSettings in connectionSettingsArray ?? new DataConnectionSettings[0])
        {
          m_ConnectionSettingsByHost.Add(dataConnectionSettings.Host, dataConnectionSettings);
        }

        NotifyPropertyChanged(DATACONNECTION.SerializedHostConnectionSettings);
      }
    }

    public string GetSerializedHostConnectionSettings(string host)
    {
      // Returns the serialized settings for one host, or null when that host has none saved.
      return (m_ConnectionSettingsByHost?.ContainsKey(host) ?? false ? this.Serialize(m_ConnectionSettingsByHost[host]) : null);
    }

    /// <summary>
    /// Adds or replaces one host's settings inside a serialized array without touching this
    /// controller's dictionary. An unreadable array counts as empty, but the single settings value
    /// must deserialize, because its Host is read without a check.
    /// </summary>
    public string MergeHostConnectionSettings(string serializedArrayOfSettings, string serializedSettings)
    {
      var connectionSettingsArray = this.Deserialize<DataConnectionSettings[]>(serializedArrayOfSettings);
      var connectionSettings = this.Deserialize<DataConnectionSettings>(serializedSettings);

      var connectionSettingsByHost = new Dictionary<string, DataConnectionSettings>(StringComparer.InvariantCultureIgnoreCase);
      if (connectionSettingsArray != null)
      {
        foreach (var dataConnectionSettings in connectionSettingsArray)
        {
          connectionSettingsByHost.Add(dataConnectionSettings.Host, dataConnectionSettings);
        }
      }

      if (connectionSettingsByHost.ContainsKey(connectionSettings.Host))
      {
        connectionSettingsByHost[connectionSettings.Host] = connectionSettings;
      }
      else
      {
        connectionSettingsByHost.Add(connectionSettings.Host, connectionSettings);
      }

      return this.Serialize(connectionSettingsByHost.Values.ToArray());
    }

    /// <summary>
    /// Swallows any serialization error and returns whatever was written, which can be empty or cut
    /// short.
    /// </summary>
    private string Serialize<T>(T objectToSerialize)
    {
      var sb = new StringBuilder();

      try
      {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringWriter writer = new StringWriter(sb))
        {
          serializer.Serialize(writer, objectToSerialize);
        }
      }
      catch { }

      return sb.ToString();
    }

    /// <summary>
    /// Returns default(T), null for the arrays and classes used here, when the text is null or not
    /// valid XML. An exception thrown while building the serializer itself is not caught.
    /// </summary>
    private T Deserialize<T>(string serializedObject)
    {
      XmlSerializer serializer = new XmlSerializer(typeof(T));

      try
      {
        using (StringReader reader = new StringReader(serializedObject))
        {
          return (T)serializer.Deserialize(reader);
        }
      }
      catch { }

      return default(T);
    }

    /// <summary>
    /// Assigning a new session also raises ServerVersion and IsSecureHandshakeComplete, which read
    /// through this property.
    /// </summary>
    public WebViewSession HttpSession
    {
      get { return m_HttpSession; }
      private set
      {
        if (object.Equals(m_HttpSession, value)) { return; }

        m_HttpSession = value;
        NotifyPropertyChanged(DATACONNECTION.ServerVersion);
        NotifyPropertyChanged(DATACONNECTION.IsSecureHandshakeComplete);
        NotifyPropertyChanged(DATACONNECTION.HttpSession);
      }
    }
    private WebViewSession m_HttpSession;

    /// <summary>
    /// The session this client held before (its first session), sent with a new session request so
    /// the hub can carry it over; empty when there is none.
    /// </summary>
    public Guid OriginalHttpSessionId { get; private set; }

    /// <summary>
    /// "organization/user" of the signed-in user; null while either part is missing.
    /// </summary>
    public string FullUsername
    {
      get
      {
        if (!(String.IsNullOrEmpty(Organization) || String.IsNullOrEmpty(Username)))
        {
          return Organization + "/" + Username;
        }
        return null;
      }
    }

    public event EventHandler<EventArgs> ConnectionSettingsChanged;

    public event EventHandler<SessionResetEventArgs> HttpSessionReset;

    public event EventHandler<StatusEventArgs> StatusChanged;

    public event EventHandler<StatusEventArgs> ConnectionIntegrityConfirmed;

    public event EventHandler<LoginArgs> LoginSucceeded;

    public event EventHandler<LoginArgs> LoginFailed;

    public event EventHandler<UserProfileArgs> UserProfileLoaded;

    public event EventHandler<PermissionsLoadedArgs> PermissionsFailed;

    public event EventHandler UserPasswordChangeSucceeded;

    public event EventHandler<StatusEventArgs> UserPasswordChangeFailed;

    public event EventHandler<ContentItemListLoadedArgs> ContentItemListLoaded;

    public event EventHandler<ContentItemLoadedArgs> ContentItemLoaded;

    public event EventHandler<PagesLoadedArgs> PagesLoaded;

    public event EventHandler<ControlsLoadedArgs> ControlListLoaded;

    public event EventHandler<UserSettingsLoadedArgs> UserSettingsLoaded;

    public event EventHandler<EventArgs> ContentListRequested;


    /// <summary>
    /// Organization is cleared only when the user can edit it.
    /// </summary>
    public void ClearLoginFormCredentials()
    {
      if (IsOrganizationEditable)
      {
        Organization = null;
      }
      Username = null;
      Password = null;
    }
    public void StartLogin()
    {
      StartLogin_Worker();
    }

    /// <summary>
    /// Stores the password first, then runs the same flow as StartLogin().
    /// </summary>
    public void StartLogin(string password)
    {
      Password = password;
      StartLogin_Worker();
    }

    /// <summary>
    /// Saves the settings under the host only when the last connection test succeeded, so untested
    /// or failing settings are not kept.
    /// </summary>
    private void StartLogin_Worker()
    {
      if (ConnectionSettingsResult == ConnectionResult.OK)
      {
        SaveConnectionSettingsForHost(Host);
      }

      StartNewHttpSession(initialLogin: true, closeDataConnection: false, reason: "Login starting");
    }

    /// <summary>
    /// Normal treatment resets the session, with transition allowed and the data connection closed
    /// and reset, then raises ConnectionSettingsChanged. Delay hands off to
    /// RunDelayedResetConnection, and Ignore does nothing.
    /// </summary>
    public void ResetConnection()
    {
      switch (ResetConnectionTreatment)
      {
        case ResetConnectionTreatmentType.Ignore:
          return;
        case ResetConnectionTreatmentType.Delay:
          RunDelayedResetConnection();
          break;
        case ResetConnectionTreatmentType.Normal:
          ResetHttpSession(true, DataConnectionAction.CloseAndReset);
          if (ConnectionSettingsChanged != null)
          {
            ConnectionSettingsChanged(this, EventArgs.Empty);
          }
          break;
      }
    }

    public bool ConnectionSettingsIsExpanded
    {
      get { return m_ConnectionSettingsIsExpanded; }
      set
      {
        if (m_ConnectionSettingsIsExpanded == value) { return; }

        m_ConnectionSettingsIsExpanded = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsIsExpanded);
      }
    }
    private bool m_ConnectionSettingsIsExpanded;

    /// <summary>
    /// Set by CheckConnectionSettings: true when the host name is recognized and both ports are
    /// positive.
    /// </summary>
    public bool ConnectionSettingsAreOkay
    {
      get { return m_ConnectionSettingsAreOkay; }
      set
      {
        if (m_ConnectionSettingsAreOkay == value) { return; }

        m_ConnectionSettingsAreOkay = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsAreOkay);
      }
    }
    private bool m_ConnectionSettingsAreOkay;

    /// <summary>
    /// Follows ConnectionSettingsResult and is true only while that is OK.
    /// </summary>
    public bool ConnectionSettingsResultIsOkay
    {
      get { return m_ConnectionSettingsResultIsOkay; }
      set
      {
        if (m_ConnectionSettingsResultIsOkay == value) { return; }

        m_ConnectionSettingsResultIsOkay = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsResultIsOkay);
      }
    }
    private bool m_ConnectionSettingsResultIsOkay;

    public string ConnectionSettingsResultDetail
    {
      get { return m_ConnectionSettingsResultDetail; }
      set
      {
        if (string.Equals(m_ConnectionSettingsResultDetail, value, StringComparison.Ordinal)) { return; }

        m_ConnectionSettingsResultDetail = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsResultDetail);
      }
    }
    private string m_ConnectionSettingsResultDetail;

    public string ConnectionSettingsResultImageSource
    {
      get { return m_ConnectionSettingsResultImageSource; }
      set
      {
        if (string.Equals(m_ConnectionSettingsResultImageSource, value, StringComparison.Ordinal)) { return; }

        m_ConnectionSettingsResultImageSource = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsResultImageSource);
      }
    }
    private string m_ConnectionSettingsResultImageSource;

    public bool ConnectionSettingsResultImageIsAnimated
    {
      get { return m_ConnectionSettingsResultImageIsAnimated; }
      set
      {
        if (m_ConnectionSettingsResultImageIsAnimated == value) { return; }

        m_ConnectionSettingsResultImageIsAnimated = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsResultImageIsAnimated);
      }
    }
    private bool m_ConnectionSettingsResultImageIsAnimated;

    public Color ConnectionSettingsResultColor
    {
      get { return m_ConnectionSettingsResultColor; }
      set
      {
        if (Color.Equals(m_ConnectionSettingsResultColor, value)) { return; }

        m_ConnectionSettingsResultColor = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsResultColor);
      }
    }
    private Color m_ConnectionSettingsResultColor;

    /// <summary>
    /// States of the connection test. The ConnectionSettingsResult setter maps each one to an icon,
    /// a color and a detail text.
    /// </summary>
    public enum ConnectionResult
    {
      Unknown,
      TestPending,
      Testing,
      OK,
      Error
    };

    /// <summary>
    /// Written only through ConnectionSettingsResult; ShouldAutoRetryFailedConnection reads the
    /// field directly.
    /// </summary>
    private ConnectionResult m_ConnectionSettingsResult;

    public ConnectionResult ConnectionSettingsResult
    {
      get { return m_ConnectionSettingsResult; }
      set
      {
        if (m_ConnectionSettingsResult == value) { return; }

        m_ConnectionSettingsResult = value;
        NotifyPropertyChanged(DATACONNECTION.ConnectionSettingsResult);

        // The detail starts as the enum name and is replaced in each case below, except OK, which
        // keeps "OK".
        ConnectionSettingsResultIsOkay =
          m_ConnectionSettingsResult == ConnectionResult.OK;
        ConnectionSettingsResultDetail =
          m_ConnectionSettingsResult.ToString();

        switch (m_ConnectionSettingsResult)
        {
          case ConnectionResult.Unknown:
            ConnectionSettingsResultImageSource = "/Icons/32/Question.png";
            ConnectionSettingsResultImageIsAnimated = false;
            ConnectionSettingsResultColor =
              (Color)Application.Current.Resources["ThemeErrorFillColor"];
            ConnectionSettingsResultDetail =
              string.Format(
                "Unknown failure connecting to {0}",
                Host
              );
            break;
          case ConnectionResult.OK:
            ConnectionSettingsResultImageSource = "/Icons/32/Checked.png";
            ConnectionSettingsResultImageIsAnimated = false;
            ConnectionSettingsResultColor = Colors.Transparent;
            break;
          case ConnectionResult.Error:
            ConnectionSettingsResultImageSource = "/Icons/32/Warning.png";
            ConnectionSettingsResultImageIsAnimated = false;
            ConnectionSettingsResultColor =
              (Color)Application.Current.Resources["ThemeErrorFillColor"];
            ConnectionSettingsResultDetail =
              string.Format("Error connecting to {0}", Host);
            break;
          case ConnectionResult.Testing:
            ConnectionSettingsResultImageSource = "/Icons/32/Testing.gif";
            ConnectionSettingsResultImageIsAnimated = true;
            ConnectionSettingsResultColor =
              (Color)Application.Current.Resources["ThemeShadowColor"];
            ConnectionSettingsResultDetail =
              string.Format(
                "Testing connectivity to {0}",
                Host
              );
            break;
          case ConnectionResult.TestPending:
            ConnectionSettingsResultImageSource = "/Icons/32/TestPending.gif";
            ConnectionSettingsResultImageIsAnimated = true;
            ConnectionSettingsResultColor =
              (Color)Application.Current.Resources["ThemeShadowColor"];
            ConnectionSettingsResultDetail =
              string.Format(
                "Pending connectivity test to {0}",
                Host
              );
            break;
          default:
            ConnectionSettingsResultImageSource = null;
            ConnectionSettingsResultImageIsAnimated = false;
            ConnectionSettingsResultColor = Colors.Transparent;
            break;
        }

        // Every change of result decides again whether to retry. When retrying is wanted, the
        // timer is started or restarted with its first tick and its period both set to
        // AutoRetryFailedConnectionDelay (30 s); otherwise it is stopped.
        if (ShouldAutoRetryFailedConnection())
        {
          if (m_AutoRetryFailedConnectionTimer == null)
          {
            m_AutoRetryFailedConnectionTimer = new Timer(
              _ => Valrotia.Helper.Extensions.RootVisual.Dispatcher.Invoke(new Action(RunAutoRetryFailedConnection))
            );
          }

          m_AutoRetryFailedConnectionTimer.Change(
              AutoRetryFailedConnectionDelay,
              AutoRetryFailedConnectionDelay
          );
        }
        else
        {
          CancelAutoRetryFailedConnection();
        }
      }
    }

    /// <summary>
    /// Polls for the end of the key exchange during AttemptLogin. EndLoginAttempt stops it and
    /// clears it.
    /// </summary>
    private Timer m_CheckKeyExchangeCompleteTimer;

    /// <summary>
    /// Starts a new session and awaits the Secure Handshake before proceeding.
    /// </summary>
    private void AttemptLogin(bool initialLogin)
    {
      // A second attempt is refused only while one is running with a session in place. A leftover
      // flag without a session does not block.
      if (m_LoginAttemptInProgress && HttpSession != null)
      {
        Trace.TraceInformation("A login attempt is already in progress.");
        return;
      }

      Trace.TraceInformation(string.Format("Attempting{0}login...", initialLogin ? " initial " : " "));

      m_LoginAttemptInProgress = true;

      // Replacing the session starts a new key exchange, because the WebViewSession constructor
      // creates the SecureHandshake.
      HttpSession = new WebViewSession();
      // Right after construction the handshake cannot be complete yet, so the wait dialog shows
      // unless initialization elements are hidden.
      if (!HttpSession.IsSecureHandshakeComplete &&
          !InitParamSettings.HideInitializationElements)
      {
        var dhCaption = ResourceManagerHelper.GetResourceTextString(initialLogin ? "CAPTION_InitializingSecureSession" : "CAPTION_ReestablishingSecureSession");
        var dhTitle = ResourceManagerHelper.GetResourceTextString("TITLE_PleaseWait");
        AppHelper.GetApplication().RequestWaitDialog(this, dhCaption, dhTitle);
      }

      // Handshake has not been completed yet
      // Login will be processed once the SecureHandshake is complete.
      m_CheckKeyExchangeCompleteTimer = new Timer(AttemptLogin_CheckKeyExchangeComplete, DateTime.Now, dueTime: 0, period: 1000);
    }

    private void SecureHandshake_Complete(object sender, EventArgs e)
    {
      Trace.TraceVerbose("Secure handshake is complete.");
    }

    /// <summary>
    /// Keeps ticks from overlapping when one takes longer than the 1-second period.
    /// </summary>
    private int m_AttemptLoginInterlock = 0;

    /// <summary>
    /// Runs on the timer thread once a second, with the start time as state. It ends the attempt
    /// when the session is gone, queues AttemptLogin_Worker once the handshake completes, or queues
    /// AttemptLogin_KeyExchangeFailed after 30 seconds. The chosen action runs on the UI
    /// dispatcher.
    /// </summary>
    private void AttemptLogin_CheckKeyExchangeComplete(object startTime)
    {
      if (Interlocked.Exchange(ref m_AttemptLoginInterlock, 1) == 0)
      {
        Trace.TraceVerbose("Checking key exchange status...");
        Action actionToPerform = null;
        // A null timer means EndLoginAttempt has already run, so a tick still in flight does
        // nothing.
        if (m_CheckKeyExchangeCompleteTimer != null)
        {
          if (HttpSession == null)
          {
            EndLoginAttempt();
          }
          else if (HttpSession?.SecureHandshake?.IsHandshakeComplete == true)
          {
            Trace.TraceVerbose("Handshake is complete...attempting login.");
            actionToPerform = AttemptLogin_Worker;
            EndLoginAttempt();
          }
          else if (startTime is DateTime &&
             DateTime.Now - (DateTime)startTime >= new TimeSpan(0, 0, 30))
          {
            Trace.TraceVerbose("Key exchange failed to generate RSA keys within allotted time.");
            actionToPerform = AttemptLogin_KeyExchangeFailed;
            EndLoginAttempt();
          }
        }

        if (actionToPerform != null)
        {
          StaticDispatcher.BeginInvoke(actionToPerform);
        }

        Interlocked.Exchange(ref m_AttemptLoginInterlock, 0);
      }
    }

    /// <summary>
    /// Runs on the dispatcher once the 30-second limit has passed. It closes the wait dialog and
    /// reports LoginFailed with a fixed reason.
    /// </summary>
    private void AttemptLogin_KeyExchangeFailed()
    {
      AppHelper.GetApplication().DismissWaitDialog(this);
      var failureReason = "Unable to initialize secure handshake with server. Failed to generate RSA Keys within allotted time.";
      FireLoginFailed(Organization, Username, failureReason);
    }

    /// <summary>
    /// Must run on the UI thread, so calls from other threads re-queue themselves there. It closes
    /// the wait dialog, clears the login and reset flags, and stops and drops the key-exchange
    /// timer.
    /// </summary>
    private void EndLoginAttempt()
    {
      if (!StaticDispatcher.CheckAccess())
      {
        StaticDispatcher.BeginInvoke(new Action(EndLoginAttempt));
        return;
      }

      AppHelper.GetApplication().DismissWaitDialog(this);

      m_LoginAttemptInProgress = false;
      m_ResetHttpSessionInProgress = false;

      if (m_CheckKeyExchangeCompleteTimer != null)
      {
        m_CheckKeyExchangeCompleteTimer.Change(Timeout.Infinite, Timeout.Infinite);
        m_CheckKeyExchangeCompleteTimer = null;
      }
    }

    /// <summary>
    /// Continues the login once the handshake is done. If it is not done and no attempt is running,
    /// the login is reported as failed.
    /// </summary>
    private void AttemptLogin_Worker()
    {
      if (HttpSession?.SecureHandshake?.IsHandshakeComplete == true)
      {
        ValidateCredentials();    // Move to next step once handshake is complete.
      }
      else
      {
        if (!this.m_LoginAttemptInProgress)
        {
          // Handshake needs to complete before this process can continue.  This should
          // only occur if we are logging in after the session has expired and RSA key
          // exchange needs to be recompleted.
          var message = "Unable to initialize secure handshake with server. Key exchange did not complete.";
          FireLoginFailed(Organization, Username, message);
        }
      }
    }

    /// <summary>
    /// Explicit interface member; the read queue reports an IP mismatch through it, and the message
    /// is passed on to onIpAddressMismatchDetected.
    /// </summary>
    void IAsyncReadQueueConnection.IpAddressMismatchDetected(string message)
    {
      onIpAddressMismatchDetected(message);
    }

    // The read queue's view of the data connection: its success and failure, as status events.
    private EventHandler<StatusEventArgs> m_QueueConnectionSucceeded;
    private EventHandler<StatusEventArgs> m_QueueConnectionFailed;

    /// <summary>
    /// The explicit accessors keep the queue's subscriptions separate from the base class's
    /// ConnectionSucceeded event, whose arguments differ.
    /// </summary>
    event EventHandler<StatusEventArgs> IAsyncReadQueueConnection.ConnectionSucceeded
    {
      add { m_QueueConnectionSucceeded += value; }
      remove { m_QueueConnectionSucceeded -= value; }
    }

    event EventHandler<StatusEventArgs> IAsyncReadQueueConnection.ConnectionFailed
    {
      add { m_QueueConnectionFailed += value; }
      remove { m_QueueConnectionFailed -= value; }
    }

    /// <summary>
    /// Turns the base connection event into StatusEventArgs for read-queue subscribers; the Failed
    /// handler below does the same with Error severity.
    /// </summary>
    private void DataConnection_ConnectionSucceeded(object sender, DataHubConnectionEventArgs e)
    {
      m_QueueConnectionSucceeded?.Invoke(this, new StatusEventArgs(StatusSeverity.Information, e.Message));
    }

    private void DataConnection_ConnectionFailed(object sender, DataHubConnectionEventArgs e)
    {
      m_QueueConnectionFailed?.Invoke(this, new StatusEventArgs(StatusSeverity.Error, e.Message));
    }

    private void SayInfo(string message)
    {
      FireStatusChanged(StatusSeverity.Information, message);
    }

    private void SayWarning(string message)
    {
      FireStatusChanged(StatusSeverity.Warning, message);
    }

    private void SayError(string message)
    {
      FireStatusChanged(StatusSeverity.Error, message);
    }

    /// <summary>
    /// StatusChanged subscribers receive every SayInfo, SayWarning and SayError message together
    /// with its severity.
    /// </summary>
    private void FireStatusChanged(StatusSeverity severity, string message)
    {
      if (StatusChanged != null)
      {
        StatusChanged(this, new StatusEventArgs(severity, message));
      }
    }

    private void FireConnectionIntegrityConfirmed(StatusSeverity severity, string message)
    {
      if (ConnectionIntegrityConfirmed != null)
      {
        ConnectionIntegrityConfirmed(this, new StatusEventArgs(severity, message));
      }
    }

    private void FireLoginSucceeded(string organization, string userName)
    {
      if (LoginSucceeded != null)
      {
        LoginSucceeded(this, new LoginArgs(organization, userName, null));
      }
    }

    private void FireLoginFailed(string organization, string userName, string reason)
    {
      if (LoginFailed != null)
      {
        LoginFailed(this, new LoginArgs(organization, userName, reason));
      }
    }

    private void FireUserProfileLoaded(UserProfile userProfile)
    {
      if (UserProfileLoaded != null)
      {
        UserProfileLoaded(this, new UserProfileArgs(userProfile));
      }
    }

    /// <summary>
    /// Notifies connectivity issues when trying to get real-time permissions.
    /// </summary>
    private void FirePermissionsFailed(Exception e)
    {
      if (PermissionsFailed != null)
        PermissionsFailed(this, new PermissionsLoadedArgs(null, e));
    }
    private void FireContentItemListLoaded(ContentItemType contentItemType, ContentItemList contentItemList, Exception e)
    {
      if (ContentItemListLoaded != null)
      {
        ContentItemListLoaded(this, new ContentItemListLoadedArgs(contentItemType, contentItemList, e));
      }
    }

    private void FireContentItemLoaded(ContentItemType contentItemType, ContentItemFileInfo contentItemFileInfo, Exception e)
    {
      if (ContentItemLoaded != null)
      {
        ContentItemLoaded(this, new ContentItemLoadedArgs(contentItemType, contentItemFileInfo, e));
      }
    }

    private void FirePagesLoaded(PageList pages, Exception e)
    {
      if (PagesLoaded != null)
      {
        PagesLoaded(this, new PagesLoadedArgs(pages, e));
      }
    }

    private void FireControlListLoaded(ControlList controls, Exception e)
    {
      if (ControlListLoaded != null)
      {
        ControlListLoaded(this, new ControlsLoadedArgs(controls, e));
      }
    }

    private void FireUserSettingsLoaded(IDictionary<string, string> userSettings, Exception e)
    {
      if (UserSettingsLoaded != null)
      {
        UserSettingsLoaded(this, new UserSettingsLoadedArgs(userSettings, e));
      }
    }

    #endregion // Data Connection

    #region WebViewSessionControler

    #region Delegates

    public delegate void XMLReadDelegate(object sender, string result, HttpStatusCode statusCode, object userdata);

    public delegate void StreamReadDelegate(object sender, Stream resultStream, HttpStatusCode statusCode, object userdata);

    #endregion // Delegates

    #region Static Methods

    /// <summary>
    /// Each content type being loaded, with the time its request was made. It throttles repeat
    /// requests and backs AwaitingContentItemLists.
    /// </summary>
    private ConcurrentDictionary<ContentItemType, DateTime> m_PendingContentItemLists = new ConcurrentDictionary<ContentItemType, DateTime>();
    /// <summary>
    /// Window, in seconds, during which a repeated unfiltered request for the same type is dropped.
    /// </summary>
    private int m_SecondsToIgnoreSimilarReadContentItemListRequest = 30;

    /// <summary>
    /// When the last connection test ended in Error, the request is skipped and the handler runs at
    /// once with NotFound, so the callback is still called, with null.
    /// </summary>
    public void ReadStartupParameters(MethodInvokerWithStringArgument callback)
    {
      if (DataHubConnectionController.Instance.ConnectionSettingsResult != ConnectionResult.Error)
      {
        ReadXMLFromURL("WebView/GetStartupParameters.dhreq", null, ReceivedStartupParameters, callback, true);
      }
      else
      {
        ReceivedStartupParameters(this, null, HttpStatusCode.NotFound, callback);
      }
    }

    /// <summary>
    /// The callback, passed as userdata, always runs on the dispatcher: with the reply on OK,
    /// otherwise with null. A RequestError reply is reported as status and also yields null.
    /// </summary>
    private void ReceivedStartupParameters(object sender,
                                           string result,
                                           HttpStatusCode statusCode,
                                           object userdata)
    {
      var callback = userdata as Delegate;
      string response = null;
      if (statusCode == HttpStatusCode.OK)
      {
        var requestError = SerializationHelper.DeserializeObject<RequestError>(result);
        if (requestError == null)
        {
          response = result;
        }
        else
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingStartupParametersFailed"), requestError.Message));
        }
      }

      StaticDispatcher.BeginInvoke(callback, new object[] { response });
    }

    // Content is not available during the intialization process...
    public bool AwaitingContentItemLists()
    {
      return m_PendingContentItemLists.Count > 0;
    }

    /// <summary>
    /// Turns an empty filter into null so the retry is throttled like an unfiltered request. The
    /// pending entry is removed first, or the throttle would drop this retry. ContentListRequested
    /// is raised after the request is sent.
    /// </summary>
    private void ReReadContentItemList(ContentItemType contentItemType, string filter = null)
    {
      if (string.IsNullOrEmpty(filter))
      {
        filter = null;
      }
      DateTime pendingTime;
      m_PendingContentItemLists.TryRemove(contentItemType, out pendingTime);
      ReadContentItemList(contentItemType, filter);

      if (ContentListRequested != null)
      {
        ContentListRequested(this, new EventArgs());
      }
    }

    public void ReadContentItemList(ContentItemType contentItemType)
    {
      ReadContentItemList(contentItemType, null);
    }

    public void ReadContentItemList(ContentItemType contentItemType, string filter)
    {
      // Nothing is requested until the handshake completes and the initial permissions have
      // arrived.
      if (!DataHubConnectionController.Instance.IsSecureHandshakeComplete ||
          PermissionManagement.AwaitingInitialPermissions())
      {
        return;
      }

      // Only perform similar readContentItemList requests at most 1 per 30 seconds
      if (filter == null &&
          m_PendingContentItemLists.ContainsKey(contentItemType))
      {
        // For an unfiltered type already pending, a request at t = 0 s followed by a repeat at t =
        // 20 s drops the repeat. A repeat at t = 31 s clears the entry and is sent. Filtered
        // requests skip this check.
        if (m_PendingContentItemLists[contentItemType].AddSeconds(m_SecondsToIgnoreSimilarReadContentItemListRequest) < DateTime.Now)
        {
          DateTime time;
          m_PendingContentItemLists.TryRemove(contentItemType, out time);
        }
        else
        {
          return;
        }
      }

      // TryAdd keeps the earliest time when an entry already exists.
      if (!m_PendingContentItemLists.ContainsKey(contentItemType))
      {
        m_PendingContentItemLists.TryAdd(contentItemType, DateTime.Now);
      }

      if (StatusChanged != null)
      {
        StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContent_" + contentItemType.ToString())));
      }

      var platform = string.Empty;

      // Only pages, controls and control assemblies ask for the WPF platform; every other type
      // sends an empty platform.
      switch (contentItemType)
      {
        case ContentItemType.Page:
        case ContentItemType.Control:
        case ContentItemType.ControlAssembly:
          platform = "WPF";
          break;
      }

      // 			WebView/GetContentItemList.dhreq?contentItemType=symbol&filter=names&platform=WPF
      var args = string.Format("contentItemType={0}&filter={1}&platform={2}", contentItemType, filter, platform);
      // The userdata carries the type and filter as a two-item array, so ReceivedContentItemList
      // can pick the handler and retry with the same filter. A null filter is sent as an empty
      // value.
      ReadXMLFromURL("WebView/GetContentItemList.dhreq", args, ReceivedContentItemList, new object[] { contentItemType, filter }, true);
    }

    /// <summary>
    /// Shared shape of ProcessPageList, ProcessControlList, ProcessContentItemList and
    /// ProcessContentItem, so any one of them can be chosen and dispatched.
    /// </summary>
    private delegate void ContentItemProcessHandler(ContentItemType contentItemType, string result);

    /// <summary>
    /// Accepts either the two-item array from ReadContentItemList or a bare ContentItemType.
    /// Anything else throws, and so does a content type with no handler.
    /// </summary>
    private void ReceivedContentItemList(object sender,
                                         string result,
                                         HttpStatusCode statusCode,
                                         object userdata)
    {
      ContentItemType contentItemType;
      string filter = null;
      if (userdata is object[] && (userdata as object[]).Length == 2 && (userdata as object[])[0] is ContentItemType)
      {
        contentItemType = (ContentItemType)(userdata as object[])[0];
        filter = (userdata as object[])[1] as string;
      }
      else if (userdata is ContentItemType)
      {
        contentItemType = (ContentItemType)userdata;
      }
      else
      {
        throw new Exception("Callback userdata must be ContentItemType or object[2]");
      }

      ContentItemProcessHandler processHandler;

      switch (contentItemType)
      {
        case ContentItemType.Page:
          processHandler = ProcessPageList;
          break;
        case ContentItemType.Control:
          processHandler = ProcessControlList;
          break;
        case ContentItemType.Image:
        case ContentItemType.Media:
        case ContentItemType.Symbol:
        case ContentItemType.SymbolMap:
        case ContentItemType.ControlAssembly:
        case ContentItemType.Script:
        case ContentItemType.LanguageSupport:
          processHandler = ProcessContentItemList;
          break;
        default:
          throw new Exception(string.Format("Unexpected ContentItemType '{0}'", contentItemType));
      }

      // A reply that is the literal NotFound error text counts as failure even with OK status.
      // Success clears the pending entry and processes the reply on the dispatcher. Failure warns,
      // retries after NORMAL_RETRY_INTERVAL with the same filter and raises ContentListRequested,
      // repeating until a usable reply arrives.
      if (statusCode == HttpStatusCode.OK &&
          !result.Equals("The remote server returned an error: NotFound.", StringComparison.InvariantCultureIgnoreCase))
      {
        if (m_PendingContentItemLists.ContainsKey(contentItemType))
        {
          DateTime time;
          m_PendingContentItemLists.TryRemove(contentItemType, out time);
        }
        StaticDispatcher.BeginInvoke(processHandler, new object[] {contentItemType, result});
      }
      else
      {
        Trace.TraceWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + contentItemType.ToString())
            + ResourceManagerHelper.GetResourceTextString("STATUS_LoadingFailedRetrying"));
        StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithContentItemTypeAndFilterArguments(ReReadContentItemList),
            new object[] {contentItemType, filter});
        if (ContentListRequested != null)
        {
          ContentListRequested(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// Raises ContentItemListLoaded only for a list whose ContentType is the requested type and
    /// whose User matches FullUsername case-insensitively; language support lists skip the user
    /// check. A mismatch throws into the catch and is reported as a load failure, and a
    /// RequestError reply is reported as information.
    /// </summary>
    private void ProcessContentItemList(ContentItemType contentItemType, string result)
    {
      ContentItemList contentItemList = null;
      Exception e = null;

      if (string.IsNullOrEmpty(result))
      {
        SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()));
        return;
      }

      try
      {
        var errorRequest = SerializationHelper.DeserializeObject<RequestError>(result);
        if (errorRequest != null)
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + contentItemType.ToString()), errorRequest.Message));
        }
        else
        {
          contentItemList = (ContentItemList)Valrotia.Helper.XamlHelper.Load(result);
          if (contentItemList != null)
          {
            if (contentItemList.ContentType != contentItemType)
            {
              throw new Exception(string.Format("ContentType mismatch: expected '{0}'; actual '{1}'.", contentItemType, contentItemList.ContentType));
            }

            if (contentItemType != ContentItemType.LanguageSupport &&
                !contentItemList.User.Equals(FullUsername, StringComparison.InvariantCultureIgnoreCase))
            {
              // Authentication UserName mismatch.
              throw new Exception(string.Format("User mismatch: expected '{0}'; actual '{1}'.", FullUsername, contentItemList.User));
            }

            SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentSucceeded_" + contentItemType.ToString()));

            FireContentItemListLoaded(contentItemType, contentItemList, e);
          }
          else
          {
            SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + contentItemType.ToString()));
          }
        }
      }
      catch (Exception ex)
      {
        e = ex;
        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + contentItemType.ToString()), ex.Message));
      }
    }

    /// <summary>
    /// Asks for one file of the given type, with only the type as userdata.
    /// </summary>
    public void ReadContentItem(ContentItemType contentItemType, string fileName)
    {
      var args = string.Format("contentItemType={0}&file={1}", contentItemType, fileName);
      ReadXMLFromURL("WebView/GetContentItem.dhreq", args, ReceivedContentItem, contentItemType, true);
    }

    /// <summary>
    /// Unlike content lists, a failed item read is not retried; only a trace warning is written.
    /// </summary>
    private void ReceivedContentItem(object sender,
                                     string result,
                                     HttpStatusCode statusCode,
                                     object userdata)
    {
      ContentItemType contentItemType;
      if (userdata is ContentItemType)
      {
        contentItemType = (ContentItemType)userdata;
      }
      else
      {
        throw new Exception("Callback userdata must be ContentItemType");
      }

      ContentItemProcessHandler processHandler = ProcessContentItem;

      if (statusCode == HttpStatusCode.OK)
      {
        StaticDispatcher.BeginInvoke(processHandler, new object[] {contentItemType, result});
      }
      else
      {
        Trace.TraceWarning(ResourceManagerHelper.GetResourceTextString(
            "STATUS_LoadingContentNA_" + contentItemType.ToString()) + ResourceManagerHelper.GetResourceTextString("STATUS_LoadingFailedRetrying"));
      }
    }

    /// <summary>
    /// Raises ContentItemLoaded for a loaded file description. RequestError, empty and unloadable
    /// replies are reported only through status messages.
    /// </summary>
    private void ProcessContentItem(ContentItemType contentItemType, string result)
    {
      ContentItemFileInfo contentAssemblyFileInfo = null;
      Exception e = null;

      if (string.IsNullOrEmpty(result))
      {
        SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()));
        return;
      }

      try
      {
        var errorRequest = SerializationHelper.DeserializeObject<RequestError>(result);
        if (errorRequest != null)
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()), errorRequest.Message));
        }
        else
        {
          contentAssemblyFileInfo = (ContentItemFileInfo)Valrotia.Helper.XamlHelper.Load(result);
          if (contentAssemblyFileInfo != null)
          {
            FireContentItemLoaded(contentItemType, contentAssemblyFileInfo, e);
          }
          else
          {
            SayWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + contentItemType.ToString()));
          }
        }
      }
      catch (Exception ex)
      {
        e = ex;
        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + contentItemType.ToString()), ex.Message));
      }
    }

    /// <summary>
    /// Posts the file through its own WebClient, outside the read queue, with the session headers
    /// added. Folder, file name and data are URL-encoded into a form body, written once the request
    /// stream opens. Failures go to the trace and to status; success raises nothing.
    /// </summary>
    public void UploadContentItem(ContentItemType contentItemType, ContentFolder contentFolder, string folder, string fileName, string data)
    {
      var url = CreateDynamicURL_worker("WebView/UploadContentItem.dhreq");
      if (url == null) { return; }

      var uri = new Uri(url);
      try
      {
        var client = new WebClient();
        client.Encoding = System.Text.Encoding.UTF8;
        client.UseDefaultCredentials = false;
        client.Credentials = null;
        AddSessionAndSecurityHeaders(client);

        var encodedData = System.Text.Encoding.UTF8.GetBytes(string.Format("contentItemType={0}&contentfolder={1}&folder={2}&file={3}&data={4}",
                                                                           contentItemType,
                                                                           contentFolder,
                                                                           StringFunctions.UrlEncode(folder),
                                                                           StringFunctions.UrlEncode(fileName),
                                                                           StringFunctions.UrlEncode(data)));

        client.Headers["Content-Type"] = null;

        // The body can be written only after OpenWriteAsync supplies the stream; closing the
        // stream completes the upload.
        client.OpenWriteCompleted += (o, e) =>
        {
          try
          {
            var stream = e.Result;
            stream.Write(encodedData, 0, encodedData.Length);
            stream.Flush();
            stream.Close();
          }
          catch (Exception ex)
          {
            Trace.TraceError(ex.Message);
            SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_FileUploadFailed"), ex.Message));
          }
        };
        client.OpenWriteAsync(uri, "POST", client);
      }
      catch (Exception ex)
      {
        Trace.TraceError(ex.Message);
        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_FileUploadFailed"), ex.Message));
      }
    }

    /// <summary>
    /// Raises PagesLoaded only when the list's User matches FullUsername case-insensitively. A
    /// mismatch reports an error without detail.
    /// </summary>
    private void ProcessPageList(ContentItemType contentItemType, string result)
    {
      PageList pageList = null;
      Exception e = null;

      if (string.IsNullOrEmpty(result))
      {
        SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Page.ToString()));
        return;
      }

      try
      {
        var contentItemReqError = SerializationHelper.DeserializeObject<RequestError>(result);
        if (contentItemReqError != null)
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Page.ToString()), contentItemReqError.Message));
        }
        else
        {
          pageList = (PageList)Valrotia.Helper.XamlHelper.Load(result);
          if (pageList != null)
          {
            if (pageList.User.Equals(FullUsername, StringComparison.InvariantCultureIgnoreCase))
            {
              SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentSucceeded_" + ContentItemType.Page.ToString()));
              FirePagesLoaded(pageList, e);
            }
            else
            {
              SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Page.ToString()));
            }
          }
          else
          {
            SayWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentNA_" + ContentItemType.Page.ToString()));
          }
        }
      }
      catch (Exception ex)
      {
        e = ex;
        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Page.ToString()), ex.Message));
      }
    }

    /// <summary>
    /// Runs the same checks as ProcessPageList, for controls, and raises ControlListLoaded.
    /// </summary>
    private void ProcessControlList(ContentItemType contentItemType, string result)
    {
      ControlList controlList = null;
      Exception e = null;

      if (string.IsNullOrEmpty(result))
      {
        SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Control.ToString()));
        return;
      }

      try
      {
        var contentError = SerializationHelper.DeserializeObject<RequestError>(result);
        if (contentError != null)
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Control.ToString()), contentError.Message));
        }
        else
        {
          controlList = (ControlList)Valrotia.Helper.XamlHelper.Load(result);
          if (controlList != null)
          {
            if (controlList.User.Equals(FullUsername, StringComparison.InvariantCultureIgnoreCase))
            {
              SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentSucceeded_" + ContentItemType.Control.ToString()));
              FireControlListLoaded(controlList, e);
            }
            else
            {
              SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Control.ToString()));
            }
          }
          else
          {
            SayWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Control.ToString()));
          }
        }
      }
      catch (Exception ex)
      {
        e = ex;
        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Control.ToString()), ex.Message));
      }
    }
    #endregion // Static Methods

    #region User Settings
    #region UserSettings Properties
    /// <summary>
    /// True from ReadUserSettings until an OK reply arrives, and stays true across retries.
    /// </summary>
    private bool m_PendingUserSettings;

    public bool AwaitingUserSettings()
    {
      return m_PendingUserSettings;
    }
    #endregion // UserSettings Properties

    #region User Settings Static Methods

    /// <summary>
    /// Skipped until the handshake and the initial permissions are in place. The reply goes to
    /// ReceivedUserSettings.
    /// </summary>
    public void ReadUserSettings()
    {
      if (!DataHubConnectionController.Instance.IsSecureHandshakeComplete ||
          PermissionManagement.AwaitingInitialPermissions())
      {
        return;
      }

      m_PendingUserSettings = true;

      string args = null;
      ReadXMLFromURL("WebView/GetUserSettings.dhreq", args, ReceivedUserSettings, null, true);
    }

    private delegate void UserSettingProcessHandler(string result);

    private void ReceivedUserSettings(object sender,
                                      string result,
                                      HttpStatusCode statusCode,
                                      object userdata)
    {
      UserSettingProcessHandler processHandler = ProcessUserSettings;

      // Treats the literal NotFound text as failure, as content lists do. Failures retry every
      // NORMAL_RETRY_INTERVAL through ReadUserSettings.
      if (statusCode == HttpStatusCode.OK &&
          !result.Equals("The remote server returned an error: NotFound.", StringComparison.InvariantCultureIgnoreCase))
      {
        m_PendingUserSettings = false;
        StaticDispatcher.BeginInvoke(processHandler, new object[] { result });
      }
      else
      {
        Trace.TraceWarning(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsNA") + ResourceManagerHelper.GetResourceTextString("STATUS_LoadingFailedRetrying"));
        StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new MethodInvokerWithNoArguments(ReadUserSettings));
      }
    }

    private void ProcessUserSettings(string result)
    {
      Exception e = null;

      if (string.IsNullOrEmpty(result))
      {
        SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsFailedEmpty"));
        return;
      }

      try
      {
        var req = SerializationHelper.DeserializeObject<RequestError>(result);
        if (req != null)
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsFailed"), req.Message));
        }
        else
        {
          // Reads the reply as a DataContract-serialized Dictionary<string, string>. Anything else
          // throws and is reported as a failure.
          DataContractSerializer xs = new DataContractSerializer(typeof(Dictionary<string, string>));
          XmlDictionaryReader dictReader = XmlDictionaryReader.CreateDictionaryReader(XmlReader.Create(new StringReader(result)));
          var userSettings = xs.ReadObject(dictReader);
          if (userSettings != null &&
              userSettings is IDictionary<string, string>)
          {
            FireUserSettingsLoaded(userSettings as IDictionary<string, string>, e);
          }
          else
          {
            SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsNA"));
          }
        }
      }
      catch (Exception ex)
      {
        e = ex;
        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserSettingsFailed"), ex.Message));
      }
    }
    #endregion // UserSettings Static Methods
    #endregion // User Settings

    #region Security and Permissions
    #region Initialization

    /// <summary>
    /// Resets the session with the data connection closed, then clears the stored credentials to
    /// empty strings.
    /// </summary>
    public void Logout()
    {
      ResetHttpSession(false, DataConnectionAction.CloseOnly);
      Organization = string.Empty;
      Username = string.Empty;
      Password = string.Empty;

      Trace.TraceConnectionStatus(@"DataHub Connection credentials cleared");
    }
    #endregion // Initialization

    #region Private Methods

    private void ValidateCredentials()
    {
      ValidateCredentials(Organization, Username, Password);
    }

    /// <summary>
    /// The password is AES-encrypted with the session key, then Base64 and URL encoded;
    /// organization and user are only URL-encoded. An empty password is sent as empty evidence.
    /// Needs a session with a completed handshake.
    /// </summary>
    private void ValidateCredentials(string organization, string user, string password)
    {
      if (StatusChanged != null)
      {
        StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_ValidatingCredentials")));
      }

      string encryptedPassword = (string.IsNullOrEmpty(password) ? string.Empty : Instance.HttpSession.EncryptWithSessionKey(password));
      encryptedPassword = StringFunctions.UrlEncode(encryptedPassword);

      string args = string.Format("organization={0}&user={1}&evidence={2}", StringFunctions.UrlEncode(organization), StringFunctions.UrlEncode(user), encryptedPassword);
      ReadXMLFromURL("Security/ValidateCredentials.dhreq", args, ReceivedValidateCredentialsResponse);
    }

    private void ReceivedValidateCredentialsResponse(object sender,
                                                     string result,
                                                     HttpStatusCode statusCode,
                                                     object userdata)
    {
      // The wait dialog closes on any reply.
      AppHelper.GetApplication().DismissWaitDialog(this);

      var validateCredentialError = SerializationHelper.DeserializeObject<RequestError>(result);

      // The attempt stays in progress only when the status is OK and the reply is not a
      // RequestError, so a failed validation lets AttemptLogin start again.
      m_LoginAttemptInProgress &= statusCode == HttpStatusCode.OK && validateCredentialError == null;

      if (statusCode == HttpStatusCode.OK)
      {
        if (validateCredentialError != null)
        {
          FireLoginFailed(Organization, Username, validateCredentialError.Message);
        }
        else
        {
          if (HttpSession != null)
          { // Keep a copy to re-establish sessions that have timed out.
            // Saved so SendKeysToDataHub can name this session as the original one in a later
            // session request.
            OriginalHttpSessionId = HttpSession?.OriginalSessionId ?? Guid.Empty;
            StaticDispatcher.BeginInvoke(new ProcessUserProfileDelegate(ProcessUserProfile), new object[] {result});
          }
        }
      }
      else
      {
        var msg = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ValidatingCredentialsFailedEmpty"),
            ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));

        FireLoginFailed(Organization, Username, msg);
      }
    }

    private delegate void ProcessUserProfileDelegate(string result);

    /// <summary>
    /// Reads the same reply as a UserProfile whose identity must match the typed organization and
    /// user. On success it adopts the server's spelling of both names, stores and announces the
    /// profile, turns on auto-connect, raises LoginSucceeded and requests permissions. An
    /// unauthenticated user gets a warning naming the first failing factor, checked in the order
    /// LoginRestrictions, OpenId, Certificate.
    /// </summary>
    private void ProcessUserProfile(string result)
    {
      try
      {
        var req = SerializationHelper.DeserializeObject<RequestError>(result);
        if (req != null)
        {
          // UserName or Password not matched!
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailed"), req.Message));
        }
        else
        {
          var userProfileData = SerializationHelper.DeserializeObject<UserProfile>(result);
          if (userProfileData != null)
          {
            if (PermissionManagement.ConfirmIdentityMatch(userProfileData.Identity, Organization, Username))
            {
              if (HttpSession == null)
              {
                return; // Abort early if session has been cleared while waiting for userProfile.
              }

              // Report any case changes in the input Organization and/or UserName.
              Organization = userProfileData.Organization.Value;
              Username = userProfileData.UserName.Value;

              if (userProfileData.IsAuthenticated)
              {
                if (StatusChanged != null)
                {
                  StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_ValidatingCredentialsSucceeded")));
                }

                HttpSession.UserProfile = userProfileData;
                FireUserProfileLoaded(userProfileData);

                // The data connection opens once the user is authenticated (as DataHubConnection's login does).
                SetAutoConnect(true);

                FireLoginSucceeded(Organization, Username);
                GetInitialPermissions();
              }
              else
              {
                HttpSession.UserProfile = null;
                var loginRestrictionFactor = userProfileData.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase));
                var usernambePasswordFactor = userProfileData.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals("OpenId", StringComparison.InvariantCultureIgnoreCase));
                var certificateFactor = userProfileData.AuthenticationFactors.FirstOrDefault(af => af.Key.Equals("Certificate", StringComparison.InvariantCultureIgnoreCase));

                if (loginRestrictionFactor == null)
                {
                  SayWarning(string.Format("Unable to login. Login restrictions are missing. {0}", userProfileData.AuthenticationProhibitedReason));
                }
                else if (!loginRestrictionFactor.IsAuthenticated)
                {
                  SayWarning(string.Format("Unable to login. Login restrictions are in effect ({0}).", loginRestrictionFactor.AuthenticationProhibitedReason));
                }
                else if (usernambePasswordFactor == null)
                {
                  SayWarning(string.Format("Unable to login. OpenId authentication factor is missing. {0}", userProfileData.AuthenticationProhibitedReason));
                }
                else if (!usernambePasswordFactor.IsAuthenticated)
                {
                  SayWarning(string.Format("Unable to login. Invalid credentials ({0}).", usernambePasswordFactor.AuthenticationProhibitedReason));
                }
                else if (certificateFactor == null)
                {
                  SayWarning(string.Format("Unable to login. Certificate authentication factor is missing. {0}", userProfileData.AuthenticationProhibitedReason));
                }
                else if (!certificateFactor.IsAuthenticated)
                {
                  SayWarning("This account requires a Client Certificate. This program does not currently support certificate authentication. Please use a different account.");
                }
                else
                {
                  SayWarning("Something has gone wrong!");
                }
              }
            }
            else
            {
              SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailedIdentityMismatch"));
            }
          }
          else
          {
            SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailed"), "invalid UserProfile."));
          }
        }
      }
      catch (Exception e)
      {
        var errMsg = e.Message;
        // Transport error text starting with "The remote" replaces the exception message.
        if (result.StartsWith("The remote", StringComparison.Ordinal))
        {
          errMsg = result;
        }

        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingUserProfileFailed"), errMsg));
      }
    }

    /// <summary>
    /// Permissions are always loaded in full; this is the entry point used after a successful
    /// login.
    /// </summary>
    public void GetInitialPermissions()
    {
      GetAllPermissions();
    }

    private void GetAllPermissions()
    {
      if (StatusChanged != null)
      {
        StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissions")));
      }

      ReadXMLFromURL("Security/GetAllPermissions.dhreq", null, ReceivedPermissions);
    }

    /// <summary>
    /// Loads permissions for one web path. The reply goes to the same handler GetAllPermissions
    /// uses.
    /// </summary>
    public void GetWebPermissions(string webPath)
    {
      if (StatusChanged != null)
      {
        StatusChanged(this, new StatusEventArgs(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissions")));
      }

		// Security/GetWebPermissions.dhreq?context=/webview/Files/DataPointWebView/Resources/Pages 
      var args = string.Format("context={0}", webPath);
      ReadXMLFromURL("Security/GetWebPermissions.dhreq", args, ReceivedPermissions);
    }

    /// <summary>
    /// Any permissions reply ends a login attempt still in progress, which closes the wait dialog
    /// and stops the key-exchange timer.
    /// </summary>
    private void ReceivedPermissions(object sender,
                                     string result,
                                     HttpStatusCode statusCode,
                                     object userdata)
    {
      if (m_LoginAttemptInProgress)
      {
        EndLoginAttempt();
      }

      if (statusCode == HttpStatusCode.OK)
      {
        StaticDispatcher.BeginInvoke(new ProcessAllPermissionsDelegate(ProcessPermissions), new object[] {result});
      }
      else
      {
        var msg = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedEmpty"),
            ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));
        SayError(msg);
      }
    }

    private delegate void ProcessAllPermissionsDelegate(string result);

    private delegate void ProcessPermissionRecordDelegate(string result, Valrotia.DataHub.Security.PermissionType permissionType, string context);

    /// <summary>
    /// A reply is applied only if its identity matches the typed organization and user, and also
    /// the stored profile's identity when one exists. This turns away a late reply meant for an
    /// earlier user. A non-empty set replaces the permissions; an empty set is an error only when
    /// there is no profile identity. Exceptions are reported and raise PermissionsFailed.
    /// </summary>
    private void ProcessPermissions(string result)
    {
      Exception e = null;
      Valrotia.DataHub.Serialization.PermissionRecord permissionRecords = null;

      if (string.IsNullOrEmpty(result))
      {
        var msg = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedEmpty"),
            ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));
        SayError(msg);
        return;
      }

      try
      {
        var errorResponse = SerializationHelper.DeserializeObject<RequestError>(result);
        if (errorResponse != null)
        {
          SayInfo(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailed"), errorResponse.Message));
        }
        else
        {
          permissionRecords = SerializationHelper.DeserializeObject<Valrotia.DataHub.Serialization.PermissionRecord>(result);
          if (permissionRecords != null)
          {
            // Verify that known identity matches in case there is a delay in response.
            bool identityMatches = PermissionManagement.ConfirmIdentityMatch(permissionRecords.Identity, Organization, Username);
            identityMatches &= (PermissionManagement.UserProfile?.Identity == null) || (PermissionManagement.ConfirmIdentityMatch(PermissionManagement.UserProfile.Identity, Organization, Username));

            if (identityMatches)
            {
              if (permissionRecords.Permissions.Count > 0)
              {
                PermissionManagement.SetPermissions(permissionRecords);

                SayInfo(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsSucceeded"));
              }
              else if (PermissionManagement.UserProfile?.Identity == null)
              {
                var msg = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedEmpty"),
                    ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"));
                SayError(msg);
                return;
              }
              // Otherwise, permission is this session is unauthenticated as the userProfile was
              // retrieved, but the user is not yet authenticated and doesn't have permissions.
            }
            else
            {
              SayError(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailedIdentityMismatch"));
            }
          }
          else
          {
            SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailed"), "invalid PermissionRecord."));
          }
        }
      }
      catch (Exception ex)
      {
        var errMsg = ex.Message;
        if (result.StartsWith("The remote", StringComparison.Ordinal))
        {
          errMsg = result;
        }

        SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingPermissionsFailed"), errMsg));
        e = ex;
      }

      if (e != null)
      {
        FirePermissionsFailed(e);
      }
    }
    #endregion // Private Methods

    #region Connectivity
    #region Connection Properties
    /// <summary>
    /// Needs Instance to exist.
    /// </summary>
    public static string CreateDynamicURL(string url)
    {
      return Instance.CreateDynamicURL_worker(url);
    }

    private string CreateDynamicURL_worker(string url)
    {
      System.Uri uri = new System.Uri(url, UriKind.RelativeOrAbsolute);
      if (uri.IsAbsoluteUri)
      {
        return url;
      }

      string scheme = IsWebHttps ? "https" : "http";
      string host = (Host == null || Host == "*" || Host.Trim() == "") ? "localhost" : Host;

      Uri.CheckHostName(host);
      var slash1 = string.IsNullOrEmpty(url) || (url[0] != '/') ? "/" : "";

      return string.Format("{0}://{1}{2}{3}{4}", scheme, host, (WebPort == 80 ? string.Empty : ":" + WebPort.ToString()), slash1, url);
    }

    /// <summary>
    /// Uses the same host rule as CreateDynamicURL_worker, and also returns localhost when no
    /// instance exists.
    /// </summary>
    private static string GetCurrentConnectionHost()
    {
      var host = Instance?.Host;
      if (host == null || host == "*" || host.Trim() == "") { host = "localhost"; }
      return host;
    }
    #endregion // Connection Properties

    #region ConnectionStatus
    #endregion // ConnectionStatus

    #region Connection Static Methods

    /// <summary>
    /// The null callback means the reply is ignored.
    /// </summary>
    public void SetSessionProperties(int timeoutInMinutes)
    {
      var args = string.Format("timeout={0}", timeoutInMinutes);
      ReadXMLFromURL("Session/SetSessionProperties.dhreq", args, null);
    }

    /// <summary>
    /// Ordinal comparison against the password kept in memory since login.
    /// </summary>
    public bool CompareUserPassword(string password)
    {
      return Password == password;
    }

    /// <summary>
    /// Encrypts and encodes both passwords as ValidateCredentials does. The new plain password
    /// rides along as userdata, so the stored Password changes only after the hub confirms.
    /// </summary>
    public void ChangeUserPassword(string password, string newPassword)
    {
      string encryptedPassword = (string.IsNullOrEmpty(password) ? string.Empty : Instance.HttpSession.EncryptWithSessionKey(password));
      string encryptedNewPassword = (string.IsNullOrEmpty(newPassword) ? string.Empty : Instance.HttpSession.EncryptWithSessionKey(newPassword));
      encryptedPassword = StringFunctions.UrlEncode(encryptedPassword);
      encryptedNewPassword = StringFunctions.UrlEncode(encryptedNewPassword);

      var args = string.Format("evidence={0}&newevidence={1}", encryptedPassword, encryptedNewPassword);
      ReadXMLFromURL("Security/ChangeUserPassword.dhreq", args, ChangeUserPassword_Response, newPassword);
    }

    /// <summary>
    /// Success needs OK status, no RequestError and a reply starting with "(success". Anything else
    /// raises UserPasswordChangeFailed with the status name, the error message or "Unknown
    /// reason.".
    /// </summary>
    private void ChangeUserPassword_Response(object sender,
                                             string result,
                                             HttpStatusCode statusCode,
                                             object userdata)
    {
      var reason = statusCode.ToString();
      if (statusCode == HttpStatusCode.OK)
      {
        var requestError = SerializationHelper.DeserializeObject<RequestError>(result);
        if (requestError != null)
        {
          reason = requestError.Message;
        }
        else if (result.StartsWith("(success", StringComparison.Ordinal))
        {
          Password = (string)userdata;
          if (UserPasswordChangeSucceeded != null)
          {
            UserPasswordChangeSucceeded(this, EventArgs.Empty);
          }
          return;
        }
        else
        {
          reason = "Unknown reason.";
        }
      }

      if (UserPasswordChangeFailed != null)
      {
        UserPasswordChangeFailed(this, new StatusEventArgs(StatusSeverity.Warning, reason));
      }
    }

    /// <summary>
    /// Appends a fresh _sldummy GUID parameter so each URL is unique: "a.dhreq" becomes
    /// "a.dhreq?_sldummy=&lt;guid&gt;", and "a?x=1" becomes "a?x=1&amp;_sldummy=&lt;guid&gt;".
    /// </summary>
    private Uri GetUriFromUrlFragment(string urlFragment, bool forceRefresh = true)
    {
      if (forceRefresh)
      {
        urlFragment += urlFragment.Contains('?') ? "&" : "?";
        urlFragment = urlFragment + "_sldummy=" + Guid.NewGuid().ToString();
      }

      return new Uri(CreateDynamicURL(urlFragment), UriKind.Absolute);
    }
    #endregion // Connection Static Methods

    #region Connection Open-Read Callback

    /// <summary>
    /// Posts the callback to the UI dispatcher with the result typed for its delegate: a string for
    /// XMLReadDelegate, a Stream for StreamReadDelegate. A null delegate is skipped, and any other
    /// delegate type, HistoricalDataResultDelegate included, throws.
    /// </summary>
    private void InvokeCallback(Delegate d,
                               object sender, object result, HttpStatusCode status,
                               object userdata)
    {
      if (d != null)
      {
        if (d is XMLReadDelegate)
        {
          StaticDispatcher.BeginInvoke(d, new object[] { sender, result as string, status, userdata });
        }
        else if (d is StreamReadDelegate)
        {
          StaticDispatcher.BeginInvoke(d, new object[] { sender, result as Stream, status, userdata });
        }
        else
        {
          throw new ArgumentException(
            string.Format(
              "Unexpected delegate type: {0}",
              d.GetType().Name
            )
          );
        }
      }
    }

    private void InvokeCallback(CallbackData d,
                                object sender, object result, HttpStatusCode status,
                                object userdata)
    {
      if (d != null)
      {
        InvokeCallback(d.Callback, sender, result, status, userdata);
      }
    }

    /// <summary>
    /// Wraps the callback with its parameters and userdata, then queues the request. The returned
    /// AsyncReadRequest lets callers cancel it.
    /// </summary>
    public static AsyncReadRequest ReadXMLFromURL(string target,
                                                  string parameters, XMLReadDelegate callback, object userdata = null,
                                                  bool expectStream = true)
    {
      var callbackData = new CallbackData(callback, parameters, userdata);

      return ReadXMLFromURL(target, callbackData, expectStream);
    }

    /// <summary>
    /// Records the calling method for log messages, then turns the relative target into an absolute
    /// URI and queues the request.
    /// </summary>
    public static AsyncReadRequest ReadXMLFromURL(string target,
                                                  CallbackData callbackData, bool expectStream = true)
    {
      if (callbackData != null)
      {
        callbackData.Caller = GetCallerInfo("ReadXMLFromURL");
      }

      return Instance.ReadXMLFromURL_worker(new System.Uri(CreateDynamicURL(target), UriKind.Absolute), callbackData, expectStream);
    }

    /// <summary>
    /// Works like ReadXMLFromURL except that the callback receives the raw reply stream and no
    /// request object is returned.
    /// </summary>
    public static void ReadStreamFromURL(string target,
                                         string parameters, StreamReadDelegate callback, object userdata = null)
    {
      var callbackData = new CallbackData(callback, parameters, userdata);
      if (callbackData != null)
      {
        callbackData.Caller = GetCallerInfo("ReadXMLFromURL");
      }
      Instance.ReadXMLFromURL_worker(new System.Uri(CreateDynamicURL(target), UriKind.Absolute), callbackData, true);
    }

    /// <summary>
    /// The parameters travel as the request body through AsyncReadQueue. OpenReadCompleted gets the
    /// CallbackData back as the user state.
    /// </summary>
    private AsyncReadRequest ReadXMLFromURL_worker(System.Uri target,
                                                   CallbackData callbackData, bool expectStream)
    {
      var parms = callbackData != null ? callbackData.Parameters : null;
      return AsyncReadQueue.AsyncHttpRequest(target, parms, callbackData, OpenReadCompleted, expectStream: expectStream);
    }

    /// <summary>
    /// Walks the stack starting at the caller's frame and returns "Type.Method" of the first method
    /// whose name does not start with excludeString, or null when every frame matches.
    /// </summary>
    private static string GetCallerInfo(string excludeString)
    {
      System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
      for (int i = 1; i < st.FrameCount; i++)
      {
        System.Reflection.MethodBase method = st.GetFrame(i).GetMethod();
        if (!method.Name.StartsWith(excludeString, StringComparison.Ordinal))
        {
          return string.Format("{0}.{1}", method.DeclaringType.Name, method.Name);
        }
      }
      return null;
    }

    /// <summary>
    /// Maps the queue's outcome to a status and a result. No error gives OK with the decoded
    /// string, or the raw stream for stream callbacks. A SecurityException gives Unauthorized, a
    /// WebException with an HTTP response gives that response's status, a WebException without one
    /// keeps MultipleChoices, and any other error gives NotFound. On any error the result is the
    /// error message.
    /// </summary>
    private void OpenReadCompleted(object sender, AsyncReadRequestEventArgs e) // Parameters from ReadXMLFromURL call
    {
      CallbackData callbackData = e.UserState as CallbackData;
      object result = null;
      // Starting value. It is never OK, so callers treat a request that ends with it as failed.
      HttpStatusCode statusCode = HttpStatusCode.MultipleChoices;

      if (e.Error == null)
      {
        if (callbackData != null && callbackData.ReturnRawStream)
        {
          result = e.Result;
        }
        else
        {
          result = (e.Result != null) ? ZipHelper.GetStringFromEncodedStream(e.Result) : null;
        }

        statusCode = HttpStatusCode.OK;
      }
      else
      {
        result = e.Error.Message;

        if (e.Error is System.Security.SecurityException)
        {
          statusCode = HttpStatusCode.Unauthorized;
          if (string.IsNullOrEmpty(e.Error.Message) && e.Error.InnerException != null)
          {
            result = e.Error.InnerException.Message;
          }
        }
        else if (e.Error is WebException)
        {
          var webException = e.Error as WebException;
          var tmpResponse = webException.Response as HttpWebResponse;
          if (tmpResponse != null)
          {
            statusCode = tmpResponse.StatusCode;
          }
        }
        else
        {
          statusCode = HttpStatusCode.NotFound;
        }

        Trace.TraceWarning(string.Format(@"{0}: Status: {1}. {2}", callbackData == null ? string.Empty : callbackData.Caller, statusCode, result));
      }

      if (callbackData != null)
      {
        InvokeCallback(callbackData, sender, result, statusCode, callbackData.UserData);
      }
    }


    /// <summary>
    /// Adds X-Session-ID once a session id exists, and X-Security-Token once the handshake is
    /// complete. Without a session nothing is added.
    /// </summary>
    public void AddSessionAndSecurityHeaders(WebClient client)
    {
      AddSessionAndSecurityHeaders(client.Headers);
    }

    private void AddSessionAndSecurityHeaders(WebHeaderCollection headers)
    {
      if (HttpSession?.SessionId.Equals(Guid.Empty) == false)
      {
        headers["X-Session-ID"] = HttpSession.SessionId.ToString();

        if (HttpSession.IsSecureHandshakeComplete)
        {
          // Each header build takes the next token, so the transaction number rises with every
          // request. The token is sent encrypted with the session key.
          var securityToken = HttpSession.EncryptWithSessionKey(GetNextSecurityToken());
          headers["X-Security-Token"] = securityToken;
        }
      }
    }

    /// <summary>
    /// Writes the UTF-8 parameters to the request body, closes it and starts reading the response
    /// into GetResponseHandler. On failure the callback gets a WebException response's status,
    /// BadRequest for a WebException without a response, or MultipleChoices otherwise.
    /// </summary>
    private void GetRequestStreamHandler(IAsyncResult asyncresult)
    {
      CallbackData callbackData = asyncresult.AsyncState as CallbackData;
      HttpStatusCode statusCode = HttpStatusCode.MultipleChoices;
      try
      {
        using (Stream postStream = callbackData.Request.EndGetRequestStream(asyncresult))
        {
          UTF8Encoding encoding = new UTF8Encoding();
          if (!string.IsNullOrEmpty(callbackData.Parameters))
          {
            byte[] bytes = encoding.GetBytes(callbackData.Parameters);
            postStream.Write(bytes, 0, bytes.Length);
          }

          postStream.Close();

          callbackData.Request.BeginGetResponse(new AsyncCallback(GetResponseHandler), callbackData);
        }
      }
      catch (Exception ex)
      {
        string msg = ex.Message;
        if (ex.InnerException != null)
        {
          msg += ": " + ex.InnerException.Message;
        }

        if (ex is WebException)
        {
          var webException = ex as WebException;
          var tmpResponse = webException.Response as HttpWebResponse;
          if (tmpResponse != null)
          {
            statusCode = tmpResponse.StatusCode;
          }
          else
          {
            statusCode = HttpStatusCode.BadRequest;
          }
        }

        Trace.TraceWarning(string.Format(@"{0}: Status: {1}. {2}", callbackData == null ? string.Empty : callbackData.Caller, statusCode, msg));

        InvokeCallback(callbackData, callbackData.Caller, msg, statusCode, callbackData.UserData);
      }
    }

    /// <summary>
    /// Reads the response either as a copied stream or as a decoded string, and maps failures much
    /// as OpenReadCompleted does, except that a WebException's status description becomes the
    /// result. An OK reply that begins with "&lt;?xml" is then checked for a RequestError, whose
    /// code and message replace the status and result.
    /// </summary>
    private void GetResponseHandler(IAsyncResult asyncresult)
    {
      HttpStatusCode statusCode = HttpStatusCode.MultipleChoices;
      CallbackData callbackData = asyncresult.AsyncState as CallbackData;

      string result = string.Empty;
      Stream rStream = null;
      try
      {
        using (WebResponse response = callbackData.Request.EndGetResponse(asyncresult))
        {
          using (Stream responseStream = response.GetResponseStream())
          {
            if (callbackData.ReturnRawStream)
            {
              // Copied, because the using blocks dispose the reply before the callback runs.
              rStream = new MemoryStream();
              responseStream.CopyTo(rStream);
              rStream.Position = 0;
            }
            else
            {
              result = ZipHelper.GetStringFromEncodedStream(responseStream);
            }

            statusCode = HttpStatusCode.OK;
          }
        }
      }
      catch (Exception ex)
      {
        result = ex.Message;
        if (ex is System.Security.SecurityException)
        {
          statusCode = HttpStatusCode.Unauthorized;
          if (string.IsNullOrEmpty(ex.Message) && ex.InnerException != null)
          {
            result = ex.InnerException.Message;
          }

          if (!callbackData.StifleInterimWarnings)
          {
            Trace.TraceWarning(string.Format(@"{0}: Status: {1}. {2}", callbackData == null ? string.Empty : callbackData.Caller, statusCode, result));
          }
        }
        else if (ex is WebException)
        {
          var webException = ex as WebException;
          var tmpResponse = webException.Response as HttpWebResponse;
          if (tmpResponse != null)
          {
            statusCode = tmpResponse.StatusCode;
            result = tmpResponse.StatusDescription;
          }

          if (!callbackData.StifleInterimWarnings)
          {
            SayWarning(string.Format("{0}: {1}", statusCode, result));
          }
        }
      }

      // Check for error message encoded as string content.
      if (statusCode == HttpStatusCode.OK &&
          result.StartsWith("<?xml", StringComparison.Ordinal))
      {
        // The check and the callback run on the dispatcher at Normal priority. A body that is not
        // a RequestError is passed on unchanged.
        StaticDispatcher.BeginInvoke(() =>
        {
          try
          {
            var requestError = SerializationHelper.DeserializeObject<RequestError>(result);
            if (requestError != null)
            {
              HttpStatusCode errorStatusCode;
              try
              {
                errorStatusCode = (HttpStatusCode)requestError.ErrorCode;
              }
              catch
              {
                errorStatusCode = HttpStatusCode.InternalServerError;
              }
              statusCode = errorStatusCode;
              result = requestError.Message;

              if (statusCode != HttpStatusCode.OK && !callbackData.StifleInterimWarnings)
              {
                Trace.TraceWarning(requestError.Message);
              }
            }
          }
          catch
          {
            // Everything is good...the result didn't contain an error message.
          }
          // The request came through the secure permissions process.
          // So, we can send the data to the objects consuming this class.
          InvokeCallback(callbackData, callbackData.Caller, result, statusCode, callbackData.UserData);
        }, DispatcherPriority.Normal);
      }
      else
      {  // Otherwise send back what was received without decoding.
        if (callbackData.ReturnRawStream)
        {
          InvokeCallback(callbackData, callbackData.Caller, rStream, statusCode, callbackData.UserData);
        }
        else
        {
          InvokeCallback(callbackData, callbackData.Caller, result, statusCode, callbackData.UserData);
        }
      }
    }
    #endregion // Connection Open-Read Callback

    #region Security and Http Sessions

    #region ProcessResult
    #endregion // ProcessResult

    #region Messaging with Delegates
    #endregion
    #region Session Management

    /// <summary>
    /// Set by AttemptLogin and cleared by EndLoginAttempt or by a failed credential check.
    /// CheckHttpSessionIntegrity does nothing while it is set.
    /// </summary>
    private bool m_LoginAttemptInProgress;
    /// <summary>
    /// Counts consecutive failed server checks. Any OK availability or readiness reply resets it.
    /// </summary>
    private int m_IsServerReadyRetryCount;
    /// <summary>
    /// Set by ResetHttpSession and cleared by EndLoginAttempt. CheckHttpSessionIntegrity does
    /// nothing while it is set.
    /// </summary>
    private bool m_ResetHttpSessionInProgress;

    /// <summary>
    /// Not an initial login, and the data connection is left as it is.
    /// </summary>
    public void StartNewHttpSession()
    {
      var arguments = new StartNewHttpSessionArguments(isInitialLogin: false, dataConnectionAction: DataConnectionAction.DoNothing, reason: null);
      StartNewHttpSession(arguments);
    }

    /// <summary>
    /// closeDataConnection true maps to CloseAndReset, false to DoNothing.
    /// </summary>
    public void StartNewHttpSession(bool initialLogin, bool closeDataConnection, string reason)
    {
      var arguments = new StartNewHttpSessionArguments(initialLogin, (closeDataConnection ? DataConnectionAction.CloseAndReset : DataConnectionAction.DoNothing), reason);
      StartNewHttpSession(arguments);
    }

    public void StartNewHttpSession(bool initialLogin, DataConnectionAction dataConnectionAction, string reason)
    {
      var arguments = new StartNewHttpSessionArguments(initialLogin, dataConnectionAction, reason);
      StartNewHttpSession(arguments);
    }

    /// <summary>
    /// Shows a cancellable wait dialog whose message starts with the trimmed reason; for example "
    /// Host changed " gives "Host changed: Confirming server availability...". The cancel handler
    /// reads request, which is assigned after the dialog is created, so cancelling has an effect
    /// only once the request is queued.
    /// </summary>
    private void StartNewHttpSession(StartNewHttpSessionArguments args)
    {
      Trace.TraceVerbose("Starting new session...");

      // Confirm that server is good before continuing with key exchange.
      AsyncReadRequest request = null;
      var waitDialogMessage = (string.IsNullOrEmpty(args?.Reason) ? null : args.Reason.Trim() + ": ") + "Confirming server availability...";

      AppHelper.GetApplication().RequestWaitDialog(this, waitDialogMessage, null,
          canCancel: true,
          dialogCanceled: waitObject =>
          {
            if (request != null && request.Client.IsBusy)
            {
              request.Client.CancelAsync();
            }
          });
      request = ReadXMLFromURL("Security/IsServerAvailable.dhreq", null, StartNewHttpSession_IsServerAvailableCallback, args);
    }

    /// <summary>
    /// On OK the retry count resets, the old session is reset (transition is allowed except on an
    /// initial login), and server readiness is checked next. On failure the whole sequence retries
    /// every NORMAL_RETRY_INTERVAL with no limit. The error text is shown once, on the sixth
    /// consecutive failure, when the count has reached 5.
    /// </summary>
    public void StartNewHttpSession_IsServerAvailableCallback(object sender, string result, HttpStatusCode statusCode, object userdata)
    {
      var args = (userdata as StartNewHttpSessionArguments) ?? new StartNewHttpSessionArguments(false, DataConnectionAction.DoNothing, null);

      AppHelper.GetApplication().DismissWaitDialog(this);

      if (statusCode == HttpStatusCode.OK)
      {
        m_IsServerReadyRetryCount = 0;

        bool resetHttpSessionSwitch = !args.IsInitialLogin;
        ResetHttpSession(resetHttpSessionSwitch, args.DataConnectionAction);

        // Confirm server readiness
        AsyncReadRequest request = null;
        AppHelper.GetApplication().RequestWaitDialog(this, "Confirming server readiness...", null,
            canCancel: true,
            dialogCanceled: waitObject =>
            {
              if (request != null && request.Client.IsBusy)
              {
                request.Client.CancelAsync();
              }
            });

        request = ReadXMLFromURL("Security/IsWebContentReady.dhreq", null, StartNewHttpSession_IsServerReadyCallback, args);
      }
      else
      {
        Trace.TraceVerbose(string.Format("Server is not available...retrying in {0}StatusChanged.", NORMAL_RETRY_INTERVAL));
        if (m_IsServerReadyRetryCount == 5)
        {
          SayError(result);
        }
        m_IsServerReadyRetryCount++;
        StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new Action(() => { StartNewHttpSession(args); }));
      }
    }

    /// <summary>
    /// Only an OK reply starting with "(success" moves on to AttemptLogin. A failed initial login
    /// raises LoginFailed with the reply and stops there; any other failure retries the whole
    /// sequence as the availability check does, sharing the same counter.
    /// </summary>
    private void StartNewHttpSession_IsServerReadyCallback(object sender, string result, HttpStatusCode statusCode, object userdata)
    {
      var args = (userdata as StartNewHttpSessionArguments) ?? new StartNewHttpSessionArguments(false, DataConnectionAction.DoNothing, null);

      AppHelper.GetApplication().DismissWaitDialog(this);

      if (statusCode == HttpStatusCode.OK && result.StartsWith("(success", StringComparison.Ordinal))
      {
        m_IsServerReadyRetryCount = 0;

        bool initialLogin = args.IsInitialLogin;

        Trace.TraceVerbose("Server is ready for application clients.");

        AttemptLogin(initialLogin);
      }
      else
      {
        if (args.IsInitialLogin)
        {
          FireLoginFailed(Organization, Username, result);
        }
        else
        {
          Trace.TraceVerbose(string.Format("Server is not ready...retrying in {0}StatusChanged.", NORMAL_RETRY_INTERVAL));
          if (m_IsServerReadyRetryCount == 5)
          {
            SayError(result);
          }
          m_IsServerReadyRetryCount++;
          StaticDispatcher.BeginInvokeWithDelay(NORMAL_RETRY_INTERVAL, new Action(() => { StartNewHttpSession(args); }));
        }
      }
    }

    /// <summary>
    /// Does nothing while a login or a reset is running. With no session, or a session without an
    /// id, a new session starts; otherwise the hub is asked to confirm the current one.
    /// </summary>
    public void CheckHttpSessionIntegrity(bool reestablishIfNecessary = true)
    {
      if (!m_LoginAttemptInProgress)
      {
        if (!m_ResetHttpSessionInProgress)
        {
          if (HttpSession == null || HttpSession.SessionId == Guid.Empty)
          {
            StartNewHttpSession();
          }
          else
          {
            ReadXMLFromURL("Security/CheckSessionIntegrity.dhreq", null, CheckHttpSessionIntegrity_Response, reestablishIfNecessary);
          }
        }
      }
    }

    /// <summary>
    /// Success raises ConnectionIntegrityConfirmed. Any reply that is not OK with "(success" starts
    /// a new session.
    /// </summary>
    private void CheckHttpSessionIntegrity_Response(object sender,
                                                    string result,
                                                    HttpStatusCode statusCode,
                                                    object userdata)
    {
      Trace.TraceVerbose("Received session integrity response.");
      if (statusCode == HttpStatusCode.OK)
      {
        if (result.StartsWith("(success", StringComparison.Ordinal))
        {
          Instance.FireConnectionIntegrityConfirmed(StatusSeverity.Information, @"Integrity of secure connection confirmed");
        }
        else
        {
          StartNewHttpSession();
        }
      }
      else
      {
        StartNewHttpSession();
      }
    }

    /// <summary>
    /// What ResetHttpSession does to the data connection afterward: nothing, close it with
    /// AutoConnect off, or close it with AutoConnect on.
    /// </summary>
    public enum DataConnectionAction
    {
      DoNothing,
      CloseOnly,
      CloseAndReset
    }

    /// <summary>
    /// Clears permissions, then ends the current session. Transition is allowed only in the cloud
    /// configuration with a completed handshake; otherwise the action is forced to CloseOnly and
    /// the original session id is forgotten. For example, ResetConnection's (true, CloseAndReset)
    /// outside the cloud configuration terminates the session and closes the data connection with
    /// AutoConnect off.
    /// </summary>
    public void ResetHttpSession(bool allowCurrentSessionToTransition = false, DataConnectionAction dataConnectionAction = DataConnectionAction.DoNothing)
    {
      Trace.TraceVerbose("Resetting Http session...");

      m_ResetHttpSessionInProgress = true;

      PermissionManagement.ClearPermissions();

      if (!IsAppRunningCloudConfiguration)
      {
        allowCurrentSessionToTransition = false;
      }

      allowCurrentSessionToTransition &= HttpSession?.IsSecureHandshakeComplete ?? false;

      if (!allowCurrentSessionToTransition)
      {
        dataConnectionAction = DataConnectionAction.CloseOnly;
      }

      if (HttpSession != null)
      {
        if (allowCurrentSessionToTransition)
        {
          HttpSession?.TransitionSession();
        }
        else
        {
          OriginalHttpSessionId = Guid.Empty;
        }

        // Read before Dispose and the null assignment, so HttpSessionReset can report the old id
        // and whether the session was transitioned.
        var hasTransitioned = HttpSession?.IsTransitioning ?? false;

        var sessionId = HttpSession?.SessionId ?? Guid.Empty;

        // Dispose sends the terminate request only when the session was not transitioned.
        HttpSession?.Dispose();
        HttpSession = null;

        if (HttpSessionReset != null)
        {
          HttpSessionReset(this, new SessionResetEventArgs(sessionId, hasTransitioned));
        }
      }
      else
      {
        OriginalHttpSessionId = Guid.Empty;
      }

      if (dataConnectionAction == DataConnectionAction.CloseOnly ||
          dataConnectionAction == DataConnectionAction.CloseAndReset)
      {
        // The data connection is then reset through ResetDataConnection, which also cancels any
        // pending delayed reset.
        AutoConnect = dataConnectionAction == DataConnectionAction.CloseOnly ? false : true;
        ResetDataConnection();
      }
    }

    public bool IsSecureHandshakeComplete
    {
      get { return HttpSession?.SecureHandshake?.IsHandshakeComplete ?? false; }
    }

    /// <summary>
    /// Needs a current session and throws while HttpSession is null.
    /// </summary>
    public string GetNextSecurityToken()
    {
      return HttpSession.SecureHandshake.GetNextSecurityToken();
    }
    #endregion // Session Management IPreparableForUseService
    #endregion // Security and Http Sessions

    #endregion // Connectivity - IAsyncReadQueueConnection
    #endregion // Security and Permissions
    #endregion // WebViewSessionControler
  }
}
