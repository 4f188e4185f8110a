namespace Plugin_MqttBroker.Mosquitto
{
    using Plugin_Mqtt;
    using Plugin_Mqtt.Mosquitto;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Class MosquittoBrokerWrapper.
    /// </summary>
    internal class MosquittoBrokerWrapper : MosquittoWrapper
    {
        public event EventHandler<AccessPermissionRequestArgs> AccessPermissionRequest;

        private MqttBrokerThread OwnerThread;

        private string TempPemFileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="MosquittoBrokerWrapper"/> class.
        /// </summary>
        /// <param name="ownerThread">The owner thread.</param>
        /// <param name="logCallback">The logging callback.</param>
        public MosquittoBrokerWrapper(MqttBrokerThread ownerThread, OnLogCallback logCallback)
            : base()
        {
            MqttServerConfig config = ownerThread.Config.Server;
            // Placeholders are expanded before the extension check so the real file name decides
            // whether conversion is needed.
            string caFileName = Valrotia.PluginClass.RewritePlaceholders(config.CertificateFile);
            OwnerThread = ownerThread;
            if (!String.IsNullOrEmpty(caFileName))
            {
                // Any name not ending in .pem, .cer or .crt is treated as PFX, because Mosquitto
                // is given a PEM file path.
                if ((!caFileName.EndsWith(".pem", StringComparison.InvariantCultureIgnoreCase)) &&
                    (!caFileName.EndsWith(".cer", StringComparison.InvariantCultureIgnoreCase)) &&
                    (!caFileName.EndsWith(".crt", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Assume this is a PFX and extract a certificate for Mosquitto to use.
                    var helper = new DataHubPlugin.CertificateHelper();
                    try
                    {
                        // Loading with an empty password and Exportable fails early for a PFX that
                        // needs a password or cannot export, which sends control to the catch.
                        var temp = new System.Security.Cryptography.X509Certificates.X509Certificate2(caFileName, "",
                            System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable);
                        string pemText = helper.CertToPem(caFileName, null, DataHubPlugin.CertificateParts.PublicAndPrivateKey);
                        // GetTempFileName creates an empty file; the .pem suffix makes a second,
                        // distinct path, and the written file holds the private key. The empty file
                        // is removed once the key file exists, and the key file when the wrapper is
                        // finalized.
                        string tempBaseName = System.IO.Path.GetTempFileName();
                        string pemFileName = tempBaseName + ".pem";
                        TempPemFileName = pemFileName;
                        System.IO.File.WriteAllText(pemFileName, pemText);
                        System.IO.File.Delete(tempBaseName);
                        caFileName = pemFileName;
                    }
                    catch (Exception exc)
                    {
                        // On failure caFileName keeps the original path, so the broker is still
                        // started with the unconverted file.
                        OwnerThread.Log(Valrotia.LogLevel.ERROR, "Could not convert certificate file to PEM: {0}: {1}", caFileName, exc.Message);
                    }
                }
            }
            // The delegate is kept in a field so the garbage collector does not collect it while
            // native code still holds the callback pointer; the other callbacks below are stored
            // the same way.
            myOnLogCallback = OnLogHandler;
            SetOnLog(myOnLogCallback);
            this.OnLog += logCallback;
            // A port of 0 is passed for a disabled listener; Convert.ToUInt16 throws
            // OverflowException for a configured port outside 0 to 65535.
            Db = InitializeBroker(0, new string[] { "-v" }, Convert.ToUInt16(config.UsePlainTcp ? config.PlainTcpPort : 0),
                Convert.ToUInt16(config.UseSslTcp ? config.SslTcpPort : 0), null,
                "TLS_AES_256_GCM_SHA384:TLS_CHACHA20_POLY1305_SHA256:TLS_AES_128_GCM_SHA256:DHE-RSA-AES256-GCM-SHA384:DHE-RSA-AES128-GCM-SHA256:ECDHE-RSA-AES256-GCM-SHA384:ECDHE-RSA-AES128-GCM-SHA256:DHE-RSA-AES256-SHA256:DHE-RSA-AES128-SHA256:ECDHE-RSA-AES256-SHA384:ECDHE-RSA-AES128-SHA256",
                caFileName);
            bool requireAuthentication = ownerThread.Config.Server.RequireAuthentication;
            // With IgnoreMessages set, publish, subscribe and unsubscribe callbacks are never
            // registered, so those events are not raised at all.
            if (!ownerThread.Config.Server.IgnoreMessages)
            {
                myOnPublishCallback = OnPublishHandler;
                SetOnPublish(myOnPublishCallback);
                myOnSubscribeCallback = OnSubscribeHandler;
                SetOnSubscribe(myOnSubscribeCallback);
                myOnUnsubscribeCallback = OnUnsubscribeHandler;
                SetOnUnsubscribe(myOnUnsubscribeCallback);
            }
            myOnConnectCallback = OnConnectHandler;
            SetOnConnect(myOnConnectCallback);
            myOnDisconnectCallback = OnDisconnectHandler;
            SetOnDisconnect(myOnDisconnectCallback);
            myOnMainloopTicking = OnMainloopTickingHandler;
            SetOnMainloopTicking(myOnMainloopTicking);
            myOnUsernamePasswordCheckCallback = OnUsernamePasswordCheckHandler;
            myOnAclRequestCallback = OnAclRequestHandler;
            // Both callbacks are registered whatever the setting; the integer flag alone tells the
            // broker whether to check credentials.
            SetOnUserPasswordCheck(requireAuthentication ? 1 : 0, myOnUsernamePasswordCheckCallback, myOnAclRequestCallback);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="MosquittoBrokerWrapper"/> class.
        /// </summary>
        ~MosquittoBrokerWrapper()
        {
            // The finalizer frees a replacement payload still held when the wrapper is collected.
            if (TempReplacementPayload != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(TempReplacementPayload);
                TempReplacementPayload = IntPtr.Zero;
            }
            // The converted certificate file is removed when the wrapper is collected.
            if (TempPemFileName != null)
            {
                try
                {
                    System.IO.File.Delete(TempPemFileName);
                }
                catch (Exception)
                {
                }
                TempPemFileName = null;
            }
        }

        /// <summary>
        /// Sets the maximum queued messages.
        /// </summary>
        /// <param name="maxMessages">The maximum messages.</param>
        public void SetMaxQueuedMessages(int maxMessages)
        {
            LimitsSet(0, maxMessages, 0);
        }

        /// <summary>
        /// Publishes the specified topic.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="qos">The quality of service.</param>
        /// <param name="retain">if set to <c>true</c> [retain].</param>
        /// <returns>System.Int32.</returns>
        public int Publish(string topic, byte[] payload, int qos, bool retain)
        {
            // A null payload throws here; an empty array publishes a zero-length message.
            return PublishMessage(topic, payload, (uint)payload.Length, qos, retain);
        }

        /// <summary>
        /// Publishes if changed the specified topic.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="qos">The quality of service.</param>
        /// <param name="retain">if set to <c>true</c> [retain].</param>
        /// <returns>System.Int32.</returns>
        public int PublishIfChanged(string topic, byte[] payload, int qos, bool retain)
        {
            return PublishMessageIfChanged(topic, payload, (uint)payload.Length, qos, retain);
        }

        /// <summary>
        /// Gets the client information.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>MosquittoClientInfo.</returns>
        public MosquittoClientInfo GetClientInfo(UIntPtr client)
        {
            MosquittoClientInfoStruct data = new MosquittoClientInfoStruct();
            GetClientInfo(client, ref data);
            return new MosquittoClientInfo(data);
        }

        /// <summary>
        /// Called when [username password check callback].
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="mos">The mos.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <returns>System.Int32.</returns>
        private int OnUsernamePasswordCheckHandler(UIntPtr db, UIntPtr mos, string username, string password)
        {
            int? result = FireOnUsernamePasswordCheck(db, mos, username, password);
            if (result.HasValue) return result.Value;
            // When no handler gives a result, 1 is returned rather than 0.
            return 1;
        }

        /// <summary>
        /// Called when [acl request callback].
        /// </summary>
        /// <param name="access">Type of access being requested</param>
        /// <param name="context">ID of connection which is requesting</param>
        /// <param name="mosquittoAclMessage">ACL message from Mosquitto</param>
        /// <returns>Operation status</returns>
        private int OnAclRequestHandler(int access, UIntPtr context, IntPtr mosquittoAclMessage)
        {
            MosquittoAclMessage msg = Marshal.PtrToStructure<MosquittoAclMessage>(mosquittoAclMessage);
            MosquittoClientInfo info = GetClientInfo(context);
            AccessPermissionRequestArgs args = new AccessPermissionRequestArgs(msg.topic, info.username, info.password, info.ipaddress);
            AccessPermissionRequest?.Invoke(this, args);
            // Access flags start at 0, so with no handler, or one that sets nothing, 0 is
            // returned.
            return (int)args.AccessFlags;
        }

        /// <summary>
        /// Called when [connect callback].
        /// </summary>
        /// <param name="mos">The mos.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="props">The props.</param>
        /// <returns>System.Int32.</returns>
        private int OnConnectHandler(UIntPtr mos, UIntPtr userdata, UIntPtr props)
        {
            // One MQBL link license is taken per connection; the matching release happens in
            // OnDisconnectHandler only for clients recorded in HasLicense.
            bool licensed = OwnerThread.AcquireLinkLicenses("MQBL", 1);
            if (licensed)
            {
                // Recording the client here is what lets the disconnect handler tell licensed
                // clients apart and avoid releasing a license never taken.
                HasLicense[mos] = true;
                this.FireOnConnect(mos, userdata, props);
            }
            else
            {
                // Cannot use client info since we don't have a license
                MosquittoClientInfoStruct info = new MosquittoClientInfoStruct();
                GetClientInfo(mos, ref info);
                OwnerThread.Log(Valrotia.LogLevel.ERROR, "Cannot accept incoming client connection: No MQBL license");
            }
            // 0 accepts the connection; 1 refuses it after logging.
            return licensed ? 0 : 1;
        }

        /// <summary>
        /// Called when [disconnect callback].
        /// </summary>
        /// <param name="mos">The mos.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="reason">The reason.</param>
        private void OnDisconnectHandler(UIntPtr mos, UIntPtr userdata, int reason)
        {
            // Clients refused for lack of a license are not in HasLicense, so their disconnect
            // neither releases a license nor raises the disconnect event.
            if (HasLicense.ContainsKey(mos))
            {
                HasLicense.Remove(mos);
                OwnerThread.ReleaseLinkLicenses("MQBL", 1);
                this.FireOnDisconnect(mos, userdata, reason);
            }
        }

        /// <summary>
        /// Called when [log handler].
        /// </summary>
        /// <param name="userdata">The userdata.</param>
        /// <param name="level">The level.</param>
        /// <param name="message">The message.</param>
        private void OnLogHandler(UIntPtr userdata, int level, string message)
        {
            this.FireOnLog(userdata, level, message);
        }

        private IntPtr TempReplacementPayload = IntPtr.Zero;

        /// <summary>
        /// Called when [publish handler].
        /// </summary>
        /// <param name="mos">The mos.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="topic">The topic.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="payloadlen">The payloadlen.</param>
        /// <param name="qos">The qos.</param>
        /// <param name="retain">The retain.</param>
        /// <param name="props">The props.</param>
        private void OnPublishHandler(UIntPtr mos, UIntPtr userdata, string topic, IntPtr payload, int payloadlen, int qos, int retain, UIntPtr props, ref IntPtr newpayload, ref int newpayloadlen)
        {
            // The previous replacement is freed only on the next publish, because native code
            // reads it after this handler returns; one buffer is held at a time.
            if (TempReplacementPayload != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(TempReplacementPayload);
                TempReplacementPayload = IntPtr.Zero;
            }
            // The array is sized to payloadlen even when the pointer is null, so handlers get an
            // empty or zeroed array rather than null.
            byte[] payloadBytes = new byte[payloadlen];
            if (payload != IntPtr.Zero && payloadlen > 0)
            {
                Marshal.Copy(payload, payloadBytes, 0, payloadlen);
            }
            byte[] newpayloadBytes = null;
            this.FireOnPublish(mos, userdata, topic, payloadBytes, qos, retain != 0, props, ref newpayloadBytes);
            // A handler that sets a replacement gets it copied to unmanaged memory; when none is
            // set, newpayload and newpayloadlen are left unchanged.
            if (newpayloadBytes != null)
            {
                TempReplacementPayload = Marshal.AllocCoTaskMem(newpayloadBytes.Length);
                Marshal.Copy(newpayloadBytes, 0, TempReplacementPayload, newpayloadBytes.Length);
                newpayload = TempReplacementPayload;
                newpayloadlen = newpayloadBytes.Length;
            }
        }

        /// <summary>
        /// Called when [subscribe handler].
        /// </summary>
        /// <param name="mos">The mos.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="topic">The topic.</param>
        /// <param name="messageid">The messageid.</param>
        /// <param name="qos">The qos.</param>
        /// <param name="props">The props.</param>
        private void OnSubscribeHandler(UIntPtr mos, UIntPtr userdata, string topic, int messageid, int qos, UIntPtr props)
        {
            this.FireOnSubscribe(mos, userdata, topic, messageid, qos, props);
        }

        /// <summary>
        /// Called when [unsubscribe handler].
        /// </summary>
        /// <param name="mos">The mos.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="topic">The topic.</param>
        /// <param name="messageid">The messageid.</param>
        private void OnUnsubscribeHandler(UIntPtr mos, UIntPtr userdata, string topic, int messageid, UIntPtr props)
        {
            this.FireOnUnsubscribe(mos, userdata, topic, messageid, props);
        }

        /// <summary>
        /// Called when [mainloop ticking handler].
        /// </summary>
        private void OnMainloopTickingHandler()
        {
            int countProcessed, lastCount;
            // Events are drained while each call reports exactly one processed; any other value
            // ends the loop, with 0 meaning the queue is empty.
            do
            {
                lastCount = OwnerThread.ProcessOneEvent(0);
                countProcessed = lastCount;
            } while (lastCount == 1);
            // A result of -1 stops the broker and skips the tick event.
            if (countProcessed == -1)
            {
                this.Stop();
                return;
            }
            this.FireOnMainloopTicking();
        }
    }

    /// <summary>
    /// Class AccessPermissionRequestArgs.  Implements the <see cref="System.EventArgs" />
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class AccessPermissionRequestArgs : EventArgs
    {
        /// <summary>
        /// The topic
        /// </summary>
        public string Topic;

        /// <summary>
        /// The username
        /// </summary>
        public string Username;

        /// <summary>
        /// The password
        /// </summary>
        public string Password;

        /// <summary>
        /// The ip address
        /// </summary>
        public string IpAddress;

        /// <summary>
        /// The access flags being requested
        /// </summary>
        public MOSQ_ACL AccessFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessPermissionRequestArgs"/> class.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="ipAddress">The ip address.</param>
        public AccessPermissionRequestArgs(string topic, string username, string password, string ipAddress)
        {
            this.Topic = topic;
            this.Username = username;
            this.Password = password;
            this.IpAddress = ipAddress;
            // No access is granted until an AccessPermissionRequest handler sets flags.
            this.AccessFlags = 0;
        }
    }
}
