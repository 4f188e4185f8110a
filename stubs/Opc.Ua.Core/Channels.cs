// Stand-in for the transport layer of the OPC UA .NET stack (not served). There is no network
// code: a server started in this process enters its endpoint URLs in InProcessServers, and the
// discovery client and session channels of this process reach it through that table. A URL
// that no server of this process has entered is unreachable, as a server that is not running
// would be.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua
{
    /// <summary>
    /// The services a server offers its clients, as the in-process stand-in calls them.
    /// </summary>
    public interface IInProcessServer
    {
        ApplicationDescription ServerDescription { get; }
        EndpointDescriptionCollection GetEndpoints(string endpointUrl);
        ServerState CurrentState { get; }
        NodeId CreateSession(string sessionName, string endpointUrl, double sessionTimeout, out NodeId authenticationToken);
        void ActivateSession(NodeId authenticationToken, UserIdentityToken identity);
        void CloseSession(NodeId authenticationToken);
        NamespaceTable NamespaceUris { get; }
        DataValueCollection Read(NodeId authenticationToken, TimestampsToReturn timestamps, ReadValueIdCollection nodesToRead);
        StatusCodeCollection Write(NodeId authenticationToken, WriteValueCollection nodesToWrite);
        BrowseResultCollection Browse(NodeId authenticationToken, BrowseDescriptionCollection nodesToBrowse, uint maxReferencesPerNode);
        BrowsePathResultCollection TranslateBrowsePaths(NodeId authenticationToken, BrowsePathCollection browsePaths);
        IList<object> Call(NodeId authenticationToken, NodeId objectId, NodeId methodId, IList<object> inputArguments);
        uint CreateSubscription(NodeId authenticationToken, double publishingInterval, bool publishingEnabled, out double revisedPublishingInterval);
        void SetPublishingMode(NodeId authenticationToken, uint subscriptionId, bool publishingEnabled);
        void DeleteSubscription(NodeId authenticationToken, uint subscriptionId);
        StatusCode CreateMonitoredItem(NodeId authenticationToken, uint subscriptionId, TimestampsToReturn timestamps, MonitoredItemCreateRequest request, out uint monitoredItemId);
        void DeleteMonitoredItems(NodeId authenticationToken, uint subscriptionId, IList<uint> monitoredItemIds);
        NotificationMessage Publish(NodeId authenticationToken, uint subscriptionId);
    }

    /// <summary>
    /// The servers of this process by endpoint URL. "localhost", 127.0.0.1 and this machine's
    /// name are the same host.
    /// </summary>
    public static class InProcessServers
    {
        static readonly Dictionary<string, IInProcessServer> s_servers = new Dictionary<string, IInProcessServer>();

        static string Key(string url)
        {
            Uri uri = Utils.ParseUri(url);
            if (uri == null) return url;
            string host = uri.Host.ToLowerInvariant();
            if (host == "localhost" || host == "127.0.0.1" || host == "::1" || string.Equals(host, System.Net.Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
                host = "localhost";
            return uri.Scheme.ToLowerInvariant() + "://" + host + ":" + uri.Port + uri.AbsolutePath.TrimEnd('/').ToLowerInvariant();
        }

        public static void Register(string url, IInProcessServer server)
        {
            lock (s_servers) s_servers[Key(url)] = server;
        }

        public static void Unregister(IInProcessServer server)
        {
            lock (s_servers)
                foreach (var key in new List<string>(s_servers.Keys))
                    if (s_servers[key] == server) s_servers.Remove(key);
        }

        /// <summary>
        /// The server at the URL (also with the discovery suffix), or null.
        /// </summary>
        public static IInProcessServer Find(string url)
        {
            if (url == null) return null;
            string key = Key(url);
            IInProcessServer server;
            lock (s_servers)
            {
                if (s_servers.TryGetValue(key, out server)) return server;
                if (key.EndsWith(Utils.DiscoverySuffix, StringComparison.Ordinal) && s_servers.TryGetValue(key.Substring(0, key.Length - Utils.DiscoverySuffix.Length), out server)) return server;
                if (key.EndsWith("/none", StringComparison.Ordinal) && s_servers.TryGetValue(key.Substring(0, key.Length - "/none".Length), out server)) return server;
            }
            return null;
        }

        /// <summary>
        /// The servers whose endpoints are on the host and port of the URL.
        /// </summary>
        public static List<IInProcessServer> FindOnHost(string url)
        {
            var result = new List<IInProcessServer>();
            string prefix = Key(url).TrimEnd('/');
            Uri uri = Utils.ParseUri(url);
            if (uri != null) prefix = prefix.Substring(0, prefix.Length - uri.AbsolutePath.TrimEnd('/').Length);
            lock (s_servers)
                foreach (var pair in s_servers)
                    if (pair.Key.StartsWith(prefix + "/", StringComparison.Ordinal) || pair.Key == prefix)
                        if (!result.Contains(pair.Value)) result.Add(pair.Value);
            return result;
        }

        internal static ServiceResultException Unreachable(string url) =>
            new ServiceResultException(StatusCodes.BadNotConnected, "BadNotConnected: no server answers at " + url);
    }

    /// <summary>
    /// The transport settings of a connection.
    /// </summary>
    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; } = 120000;
        public int MaxMessageSize { get; set; } = 4 * 1024 * 1024;
        public int MaxStringLength { get; set; } = 1024 * 1024;
        public int MaxByteStringLength { get; set; } = 1024 * 1024;
        public int MaxArrayLength { get; set; } = 65535;
        public int MaxBufferSize { get; set; } = 65535;
        public int ChannelLifetime { get; set; } = 600000;
        public int SecurityTokenLifetime { get; set; } = 3600000;

        public static EndpointConfiguration Create() => new EndpointConfiguration();

        public static EndpointConfiguration Create(ApplicationConfiguration applicationConfiguration)
        {
            var configuration = new EndpointConfiguration();
            TransportQuotas quotas = applicationConfiguration == null ? null : applicationConfiguration.TransportQuotas;
            if (quotas != null)
            {
                configuration.OperationTimeout = quotas.OperationTimeout;
                configuration.MaxMessageSize = quotas.MaxMessageSize;
                configuration.MaxStringLength = quotas.MaxStringLength;
                configuration.MaxByteStringLength = quotas.MaxByteStringLength;
                configuration.MaxArrayLength = quotas.MaxArrayLength;
                configuration.MaxBufferSize = quotas.MaxBufferSize;
                configuration.ChannelLifetime = quotas.ChannelLifetime;
                configuration.SecurityTokenLifetime = quotas.SecurityTokenLifetime;
            }
            return configuration;
        }
    }

    /// <summary>
    /// An endpoint chosen for a connection, with its settings and the user identity to use.
    /// </summary>
    public class ConfiguredEndpoint
    {
        public ConfiguredEndpoint(object collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            Description = description;
            Configuration = configuration ?? EndpointConfiguration.Create();
        }

        public EndpointDescription Description { get; private set; }
        public EndpointConfiguration Configuration { get; private set; }
        public UserIdentityToken UserIdentity { get; set; }
        public int SelectedUserTokenPolicyIndex { get; set; }
        public Uri EndpointUrl => Utils.ParseUri(Description.EndpointUrl);
    }

    /// <summary>
    /// The binding of a channel; the in-process transport needs nothing of it but its settings.
    /// </summary>
    public class BindingFactory
    {
        public ApplicationConfiguration Configuration { get; private set; }

        public static BindingFactory Create(ApplicationConfiguration configuration, ServiceMessageContext context) =>
            new BindingFactory { Configuration = configuration };
    }

    /// <summary>
    /// A channel to a server.
    /// </summary>
    public interface ITransportChannel : IDisposable
    {
        EndpointDescription EndpointDescription { get; }
        EndpointConfiguration EndpointConfiguration { get; }
        ServiceMessageContext MessageContext { get; }
        IInProcessServer Server { get; }
        void Close();

        /// <summary>
        /// Waits for the response of a request begun on the channel.
        /// </summary>
        IServiceResponse EndSendRequest(IAsyncResult result);
    }

    /// <summary>
    /// A request running on a worker thread; its response (or error) is there once it is done.
    /// </summary>
    public class ServiceAsyncResult : IAsyncResult
    {
        readonly System.Threading.ManualResetEvent m_done = new System.Threading.ManualResetEvent(false);

        public ServiceAsyncResult(object state) { AsyncState = state; }

        public object AsyncState { get; private set; }
        public System.Threading.WaitHandle AsyncWaitHandle => m_done;
        public bool CompletedSynchronously => false;
        public bool IsCompleted { get; private set; }
        public IServiceResponse Response { get; set; }
        public Exception Error { get; set; }

        public void Complete() { IsCompleted = true; m_done.Set(); }

        public IServiceResponse WaitForResponse()
        {
            m_done.WaitOne();
            if (Error != null) throw Error;
            return Response;
        }
    }

    /// <summary>
    /// A channel to a server of this process.
    /// </summary>
    public class SessionChannel : ITransportChannel
    {
        public EndpointDescription EndpointDescription { get; private set; }
        public EndpointConfiguration EndpointConfiguration { get; private set; }
        public ServiceMessageContext MessageContext { get; private set; }
        public IInProcessServer Server { get; private set; }

        /// <summary>
        /// Opens a channel to the endpoint; throws BadNotConnected when no server answers there.
        /// </summary>
        public static ITransportChannel Create(ApplicationConfiguration configuration, EndpointDescription description,
            EndpointConfiguration endpointConfiguration, X509Certificate2 clientCertificate, ServiceMessageContext messageContext)
        {
            IInProcessServer server = InProcessServers.Find(description.EndpointUrl);
            if (server == null) throw InProcessServers.Unreachable(description.EndpointUrl);
            return new SessionChannel
            {
                EndpointDescription = description,
                EndpointConfiguration = endpointConfiguration,
                MessageContext = messageContext,
                Server = server
            };
        }

        public void Close() => Server = null;
        public void Dispose() => Close();

        public IServiceResponse EndSendRequest(IAsyncResult result) => ((ServiceAsyncResult)result).WaitForResponse();
    }

    /// <summary>
    /// Asks a server for its endpoints or a discovery server for the servers it knows.
    /// </summary>
    public class DiscoveryClient : IDisposable
    {
        Uri m_url;

        public static DiscoveryClient Create(Uri discoveryUrl, EndpointConfiguration configuration) => new DiscoveryClient { m_url = discoveryUrl };
        public static DiscoveryClient Create(Uri discoveryUrl, BindingFactory bindingFactory, EndpointConfiguration configuration) => new DiscoveryClient { m_url = discoveryUrl };

        /// <summary>
        /// The endpoints of the server at the URL; throws BadNotConnected when none answers.
        /// </summary>
        public EndpointDescriptionCollection GetEndpoints(StringCollection profileUris)
        {
            IInProcessServer server = InProcessServers.Find(m_url.ToString());
            if (server == null) throw InProcessServers.Unreachable(m_url.ToString());
            return server.GetEndpoints(m_url.ToString());
        }

        /// <summary>
        /// The servers on the host and port of the URL; throws BadNotConnected when none answers.
        /// </summary>
        public ApplicationDescriptionCollection FindServers(StringCollection serverUris)
        {
            List<IInProcessServer> servers = InProcessServers.FindOnHost(m_url.ToString());
            if (servers.Count == 0) throw InProcessServers.Unreachable(m_url.ToString());
            var result = new ApplicationDescriptionCollection();
            foreach (var server in servers) result.Add(server.ServerDescription);
            return result;
        }

        public void Close() => m_url = null;

        public void Dispose() => Close();
    }

    /// <summary>
    /// The user a session acts for, from a user name or certificate token (anonymous without one).
    /// </summary>
    public class UserIdentity : IUserIdentity
    {
        public UserIdentity() { Token = new AnonymousIdentityToken(); TokenType = UserTokenType.Anonymous; DisplayName = "Anonymous"; }

        public UserIdentity(UserIdentityToken token)
        {
            Token = token;
            var userName = token as UserNameIdentityToken;
            var x509 = token as X509IdentityToken;
            if (userName != null) { TokenType = UserTokenType.UserName; DisplayName = userName.UserName; }
            else if (x509 != null) { TokenType = UserTokenType.Certificate; DisplayName = x509.Certificate == null ? null : x509.Certificate.Subject; }
            else { TokenType = UserTokenType.Anonymous; DisplayName = "Anonymous"; }
        }

        public UserIdentity(X509Certificate2 certificate) : this(new X509IdentityToken { Certificate = certificate, CertificateData = certificate == null ? null : certificate.RawData }) { }

        public UserIdentityToken Token { get; private set; }
        public string DisplayName { get; private set; }
        public UserTokenType TokenType { get; private set; }
    }
}
