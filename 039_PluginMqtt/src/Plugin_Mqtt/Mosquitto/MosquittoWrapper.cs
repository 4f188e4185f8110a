/*
 * Binds a native embedded broker library through P/Invoke and exposes it as a managed class. Every
 * native call except those in InitializeBroker, LimitsSet and GetClientInfo passes the handle held
 * in Db, so Db must be set before Start, publishing, ACL or Set* calls. Native code calls back
 * through Cdecl delegates registered with the Set* methods. The Fire* methods raise the matching
 * managed events from such calls. Start and Stop share the IsStarted flag, so each native start or
 * stop runs once per state change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;


namespace Plugin_Mqtt.Mosquitto
{
    /// <summary>
    /// On .NET Framework this attribute drops the security stack walk that would otherwise run on
    /// each call into the native library.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public class MosquittoWrapper
    {
        #region Delegates
        
        #region On Connect
        /// <summary>
        /// Cdecl on each callback delegate matches the convention that native code uses when it
        /// calls the function pointer. A mismatch would unbalance the stack in 32-bit processes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnConnectCallback(UIntPtr mos, UIntPtr userdata, UIntPtr props);
        
        /// <summary>
        /// A delegate passed to native code as a function pointer stays alive only while managed
        /// code still references it. If it is garbage collected, the next native call into it
        /// fails. The protected my* fields give a place to hold such references for the wrapper's
        /// lifetime.
        /// </summary>
        protected OnConnectCallback myOnConnectCallback;

        #endregion

        #region On Disconnect
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDisconnectCallback(UIntPtr mos, UIntPtr userdata, int reason);
        
        protected OnDisconnectCallback myOnDisconnectCallback;
        #endregion

        #region On Publish
        /// <summary>
        /// Native code passes the payload as a pointer and a length. The two ref parameters are
        /// copied back to native code after the call, so a handler can return a different buffer
        /// and length.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnPublishCallback(UIntPtr mos, UIntPtr userdata, string topic, IntPtr payload, int payloadlen,
            int qos, int retain, UIntPtr props, ref IntPtr newpayload, ref int newpayloadlen);
        protected OnPublishCallback myOnPublishCallback;
        #endregion

        #region On Subscribe
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnSubscribeCallback(UIntPtr mos, UIntPtr userdata, string topic, int messageid, int qos, UIntPtr props);

        protected OnSubscribeCallback myOnSubscribeCallback;
        #endregion

        #region On Unsubscribe
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnUnsubscribeCallback(UIntPtr mos, UIntPtr userdata, string topic, int messageid, UIntPtr props);

        protected OnUnsubscribeCallback myOnUnsubscribeCallback;
        #endregion

        #region On Log
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnLogCallback(UIntPtr userdata, int level, string topic);

        protected OnLogCallback myOnLogCallback;
        #endregion

        #region On Main Loop
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnMainloopTickingCallback();
        protected OnMainloopTickingCallback myOnMainloopTicking;
        #endregion

        #region On Username Password Check
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnUsernamePasswordCheckCallback(UIntPtr db, UIntPtr context, string username, string password);
        protected OnUsernamePasswordCheckCallback myOnUsernamePasswordCheckCallback;
        #endregion

        #region On Acl Request
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnAclRequestCallback(int access, UIntPtr context, IntPtr mosquittoAclMessage);
        protected OnAclRequestCallback myOnAclRequestCallback;
        #endregion

        #endregion


        #region Native code calls

        #region Initialization functions
        /// <summary>
        /// argv is marshalled as an array of ANSI C strings. BestFitMapping = false stops
        /// characters outside the ANSI code page from being swapped for look-alike characters. Both
        /// port parameters are 16-bit, so they range from 0 to 65535.
        /// </summary>
        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_initialize_broker", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false)]
        static extern UIntPtr embedded_initialize_broker(ushort argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr), In] string[] argv, ushort plainPort, ushort sslPort, string tlsVersion, string tlsCiphers, string certfile);

        
        #endregion


        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_start", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void embedded_start(UIntPtr db);
        /// <summary>
        /// Three colon-separated OpenSSL cipher lists, each a superset of the one before. B adds
        /// four SHA256/SHA384 suites to A, and C adds four SHA-1 suites to B.
        /// </summary>
        public const string OwaspCipherA = "TLS_AES_256_GCM_SHA384:TLS_CHACHA20_POLY1305_SHA256:TLS_AES_128_GCM_SHA256:DHE-RSA-AES256-GCM-SHA384:DHE-RSA-AES128-GCM-SHA256:ECDHE-RSA-AES256-GCM-SHA384:ECDHE-RSA-AES128-GCM-SHA256";
        public const string OwaspCipherB = "TLS_AES_256_GCM_SHA384:TLS_CHACHA20_POLY1305_SHA256:TLS_AES_128_GCM_SHA256:DHE-RSA-AES256-GCM-SHA384:DHE-RSA-AES128-GCM-SHA256:ECDHE-RSA-AES256-GCM-SHA384:ECDHE-RSA-AES128-GCM-SHA256:DHE-RSA-AES256-SHA256:DHE-RSA-AES128-SHA256:ECDHE-RSA-AES256-SHA384:ECDHE-RSA-AES128-SHA256";
        public const string OwaspCipherC = OwaspCipherB + ":ECDHE-RSA-AES256-SHA:ECDHE-RSA-AES128-SHA:DHE-RSA-AES256-SHA:DHE-RSA-AES128-SHA";

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_stop", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void embedded_stop(UIntPtr db);

        /// <summary>
        /// The array and payloadlen are passed separately, so nothing on this side ties the length
        /// to the array's size. retain is an int flag, set to 0 or 1 by the public wrappers.
        /// </summary>
        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_publish_message", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false)]
        static extern int embedded_publish_message(UIntPtr db, string topic, byte[] payload, uint payloadlen, int qos,
            int retain);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_publish_message_if_changed", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false)]
        static extern int embedded_publish_message_if_changed(UIntPtr db, string topic, byte[] payload, uint payloadlen, int qos,
    int retain);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_set_retained_message", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false)]
        static extern int embedded_set_retained_message(UIntPtr db, string topic, byte[] payload, uint payloadlen);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetUserData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void embedded_SetUserData(UIntPtr db, UIntPtr userdata);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnConnect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnConnect(UIntPtr db,
        [MarshalAs(UnmanagedType.FunctionPtr)] OnConnectCallback func);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnDisconnect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnDisconnect(UIntPtr db,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnDisconnectCallback func);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnPublish", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnPublish(UIntPtr db,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnPublishCallback func);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnSubscribe", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnSubscribe(UIntPtr db,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnSubscribeCallback func);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnUnsubscribe", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnUnsubscribe(UIntPtr db,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnUnsubscribeCallback func);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnLog", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnLog(UIntPtr db,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnLogCallback func);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnMainloopTicking", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnMainloopTicking(UIntPtr db,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnMainloopTickingCallback func);

        /// <summary>
        /// Registers the credential check and the ACL callback in one call, together with an int
        /// require_auth flag.
        /// </summary>
        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_SetOnUserPasswordCheck", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr embedded_SetOnUserPasswordCheck(UIntPtr db, int require_auth, 
            [MarshalAs(UnmanagedType.FunctionPtr)] OnUsernamePasswordCheckCallback func, 
            [MarshalAs(UnmanagedType.FunctionPtr)] OnAclRequestCallback requestFunc);

        /// <summary>
        /// Takes no broker handle, so these limits are not tied to Db.
        /// </summary>
        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_limits_set", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void embedded_limits_set(uint inflight_bytes, int queued, uint queued_bytes);

        /// <summary>
        /// Fills the caller's struct in place through ref. MosquittoClientInfo can then turn its
        /// string pointers into strings.
        /// </summary>
        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_get_client_info", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern void embedded_get_client_info(UIntPtr client, ref MosquittoClientInfoStruct info);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_disconnect_client", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int embedded_disconnect_client(UIntPtr db, UIntPtr client, int rc);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_add_acl", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int embedded_add_acl(UIntPtr db, string user, string topic, int access);

        [DllImport("mosquitto_broker.dll", EntryPoint = "embedded_clear_acl", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int embedded_clear_acl(UIntPtr db, string user, int defaultAccess);
        #endregion

        #region Events

        public event EventHandler MainLoopTick;
        public event EventHandler<ClientConnectedToBrokerEventArgs> ClientConnectedToBroker;
        public event EventHandler<ClientDisconnectedFromBrokerEventArgs> ClientDisconnectedFromBroker;
        public event EventHandler<ClientSubscribedToTopicEventArgs> ClientSubscribedToTopic;
        public event EventHandler<ClientUnsubscribedFromTopicEventArgs> ClientUnsubscribedFromTopic;
        public event EventHandler<LogMessageReceivedEventArgs> LogMessageReceived;
        public event EventHandler BrokerTerminated;
        public event EventHandler<UsernamePasswordCheckRequestEventArgs> UserNamePasswordCheckRequest;

        /// <summary>
        /// Passed as the first argument to most native calls. The setter is protected, so only this
        /// class or a subclass can assign it.
        /// </summary>
        public UIntPtr Db { get; protected set; }
        
        /// <summary>
        /// These events use the native callback delegate types directly. The Fire* methods below
        /// raise them.
        /// </summary>
        public event OnMainloopTickingCallback OnMainLoopTicking;
        public event OnConnectCallback OnConnect;
        public event OnDisconnectCallback OnDisconnect;
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnPublishEventDelegate (UIntPtr mos, UIntPtr userdata, string topic, byte[] payload, int qos, bool retain, UIntPtr props, ref byte[] newPayload);
        public event OnPublishEventDelegate OnPublish;
        public event OnSubscribeCallback OnSubscribe;
        public event OnUnsubscribeCallback OnUnsubscribe;
        public event OnLogCallback OnLog;
        public event EventHandler OnTerminate;
        public event OnUsernamePasswordCheckCallback OnUsernamePasswordCheck;
        #endregion

        /// <summary>
        /// Makes repeated Start or Stop calls do nothing until the state changes.
        /// </summary>
        private bool IsStarted = false;
        
        protected Dictionary<UIntPtr, bool> HasLicense = new Dictionary<UIntPtr, bool>();
        #region Event fire functions
        /// <summary>
        /// Each Fire method raises its event only when a handler is attached. With no handler the
        /// call does nothing.
        /// </summary>
        public void FireOnMainloopTicking()
        {
            OnMainLoopTicking?.Invoke();
        }

        public void FireOnConnect(UIntPtr mos, UIntPtr userdata, UIntPtr props)
        {
            OnConnect?.Invoke(mos, userdata, props);
        }

        public void FireOnDisconnect(UIntPtr mos, UIntPtr userdata, int reason)
        {
            OnDisconnect?.Invoke(mos, userdata, reason);
        }

        public void FireOnPublish(UIntPtr mos, UIntPtr userdata, string topic, byte[] payload, int qos, bool retain, UIntPtr props, ref byte[] newPayload)
        {
            OnPublish?.Invoke(mos, userdata, topic, payload, qos, retain, props, ref newPayload);
        }

        public void FireOnSubscribe(UIntPtr mos, UIntPtr userdata, string topic, int messageid, int qos, UIntPtr props)
        {
            OnSubscribe?.Invoke(mos, userdata, topic, messageid, qos, props);
        }

        public void FireOnUnsubscribe(UIntPtr mos, UIntPtr userdata, string topic, int messageid, UIntPtr props)
        {
            OnUnsubscribe?.Invoke(mos, userdata, topic, messageid, props);
        }

        public void FireOnLog(UIntPtr userdata, int level, string topic)
        {
            OnLog?.Invoke(userdata, level, topic);
        }

        /// <summary>
        /// Returns null when no handler is attached. With several handlers, the result is the
        /// return value of the last one.
        /// </summary>
        public int? FireOnUsernamePasswordCheck(UIntPtr db, UIntPtr context, string username, string password)
        {
            return OnUsernamePasswordCheck?.Invoke(db, context, username, password);
        }

        public void FireOnTerminate(object sender, EventArgs e)
        {
            OnTerminate?.Invoke(sender, e);
        }
        #endregion

        /// <summary>
        /// Passes its arguments straight through and returns the native handle. It does not assign
        /// the result to Db, so the handle has to reach Db before Start or any call that uses Db.
        /// </summary>
        public UIntPtr InitializeBroker(ushort argc, string[] argv, ushort plainPort, ushort sslPort, string tlsVersion, string tlsCiphers, string certfile)
        {
            return embedded_initialize_broker(argc, argv, plainPort, sslPort, tlsVersion, tlsCiphers, certfile);
        }

        /// <summary>
        /// Calls embedded_start only when the wrapper is not already started. IsStarted is set
        /// before the native call, so another Start made while that call is still running is
        /// ignored.
        /// </summary>
        public void Start()
        {
            if (!IsStarted)
            {
                IsStarted = true;
                embedded_start(Db);
            }
        }

        /// <summary>
        /// Returns true only when it stopped a started broker, and false otherwise. After
        /// embedded_stop it raises OnTerminate with this as sender and null as the event args, so
        /// handlers receive a null e.
        /// </summary>
        public bool Stop ()
        {bool ret = false;
            if (IsStarted)
            {
                IsStarted = false;
                ret = true;
                embedded_stop(Db);
                FireOnTerminate(this, null);
            }
            return ret;
        }

        /// <summary>
        /// The native return code is not passed on to the caller.
        /// </summary>
        public void DisconnectClient(UIntPtr client, int rc) {
            embedded_disconnect_client(Db, client, rc);
        }

        /// <summary>
        /// Turns retain into 1 or 0 for the native int flag and returns the native result
        /// unchanged.
        /// </summary>
        public int PublishMessage(string topic, byte[]payload, uint payloadlen, int qos, bool retain)
        {
            return embedded_publish_message(Db, topic, payload, payloadlen, qos, retain ? 1 : 0);
        }

        /// <summary>
        /// Same conversion as PublishMessage, but calls the publish-if-changed entry point.
        /// </summary>
        public int PublishMessageIfChanged(string topic, byte[] payload, uint payloadlen, int qos, bool retain)
        {
            return embedded_publish_message_if_changed(Db, topic, payload, payloadlen, qos, retain ? 1 : 0);
        }

        /// <summary>
        /// Takes the length from the whole array, so a 5-byte payload passes 5. A null payload
        /// throws before the native call.
        /// </summary>
        public int SetRetainedMessage(string topic, byte[] payload)
        {
            return embedded_set_retained_message(Db, topic, payload, Convert.ToUInt32(payload.Length));
        }

        public void SetUserData(UIntPtr userdata)
        {
            embedded_SetUserData(Db, userdata);
        }
        /// <summary>
        /// Each Set method hands its delegate to native code. The caller must keep that delegate
        /// referenced, for instance in the matching my* field, for as long as native code may call
        /// it.
        /// </summary>
        public UIntPtr SetOnConnect(OnConnectCallback func)
        {
            return embedded_SetOnConnect(Db, func);
        }
        public UIntPtr SetOnDisconnect(OnDisconnectCallback func)
        {
            return embedded_SetOnDisconnect(Db, func);
        }
        public UIntPtr SetOnPublish(OnPublishCallback func)
        {
            return embedded_SetOnPublish(Db, func);
        }
        public UIntPtr SetOnSubscribe(OnSubscribeCallback func)
        {
            return embedded_SetOnSubscribe(Db, func);
        }
        public UIntPtr SetOnUnsubscribe(OnUnsubscribeCallback func)
        {
            return embedded_SetOnUnsubscribe(Db, func);
        }
        public UIntPtr SetOnLog(OnLogCallback func)
        {
            return embedded_SetOnLog(Db, func);
        }

        public UIntPtr SetOnMainloopTicking(OnMainloopTickingCallback func)
        {
            return embedded_SetOnMainloopTicking(Db, func);
        }

        public UIntPtr SetOnUserPasswordCheck(int require_auth, OnUsernamePasswordCheckCallback func,
            OnAclRequestCallback requestFunc)
        {
            return embedded_SetOnUserPasswordCheck(Db, require_auth, func, requestFunc);
        }
        
        /// <summary>
        /// The only native call here that takes neither Db nor a client pointer.
        /// </summary>
        public void LimitsSet(uint inflight_bytes, int queued, uint queued_bytes)
        {
            embedded_limits_set(inflight_bytes, queued, queued_bytes);
        }

        /// <summary>
        /// Identifies the client by its pointer alone; no Db is passed.
        /// </summary>
        public void GetClientInfo(UIntPtr client, ref MosquittoClientInfoStruct info)
        {
            embedded_get_client_info(client, ref info);
        }
        /// <summary>
        /// MOSQ_ACL is cast to int for the native call, and the native result is not returned.
        /// </summary>
        public  void AddAcl(string username, string topic, MOSQ_ACL access)
        {
            embedded_add_acl(Db, username, topic, (int)access);
        }
        /// <summary>
        /// Passes defaultAccess as an int along with the username; the native result is discarded.
        /// </summary>
        public void ClearAcl(string username, MOSQ_ACL defaultAccess)
        {
            embedded_clear_acl(Db, username, (int)defaultAccess);
        }
    }
}
