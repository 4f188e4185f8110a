/*
 * Wraps one native mosquitto client handle, held in Client, behind instance methods that forward
 * to P/Invoke entry points in mosquitto.dll, most of which take that handle as their first
 * argument. The constructor creates the handle from an MqttConnectionConfig and then applies
 * credentials and an optional retained last-will, so the other methods assume Client was set
 * there. Callbacks passed to SetOnLog, SetOnConnect, SetOnDisconnect, SetOnMessage and TlsSet are
 * stored in fields before native code receives them. The Fire methods let callers raise the
 * managed OnLog, OnConnect and OnDisconnect events. Native result codes are returned unchanged and
 * can be turned into text with GetMosquittoError.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Plugin_Mqtt.Mosquitto
{
    /// <summary>
    /// Skips the runtime's security stack walk on each call into mosquitto.dll.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public class MosquittoClientWrapper
    {
        /// <summary>
        /// Supplies the key password as a managed string; GenericGetPasswordCallback converts its
        /// result into the bytes the native side expects.
        /// </summary>
        public delegate string GetTlsPasswordFunction();

        /// <summary>
        /// Cdecl makes the function pointer marshalled from each delegate match the calling
        /// convention of the native code that invokes it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnConnectCallback(UIntPtr mos, UIntPtr userdata, int rc);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDisconnectCallback(UIntPtr mos, UIntPtr userdata, int reason);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnLogCallback(UIntPtr mos, UIntPtr userdata, int level, string topic);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnMessageCallback(UIntPtr mos, UIntPtr userdata, IntPtr message);

        /// <summary>
        /// Same shape as the OpenSSL password callback: output buffer, its size in bytes, a
        /// read/write flag and user data, returning the password length.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnTlsPasswordCallback(IntPtr buf, int size, int rwflag, IntPtr userdata);

        private MqttThread Owner;

        /// <summary>
        /// These fields keep each delegate handed to native code reachable, so the garbage
        /// collector cannot reclaim it while the native side may still call its function pointer.
        /// </summary>
        protected OnLogCallback myOnLogCallback = null;
        protected OnConnectCallback myOnConnectCallback = null;
        protected OnDisconnectCallback myOnDisconnectCallback = null;
        protected OnMessageCallback myOnMessageCallback = null;
        protected OnTlsPasswordCallback myOnTlsPasswordCallback = null;

        /// <summary>
        /// Assigned by TlsSet; GenericGetPasswordCallback calls it every time native code asks for
        /// the password.
        /// </summary>
        private GetTlsPasswordFunction ClientGetPasswordFunction = null;

        /// <summary>
        /// Stays UIntPtr.Zero until the constructor stores the handle returned by InitializeClient.
        /// </summary>
        public UIntPtr Client { get; protected set; } = UIntPtr.Zero;

        /// <summary>
        /// Raised through FireOnLog; the Fire methods below are what invoke these events.
        /// </summary>
        public event OnLogCallback OnLog;

        public event OnConnectCallback OnConnect;

        public event OnDisconnectCallback OnDisconnect;

        public event OnMessageCallback OnMessage;

        public int Start(string host, int port, int keepalive)
        {
            // A zero or negative keepalive becomes 30, so Start(host, 1883, 0) passes 30 to
            // embedded_start.
            if (keepalive <= 0)
            {
                keepalive = 30;
            }
            return embedded_start(Client, host, port, keepalive);
        }

        public void Stop()
        {
            embedded_stop(Client);
        }

        public void Disconnect()
        {
            mosquitto_disconnect(Client);
        }

        public void Destroy()
        {
            mosquitto_destroy(Client);
        }

        /// <summary>
        /// Forwards to mosquitto_loop, which runs network processing for the client, waiting up to
        /// timeoutMsec; the native result code is returned as is.
        /// </summary>
        public int ProcessMessages(int timeoutMsec, int maxMessages)
        {
            return mosquitto_loop(Client, timeoutMsec, maxMessages);
        }

        public UIntPtr InitializeClient(
            ushort argc,
            string[] argv,
            string hostname,
            int port,
            int useSsl,
            int acceptInvalidCerts,
            string clientId)
        {
            return embedded_initialize_client(argc, argv, hostname, port, useSsl, acceptInvalidCerts, clientId);
        }

        /// <summary>
        /// Encodes the password as UTF-8 and writes it with a trailing zero byte into buf. It
        /// returns the length without the terminator, or 0 when the password is null, empty or too
        /// long. For example, "abc" with size 16 copies four bytes and returns 3.
        /// </summary>
        public int GenericGetPasswordCallback(IntPtr buf, int size, int rwflag, IntPtr userdata)
        {
            int count = 0;
            string pwd = ClientGetPasswordFunction();
            if (!string.IsNullOrEmpty(pwd))
            {
                byte[] b = Encoding.UTF8.GetBytes(pwd);
                // Strict less-than leaves room for the terminator: with size 8, a 7-byte password
                // copies 8 bytes and returns 7, while an 8-byte password fails the test and yields
                // 0.
                if (b.Length < size)
                {
                    byte[] c = new byte[b.Length + 1];
                    Array.Copy(b, c, b.Length);
                    c[b.Length] = 0;
                    Marshal.Copy(c, 0, buf, b.Length + 1);
                    count = b.Length;
                }
            }
            return count;
        }

        public int TlsSet(
            string cafile,
            string capath,
            string certfile,
            string keyfile,
            GetTlsPasswordFunction getPasswordCallback)
        {
            // An empty cafile becomes null, so native code receives a null pointer instead of an
            // empty path; capath, certfile and keyfile are passed through as given.
            if (string.IsNullOrEmpty(cafile))
            {
                cafile = null;
            }


            // Stored in the field before the call so the marshalled delegate stays reachable; the
            // caller's function is kept separately for GenericGetPasswordCallback.
            myOnTlsPasswordCallback = GenericGetPasswordCallback;
            ClientGetPasswordFunction = getPasswordCallback;

            return mosquitto_tls_set(
                Client,
                cafile, 
                capath,
                certfile,
                keyfile,
                myOnTlsPasswordCallback);
        }

        public int TlsOptsSet(
            MosquittoTlsCertReqs reqs,
            string tlsVersion,
            string ciphers)
        {
            // The enum is cast to its integer value, which is the form the native call takes.
            return mosquitto_tls_opts_set(
                Client,
                (int)reqs,
                tlsVersion,
                ciphers);
        }

        public int TlsInsecureSet(bool insecure)
        {
            // The bool is passed as 1 or 0 because the native parameter is an int.
            return mosquitto_tls_insecure_set(
                Client,
                insecure ? 1 : 0);
        }

        public int UsernamePwSet(
            string username,
            string password)
        {
            return mosquitto_username_pw_set(
                Client,
                username,
                password);
        }

        public int WillSet(
            string topic,
            int payloadlen,
            byte[] payload,
            int qos,
            bool retain)
        {
            // payloadlen is passed separately from payload, so the two must agree.
            return mosquitto_will_set(
                Client,
                topic,
                payloadlen,
                payload,
                qos,
                retain ? 1 : 0);
        }
        /// <summary>
        /// Saves func in myOnLogCallback before registering it, so the marshalled pointer stays
        /// valid.
        /// </summary>
        public UIntPtr SetOnLog([MarshalAs(UnmanagedType.FunctionPtr)] OnLogCallback func)
        {
            myOnLogCallback = func;
            return embedded_SetOnLog(Client, func);
        }

        public void FireOnLog(UIntPtr userdata, int level, string topic)
        {
            // Passes this wrapper's Client as the handle, unlike FireOnConnect and
            // FireOnDisconnect, which forward the mos they are given.
            OnLog?.Invoke(Client, userdata, level, topic);
        }

        public int Subscribe(string topic, int qos, out int mid)
        {
            return mosquitto_subscribe(Client, out mid, topic, qos);
        }

        public int Unsubscribe(string topic, out int mid)
        {
            return mosquitto_unsubscribe(Client, out mid, topic);
        }

        public int Publish(string topic, int payloadlen, byte[] payload, int qos, bool retain, out int mid)
        {
            // retain is converted to 1 or 0, and mid receives the message id produced by the
            // native call.
            return embedded_publish_message(Client, out mid, topic, payloadlen, payload, qos, retain ? 1 : 0);
        }

        public void FireOnConnect(UIntPtr mos, UIntPtr userdata, int rc)
        {
            OnConnect?.Invoke(mos, userdata, rc);
        }

        public void FireOnDisconnect(UIntPtr mos, UIntPtr userdata, int reason)
        {
            OnDisconnect?.Invoke(mos, userdata, reason);
        }

        /// <summary>
        /// Like SetOnLog, keeps the delegate in a field before passing it to native code.
        /// </summary>
        public UIntPtr SetOnConnect([MarshalAs(UnmanagedType.FunctionPtr)] OnConnectCallback func)
        {
            myOnConnectCallback = func;
            return embedded_SetOnConnect(Client, func);
        }

        public UIntPtr SetOnDisconnect([MarshalAs(UnmanagedType.FunctionPtr)] OnDisconnectCallback func)
        {
            myOnDisconnectCallback = func;
            return embedded_SetOnDisconnect(Client, func);
        }

        public UIntPtr SetOnMessage([MarshalAs(UnmanagedType.FunctionPtr)] OnMessageCallback func)
        {
            myOnMessageCallback = func;
            return embedded_SetOnMessage(Client, func);
        }

        /// <summary>
        /// The order of steps matters: the client handle must exist before the credentials and the
        /// will are applied to it.
        /// </summary>
        public MosquittoClientWrapper(MqttThread owner, MqttConnectionConfig config)
        {
            Owner = owner;

            // Must run first, because UsernamePwSet and WillSet below both use Client.
            Client = InitializeClient(
                0,
                new string[] { "-v" },
                config.Hostname,
                config.Port,
                config.UseSsl ? 1 : 0,
                config.AcceptInvalidCertificate ? 1 : 0,
                config.ClientId);

            UsernamePwSet(config.Username, config.Password);

            // A will is set only when the topic is not blank and the message is not null. An empty
            // message still produces a zero-length payload, and the will is always retained.
            if (
                !string.IsNullOrWhiteSpace(config.LastWillTopic) &&
                config.LastWillMessage != null)
            {
                byte[] willPayload = Encoding.UTF8.GetBytes(config.LastWillMessage);
                WillSet(
                    config.LastWillTopic,
                    willPayload.Length,
                    willPayload,
                    config.LastWillQos,
                    true);
            }
        }

        public string GetMosquittoError(int errNo, out int sysErrno)
        {
            // Reads the returned native pointer as an ANSI C string; sysErrno is filled by the
            // native call.
            return Marshal.PtrToStringAnsi(embedded_mosquitto_strerror(errNo, out sysErrno));
        }

        /// <summary>
        /// BestFitMapping = false stops the ANSI marshaller from replacing characters that have no
        /// ANSI equivalent with look-alike characters.
        /// </summary>
        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern UIntPtr embedded_initialize_client(ushort argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr), In()] string[] argv, string hostname, int port, int useSsl, int acceptInvalidCerts, string clientId);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern int mosquitto_username_pw_set(UIntPtr mos, string username, string password);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern int mosquitto_tls_set(UIntPtr mos, string cafile, string capath, string certfile, string keyfile, OnTlsPasswordCallback passwordCallback);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern int mosquitto_tls_insecure_set(UIntPtr mos, int insecure);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern int mosquitto_tls_opts_set(UIntPtr mos, int certReqs, string tlsVersion, string ciphers);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern int mosquitto_will_set(UIntPtr mos, string topic, int payloadlen, byte[] payload, int qos, int retain);

        /// <summary>
        /// SetLastError keeps the native error code after the call, so Marshal.GetLastWin32Error
        /// can read it for publish, start and stop.
        /// </summary>
        [DllImport("mosquitto.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        private static extern int embedded_publish_message(UIntPtr mos, out int mid, string topic, int payloadlen, byte[] payload, int qos, int retain);

        [DllImport("mosquitto.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int embedded_start(UIntPtr client, string host, int port, int keepalive);

        [DllImport("mosquitto.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int embedded_stop(UIntPtr client);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int mosquitto_unsubscribe(UIntPtr client, out int mid, string topic);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int mosquitto_subscribe(UIntPtr client, out int mid, string topic, int qos);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int mosquitto_disconnect(UIntPtr client);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int mosquitto_destroy(UIntPtr client);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int mosquitto_loop(UIntPtr client, int timeout, int maxMessages);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr embedded_mosquitto_strerror(int mosq_errno, out int sys_errno);

        /// <summary>
        /// The callback is marshalled as a raw function pointer; the wrapper's field is what keeps
        /// it alive.
        /// </summary>
        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UIntPtr embedded_SetOnLog(UIntPtr client, [MarshalAs(UnmanagedType.FunctionPtr)] OnLogCallback func);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UIntPtr embedded_SetOnConnect(UIntPtr client, [MarshalAs(UnmanagedType.FunctionPtr)] OnConnectCallback func);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UIntPtr embedded_SetOnDisconnect(UIntPtr client, [MarshalAs(UnmanagedType.FunctionPtr)] OnDisconnectCallback func);

        [DllImport("mosquitto.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern UIntPtr embedded_SetOnMessage(UIntPtr client, [MarshalAs(UnmanagedType.FunctionPtr)] OnMessageCallback func);
    }
}
