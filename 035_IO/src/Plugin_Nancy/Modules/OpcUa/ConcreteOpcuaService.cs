/*
 * Backs the OPC UA part of a Nancy web API. It converts the plugin's stored configuration (the
 * Plugin_OPCUA types) to and from the UI model types, runs a step-by-step client connection for
 * browsing a remote server, and manages certificate stores, the application certificate and server
 * status. A caller first calls CreateSession to get a Guid, then passes that id as a string to
 * ValidateSession, OpenChannel, OpenSession, BrowseServer and ReleaseSession. OpenSession builds
 * its Session from the channel and endpoint that OpenChannel stored, so OpenChannel must succeed
 * first. Shared state is the LiveConnections dictionary plus the PluginConfiguration and helpers
 * on MainThread.Current.
 */
using Valrotia;
using IO.Swagger.Helpers;
using IO.Swagger.Helpers.OpcUa;
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using Nancy;
using NodaTime;
using Opc.Ua;
using Opc.Ua.Configuration;
using Plugin_OPCUA;
using Plugin_OPCUA.Proxy;
using Plugin_OPCUA.Proxy.V2;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Opc.Ua.Client;
using SR = Opc.Ua.StatusCodes;
using System.Text.RegularExpressions;
using OpcUaConfiguration = IO.Swagger.config.Models.OpcUaConfiguration;
using OpcUaServerCapabilities = IO.Swagger.config.Models.OpcUaServerCapabilities;
using OpcUaNamespace = IO.Swagger.config.Models.OpcUaNamespace;
using OpcUaUserGroup = IO.Swagger.config.Models.OpcUaUserGroup;

namespace Plugin_Nancy.Modules.OpcUa
{
    // <summary>
    // Default business logic for Sysrem
    // </summary>
    public partial class ConcreteOpcuaService : OpcuaService
    {
        /// <summary>
        /// Holds the open interactive client connections, keyed by the Guid that CreateSession
        /// hands out. Entries are added only by CreateSession(connectionConfig, id) and removed
        /// only by ReleaseSession(conn). ConcurrentDictionary lets separate requests read and
        /// change it at the same time.
        /// </summary>
        ConcurrentDictionary<Guid, UaLiveConnection> LiveConnections = new ConcurrentDictionary<Guid, UaLiveConnection>();

        /// <summary>
        /// Holds the state of one interactive client connection across API calls. CreateChannel
        /// fills channel, endpoint and availableEndpoints through out parameters. OpenSession sets
        /// session. Release closes whatever of these has been set.
        /// </summary>
        private class UaLiveConnection
        {
            public Guid id;
            public ITransportChannel channel;
            public ConfiguredEndpoint endpoint;
            public EndpointDescriptionCollection availableEndpoints;
            public Opc.Ua.Client.Session session;
            public ApplicationInstance appInstance;
            public OpcUaConnection connectionConfig;
            public OpcUaClientConnection pluginClientConnection;
            public UaClientCertificateValidator validator;

            /// <summary>
            /// Read from MainThread.Current on each access rather than stored, so it always shows
            /// the current plugin configuration.
            /// </summary>
            public CustomSecurityConfiguration securityConfig => MainThread.Current.PluginConfiguration.SecurityConfiguration;

            /// <summary>
            /// Set when the object is constructed and again on each Access call.
            /// </summary>
            private DateTime lastAccessTime;

            /// <summary>
            /// Builds the per-connection client application instance and swaps its certificate
            /// validator for a UaClientCertificateValidator. The wrapper starts from the settings
            /// of the existing validator, which is why the original is read first. The stored
            /// validator is the same object installed on the configuration, so CreateChannel can
            /// read its failure state after a connection attempt.
            /// </summary>
            public UaLiveConnection(OpcUaConnection clientConnectionConfig, Guid id)
            {
                this.id = id;
                connectionConfig = clientConnectionConfig;

                var clientSecurityConfig = MainThread.Current.PluginConfiguration.SecurityConfiguration;
                appInstance = MainThread.CreateClientApplicationInstance(null, MainThread.ApplicationInstance, clientSecurityConfig);
                var origValidator = appInstance.ApplicationConfiguration.CertificateValidator as ClientCertificateValidator;
                var validator = new UaClientCertificateValidator(origValidator, appInstance, clientSecurityConfig);
                this.validator = validator;
                appInstance.ApplicationConfiguration.CertificateValidator = validator;

                // This is a Plugin_OPCUA.OpcUaClientConnection, not to be confused with a clientConnectionConfig
                pluginClientConnection = new OpcUaClientConnection();
                // pluginClientConnection is the object OpcUaUtils uses to create the channel and
                // open the session. OpenSession later rebuilds its Namespaces from the server.
                pluginClientConnection.CopySimilarTypes(clientConnectionConfig);

                Access();
            }

            /// <summary>
            /// Stamps lastAccessTime with the local clock.
            /// </summary>
            public void Access()
            {
                lastAccessTime = DateTime.Now;
            }

            /// <summary>
            /// Closes the session before the channel it runs on. Each is skipped when still null,
            /// so a connection released before OpenChannel or OpenSession only closes what exists.
            /// Exceptions from Close are not caught here.
            /// </summary>
            public void Release()
            {
                if (session != null)
                {
                    session.Close();
                }
                if (channel != null)
                {
                    channel.Close();
                }
            }
        }

        /// <summary>
        /// Validator whose Validate records a failure instead of letting it escape. Channel
        /// creation therefore keeps going, and CreateChannel can report
        /// ErrorCode.UntrustedCertificate together with the certificate that failed, so the UI can
        /// offer to accept or reject it.
        /// </summary>
        private class UaClientCertificateValidator : ClientCertificateValidator
        {
            public bool IsValidationFailure { get; private set; }
            public string ValidationFailureMessage { get; private set; }
            public X509Certificate2 LastValidatedCertificate { get; set; }
            /// <summary>
            /// Copies the flags and options of the validator it replaces, then applies the
            /// application configuration through Update.
            /// </summary>
            public UaClientCertificateValidator(ClientCertificateValidator orig, ApplicationInstance appInstance, CustomSecurityConfiguration securityConfig)
            {
                var config = appInstance.ApplicationConfiguration;
                AcceptInvalidServerCert = orig.AcceptInvalidServerCert;
                EndpointResult = orig.EndpointResult;
                Initializing = orig.Initializing;
                IsConfiguring = orig.IsConfiguring;
                IsHttpsValidateSuspended = orig.IsHttpsValidateSuspended;
                ValidationOptions = orig.ValidationOptions;
                Update(config);

                // A secondary trusted peer store is registered only when it exists and both its
                // StoreType and StorePath are non-empty. Otherwise only the primary store from the
                // configuration applies.
                if (securityConfig.TrustedPeerCertificates.Secondary != null
                    && !string.IsNullOrEmpty(securityConfig.TrustedPeerCertificates.Secondary.StoreType)
                    && !string.IsNullOrEmpty(securityConfig.TrustedPeerCertificates.Secondary.StorePath))
                {
                    CertificateStoreIdentifier secondary = new CertificateStoreIdentifier()
                    {
                        StoreType = securityConfig.TrustedPeerCertificates.Secondary.StoreType,
                        StorePath = securityConfig.TrustedPeerCertificates.Secondary.StorePath,
                    };

                    SetTrustedSecondaryCertificateStore(secondary);
                }
            }

            /// <summary>
            /// Clears the failure state before every check, so the result always reflects the
            /// latest chain. chain[0] is saved before the base check runs, so it is kept even when
            /// validation fails. An empty chain makes chain[0] throw inside the try, and that is
            /// recorded as a failure like any other.
            /// </summary>
            public override void Validate(X509Certificate2Collection chain)
            {
                try
                {
                    LastValidatedCertificate = chain[0];
                    IsValidationFailure = false;
                    ValidationFailureMessage = null;
                    base.Validate(chain);
                }
                catch (Exception e)
                {
                    IsValidationFailure = true;
                    ValidationFailureMessage = e.Message;
                }
            }
        }

        //
        // Conversion methods for certificates, because its used in multiple places
        //

        OpcUaSecurityCertificateStore CopySecurityCertificateStore(SecurityCertificateStore pluginStore)
        {
            // Carries over only the Primary store of the plugin store. The UI model built here has
            // no other store set.
            var store = OpcUaCertificateStore.Builder().Build();
            store.CopySimilarTypes(pluginStore.Primary);

            return OpcUaSecurityCertificateStore.Builder()
                .Primary(store)
                .Build();
        }

        /// <summary>
        /// Builds the UI configuration from the config file read from disk (m_ConfigFile), not from
        /// the in-memory PluginConfiguration. Each UI object is created with empty lists before
        /// CopySimilarTypes runs, and the nested lists are then filled by hand. Bit 0x1 of
        /// ValidationOptions becomes the "accept expired" flags. For example, ValidationOptions 3
        /// gives 3 &amp; 1 = 1, so the flag is true; a value of 2 gives false.
        /// </summary>
        public OpcUaConfiguration GetConfiguration(NancyContext context)
        {
            Plugin_OPCUA.OpcUaConfiguration pluginConfig = MainThread.Current.ReadConfigFile(MainThread.Current.m_ConfigFile);
            var clientConfig = OpcUaClientConfiguration.Builder().Connections(new List<OpcUaConnection>()).Build();
            var serverCapabilities = OpcUaServerCapabilities.Builder().Build();
            serverCapabilities.CopySimilarTypes(pluginConfig.OpcUaServer.ServerCapabilities);
            var serverConfig = OpcUaServerConfiguration.Builder()
                .ServerCapabilities(serverCapabilities)
                .Endpoints(new List<OpcUaEndPoint>())
                .UserGroups(new List<OpcUaUserGroup>())
                .AlarmDomains(new List<string>(pluginConfig.OpcUaServer.AlarmDomains))
                .Build();
            var securityConfig = OpcUaSecurityConfiguration.Builder()
                .RejectedCertificates(CopySecurityCertificateStore(pluginConfig.SecurityConfiguration.RejectedCertificateStore))
                .TrustedIssuerCertificates(CopySecurityCertificateStore(pluginConfig.SecurityConfiguration.TrustedIssuerCertificates))
                .TrustedPeerCertificates(CopySecurityCertificateStore(pluginConfig.SecurityConfiguration.TrustedPeerCertificates))
                .Build();
            
            // The three certificate stores are set through the builder first. The remaining
            // security settings are then filled in from the plugin's SecurityConfiguration.
            securityConfig.CopySimilarTypes(pluginConfig.SecurityConfiguration);

            var config = OpcUaConfiguration.Builder()
                .SecurityConfiguration(securityConfig)
                .Build();

            // Any OpcUaClient or OpcUaServer this copy produces is replaced at the end by the
            // hand-built clientConfig and serverConfig.
            config.CopySimilarTypes(pluginConfig);
            clientConfig.CopySimilarTypes(pluginConfig.OpcUaClient);
            serverConfig.CopySimilarTypes(pluginConfig.OpcUaServer);
            serverConfig.AcceptExpiredCertificate = (pluginConfig.SecurityConfiguration.ValidationOptions & 0x1) != 0;

            foreach (var conn in pluginConfig.OpcUaClient.Connections)
            {
                var uiConn = OpcUaConnection.Builder()
                    .ManuallySelectNodes(new List<OpcUaManualNode>())
                    .TransportQuotas(OpcUaTransportQuotas.Builder().Build())
                    .Namespaces(new List<OpcUaNamespace>())
                    .Build();
                uiConn.CopySimilarTypes(conn);
                uiConn.TransportQuotas.CopySimilarTypes(conn.TransportQuotas);
                // MyThread is null for a connection that has no running thread. Status then keeps
                // its builder default.
                if (conn.MyThread != null)
                {
                    uiConn.Status = conn.MyThread.State;
                }
                foreach (var ns in conn.Namespaces)
                {
                    var uiNS = OpcUaNamespace.Builder().Build();
                    uiNS.CopySimilarTypes(ns);
                    uiConn.Namespaces.Add(uiNS);
                }

                // Rebuilds FullPath from the path element names joined with dots. For example,
                // elements "Objects", "Pump1" and "Speed" give "Objects.Pump1.Speed". Children
                // start empty because stored nodes are a flat list. NodeClass goes out as its enum
                // name, which SetConfiguration parses back.
                foreach (var manual in conn.ManuallySelectNodes)
                {
                    var pathElements = manual
                        .PathElements
                        .Select(x => OpcUaPathElement.Builder()
                        .Name(x.Name)
                        .NamespaceId(x.NamespaceId)
                        .Build())
                        .ToList();

                    var id = string.Join(".", pathElements.Select(x => x.Name));
                    var newManual = OpcUaManualNode.Builder()
                        .ElementType((int)manual.ElementType)
                        .FullPath(id)
                        .Id(manual.Id)
                        .Name(manual.Name)
                        .NamespaceId(manual.NamespaceId)
                        .NamespaceUri(manual.NamespaceUri)
                        .NodeClass(manual.NodeClass.ToString())
                        .ParentFullPath(manual.ParentFullPath)
                        .PathElements(pathElements)
                        .Children(new List<OpcUaManualNode>())
                        .Build();
                    uiConn.ManuallySelectNodes.Add(newManual);
                }

                // Per-connection form of the same bit-0x1 rule, read from the connection's own
                // ValidationOptions.
                uiConn.AcceptExpiredServerCert = (conn.ValidationOptions & 0x1) != 0;
                
                clientConfig.Connections.Add(uiConn);
            }
            foreach (var ep in pluginConfig.OpcUaServer.Endpoints)
            {
                var uiEndPoint = OpcUaEndPoint.Builder()
                    .SecurityPolicies(new List<OpcUaEndpointSecurityPolicy>())
                    .UserTokenPolicies(new List<OpcUaEndpointTokenPolicy>())
                    .Build();
                uiEndPoint.CopySimilarTypes(ep);

                SecurityModes[] supportedModes;
                // HTTPS endpoints expose only the None security mode. Other protocols list every
                // SecurityModes value, each one enabled when its flag is set in SecurityPolicy.
                if (ep.ProtocolType == ProtocolType.HTTPS)
                {
                    supportedModes = new [] { SecurityModes.None };
                }
                else
                {
                    supportedModes = (SecurityModes[])Enum.GetValues(typeof(SecurityModes));
                }
                // Each mode becomes one UI entry named after its enum member. SetConfiguration
                // parses that exact name back with Enum.Parse.
                foreach (var sec in supportedModes)
                {
                    var uiSecurity = OpcUaEndpointSecurityPolicy.Builder()
                        .IsEnabled(ep.SecurityPolicy.HasFlag(sec))
                        .Name(sec.ToString())
                        .Build();
                    uiEndPoint.SecurityPolicies.Add(uiSecurity);
                }
                // Only these three token types are offered. SetConfiguration rebuilds
                // UserTokenType from these entries alone, so any other flag set in the stored
                // value is not carried through a save.
                foreach (var tokenTypeNum in new [] { UserTokenTypes.Anonymous, UserTokenTypes.Certificate, UserTokenTypes.UserName })
                {
                    var tokenType = OpcUaEndpointTokenPolicy.Builder()
                        .IsEnabled(ep.UserTokenType.HasFlag(tokenTypeNum))
                        .Name(tokenTypeNum.ToString())
                        .Build();
                    uiEndPoint.UserTokenPolicies.Add(tokenType);
                }
                serverConfig.Endpoints.Add(uiEndPoint);
            }

            // Populate the list of allowed data domains
            new UserIdentityManager().UpdateGroups(pluginConfig);

            foreach (var userGroup in pluginConfig.OpcUaServer.UserGroups)
            {
                var uiUserGroup = OpcUaUserGroup.Builder()
                    .AllowedDataDomains(new List<OpcUaAllowedDataDomain>())
                    .Build();
                uiUserGroup.CopySimilarTypes(userGroup);
                // Domains listed in the group's CustomBrowseNodes appear as enabled, under their
                // DisplayName.
                foreach (var browseNode in userGroup.CustomBrowseNodes)
                {
                    var dataDomain = OpcUaAllowedDataDomain.Builder()
                        .DomainName(browseNode.DisplayName)
                        .IsEnabled(true)
                        .Build();
                    uiUserGroup.AllowedDataDomains.Add(dataDomain);
                }
                // Every known domain that the group does not already list is added as disabled. A
                // null domain list adds nothing. For example, browse nodes {"B"} and domains
                // {"A","B","C"} give A off, B on, C off.
                var dataDomains = NancyThread.Current.GetDomains("*");
                if (dataDomains != null)
                {
                    foreach (var domain in dataDomains)
                    {
                        if (!userGroup
                            .CustomBrowseNodes
                            .Any(x => x.DisplayName == domain.Name))
                        {
                            var dataDomain = OpcUaAllowedDataDomain.Builder()
                                .DomainName(domain.Name)
                                .IsEnabled(false)
                                .Build();
                            uiUserGroup.AllowedDataDomains.Add(dataDomain);
                        }
                    }
                }
                // Sorts by name so the enabled and disabled entries appear in one alphabetical
                // list, not in the order they were added.
                uiUserGroup.AllowedDataDomains = uiUserGroup.AllowedDataDomains
                    .OrderBy(d => d.DomainName)
                    .ToList();
                serverConfig.UserGroups.Add(uiUserGroup);
            }

            config.OpcUaClient = clientConfig;
            config.OpcUaServer = serverConfig;

            return config;
        }

        /// <summary>
        /// Peeks into OPC server instance to use its regular GetCertificateStore() method
        /// </summary>
        /// <param name="storeId">ID compatible with server instance</param>
        /// <returns>List of X509 Certificates</returns>
        private IList<X509Certificate2> GetCertificatesInStore(CertificateStoreIdentifier storeId)
        {
            IList<X509Certificate2> certs = null;
            string message = null;
            if (MainThread.Current != null)
            {
                if (!MainThread.Current.GetCertificatesInStore(storeId.StoreType, storeId.StorePath, out certs, out message))
                {
                    Utils.Trace(Utils.TraceMasks.Error, message);
                }
            }
            return certs;
        }
        /// <summary>
        /// Does the reverse of CopySecurityCertificateStore: only the Primary store comes back from
        /// the UI model.
        /// </summary>
        private SecurityCertificateStore UiToPluginCertificateStore(OpcUaSecurityCertificateStore uiStore)
        {
            var roCert = new SecurityCertificateStore()
            {
                Primary = new CertificateStore()
            };
            roCert.Primary.CopySimilarTypes(uiStore.Primary);
            return roCert;
        }

        /// <summary>
        /// Builds a complete new Plugin_OPCUA configuration from the UI model, mostly reversing
        /// GetConfiguration, and hands it to SafeApplyNewConfig. Nested lists, flag enums and the
        /// expired-certificate bits are rebuilt by hand rather than copied.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, OpcUaConfiguration body)
        {
            var newConfig = new Plugin_OPCUA.OpcUaConfiguration();

            // SecurityConfiguration is checked below
            newConfig.CopySimilarTypes(body);

            var newOpcUaServerConfig = new OpcUaServer();
            newOpcUaServerConfig.CopySimilarTypes(body.OpcUaServer);
            // Cleared after the copy and refilled from the body, so the result holds exactly the
            // body's alarm domains.
            newOpcUaServerConfig.AlarmDomains.Clear();
            newOpcUaServerConfig.AlarmDomains.AddRange(body.OpcUaServer.AlarmDomains);
            newConfig.OpcUaServer = newOpcUaServerConfig;

            var newServerCapabilities = new Plugin_OPCUA.OpcUaServerCapabilities();
            newServerCapabilities.CopySimilarTypes(body.OpcUaServer.ServerCapabilities);
            newOpcUaServerConfig.ServerCapabilities = newServerCapabilities;

            var newSecurityConfig = new CustomSecurityConfiguration();

            // These are conventional classes and can be copied easiliy
            newSecurityConfig.CopySimilarTypes(body.SecurityConfiguration);

            // These need manual copying because of the second Primary certificate storage store option
            newSecurityConfig.RejectedCertificateStore = UiToPluginCertificateStore(body.SecurityConfiguration.RejectedCertificates);
            // Each store is rebuilt from its UI Primary only.
            newSecurityConfig.TrustedIssuerCertificates = UiToPluginCertificateStore(body.SecurityConfiguration.TrustedIssuerCertificates);
            newSecurityConfig.TrustedPeerCertificates = UiToPluginCertificateStore(body.SecurityConfiguration.TrustedPeerCertificates);

            // On Opc.Ua.Server's ValidateCertificate(), SecurityConfiguration.ValidationOptions is checked as well. If its zero, it will behave normally, but 
            // if its 1, it will also invalidate any expired certificates or certificate chains. Its certificates (ApplicationCertificate, IssuerCertificates 
            // and RejectedCertificateStore) have no connection to our comfort settings, therefore we have to remove it.
            newConfig.SecurityConfiguration = newSecurityConfig;
            // Clears bit 0x1 and then sets it from AcceptExpiredCertificate, leaving the other
            // bits as they were. For example, 6 with accept true gives (6 & ~1) | 1 = 7; with
            // false or null it stays 6. The == true test treats null as false.
            newConfig.SecurityConfiguration.ValidationOptions &= ~0x1;
            newConfig.SecurityConfiguration.ValidationOptions |= (body.OpcUaServer.AcceptExpiredCertificate == true ? 0x1 : 0);

            newConfig.OpcUaServer.Endpoints = new List<OpcUaServerEndpoint>();
            foreach (var ep in body.OpcUaServer.Endpoints)
            {
                var pluginEp = new OpcUaServerEndpoint();
                pluginEp.CopySimilarTypes(ep);

                SecurityModes securityPolicy = 0;
                // The enabled entries are parsed by name and ORed together. No enabled entries
                // leaves 0. A name that is not a SecurityModes member makes Enum.Parse throw, and
                // that is not caught here.
                foreach (var p in ep.SecurityPolicies.Where(sp => sp.IsEnabled == true))
                {
                    securityPolicy |= (SecurityModes)Enum.Parse(typeof(SecurityModes), p.Name);
                }
                pluginEp.SecurityPolicy = securityPolicy;

                UserTokenTypes tokenTypes = 0;
                // Same as above for token types: only enabled entries count, starting from 0.
                foreach (var tokenType in ep.UserTokenPolicies.Where(tp => tp.IsEnabled == true))
                {
                    tokenTypes |= (UserTokenTypes)Enum.Parse(typeof(UserTokenTypes), tokenType.Name);
                }
                pluginEp.UserTokenType = tokenTypes;

                newConfig.OpcUaServer.Endpoints.Add(pluginEp);
            }

            newConfig.OpcUaServer.UserGroups = new List<Plugin_OPCUA.OpcUaUserGroup>();
            foreach (var userGroup in body.OpcUaServer.UserGroups)
            {
                var pluginUserGroup = new Plugin_OPCUA.OpcUaUserGroup();
                pluginUserGroup.CopySimilarTypes(userGroup);

                // When AllBrowse is not true, CustomBrowseNodes becomes the enabled domains, with
                // both DisplayName and FullPath set to the domain name. This reverses the mapping
                // GetConfiguration builds. When AllBrowse is true, whatever CopySimilarTypes set
                // is kept.
                if (userGroup.AllBrowse != true)
                {
                    pluginUserGroup.CustomBrowseNodes = userGroup
                        .AllowedDataDomains
                        .Where(x => x.IsEnabled == true)
                        .Select(x => new OpcUaServerBrowseNode()
                        {
                            DisplayName = x.DomainName,
                            FullPath = x.DomainName,
                        })
                        .ToList();
                }


                newConfig.OpcUaServer.UserGroups.Add(pluginUserGroup);
            }

            var newClientConfig = new OpcUaClient();
            newClientConfig.CopySimilarTypes(body.OpcUaClient);
            newConfig.OpcUaClient = newClientConfig;
            newConfig.OpcUaClient.Connections = new List<OpcUaClientConnection>();
            foreach (var conn in body.OpcUaClient.Connections)
            {
                var newPluginConn = new OpcUaClientConnection();
                newPluginConn.CopySimilarTypes(conn);
                // TransportQuotas is copied on its own, into the object the new connection already
                // holds.
                newPluginConn.TransportQuotas.CopySimilarTypes(conn.TransportQuotas);
                newPluginConn.Namespaces = conn.Namespaces
                    .Select(c => 
                    {
                        var ret = new Plugin_OPCUA.OpcUaNamespace();
                        ret.CopySimilarTypes(c);
                        return ret;
                    })
                    .ToList();

                // Converts the UI nodes back to plugin nodes. NodeClass is parsed ignoring case
                // and falls back to Variable when the string is not a NodeClass name. For example,
                // "object" gives Object and an empty string gives Variable. ElementType and
                // NamespaceId are cast to the plugin's numeric types.
                newPluginConn.ManuallySelectNodes = conn
                    .ManuallySelectNodes
                    .Select(node => new OpcUaClientManuallySelectNode()
                    {
                        ElementType = (uint)node.ElementType,
                        FullPath = node.FullPath,
                        Id = node.Id,
                        Name = node.Name,
                        NamespaceId = (int)node.NamespaceId,
                        NamespaceUri = node.NamespaceUri,
                        ParentFullPath = node.ParentFullPath,
                        NodeClass = Enum.TryParse<NodeClass>(node.NodeClass, true, out var nodeClass) ? nodeClass : NodeClass.Variable,
                        PathElements = node.PathElements.Select(pe => new OpcUaClientManuallySelectNode.PathElement()
                        {
                            Name = pe.Name,
                            NamespaceId = (int)pe.NamespaceId,
                        }).ToList(),
                    })
                    .ToList();

                // Same bit-0x1 rule as for the server, stored in each connection's
                // ValidationOptions.
                newPluginConn.ValidationOptions &= ~0x1;
                newPluginConn.ValidationOptions |= (conn.AcceptExpiredServerCert == true ? 0x1 : 0);

                newConfig.OpcUaClient.Connections.Add(newPluginConn);
            }

            string message = null;

            // The new configuration is applied only through SafeApplyNewConfig. A message is set
            // only when it returns false.
            var success = MainThread.Current.SafeApplyNewConfig(newConfig);
            if (!success)
            {
                message = "Could not apply OPC UA configuration";
            }
            return ApiResponse.Builder()
                .Code(success ? ErrorCode.None : ErrorCode.Error)
                .Message(message)
                .Build();
        }

        public StringList ListOpcUaEndpoints(NancyContext context, string host)
        {
            StringList ret = StringList
                .Builder()
                .Strings(new List<string>())
                .Build();

            ApplicationInstance appInstance = MainThread.ApplicationInstance;
            // The well-known discovery URLs are passed as null when the application or client
            // configuration is missing.
            StringCollection discoveredList = ServerConfig.GetTargetDiscoveryServers(
                host,
                (appInstance.ApplicationConfiguration == null || appInstance.ApplicationConfiguration.ClientConfiguration == null) ?
                null : appInstance.ApplicationConfiguration.ClientConfiguration.WellKnownDiscoveryUrls)
                ;
            ApplicationDescriptionCollection servers = OnDiscoverServers(appInstance.ApplicationConfiguration, discoveredList);
            if (servers != null)
            {
                foreach (ApplicationDescription server in servers)
                {
                    if (server.ApplicationType == ApplicationType.Server || server.ApplicationType == ApplicationType.ClientAndServer)
                    {
                        ret.Strings.AddRange(
                            server.DiscoveryUrls.Select(x => Regex.Replace(x, "/discovery$", ""))
                        );
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Tries the URLs in order, skipping those Utils.ParseUri rejects. It stops at the first
        /// non-null result, and an empty collection counts as non-null. Any exception ends the
        /// search; it is logged and the result found so far is returned, which may be null.
        /// </summary>
        private ApplicationDescriptionCollection OnDiscoverServers(ApplicationConfiguration appConfiguration, IList<string> discoveryUrls)
        {
            ApplicationDescriptionCollection servers = null;
            // select the discovery url to use.
            try
            {
                if (discoveryUrls != null)
                {
                    foreach (string discoveryUrl in discoveryUrls)
                    {
                        Uri url = Utils.ParseUri(discoveryUrl);
                        if (url != null)
                        {
                            servers = DiscoverServers(appConfiguration, url);

                            if (servers != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                ConcreteHelper.Log(LogFacility.Opc, LogLevel.Error, "Unexpected error discovering servers.");
            }

            return servers;
        }

        /// <summary>
        /// Queries one discovery URL with FindServers and closes the client in finally, whatever
        /// happens. Errors are logged and give null. ThreadAbortException is rethrown so aborting
        /// the thread still works.
        /// </summary>
        private ApplicationDescriptionCollection DiscoverServers(ApplicationConfiguration appConfiguration, Uri discoveryUrl)
        {
            EndpointConfiguration configuration = EndpointConfiguration.Create(appConfiguration);

            DiscoveryClient client = null;
            ApplicationDescriptionCollection servers = null;
            try
            {
                client = DiscoveryClient.Create(
                    discoveryUrl,
                    BindingFactory.Create(appConfiguration, appConfiguration.CreateMessageContext()),
                    configuration);

                if (client == null)
                {
                    ConcreteHelper.Log(LogFacility.Opc, LogLevel.Error, "UA Client: Could not fetch servers from url: {0}", discoveryUrl);
                }
                else
                {
                    servers = client.FindServers(null);
                }
            }
            catch (ThreadAbortException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                ConcreteHelper.Log(LogFacility.Opc, LogLevel.Error, "UA Client: Could not fetch servers from url: {0}. Error={1}", discoveryUrl, e.Message);
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }

            return servers;
        }

        /// <summary>
        /// Returns null when no live connection has this id.
        /// </summary>
        private UaLiveConnection GetSession(Guid id)
        {
            if (LiveConnections.ContainsKey(id))
            {
                return LiveConnections[id];
            }

            return null;
        }
        /// <summary>
        /// An id string that is not a Guid gives null. The public methods report that as "Session
        /// does not exist".
        /// </summary>
        private UaLiveConnection GetSession(string idString)
        {
            if (Guid.TryParse(idString, out var id))
            {
                return GetSession(id);
            }
            return null;
        }
        /// <summary>
        /// TryAdd does not replace an existing entry. If the id is already present, the new object
        /// is returned but not stored, and its application instance and validator are not tracked
        /// anywhere.
        /// </summary>
        private UaLiveConnection CreateSession(OpcUaConnection connectionConfig, Guid id)
        {
            var item = new UaLiveConnection(connectionConfig, id);

            LiveConnections.TryAdd(id, item);

            return item;
        }
        /// <summary>
        /// Returns null, without creating anything, when the string is not a Guid.
        /// </summary>
        private UaLiveConnection CreateSession(OpcUaConnection connectionConfig, string idString)
        {
            if (Guid.TryParse(idString, out var id))
            {
                return CreateSession(connectionConfig, id);
            }
            return null;
        }
        
        /// <summary>
        /// Removes the entry first, then closes the session and channel. It always returns an empty
        /// string, so the public ReleaseSession reports success for any id it found. An exception
        /// from Close propagates.
        /// </summary>
        private string ReleaseSession(UaLiveConnection conn)
        {
            if (LiveConnections.ContainsKey(conn.id))
            {
                UaLiveConnection foo;
                LiveConnections.TryRemove(conn.id, out foo);
            }
            conn.Release();

            return "";
        }

        /// <summary>
        /// Only checks the settings; nothing is opened. The installed UaClientCertificateValidator
        /// derives from ClientCertificateValidator, so it is initialised with the endpoint URI and
        /// ValidateCertificateTime is set to 0. The check runs on a fresh copy of the connection
        /// settings. It returns "" when OpcUaUtils accepts them, or OpcUaUtils' message otherwise.
        /// </summary>
        private string ValidateConnection(UaLiveConnection conn)
        {
            string errorMessage = "";

            // Set validation options in certificateValidator
            if (conn.appInstance.ApplicationConfiguration.CertificateValidator is ClientCertificateValidator validator)
            {
                validator.Initialize(conn.connectionConfig.EndpointURI);
                validator.ValidateCertificateTime = 0;
            }
            var opcConn = new OpcUaClientConnection();
            opcConn.CopySimilarTypes(conn.connectionConfig);

            if (!OpcUaUtils.CheckConnectionParameter(opcConn, out var message))
            {
                errorMessage = message;
            }
            return errorMessage;
        }
        /// <summary>
        /// LastValidatedCertificate is reset first so a certificate from an earlier attempt is not
        /// returned. TryCreateChannel writes the channel, endpoint and available endpoints straight
        /// into the connection's fields. A validation failure is checked second, so it overrides
        /// the generic error with UntrustedCertificate. The last validated certificate is returned
        /// in every case.
        /// </summary>
        private string CreateChannel(UaLiveConnection conn, out ErrorCode errorCode, out X509Certificate2 serverCertificate)
        {
            var errorMessage = "";
            errorCode = ErrorCode.None;
            conn.validator.LastValidatedCertificate = null;

            if (!OpcUaUtils.TryCreateChannel(conn.pluginClientConnection, conn.appInstance, out var message, out conn.channel, out conn.endpoint, out conn.availableEndpoints))
            {
                errorMessage = message;
                errorCode = ErrorCode.Error;
            }

            if (conn.validator.IsValidationFailure)
            {
                errorMessage = "Certificate validation failure";
                errorCode = ErrorCode.UntrustedCertificate;
            }
            serverCertificate = conn.validator.LastValidatedCertificate;
            return errorMessage;
        }

        /// <summary>
        /// Needs the channel and endpoint from a successful CreateChannel. The Session is built on
        /// that channel with the application certificate, and TryOpenSession receives it by ref, so
        /// it may replace conn.session. On success the connection's namespace list is rebuilt from
        /// the server's NamespaceUris. GetChildrenRecursive relies on that list to map namespace
        /// indexes.
        /// </summary>
        private string OpenSession(UaLiveConnection conn)
        {
            string errorMessage = "";
            
            var sessionCertificate = conn.appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.Certificate;
            
            conn.session = new Session(conn.channel, conn.appInstance.ApplicationConfiguration, conn.endpoint, sessionCertificate, conn.availableEndpoints);
            conn.session.ReturnDiagnostics = DiagnosticsMasks.All;
            conn.session.AcceptInvalidServerCert = conn.pluginClientConnection.AcceptInvalidServerCert;

            if (!OpcUaUtils.TryOpenSession(conn.pluginClientConnection, conn.appInstance, conn.channel, conn.endpoint, conn.availableEndpoints, ref conn.session, out var message))
            {
                errorMessage = message;
            }
            else
            {
                conn.pluginClientConnection.Namespaces.Clear();
                foreach (var ns in conn.session.NamespaceUris.ToArray())
                {
                    conn.pluginClientConnection.AddToNamespaces(ns);
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// A fresh Guid normally misses in GetSession, so a new live connection is stored. Its id
        /// goes back in Message and is the key for all later calls. Nothing is connected yet.
        /// </summary>
        public ApiResponse CreateSession(NancyContext context, OpcUaConnection configuration)
        {
            var id = Guid.NewGuid();
            var conn = GetSession(id);
            var ret = ApiResponse.Builder()
                .Code(ErrorCode.None)
                .Message(id.ToString())
                .Build();
            if (conn == null)
            {
                conn = CreateSession(configuration, id);

            }
            else
            {
                ret.Message = "Session already exists";
            }
            return ret;
        }
        /// <summary>
        /// data.Data carries the session id string. The server certificate goes back as base64 of
        /// its RawData; Base64Content is null when no certificate was seen, but the certificate
        /// object is always present.
        /// </summary>
        public OpcUaCertificateResponse OpenChannel(NancyContext context, ApiRequestData data)
        {
            var conn = GetSession(data.Data);

            ErrorCode errorCode = ErrorCode.None;
            string errorMessage = "";
            X509Certificate2 serverCertificate = null;
            if (conn != null)
            {
                errorMessage = CreateChannel(conn, out errorCode, out serverCertificate);
            }
            else
            {
                errorMessage = "Session does not exist";
                errorCode = ErrorCode.Error;
            }
            string encodedCert = null;
            if (serverCertificate != null)
            {
                encodedCert = Convert.ToBase64String(serverCertificate.RawData);
            }
            var certificate = OpcUaCertificate.Builder().Base64Content(encodedCert).Build();
            return OpcUaCertificateResponse.Builder()
                .Code(errorCode)
                .Message(errorMessage)
                .Certificate(certificate)
                .Build();
        }

        /// <summary>
        /// Wraps OpenSession(conn) for the API: any non-empty message becomes ErrorCode.Error.
        /// </summary>
        public ApiResponse OpenSession(NancyContext context, ApiRequestData data)
        {
            var conn = GetSession(data.Data);

            ErrorCode errorCode = ErrorCode.None;
            string errorMessage = "";
            if (conn != null)
            {
                errorMessage = OpenSession(conn);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    errorCode = ErrorCode.Error;
                }
            }
            else
            {
                errorMessage = "Session does not exist";
                errorCode = ErrorCode.Error;
            }
            return ApiResponse.Builder()
                .Code(errorCode)
                .Message(errorMessage)
                .Build();
        }
        /// <summary>
        /// Wraps ReleaseSession(conn) for the API. An unknown or unparseable id is reported as
        /// "Session does not exist".
        /// </summary>
        public ApiResponse ReleaseSession(NancyContext context, ApiRequestData data)
        {
            var conn = GetSession(data.Data);
            ErrorCode errorCode = ErrorCode.None;
            string errorMessage = "";
            if (conn != null)
            {
                errorMessage = ReleaseSession(conn);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    errorCode = ErrorCode.Error;
                }
            }
            else
            {
                errorMessage = "Session does not exist";
                errorCode = ErrorCode.Error;
            }
            return ApiResponse.Builder()
                .Code(errorCode)
                .Message(errorMessage)
                .Build();
        }

        /// <summary>
        /// Wraps ValidateConnection for the API. A non-empty message from the parameter check
        /// becomes ErrorCode.Error.
        /// </summary>
        public ApiResponse ValidateSession(NancyContext context, ApiRequestData data)
        {
            var conn = GetSession(data.Data);
            ErrorCode errorCode = ErrorCode.None;
            string errorMessage = "";
            if (conn != null)
            {
                errorMessage = ValidateConnection(conn);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    errorCode = ErrorCode.Error;
                }
            }
            else
            {
                errorMessage = "Session does not exist";
                errorCode = ErrorCode.Error;
            }
            return ApiResponse.Builder()
                .Code(errorCode)
                .Message(errorMessage)
                .Build();
        }

        /// <summary>
        /// Scans known certificate store locations for certificate
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public CertificateStoreIdentifier FindCertificateStore(X509Certificate2 certificate)
        {
            // Searches the stores in AllCertificateStores order and matches by thumbprint. The
            // first store holding the certificate wins, so a copy in a later store is not
            // reported.
            CertificateStoreIdentifier returnValue = null;
            foreach (var store in AllCertificateStores())
            {
                if (GetCertificatesInStore(store).FirstOrDefault(x => x.Thumbprint == certificate.Thumbprint) != null)
                {
                    returnValue = store;
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Targets the primary trusted peer store from the plugin configuration. The actual move is
        /// done by MoveCertificateToStore.
        /// </summary>
        public ErrorCode AcceptX509Certificate(X509Certificate2 cert, out string message)
        {
            // Naturally we move the certificate it into 'Trusted Peer Certificates'
            var pluginStore = MainThread.Current.PluginConfiguration.SecurityConfiguration.TrustedPeerCertificates.Primary;
            return MoveCertificateToStore(
                cert,
                new Opc.Ua.Configuration.CertificateStoreId(pluginStore.StoreType, pluginStore.StorePath),
                out message
                );
        }

        public ApiResponse AcceptCertificate(NancyContext context, OpcUaCertificateResponse certificate)
        {
            string message = null;
            // The base64 content is decoded and loaded as a certificate. Invalid base64 makes
            // Convert.FromBase64String throw a FormatException, which is not caught here.
            var cert = new X509Certificate2(Convert.FromBase64String(certificate.Certificate.Base64Content));
            var code = AcceptX509Certificate(cert, out message);
            return ApiResponse.Builder()
                .Code(code)
                .Message(message)
                .Build();
        }

        public ApiResponse RejectCertificate(NancyContext context, OpcUaCertificateResponse certificate)
        {
            string message = null;
            var cert = new X509Certificate2(Convert.FromBase64String(certificate.Certificate.Base64Content));
            // The certificate goes to the primary rejected store, mirroring AcceptX509Certificate.
            var pluginStore = MainThread.Current.PluginConfiguration.SecurityConfiguration.RejectedCertificateStore.Primary;
            var code = MoveCertificateToStore(
                cert,
                new Opc.Ua.Configuration.CertificateStoreId(pluginStore.StoreType, pluginStore.StorePath),
                out message
                );
            return ApiResponse.Builder()
                .Code(code)
                .Message(message)
                .Build();
        }

        public ApiResponse DeleteCertificate(NancyContext context, OpcUaCertificateResponse certificate)
        {
            string message = null;
            var code = ErrorCode.None;

            var cert = new X509Certificate2(Convert.FromBase64String(certificate.Certificate.Base64Content));

            // Only the first store found by thumbprint is changed. A copy of the certificate in a
            // later store stays there.
            var raw = FindCertificateStore(cert);

            if (raw == null)
            {
                code = ErrorCode.Error;
                message = "Certificate not found in any store";
            }
            else
            {
                var storeId = new Opc.Ua.Configuration.CertificateStoreId(raw.StoreType, raw.StorePath);

                if (!MainThread.Current.DeleteCertificatesFromStore(storeId, new List<X509Certificate2>() { cert }, out message))
                {
                    code = ErrorCode.Error;
                }
            }

            return ApiResponse.Builder()
                .Code(code)
                .Message(message)
                .Build();
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        private string _(string s)
        {
            return s;
        }

        /// <summary>
        /// True only when a secondary trusted peer store is configured and its path differs from
        /// the application's trusted peer path. This keeps the same store from being listed twice.
        /// The path comparison is ordinal and case-sensitive.
        /// </summary>
        private bool IsExistSecondaryStore(ApplicationInstance appInstance, CustomSecurityConfiguration securityConfig)
        {
            var ret = false;
            var securityConfiguration = appInstance.ApplicationConfiguration.SecurityConfiguration;
            if (securityConfig.TrustedPeerCertificates.Secondary != null
                && !securityConfig.TrustedPeerCertificates.Secondary.StorePath.Equals(securityConfiguration.TrustedPeerCertificates.StorePath))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Lists the stores in a fixed order: rejected, trusted peer, optional secondary trusted
        /// peer, trusted issuer, then the in-memory temporary store. FindCertificateStore and
        /// DeleteCertificate depend on this order, and GetCertificateStores shows it to the UI. A
        /// client application instance is created on every call to read the store locations.
        /// </summary>
        private List<CertificateStoreIdentifier> AllCertificateStores()
        {
            var securityConfig = MainThread.Current.PluginConfiguration.SecurityConfiguration;
            var appInstance = MainThread.CreateClientApplicationInstance(null, MainThread.ApplicationInstance, securityConfig);
            var securityCOnfiguration = appInstance.ApplicationConfiguration.SecurityConfiguration;

            List<CertificateStoreIdentifier> allStores = new List<CertificateStoreIdentifier>();
            allStores.Add(securityCOnfiguration.RejectedCertificateStore);

            allStores.Add(securityCOnfiguration.TrustedPeerCertificates);
            if (IsExistSecondaryStore(appInstance, securityConfig))
            {
                var secondaryPeerCertificates = new CertificateStoreIdentifier();
                secondaryPeerCertificates.StoreType = securityConfig.TrustedPeerCertificates.Secondary.StoreType;
                secondaryPeerCertificates.StorePath = securityConfig.TrustedPeerCertificates.Secondary.StorePath;
                allStores.Add(secondaryPeerCertificates);
            }
            allStores.Add(securityCOnfiguration.TrustedIssuerCertificates);

            // Pseudo-store for temporary certificates. The same "Temporary" / "In memory" pair is
            // used in GetStatusInformation and AcceptAllCertificates to address it.
            var InMemoryCertificateStore = new CertificateStoreIdentifier()
            {
                StoreType = "Temporary",
                StorePath = "In memory"
            };
            allStores.Add(InMemoryCertificateStore);

            return allStores;
        }

        /// <summary>
        /// Reads the application certificate through a newly created client application instance
        /// built from the current security configuration.
        /// </summary>
        private CertificateIdentifier FindApplicationCertificate()
        {
            var securityConfig = MainThread.Current.PluginConfiguration.SecurityConfiguration;
            var appInstance = MainThread.CreateClientApplicationInstance(null, MainThread.ApplicationInstance, securityConfig);
            return appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate;
        }
        public OpcUaCertificateResponse GetApplicationCertificate(NancyContext context, ApiRequestData request)
        {
            var cert = FindApplicationCertificate();

            // RawData holds only the encoded certificate, so no private key is sent back.
            var certb64 = Convert.ToBase64String(cert.Certificate.RawData);
            var ret = OpcUaCertificateResponse.Builder()
                .Certificate(OpcUaCertificate.Builder().Base64Content(certb64).Build())
                .Code(ErrorCode.None)
                .Build();
            return ret;
        }

        public OpcUaCertificateResponse RegenerateApplicationCertificate(NancyContext context, ApiRequestData request)
        {
            OpcUaCertificateResponse ret;
            var message = "";
            var code = ErrorCode.None;
            // On success the response is built by GetApplicationCertificate, so it carries the
            // newly generated certificate.
            if (!MainThread.Current.RegenerateApplicationCertificate(out message))
            {
                code = ErrorCode.Error;
                ret = OpcUaCertificateResponse.Builder()
                    .Code(code)
                    .Message(message)
                    .Build();
            }
            else
            {
                ret = GetApplicationCertificate(context, request);
            }

            return ret;
        }

        public ApiResponse SetApplicationCertificate(NancyContext context, OpcUaCertificateResponse request)
        {
            // The bytes are loaded with an empty password and the Exportable flag, so any private
            // key they contain can be exported later. Invalid base64 throws before any assignment.
            var cert = new X509Certificate2(Convert.FromBase64String(request.Certificate.Base64Content), "", X509KeyStorageFlags.Exportable);

            var message = "";
            ErrorCode code = ErrorCode.None;

            if (!MainThread.Current.AssignApplicationCertificate(cert, out message))
            {
                code = ErrorCode.Error;
            }

            return ApiResponse.Builder()
                .Code(code)
                .Message(message)
                .Build();
        }

        // Moves the given certificate to the given store.
        public ApiResponse ImportCertificate(NancyContext context, OpcUaCertificateResponse request)
            {
                var cert = new X509Certificate2(Convert.FromBase64String(request.Certificate.Base64Content));

                var message = "";
                ErrorCode code = ErrorCode.None;

                // Only stores that AllCertificateStores lists are accepted, matched on type and
                // path ignoring case. Any other target gives "Unknown certificate store" and
                // nothing is moved.
                var knownStore = AllCertificateStores().FirstOrDefault(s =>
                    string.Equals(s.StoreType, request.Certificate.StoreType, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(s.StorePath, request.Certificate.StorePath, StringComparison.OrdinalIgnoreCase));

                if (knownStore == null)
                {
                    code = ErrorCode.Error;
                    message = "Unknown certificate store";
                }
                else
                {
                    var storeId = new Opc.Ua.Configuration.CertificateStoreId()
                    {
                        StoreType = knownStore.StoreType,
                        StorePath = knownStore.StorePath
                    };

                    code = MoveCertificateToStore(cert, storeId, out message);
                }

            return ApiResponse.Builder()
                .Code(code)
                .Message(message)
                .Build();
        }


        /// <summary>
        /// Converts browse tree items to UI nodes depth-first, so the recursion is as deep as the
        /// tree. A node's namespace index is translated from the server's table to the connection's
        /// own list through the namespace URI. That needs OpenSession to have filled the list.
        /// Items without a reference description get element type 0, a null name and NodeClass
        /// "Unspecified". PathElements is always left empty.
        /// </summary>
        private List<OpcUaManualNode> GetChildrenRecursive(UaLiveConnection session, HashSet<BrowseTreeItem> treeItems)
        {
            List<OpcUaManualNode> returnValue = new List<OpcUaManualNode>();
            foreach (var item in treeItems)
            {
                List<OpcUaPathElement> pathElements = new List<OpcUaPathElement>();

                var nsUri = session.session.NamespaceUris.GetString(item.nodeId.NamespaceIndex);
                var namespaceIndex = session.pluginClientConnection.GetNamespaceIndex(nsUri);
                uint elementType = 0;
                if (item.referenceDescription != null)
                {
                    elementType = OpcUaUtils.GetElementType(item.nodeId, item.referenceDescription.TypeDefinition, item.referenceDescription.NodeClass);
                }
                var elem = OpcUaManualNode.Builder()
                    .Id(item.nodeId.ToString())
                    .Children(GetChildrenRecursive(session, item.children))
                    .ElementType((int)elementType)
                    .Name(item.referenceDescription?.BrowseName?.Name)
                    .NamespaceId(namespaceIndex)
                    .PathElements(pathElements)
                    .NodeClass(item.referenceDescription == null ? "Unspecified" : item.referenceDescription.NodeClass.ToString())
                    .Build();
                returnValue.Add(elem);
            }
            return returnValue;
        }
        /// <summary>
        /// An empty NodeId browses from the Objects folder. Recursive must be exactly true to fetch
        /// the full tree; false or null fetches only the immediate children. The response holds the
        /// children of the browsed node, not the node itself. A null tree is reported as a browse
        /// error.
        /// </summary>
        public OpcUaBrowseResponse BrowseServer(NancyContext context, OpcUaBrowseRequest request)
        {
            var conn = GetSession(request.SessionId);

            var nodes = new List<OpcUaManualNode>();
            ErrorCode errorCode = ErrorCode.None;
            string errorMessage = "";

            var requestNodeId = new NodeId(request.NodeId);
            if (conn != null)
            {
                var nodeId = String.IsNullOrEmpty(request.NodeId) ? ObjectIds.ObjectsFolder : requestNodeId;
                BrowseTree tree;
                if (request.Recursive == true)
                {
                    tree = BrowseHelper.BrowseFullTree(conn.session, 200_000, conn.connectionConfig.MaxRequestItemCount.Value, nodeId);
                }
                else
                {
                    tree = BrowseHelper.BrowseImmediateChildren(conn.session, 200_000, conn.connectionConfig.MaxRequestItemCount.Value, nodeId);
                }
                if (tree == null)
                {
                    errorCode = ErrorCode.Error;
                    errorMessage = "Could not browse node " + request.NodeId;
                }
                else
                {
                    nodes = GetChildrenRecursive(conn, tree.root.children);
                }
            }
            else
            {
                errorMessage = "Session does not exist";
                errorCode = ErrorCode.Error;
            }
            return OpcUaBrowseResponse.Builder()
                .Code(errorCode)
                .Children(nodes)
                .Message(errorMessage)
                .Build();
        }

        // Guesses a human friendly name for the given certificate store
        private string GuessCertificateStoreName(CertificateStoreIdentifier store)
        {
            // Checks run in order and the first match wins; otherwise the last segment of the path
            // is used. For example, Directory ".../pki/rejected" gives "Rejected Certificates",
            // and Directory "C:\pki\trusted" gives "trusted". A Windows path ending in "CA" gives
            // "Certificate Authorities", and any Temporary store gives "Temporary Certificates".
            string ret = Path.GetFileName(store.StorePath);
            if (store.StoreType.Equals("Directory", StringComparison.InvariantCultureIgnoreCase)
                && store.StorePath.IndexOf("Rejected", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                ret = "Rejected Certificates";
            }
            else if (store.StoreType.Equals("Directory", StringComparison.InvariantCultureIgnoreCase)
                && store.StorePath.IndexOf("Application", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                ret = "OPC UA Private Certificates";
            }
            else if (store.StoreType.Equals("Windows", StringComparison.InvariantCultureIgnoreCase)
                && store.StorePath.IndexOf("Application", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                ret = "OPC UA Global Certificates";
            }
            else if (store.StoreType.Equals("Windows", StringComparison.InvariantCultureIgnoreCase)
                && store.StorePath.EndsWith("CA", StringComparison.InvariantCultureIgnoreCase))
            {
                ret = "Certificate Authorities";
            }
            else if (store.StoreType.Equals("Temporary", StringComparison.InvariantCultureIgnoreCase))
            {
                ret = "Temporary Certificates";
            }
            return ret;
        }

        public OpcUaCertificateStoreResponse GetCertificateStores(NancyContext context)
        {
            // Returns one entry per store from AllCertificateStores, in that order. Each has a
            // display name and every certificate it holds as base64 RawData.
            var response = OpcUaCertificateStoreResponse.Builder()
                .Stores(new List<OpcUaCertificateStore>())
                .Build();
            var allStores = AllCertificateStores();

            foreach (var store in allStores)
            {
                // Set nice name for the store
                var respStore = OpcUaCertificateStore.Builder()
                    .StorePath(store.StorePath)
                    .StoreType(store.StoreType)
                    .StoreName(GuessCertificateStoreName(store))
                    .Certificates(new List<OpcUaCertificate>())
                    .Build();

                response.Stores.Add(respStore);

                // Copy certificates from each store
                var storeid2 = new CertificateStoreIdentifier();
                storeid2.StoreType = store.StoreType;
                storeid2.StorePath = store.StorePath;

                var certs = GetCertificatesInStore(storeid2);

                foreach (var cert in certs)
                {
                    var encodedAppCertificate = Convert.ToBase64String(cert.RawData);
                    var converted = OpcUaCertificate.Builder()
                        .Base64Content(encodedAppCertificate)
                        .Build();

                    respStore.Certificates.Add(converted);
                }
            }
            return response;
        }

        private int CountCertificates(CertificateStore store)
        {
            return CountCertificates(store.StorePath, store.StoreType);
        }

        private int CountCertificates(string storePath, string storeType)
        {
            // Counts through GetCertificatesInStore, so the count is the number of certificates in
            // that store at call time.
            return GetCertificatesInStore(
                new CertificateStoreIdentifier()
                {
                    StorePath = storePath,
                    StoreType = storeType,
                }
            ).Count;
        }

        /// <summary>
        /// When the server thread does not exist, it reports Shutdown with zero sessions and
        /// subscriptions. The rejected count covers only the primary rejected store. The temporary
        /// count uses the in-memory pseudo-store. A client connection without a thread gets an
        /// empty status string.
        /// </summary>
        public OpcUaStatusInformation GetStatusInformation(NancyContext context)
        {
            var ret = OpcUaStatusInformation.Builder().Build();

            var serverConfig = MainThread.Current.PluginConfiguration.OpcUaServer;
            var clientConfig = MainThread.Current.PluginConfiguration.OpcUaClient;
            ServerState serverState = ServerState.Shutdown;
            var securityConfig = MainThread.Current.PluginConfiguration.SecurityConfiguration;

            ServerStatusDataType serverStatus = null;
            if (serverConfig.MyThread != null)
            {
                serverStatus = serverConfig.MyThread.GetServerStatus();
                ret.SessionCount = serverConfig.MyThread.SessionCount;
                ret.SubscriptionCount = serverConfig.MyThread.SubscriptionCount;
            }
            else
            {
                // Start without init
                serverStatus = new ServerStatusDataType();
                serverStatus.State = ServerState.Shutdown;
                ret.SessionCount = 0;
                ret.SubscriptionCount = 0;
            }
            serverState = serverStatus.State;
            ret.ServerStatus = serverState.ToString();
            ret.RejectedCertificateCount = CountCertificates(securityConfig.RejectedCertificateStore.Primary);
            ret.TemporaryCertificateCount = CountCertificates("In memory", "Temporary");
            
            ret.ClientStatusList = new List<ClientConnectionStatus>();
            foreach (var conn in clientConfig.Connections)
            {
                var st = ClientConnectionStatus.Builder()
                    .ConnectionName(conn.ConnectionName)
                    .Status(conn.MyThread == null ? "" : conn.MyThread.State)
                    .Build();
                ret.ClientStatusList.Add(st);
            }

            return ret;
        }

        public OpcUaServerStatus GetServerStatus(NancyContext context)
        {
            // Reads sessions and subscriptions straight from the running server instance under
            // OpcUaServer.MyThread. Subscriptions are matched to a session by reference.
            // PublishingInterval is converted with Convert.ToInt32, which rounds to the nearest
            // integer. LastContact uses the round-trip "O" format and is null when the session has
            // no diagnostics.
            var ret = OpcUaServerStatus.Builder().Build();
            ret.Sessions = new List<OpcUaSessionStatus>();

            var serverInstance = MainThread.Current.PluginConfiguration.OpcUaServer.MyThread.OpcUaServerInstance;
            var serverSessions = serverInstance.ServerInstance.SessionManager.GetSessions();
            var subscriptions = serverInstance.ServerInstance.SubscriptionManager.GetSubscriptions();
            foreach (var session in serverSessions)
            {
                var mySubscriptions = subscriptions
                    .Where(x => x.Session == session)
                    .Select(x => OpcUaSubscriptionStatus.Builder()
                        .ItemCount(x.MonitoredItemCount)
                        .PublishingInterval(Convert.ToInt32(x.PublishingInterval))
                        .SubscriptionId(x.Id.ToString())
                        .Build())
                    .ToList();

                var opcSession = OpcUaSessionStatus.Builder()
                    .IpAddress(session.RemoteEndPoint.Address.ToString())
                    .Name(session.SessionDiagnostics?.SessionName)
                    .SessionId(session.Id.ToString())
                    .Subscriptions(mySubscriptions)
                    .UserName(session.Identity.DisplayName)
                    .UserType(session.Identity.TokenType.ToString())
                    .LastContact(session.SessionDiagnostics?.ClientLastContactTime.ToString("O"))
                    .Build();
                ret.Sessions.Add(opcSession);
            }

            return ret;
        }

        public ApiResponse KillSession(NancyContext context, ApiRequestData request)
        {
            // Finds the server session whose Id string equals request.Data. The close is handed to
            // the server thread through RunInThread, and success is reported once it has been
            // handed over. An id that matches no session gives "No such session ID".
            var ret = false;
            string sessionId = request.Data;
            var serverConfig = MainThread.Current.PluginConfiguration.OpcUaServer;
            var serverSessions = serverConfig.MyThread.OpcUaServerInstance.ServerInstance.SessionManager.GetSessions();
            var session = serverSessions.FirstOrDefault(x => x.Id.ToString() == sessionId);
            if (session != null)
            {
                var serverThread = serverConfig.MyThread;
                if (serverThread != null)
                {
                    serverThread.RunInThread(() => serverThread.OpcUaServerInstance.CloseSession(session));
                    ret = true;
                }
            }

            return ApiResponse.Builder()
                .Code(ret ? ErrorCode.None : ErrorCode.Error)
                .Data(null)
                .Message(ret ? "" : "No such session ID")
                .Build();
        }

        public ApiResponse AcceptAllCertificates(NancyContext context, OpcUaCertificateStoreType certificateStore)
        {
            // Works only on the primary rejected store or the temporary in-memory store; any other
            // value is an error. Each certificate goes through AcceptX509Certificate into trusted
            // peers. The loop stops at the first failure, so certificates before it stay accepted.
            // An empty store gives ErrorCode.None with a null message.
            ErrorCode code = ErrorCode.None;
            string message = null;

            IList<X509Certificate2> certs = null;
            var securityConfig = MainThread.Current.PluginConfiguration.SecurityConfiguration;
            if (certificateStore == OpcUaCertificateStoreType.Rejected)
            {
                certs = GetCertificatesInStore(new CertificateStoreIdentifier() { StorePath = securityConfig.RejectedCertificateStore.Primary.StorePath, StoreType = securityConfig.RejectedCertificateStore.Primary.StoreType });
            }
            else if (certificateStore == OpcUaCertificateStoreType.Temporary)
            {
                certs = GetCertificatesInStore(new CertificateStoreIdentifier() { StorePath = "In memory", StoreType = "Temporary" });
            }
            else
            {
                message = "Invalid certificate store name";
                code = ErrorCode.Error;
            }

            if (code == ErrorCode.None)
            {
                foreach (var cert in certs)
                {
                    code = AcceptX509Certificate(cert, out message);
                    if (code != ErrorCode.None)
                    {
                        break;
                    }
                }
            }
            return ApiResponse.Builder()
                .Code(code)
                .Message(message)
                .Build();
        }
    }
}
