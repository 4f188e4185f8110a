using DataHubPlugin;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using Newtonsoft.Json;
using Plugin_Mqtt.Mosquitto;
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Net.Security;
using System.Net.Sockets;
using Valrotia;

namespace Plugin_Mqtt {
    /// <summary>
    /// Adapts the native Mosquitto client to the IMqttClient interface. Native callbacks keep
    /// IsConnected current and raise the MQTTnet-style events.
    /// </summary>
    public class MqttMosquittoClient : IMqttClient {
        MosquittoClientWrapper Client;
        MqttThread Owner;
        MqttConnectionConfig Config;

        public bool IsConnected { get; set; }
        public event EventHandler<MqttClientConnectedEventArgs> Connected;
        public event EventHandler<MqttClientDisconnectedEventArgs> Disconnected;
        public event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;
        public string ClientId { get { return Config.ClientId; } }

        public MqttMosquittoClient(MqttThread owner, MqttConnectionConfig config) {
            Owner = owner;
            Config = config;

            // Create the MQTT client.
            Client = new
                MosquittoClientWrapper(owner, config);

            // A zero handle means the native client was not created. An empty or whitespace client
            // ID is the one cause that can be reported separately.
            if (Client.Client == UIntPtr.Zero) {
                // Failed
                if (string.IsNullOrWhiteSpace(config.ClientId))
                    throw new InvalidDataException("Could not initialize MQTT client connection. Invalid client ID.");

                throw new InvalidDataException("Could not initialize MQTT client connection. Invalid configuration.");
            }

            // Callbacks are registered only after the handle check, so they are never attached to
            // a zero handle.
            Client.SetOnConnect(OnConnect);
            Client.SetOnDisconnect(OnDisconnect);
            Client.SetOnLog(OnLog);
            Client.SetOnMessage(OnMessage);
        }

        public int ProcessMessages(int timeoutMs, int maxMessages) {
            return Client.ProcessMessages(timeoutMs, maxMessages);
        }

        /// <summary>
        /// A zero rc is a successful connect, and any other code leaves the client marked
        /// disconnected. The Connected event is raised by Connect, not here.
        /// </summary>
        public int OnConnect(UIntPtr mos, UIntPtr userdata, int rc) {
            IsConnected = rc == 0;
            return 0;
        }

        public void OnDisconnect(UIntPtr mos, UIntPtr userdata, int rc) {
            IsConnected = false;
            // A zero rc means the disconnect was requested, so no exception is attached. Other
            // codes carry their MosquittoError name in the message.
            Exception ex = (rc == 0 ? null : new ApplicationException($"MQTT client disconnected: {rc}: {(MosquittoError)rc}"));
            Disconnected?.Invoke(this, new MqttClientDisconnectedEventArgs(true, ex));
        }

        public void OnLog(UIntPtr mos, UIntPtr userdata, int level, string message) {
            LogLevel logLevel = LogLevel.Debug;
            MosquittoLogLevel mll = (MosquittoLogLevel)level;

            // The level is tested as flags from most to least severe, so a value with several bits
            // takes the highest. INFO and NOTICE both map to Verbose, and anything else maps to
            // Debug.
            if(mll.HasFlag(MosquittoLogLevel.ERR))
                logLevel = LogLevel.Error;
            else if(mll.HasFlag(MosquittoLogLevel.WARNING))
                logLevel = LogLevel.Warning;
            else if(mll.HasFlag(MosquittoLogLevel.INFO) || mll.HasFlag(MosquittoLogLevel.NOTICE))
                logLevel = LogLevel.Verbose;
            else
                logLevel = LogLevel.Debug;

            Owner.Log(logLevel, message);
        }

        public void OnMessage(UIntPtr mos, UIntPtr userdata, IntPtr rawmessage) {
            // The native message is read into a managed structure before the event is raised.
            MosquittoMessage message = new MosquittoMessage(Marshal.PtrToStructure<mosquitto_message>(rawmessage));

            MqttApplicationMessage amsg = new MqttApplicationMessage() {
                Payload = message.Payload,
                QualityOfServiceLevel = (MqttQualityOfServiceLevel)message.Qos,
                Retain = message.Retain,
                Topic = message.Topic,
            };

            ApplicationMessageReceived?.Invoke(this, new MqttApplicationMessageReceivedEventArgs(Config.ClientId, amsg));
        }

        public MqttClientConnectResult Connect(IMqttClientOptions options) {
            // The will has to be set before Start, because it is sent with the connect request.
            if(options.WillMessage != null) {
                Client.WillSet(options.WillMessage.Topic, options.WillMessage.Payload.Length, options.WillMessage.Payload, (int)options.WillMessage.QualityOfServiceLevel, options.WillMessage.Retain);
            }

            if(options.Credentials != null) {
                string username = options.Credentials.Username;
                string password = options.Credentials.Password;

                // Work-around for Azure, extract just the shared access signature portion of the connection string, the rest of it fails authentication
                if(Config.IsAzureEnabled && !string.IsNullOrEmpty(password)) {
                    // The greedy match takes the last "SharedAccessSignature" that is not directly
                    // followed by '=', up to the next ';'. For example,
                    // "HostName=h;SharedAccessSignature=SharedAccessSignature sr=h&sig=s" gives
                    // "SharedAccessSignature sr=h&sig=s". With no match, the password is used
                    // unchanged.
                    var matches = Regex.Match(password, @".*(SharedAccessSignature[^=][^;]*)");
                    if (matches.Success) {
                        password = matches.Groups[1].Value;
                    }
                }

                Client.UsernamePwSet(username, password);
            }

            // Holds the temporary PEM path. The file is removed after Start whether or not the
            // connection succeeded.
            string tempPemFile = null;

            if (options.ChannelOptions.TlsOptions.UseTls) {
                try {
                    CertificateHelper helper = new CertificateHelper();

                    MqttConnectionConfig config = Owner.ConnectionConfig;

                    string caCert = config.CACertificateFile;
                    string clientCert = config.ClientCertificateFile;
                    string tlsKeyFile = null;

                    // Amazon settings replace the generic CA and client certificate and add a
                    // separate private key file.
                    if (config.IsAmazonEnabled) {
                        caCert = config.AmazonConfig.CaRootCertificate;
                        clientCert = config.AmazonConfig.ClientCertificate;
                        tlsKeyFile = config.AmazonConfig.ClientPrivateKey;
                    }

                    string clientCertPem;

                    if (!string.IsNullOrEmpty(clientCert)) {
                        // Mosquitto doesn't accept .pfx so extract the client certificate to a temp .pem
                        clientCertPem = helper.CertToPem(clientCert, config.ClientCertificatePassword, CertificateParts.CertificateAndKey);

                        // The temporary file is written beside the source certificate and may
                        // contain the private key. If writing fails, the catch below skips the
                        // rest of the TLS setup and Start does not run.
                        tempPemFile = clientCert + ".tmp.pem";
                        File.WriteAllText(tempPemFile, clientCertPem);

                        if (string.IsNullOrEmpty(tlsKeyFile)) {
                            // Check if the private key is in the PEM file
                            bool hasKey = Regex.IsMatch(clientCertPem, @"^-----.*KEY.*-----\s*$", RegexOptions.Multiline);

                            if (hasKey) {
                                tlsKeyFile = tempPemFile;
                            } else {
                                Owner.Log(LogLevel.Verbose, "Client certificate {0} does not contain a private key", clientCert);
                            }
                        }
                    }

                    // The callback returns the client certificate password so that an encrypted
                    // key can be opened.
                    Client.TlsSet(caCert, null, tempPemFile, tlsKeyFile, GetTlsPassword);

                    // AcceptInvalidCertificate both disables hostname checking and stops requiring
                    // a valid peer certificate.
                    Client.TlsInsecureSet(config.AcceptInvalidCertificate);
                    Client.TlsOptsSet(config.AcceptInvalidCertificate ? MosquittoTlsCertReqs.NONE : MosquittoTlsCertReqs.REQUIRED, null,
                        "TLS_AES_256_GCM_SHA384:TLS_CHACHA20_POLY1305_SHA256:TLS_AES_128_GCM_SHA256:" +
                        "DHE-RSA-AES256-GCM-SHA384:DHE-RSA-AES128-GCM-SHA256:" +
                        "ECDHE-RSA-AES256-GCM-SHA384:ECDHE-RSA-AES128-GCM-SHA256:" +
                        "DHE-RSA-AES256-SHA256:DHE-RSA-AES128-SHA256:" +
                        "ECDHE-RSA-AES256-SHA384:ECDHE-RSA-AES128-SHA256:" +
                        "ECDHE-RSA-AES256-SHA:ECDHE-RSA-AES128-SHA:" +
                        "DHE-RSA-AES256-SHA:DHE-RSA-AES128-SHA");

                } catch (Exception ex) {
                    // Any failure while preparing TLS is logged, and the connection attempt
                    // is abandoned.
                    Owner.Log(LogLevel.Error, $"Could not create PEM from PFX certificate: {ex.Message}");
                    DeleteTempFile(tempPemFile);
                    return new MqttClientConnectResult(false);
                }
            }

            // Convert this from floating point
            int rc = Client.Start(Config.Hostname, Config.Port, Convert.ToInt32(options.KeepAlivePeriod.TotalSeconds));

            // Start's return code sets IsConnected for now. OnConnect later overwrites it with the
            // broker's answer.
            IsConnected = (rc == (int)MosquittoError.SUCCESS);

            if (IsConnected) {
                Connected?.Invoke(this, new MqttClientConnectedEventArgs(true));
            } else {
                string mosquittoErrorString;

                int err;
                mosquittoErrorString = Client.GetMosquittoError(rc, out err);

                // A nonzero err is translated by the plugin class, and that text replaces the
                // Mosquitto error text.
                if (err != 0) {
                    mosquittoErrorString = Owner.PluginClassInstance.GetErrorString(err);
                }

                Owner.Log(LogLevel.Error, $"Client connection failed: {mosquittoErrorString}");
            }

            // Delete failures are ignored so that a leftover file never changes the connection
            // result.
            DeleteTempFile(tempPemFile);

            // Return a dummy result
            return new MqttClientConnectResult(rc == (int)MosquittoError.SUCCESS);
        }

        private static void DeleteTempFile(string path) {
            if (!string.IsNullOrEmpty(path)) {
                try {
                    System.IO.File.Delete(path);
                } catch { }
            }
        }

        public string GetTlsPassword() {
            return Config.ClientCertificatePassword;
        }

        /// <summary>
        /// rc is not used.
        /// </summary>
        public void Disconnect(int rc) {
            if (IsConnected)
                Client.Disconnect();
        }

        public int Publish(MqttApplicationMessage applicationMessage) {
            int pktid;
            // The packet id is discarded. The caller receives the native return code, where 0 is
            // success.
            int rc = Client.Publish(applicationMessage.Topic, applicationMessage.Payload.Length, applicationMessage.Payload, (int)applicationMessage.QualityOfServiceLevel, applicationMessage.Retain, out pktid);
            return rc;
        }

        /// <summary>
        /// This performs no change tracking: every call publishes.
        /// </summary>
        public int PublishIfChanged(MqttApplicationMessage applicationMessage) {
            return Publish(applicationMessage);
        }

        public IList<MqttSubscribeResult> Subscribe(IEnumerable<MQTTnet.TopicFilter> topicFilters) {
            List<MqttSubscribeResult> retval = new List<MqttSubscribeResult>();
            int pktid;
            foreach (var d in topicFilters) {
                var result = Client.Subscribe(d.Topic, (int)d.QualityOfServiceLevel, out pktid);
                // Success is always reported as maximum QoS 2, whatever level was requested.
                retval.Add(new MQTTnet.Client.MqttSubscribeResult(d, (result == (int)MosquittoError.SUCCESS ? MqttSubscribeReturnCode.SuccessMaximumQoS2 : MqttSubscribeReturnCode.Failure)));
            }
            return retval;
        }

        public void Unsubscribe(IEnumerable<string> topics) {
            int pktid;
            foreach(var topic in topics) {
                Client.Unsubscribe(topic, out pktid);
            }
        }

        /// <summary>
        /// These async members run synchronously on the caller's thread and return completed tasks.
        /// </summary>
        public async Task<MqttClientConnectResult> ConnectAsync(IMqttClientOptions options) {
            return Connect(options);
        }

        public async Task DisconnectAsync(int rc) {
            Disconnect(rc);
        }

        public async Task<IList<MqttSubscribeResult>> SubscribeAsync(IEnumerable<TopicFilter> topicFilters) {
            return Subscribe(topicFilters);
        }

        public async Task UnsubscribeAsync(IEnumerable<string> topics) {
            Unsubscribe(topics);
        }

        public async Task<int> PublishAsync(MqttApplicationMessage applicationMessage) {
            return Publish(applicationMessage);
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                // The client disconnects before Destroy releases the native handle. This also runs
                // from the finalizer if Dispose is never called.
                if (IsConnected)
                    Client?.Disconnect();

                Client?.Destroy();
                disposedValue = true;
            }
        }

        ~MqttMosquittoClient() {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose() {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
