// Stand-in for MQTTnet 2.8's client side: the client interface, its options and their builder,
// connect and subscribe results, and the client's event arguments.
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    public interface IMqttClient : IDisposable
    {
        bool IsConnected { get; }
        event EventHandler<MqttClientConnectedEventArgs> Connected;
        event EventHandler<MqttClientDisconnectedEventArgs> Disconnected;
        event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;
        MqttClientConnectResult Connect(IMqttClientOptions options);
        Task<MqttClientConnectResult> ConnectAsync(IMqttClientOptions options);
        void Disconnect(int rc);
        Task DisconnectAsync(int rc);
        int Publish(MqttApplicationMessage applicationMessage);
        Task<int> PublishAsync(MqttApplicationMessage applicationMessage);
        IList<MqttSubscribeResult> Subscribe(IEnumerable<TopicFilter> topicFilters);
        Task<IList<MqttSubscribeResult>> SubscribeAsync(IEnumerable<TopicFilter> topicFilters);
        void Unsubscribe(IEnumerable<string> topics);
        Task UnsubscribeAsync(IEnumerable<string> topics);
    }

    public class MqttClientCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class MqttClientTlsOptions
    {
        public bool UseTls { get; set; }
        public bool IgnoreCertificateChainErrors { get; set; }
        public bool IgnoreCertificateRevocationErrors { get; set; }
        public bool AllowUntrustedCertificates { get; set; }
        public List<byte[]> Certificates { get; set; }
        public Func<X509Certificate, X509Chain, SslPolicyErrors, IMqttClientOptions, bool> CertificateValidationCallback { get; set; }
    }

    public class MqttClientTcpOptions
    {
        public string Server { get; set; }
        public int? Port { get; set; }
        public MqttClientTlsOptions TlsOptions { get; set; } = new MqttClientTlsOptions();
    }

    public interface IMqttClientOptions
    {
        string ClientId { get; }
        IMqttClientCredentials Credentials { get; }
        TimeSpan KeepAlivePeriod { get; }
        TimeSpan KeepAliveSendInterval { get; }
        TimeSpan CommunicationTimeout { get; }
        MqttApplicationMessage WillMessage { get; }
        MqttClientTcpOptions ChannelOptions { get; }
    }

    public interface IMqttClientCredentials
    {
        string Username { get; }
        string Password { get; }
    }

    public class MqttClientOptions : IMqttClientOptions
    {
        public string ClientId { get; set; } = Guid.NewGuid().ToString("N");
        public IMqttClientCredentials Credentials { get; set; }
        public TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(15);
        public TimeSpan KeepAliveSendInterval { get; set; }
        public TimeSpan CommunicationTimeout { get; set; } = TimeSpan.FromSeconds(10);
        public MqttApplicationMessage WillMessage { get; set; }
        public MqttClientTcpOptions ChannelOptions { get; set; } = new MqttClientTcpOptions();
    }

    public class MqttClientOptionsBuilder
    {
        readonly MqttClientOptions options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithTcpServer(string server, int? port = null)
        {
            options.ChannelOptions.Server = server;
            options.ChannelOptions.Port = port;
            return this;
        }

        public MqttClientOptionsBuilder WithKeepAlivePeriod(TimeSpan value)
        {
            options.KeepAlivePeriod = value;
            return this;
        }

        public MqttClientOptionsBuilder WithKeepAliveSendInterval(TimeSpan value)
        {
            options.KeepAliveSendInterval = value;
            return this;
        }

        public MqttClientOptionsBuilder WithCommunicationTimeout(TimeSpan value)
        {
            options.CommunicationTimeout = value;
            return this;
        }

        public MqttClientOptionsBuilder WithClientId(string value)
        {
            options.ClientId = value;
            return this;
        }

        public MqttClientOptionsBuilder WithCredentials(string username, string password = null)
        {
            options.Credentials = new Credentials { Username = username, Password = password };
            return this;
        }

        public MqttClientOptionsBuilder WithWillMessage(MqttApplicationMessage value)
        {
            options.WillMessage = value;
            return this;
        }

        public MqttClientOptionsBuilder WithTls(bool allowUntrustedCertificates = false, bool ignoreCertificateChainErrors = false, bool ignoreCertificateRevocationErrors = false, params byte[][] certificates)
        {
            MqttClientTlsOptions tls = options.ChannelOptions.TlsOptions;
            tls.UseTls = true;
            tls.AllowUntrustedCertificates = allowUntrustedCertificates;
            tls.IgnoreCertificateChainErrors = ignoreCertificateChainErrors;
            tls.IgnoreCertificateRevocationErrors = ignoreCertificateRevocationErrors;
            tls.Certificates = new List<byte[]>(certificates ?? new byte[0][]);
            return this;
        }

        public IMqttClientOptions Build()
        {
            if (string.IsNullOrEmpty(options.ChannelOptions.Server))
                throw new InvalidOperationException("A server must be set.");
            return options;
        }

        class Credentials : IMqttClientCredentials
        {
            public string Username { get; set; }
            public string Password { get; set; }
        }
    }

    public class MqttClientConnectResult
    {
        public MqttClientConnectResult(bool isSessionPresent)
        {
            IsSessionPresent = isSessionPresent;
        }

        public bool IsSessionPresent { get; }
    }

    public class MqttSubscribeResult
    {
        public MqttSubscribeResult(TopicFilter topicFilter, MqttSubscribeReturnCode returnCode)
        {
            TopicFilter = topicFilter;
            ReturnCode = returnCode;
        }

        public TopicFilter TopicFilter { get; }
        public MqttSubscribeReturnCode ReturnCode { get; }
    }

    public class MqttClientConnectedEventArgs : EventArgs
    {
        public MqttClientConnectedEventArgs(bool isSessionPresent)
        {
            IsSessionPresent = isSessionPresent;
        }

        public bool IsSessionPresent { get; }
    }

    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        public MqttClientDisconnectedEventArgs(bool clientWasConnected, Exception exception)
        {
            ClientWasConnected = clientWasConnected;
            Exception = exception;
        }

        public bool ClientWasConnected { get; }
        public Exception Exception { get; }
    }
}
