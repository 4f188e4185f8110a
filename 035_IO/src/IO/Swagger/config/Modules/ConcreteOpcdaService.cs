/*
 * Serves the OPC DA client API by keeping a configuration file of server connections and items,
 * tracking browse sessions, and sending command strings through DataHubCommand. Reading parses the
 * expression file in ConfigDir into an OpcDaConfiguration. Writing turns it back into the same
 * format in a temporary file and issues OPCReconfigure on that file. ConnectOpcDa returns a GUID
 * session id and resolves the server through FindOpcDaServer, which caches host enumeration
 * results in KnownServers. BrowseOpcDa then pages through that session's server. A timer every ten
 * seconds lets each session decide whether to drop itself, so ConnectedServers is shared between
 * request threads and the timer thread.
 */
namespace IO.Swagger.config.Modules
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Threading;

    using Valrotia;
    using Valrotia.DataHub.Extensions;
    using Microsoft.Win32;
    using Nancy;
    using Nancy.Extensions;

    using OpcRcw;

    using IO.Swagger.config.Models;
    using Plugin_Nancy;
    using Plugin_Nancy.Modules;
    using Plugin_Nancy.Modules.OpcDa;

    public class ConcreteOpcdaService : OpcdaService
    {
        /// <summary>
        /// Taken from the plugin instance of the current Nancy thread at construction. Both the
        /// read configuration file and the temporary file written on update are placed here.
        /// </summary>
        private readonly string ConfigDir;
        private readonly string ConfigFileName;

        /// <summary>
        /// Discovered servers keyed as "host:identifier". Each server is stored under several
        /// identifier forms. The case-insensitive comparer lets lookups differ in letter case, such
        /// as upper or lower hex digits in a GUID.
        /// </summary>
        private readonly ConcurrentDictionary<string, OpcDaServer> KnownServers;
        /// <summary>
        /// Open sessions keyed by the GUID strings that ConnectOpcDa hands out. It uses the default
        /// case-sensitive comparer, unlike KnownServers.
        /// </summary>
        private readonly ConcurrentDictionary<string, OpcDaConnectionState> ConnectedServers;
        /// <summary>
        /// Held in a field so the timer stays referenced for the life of the service. Its callback
        /// runs on a thread-pool thread alongside request handlers, which is why both dictionaries
        /// are concurrent.
        /// </summary>
        private readonly Timer DisconnectTimer;

        public ConcreteOpcdaService()
        {
            // Construction depends on NancyThread.Current having a plugin instance with a
            // configuration directory.
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = Path.Combine(ConfigDir, "Plugin_OPCClient.cfg");

            KnownServers = new ConcurrentDictionary<string, OpcDaServer>( StringComparer.OrdinalIgnoreCase );
            ConnectedServers = new ConcurrentDictionary<string, OpcDaConnectionState>();

            // Due time and period are both 10 * 1000 ms, so the first check runs ten seconds after
            // construction and then every ten seconds.
            DisconnectTimer = new Timer( OnDisconnectTimer, null, 10 * 1000, 10 * 1000 );
        }

        /// <summary>
        /// Always returns a fresh id, even when the server cannot be resolved. In that case the
        /// session is stored without SetServer or Connect having been called on it.
        /// </summary>
        public string ConnectOpcDa(NancyContext context, string host, string servername)
        {
            var connectionId = Guid.NewGuid().ToString();
            var connectionState = new OpcDaConnectionState();
            ConnectedServers.TryAdd( connectionId, connectionState );

            // On a cache miss this enumerates the servers on the host, which can take a network
            // round trip.
            var serverInfo = FindOpcDaServer(host, servername);
            if ( serverInfo != null )
            {
                connectionState.SetServer( host, servername, serverInfo );
                connectionState.Connect();
            }

            return connectionId;
        }

        /// <summary>
        /// Returns true only for a registered id. Disconnect runs before the entry is removed, so
        /// the session is closed while it can still be found.
        /// </summary>
        public bool? DisconnectOpcDa(NancyContext context, string connectionId)
        {
            OpcDaConnectionState state;
            if ( ConnectedServers.TryGetValue( connectionId, out state ) )
            {
                state.Disconnect();
                OpcDaConnectionState removed;
                ConnectedServers.TryRemove( connectionId, out removed );
                return true;
            }
            return false;
        }

        /// <summary>
        /// An id that is not registered gets a new state with no server, stored under the caller's
        /// id. OpcBrowseServer then yields an empty result when AccessServer returns null.
        /// </summary>
        public OpcBrowseResult BrowseOpcDa(NancyContext context, string connectionId, string root)
        {
            OpcDaConnectionState connection;
            if (ConnectedServers.ContainsKey(connectionId))
            {
                connection = ConnectedServers[connectionId];
            }
            else
            {
                connection = new OpcDaConnectionState();
                ConnectedServers.TryAdd( connectionId, connection );
            }

            var browseResult = OpcBrowseServer(connection, root);
            return browseResult;
        }

        /// <summary>
        /// Takes a snapshot of the keys with ToList so entries can be removed while looping. A
        /// session is removed only when its DisconnectionTick returns true. This callback does not
        /// call Disconnect itself.
        /// </summary>
        void OnDisconnectTimer(object data)
        {
            var keys = ConnectedServers.Keys.ToList();
            foreach ( var key in keys )
            {
                OpcDaConnectionState state;
                if ( ConnectedServers.TryGetValue( key, out state ) && state.DisconnectionTick() )
                {
                    OpcDaConnectionState removed;
                    ConnectedServers.TryRemove( key, out removed );
                }
            }
        }

        object Serialized(NancyContext context, object response)
        {
            return new Nancy.Responses.Negotiation.Negotiator(context)
                .WithModel(response)
                .WithAllowedMediaRange("application/xml")
                .WithAllowedMediaRange("application/json");
        }

        // Configuration ------------------------------------------------------------------------------

        /// <summary>
        /// Get OpcDa configuration
        /// </summary>
        /// <param name="context"></param>
        /// <returns>Success</returns>
        OpcDaConfiguration OpcdaService.GetConfiguration(NancyContext context)
        {
            // Re-reads and re-parses the file on every call; nothing is cached between calls.
            return GetOpcDaConfiguration(ConfigFileName);
        }

        /// <summary>
        /// Set OpcDa configuration
        /// </summary>
        /// <param name="context"></param>
        /// <param name="body">OpcDa configuration</param>
        /// <returns>Success</returns>
        public ApiResponse SetConfiguration(NancyContext context, OpcDaConfiguration body)
        {
            // The string returned by UpdateOpcDaConfig is ignored. Unless an exception is thrown,
            // the reply is always ErrorCode.None.
            UpdateOpcDaConfig(body);

            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }

        // Implementation  ----------------------------------------------------------------------------

        private OpcDaConfiguration GetOpcDaConfiguration(string filename)
        {
            // Read as UTF-8. A missing or unreadable file throws out of File.ReadAllText to the
            // caller.
            var Config = File.ReadAllText(filename, System.Text.Encoding.UTF8);

            // Each GetNextExpression call returns the words of the next top-level expression, and
            // words[0] selects the setting. The loop ends when it returns null.
            var exp = new LispString(Config);

            // These defaults apply when a keyword is absent: the first four are true, the rest
            // false. For example, a file holding only "(enable 0)" gives enable false and
            // autostart true.
            var enable = true;
            var autostart = true;
            var enableClient = true;
            var enableServer = true;
            var minSecurity = false;
            var allow2 = false;
            var allow3 = false;
            var allow64 = false;
            var allowDyn = false;
            
            var conns = new List<OpcDaServerConnection>();

            string[]? words;
            while ((words = exp.GetNextExpression()) != null)
            {
                switch (words[0])
                {
                    case "enable":
                        // Any nonzero integer counts as true, so "(enable 2)" gives true. A
                        // non-integer value throws FormatException.
                        enable = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "autostart":
                        autostart = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCEnableClient":
                        enableClient = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCEnableServer":
                        enableServer = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCMinSecurity":
                        minSecurity = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCAllowVtEmptyDA2":
                        allow2 = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCAllowVtEmptyDA3":
                        allow3 = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCAllowVtEmpty64Bit":
                        allow64 = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    case "OPCAllowDynamicItems":
                        allowDyn = int.Parse(words[1]) != 0 ? true : false;
                        break;

                    // Word positions: 1 label, 2 host, 3 protocol, 4 server id, 5 domain, 6
                    // pattern, 7 update rate, 8 flags, 9 retry time, 10 read method, 11 write
                    // method, 12 nested filter list, 13 connect wait, 14 ready wait. This matches
                    // the layout UpdateOpcDaConfig writes.
                    case "OPCAttach2":
                        {
                            var innerExp = new LispString(words[12]);
                            // words[12] holds the filter list as text and is parsed again as its
                            // own expression to get the filter words.
                            var filters = innerExp.GetNextExpression()!.ToList();

                            // The writer emits this field in hexadecimal with a 0x prefix, which
                            // int.Parse would reject, so it is read with NancyThread.ParseInt32.
                            var updateFlags = NancyThread.ParseInt32( words[8] );

                            // The raw flags are kept, and each boolean comes from one bit of
                            // updateFlags. For example, 0x0006 is 0x0002 | 0x0004, so Enabled and
                            // IsLoadAllItems are true and every other flag is false.
                            var connection = new OpcDaServerConnection.OpcDaServerConnectionBuilder()
                                .Filters( filters )
                                .Label( words[1] )
                                .Host( words[2] )
                                .Protocol( words[3] )
                                .ServerId( words[4] )
                                .Domain( words[5] )
                                .Pattern( words[6] )
                                .UpdateRate( int.Parse(words[7]) )
                                .Flags( updateFlags )
                                .Enabled( ( updateFlags & 0x0002 ) != 0 )
                                .IsForceDa3( ( updateFlags & 0x1000 ) != 0 )
                                .IsLoadAllItems( ( updateFlags & 0x0004 ) != 0 )
                                .IsManualSelection( ( updateFlags & 0x0010 ) != 0 )
                                .IsNeverBrowseTo( ( updateFlags & 0x4000 ) != 0 )
                                .IsNeverDa3( ( updateFlags & 0x2000 ) != 0 )
                                .IsNoInprocServer( ( updateFlags & 0x8000 ) != 0 )
                                .IsReadOnly( ( updateFlags & 0x0008 ) != 0 )
                                .IsSendOnlyGood( ( updateFlags & 0x800000 ) != 0 )
                                .IsTimestampOverride( ( updateFlags & 0x0020 ) != 0 )
                                .IsUseProps( ( updateFlags & 0x0001 ) != 0 )
                                .IsZeroFailed( ( updateFlags & 0x400000 ) != 0 )
                                .IsLoadMetadata( ( updateFlags & 0x0040 ) != 0 )
                                .RetryTime( int.Parse(words[9]) )
                                .ReadMethod( int.Parse(words[10]) )
                                .WriteMethod( int.Parse(words[11]) )
                                .ConnectWait( int.Parse(words[13]) )
                                .ReadyWait( int.Parse(words[14]) )
                                .Items(new List<OpcDaItem>())
                                .Build();
                            // The connection starts with an empty item list. Later OPCAddItem2
                            // entries attach to it, so a connection must come before its items in
                            // the file.
                            conns.Add( connection );
                        }
                        break;

                    // Word positions: 1 parent label, 2 flags, 3 property id, 4 item name, 5
                    // nested path list.
                    case "OPCAddItem2":
                        {
                            var item = OpcDaItem.Builder()
                                .ParentLabel(words[1])
                                .Flags(int.Parse(words[2]))
                                .PropId(int.Parse(words[3]))
                                .Path(new List<string>())
                                .ItemName(words[4])
                                .Build();
                            var innerExp = new LispString(words[5]);
                            var items2 = innerExp.GetNextExpression();
                            if (items2 != null)
                            {
                                foreach (var word in items2)
                                {
                                    item.Path.Add(word);
                                }
                            }
                            // Joins the path segments with dots. For example,
                            // ["Plant","Tank1","Level"] gives "Plant.Tank1.Level", and an empty
                            // path gives "".
                            item.PointName = string.Join( ".", item.Path );
                            // The item goes to the first connection whose label equals ParentLabel
                            // under case-sensitive comparison. An item with no matching earlier
                            // connection is dropped.
                            foreach ( var connection in conns )
                            {
                                if ( connection.Label == item.ParentLabel )
                                {
                                    connection.Items.Add( item );
                                    break;
                                }
                            }
                        }
                        break;

                    // Unrecognised keywords are skipped, so they never appear in the returned
                    // configuration.
                    default:
                        break;
                }
            }

            // This setting lives in the LocalMachine registry rather than in the file.
            var loader = new RegistryLoader();
            var noAdjustReg = loader.ReadBool( Registry.LocalMachine, "NoAdjustOPCReg" );

            var res = OpcDaConfiguration.Builder()
                .AutoStart( autostart )
                .Enabled( enable )
                .EnableClient( enableClient )
                .EnableServer( enableServer )
                .MinimumSecurity( minSecurity )
                .OpcServerConnections( conns )
                .AllowVtEmpty64Bit( allow64 )
                .AllowVtEmptyDa2( allow2 )
                .AllowVtEmptyDa3( allow3 )
                .AllowDynamicItems( allowDyn )
                .DoNotAdjustRegistry( noAdjustReg )
                .Build();
            return res;
        }

        /// <summary>
        /// Writes the configuration in the format GetOpcDaConfiguration reads. The output goes to a
        /// temporary file in ConfigDir, not to the file that GetConfiguration reads, and
        /// OPCReconfigure is pointed at it. Returns "Success" whenever no exception is thrown.
        /// </summary>
        private string UpdateOpcDaConfig( OpcDaConfiguration config )
        {
            string newConfigFile = Path.Combine(ConfigDir, "__temp_OPCClient");

            var sb = new System.Text.StringBuilder();
            
            // Every nullable boolean is dereferenced with !.Value, so a body missing any of these
            // values throws InvalidOperationException before anything is written.
            sb.AppendFormat("(enable {0})\n", config.Enabled!.Value ? 1 : 0);
            sb.AppendFormat("(autostart {0})\n", config.AutoStart!.Value ? 1 : 0);

            sb.AppendFormat("(OPCEnableClient {0})\n", config.EnableClient!.Value ? 1 : 0);
            sb.AppendFormat("(OPCEnableServer {0})\n", config.EnableServer!.Value ? 1 : 0);

            sb.AppendFormat("(OPCMinSecurity {0})\n", config.MinimumSecurity!.Value ? 1 : 0);

            sb.AppendFormat("(OPCAllowVtEmptyDA2 {0})\n", config.AllowVtEmptyDa2!.Value ? 1 : 0);
            sb.AppendFormat("(OPCAllowVtEmptyDA3 {0})\n", config.AllowVtEmptyDa3!.Value ? 1 : 0);
            sb.AppendFormat("(OPCAllowVtEmpty64Bit {0})\n", config.AllowVtEmpty64Bit!.Value ? 1 : 0);
            sb.AppendFormat("(OPCAllowDynamicItems {0})\n", config.AllowDynamicItems!.Value ? 1 : 0);
            
            foreach ( var opcConnection in config.OpcServerConnections )
            {
                // The flags are rebuilt only from the boolean properties, and any incoming Flags
                // value is replaced by the result.
                var flags = (OpcClientFlags)0;
                
                flags |= opcConnection.Enabled!.Value ? OpcClientFlags.OPCFLAG_HEARTBEAT : 0;
                flags |= opcConnection.IsForceDa3!.Value ? OpcClientFlags.OPCFLAG_FORCET_DA3 : 0;
                flags |= opcConnection.IsLoadAllItems!.Value ? OpcClientFlags.OPCFLAG_LOADALLPOINTS : 0;
                flags |= opcConnection.IsManualSelection!.Value ? OpcClientFlags.OPCFLAG_MANUAL_SELECTION : 0;
                flags |= opcConnection.IsNeverBrowseTo!.Value ? OpcClientFlags.OPCFLAG_NEVERBROWSETO : 0;
                flags |= opcConnection.IsNeverDa3!.Value ? OpcClientFlags.OPCFLAG_NEVERT_DA3 : 0;
                flags |= opcConnection.IsNoInprocServer!.Value ? OpcClientFlags.OPCFLAG_NOINPROC : 0;
                flags |= opcConnection.IsReadOnly!.Value ? OpcClientFlags.OPCFLAG_READONLY : 0;
                flags |= opcConnection.IsSendOnlyGood!.Value ? OpcClientFlags.OPCFLAG_SEND_ONLY_GOOD_DATA : 0;
                flags |= opcConnection.IsTimestampOverride!.Value ? OpcClientFlags.OPCFLAG_REQUEST_DATA_TIMESTAMP : 0;
                flags |= opcConnection.IsUseProps!.Value ? OpcClientFlags.OPCFLAG_USE_PROPERTIES : 0;
                flags |= opcConnection.IsZeroFailed!.Value ? OpcClientFlags.OPCFLAG_ZERO_FAILED_QUALITY : 0;
                flags |= opcConnection.IsLoadMetadata!.Value ? OpcClientFlags.OPCFLAG_LOAD_METADATA : 0;
                
                // Stored back on the connection so the format call below can emit it.
                opcConnection.Flags = (int)flags;
                // Flags are written as uppercase hex with a 0x prefix; for example, 38 becomes
                // "0x26". String fields go through LispString.EscapedString, and numbers are
                // written as they are. The trailing "(" opens the filter list.
                sb.AppendFormat("\n(OPCAttach2 {0} {1} {2} {3} {4} {5} {6} 0x{7:X} {8} {9} {10} (", 
                    LispString.EscapedString(opcConnection.Label), LispString.EscapedString(opcConnection.Host),
                    LispString.EscapedString(opcConnection.Protocol), LispString.EscapedString(opcConnection.ServerId),
                    LispString.EscapedString(opcConnection.Domain), LispString.EscapedString(opcConnection.Pattern),
                    opcConnection.UpdateRate, opcConnection.Flags,
                    opcConnection.RetryTime, opcConnection.ReadMethod, opcConnection.WriteMethod);

                // sp puts one space before every word except the first, so two filters give two
                // escaped words separated by a single space. A null filter list gives "()".
                var sp = false;
                if ( opcConnection.Filters != null )
                {
                    foreach ( var word in opcConnection.Filters! )
                    {
                        sb.AppendFormat("{0}{1}", sp ? " ":"", LispString.EscapedString(word));
                        sp = true;
                    }
                }
                // Closes the filter list, then writes the connect and ready waits, which the
                // reader takes from positions 13 and 14.
                sb.AppendFormat(") {0} {1})\n", opcConnection.ConnectWait, opcConnection.ReadyWait);

                // Each item repeats its ParentLabel, which the reader uses to attach it back to
                // this connection.
                foreach ( var item in opcConnection.Items )
                {
                    sb.AppendFormat("  (OPCAddItem2 {0} {1} {2} {3} (", LispString.EscapedString(item.ParentLabel), item.Flags,
                        item.PropId, LispString.EscapedString(item.ItemName));
                    
                    // Reset so the path list, like the filter list, has no leading space.
                    sp = false;
                    foreach ( var word in item.Path )
                    {
                        sb.AppendFormat("{0}{1}", sp?" ":"", LispString.EscapedString(word));
                        sp = true;
                    }
                    // The first ")" closes the path list, and the next one closes the OPCAddItem2
                    // expression.
                    sb.Append(")");

                    sb.Append(")\n");
                }
            }

            // Written to the registry before the file is written and before the reconfigure
            // command runs.
            var loader = new RegistryLoader();
            loader.WriteBool( Registry.LocalMachine, "NoAdjustOPCReg", config.DoNotAdjustRegistry );

            ConcreteHelper.WriteConfigFile(newConfigFile, sb.ToString());

            // The trailing 1 is passed along with the escaped temporary-file path to
            // OPCReconfigure.
            NancyThread.Current.DataHubCommand( $"(OPCReconfigure {LispString.EscapedString(newConfigFile)} 1)" );
            return "Success";
        }

        /// <summary>
        /// Lists the children of rootItem on the session's server. It then adds properties of
        /// rootItem itself that have descriptions, and returns everything sorted.
        /// </summary>
        private OpcBrowseResult OpcBrowseServer(OpcDaConnectionState connection, string? rootItem)
        {
            OpcBrowseResult? rc = null;

            Opc.Da.Server? server = null;

            // When the session has no usable server, the else branch returns a result with no
            // items set.
            server = connection.AccessServer();
            if ( server != null )
            {
                Opc.ItemIdentifier parent = new Opc.ItemIdentifier( rootItem );
                Opc.Da.BrowseFilters filters = new Opc.Da.BrowseFilters();
                // Asking for all properties lets each element's properties be collected into the
                // session state below.
                filters.ReturnAllProperties = true;
                filters.BrowseFilter = Opc.Da.browseFilter.all;

                Opc.Da.BrowsePosition? pos;
                var list = new List<Opc.Da.BrowseElement>();

                Opc.Da.BrowseElement[]? elements = server.Browse( parent, filters, out pos );
                // Browse returns the first batch and a continuation position. BrowseNext fetches
                // further batches until the position or the batch is null.
                while ( elements != null )
                {
                    list.AddRange( elements );

                    if ( pos != null )
                    {
                        elements = server.BrowseNext( ref pos! );
                    }
                    else
                    {
                        elements = null;
                    }
                }

                List<OpcDaBrowseItem> items = new List<OpcDaBrowseItem>();
                foreach ( Opc.Da.BrowseElement element in list )
                {
                    items.Add( OpcDaBrowseItem.Builder()
                        .ItemName( element.ItemName )
                        .HasChildren( element.HasChildren )
                        .IsItem( element.IsItem )
                        .ItemPath( element.ItemPath )
                        .Name( element.Name )
                        .Build() );

                    if ( element.Properties != null )
                    {
                        foreach ( Opc.Da.ItemProperty property in element.Properties )
                        {
                            // Properties build up in the session across browse calls, so the later
                            // GetPropertyIds can include ids seen in earlier browses.
                            connection.AddProperty( property );
                        }
                    }
                }

                {
                    // Requests the collected property ids for the browsed root itself. Only
                    // properties with a non-empty Description become leaf items, and the
                    // description is used as their Name.
                    var pids = connection.GetPropertyIds();
                    var results = server.GetProperties( new[] { parent }, pids, false );

                    // results[0] is the result for the single identifier passed in. Its entries
                    // are enumerated as ItemProperty.
                    System.Collections.ArrayList arrayList = (System.Collections.ArrayList)results[0];
                    foreach ( Opc.Da.ItemProperty property in arrayList )
                    {
                        if ( !string.IsNullOrEmpty( property.Description ) )
                        {
                            items.Add( OpcDaBrowseItem.Builder()
                                .ItemName( property.ItemName )
                                .HasChildren( false )
                                .IsItem( true )
                                .ItemPath( property.ItemPath )
                                .Name( property.Description )
                                .Build() );
                        }
                    }
                }

                // Items with no ItemPath come first, ordered by Name, followed by items with an
                // ItemPath, ordered by ItemPath. For example, {Name B, no path}, {path x}, {Name
                // A, no path} sorts to A, B, x.
                items.Sort( (x, y) =>
                 {
                     if ( x.ItemPath == null && y.ItemPath != null )
                     {
                         return -1;
                     }
                     if ( x.ItemPath != null && y.ItemPath == null )
                     {
                         return 1;
                     }
                     if ( x.ItemPath == null && y.ItemPath == null )
                     {
                         return x.Name.CompareTo(y.Name);
                     }
                     return x.ItemPath.CompareTo(y.ItemPath);
                 } );

                {
                    rc = OpcBrowseResult.Builder()
                        .Items( items )
                        .Build();
                }
            }
            else
            {
                rc = OpcBrowseResult.Builder().Build();
            }

            return rc;
        }

        /// <summary>
        /// Returns false when the key already exists, so the first server to claim a key keeps it.
        /// </summary>
        private bool AddKnownServer(string key, OpcDaServer opcServer)
        {
            if (KnownServers.ContainsKey(key))
            {
                return false;
            }
            KnownServers.TryAdd( key, opcServer );
            return true;
        }

        /// <summary>
        /// Looks up "host:server" in the cache. On a miss it enumerates the host, stores every
        /// server under several keys, and looks up again. Every miss triggers another enumeration.
        /// </summary>
        private OpcDaServer? FindOpcDaServer( string host, string server)
        {
            string key = host + ":" + server;
            if ( KnownServers.ContainsKey( key ))
            {
                return KnownServers[key];
            }

            // need to scan for this server
            var opcServers = ListOpcDaServers(null, host);
            foreach (var opcServer in opcServers.Servers)
            {
                // The Guid text comes from ListOpcDaServers in "B" form, so it parses back into a
                // Guid.
                var guid = new Guid(opcServer.Guid);
                // The same server is stored under the N, D, B and P GUID forms: bare digits,
                // hyphenated, braced and parenthesised. It is also stored under its ProgId, its
                // description and its opcda URL, so a caller can name it any of these ways.
                AddKnownServer(host + ":" + guid.ToString("N"), opcServer);
                AddKnownServer(host + ":" + guid.ToString("D"), opcServer);
                AddKnownServer(host + ":" + guid.ToString("B"), opcServer);
                AddKnownServer(host + ":" + guid.ToString("P"), opcServer);
                AddKnownServer(host + ":" + opcServer.Appid, opcServer);
                AddKnownServer(host + ":" + opcServer.Name, opcServer);
                AddKnownServer(host + ":" + opcServer.Url, opcServer);
            }

            // one more time
            if ( KnownServers.ContainsKey( key ))
            {
                return KnownServers[key];
            }

            return null;
        }

        /// <param name="context"></param>
        /// <returns>Success</returns>
        public OpcDaHostList ListOpcDaHosts(NancyContext context)
        {
            // Host names come from HostListHelper, which is given the current plugin thread.
            var helper = new HostListHelper();

            var plugin = NancyThread.Current;

            var items = helper.ListWindowsComputers( plugin );

            return OpcDaHostList.Builder()
                .Hosts( items )
                .Build();
        }

        /// <param name="context"></param>
        /// <param name="host">Endpoint to access (optional)</param>
        /// <returns>Success</returns>
        public OpcDaServerList ListOpcDaServers(NancyContext context, string host)
        {
            var servers = new List<OpcDaServer>();

            OpcRcw.ServerEnumerator? enumerator = null;
            try
            {
                enumerator = new OpcRcw.ServerEnumerator();
                enumerator.Connect( host );

                var found = enumerator.GetAvailableServers( new[] { new Guid( Opc.Specification.COM_DA_20.ID ) } );
                var found2 = enumerator.GetAvailableServers( new[] { new Guid( Opc.Specification.COM_DA_30.ID ) } );

                // Union drops equal entries, and DistinctBy then keeps only the first entry for
                // each ProgId, so the DA 2.0 entry wins over a DA 3.0 entry with the same ProgId.
                foreach ( var entry in found.Union( found2 ).DistinctBy( x => x.ProgId ) )
                {
                    var guid = entry.Clsid.ToString( "B" );
                    var uri = string.Format( "opcda://{0}/{1}/{2}", host, entry.ProgId, guid );
                    servers.Add( OpcDaServer.Builder()
                        .Appid( entry.ProgId )
                        .Url( uri )
                        .Name( entry.Description )
                        .Guid( guid )
                        .Build() );
                }
            }
            catch ( Exception scex )
            {
                // The failure is only logged, and the servers added before it are still returned;
                // the exception does not reach the caller.
                ConcreteHelper.Log( Valrotia.LogFacility.Actions, LogLevel.Error, "Could not read servers from " + host + ": " + scex.Message );
            }
            finally
            {
                // Errors while disconnecting are swallowed so they do not replace the result.
                if ( null != enumerator )
                {
                    try
                    {
                        enumerator.Disconnect();
                    }
                    catch ( Exception )
                    {
                        // failures while disconnecting are ignored
                    }
                }
            }

            // Sorted by Name, which holds the server description, using culture-aware string
            // comparison.
            servers.Sort( (x, y) => x.Name.CompareTo( y.Name ) );

            return OpcDaServerList.Builder()
                .Servers( servers )
                .Build();
        }

        /// <param name="context"></param>
        /// <returns>Client status</returns>
        public OpcDaStatusInformation GetStatusInformation(NancyContext context)
        {
            var statuses = OpcDaStatusInformation.Builder()
                .ClientStatusList( new List<ClientConnectionStatus>() )
                .Build();

            // Element 0 of the reply is skipped, and connection names are taken from element 1
            // onward. Each name costs one more OPCQueryConnection round trip.
            var foundString = ConcreteHelper.DataHubCommand("(OPCQueryConnections *)");
            var found = new LispString(foundString).GetNextExpression();

            for ( int pos = 1; pos < found.Length; pos++ )
            {
                var foundString2 = ConcreteHelper.DataHubCommand(string.Format("(OPCQueryConnection \"{0}\")", found[pos]));
                var found2 = new LispString(foundString2).GetNextExpression();
                // Only replies with more than fifteen words count. Word 1 gives the connection
                // name and word 15 its status.
                if (found2.Length > 15)
                {
                    var cc = ClientConnectionStatus.Builder()
                        .ConnectionName( found2[1] )
                        .Status( found2[15] )
                        .Build();
                    statuses.ClientStatusList.Add( cc );
                }
            }
            return statuses;
        }

        /// <param name="context"></param>
        /// <param name="labelPattern">Point name (optional)</param>
        /// <param name="doDisconnect">Disconnect (optional)</param>
        /// <returns>Success</returns>
        public void ReloadServers(NancyContext context, string labelPattern, bool? doDisconnect)
        {
            // A null pattern becomes "*", and a doDisconnect of null or false sends 0. For
            // example, (null, true) sends OPCReload with the escaped "*" and 1.
            ConcreteHelper.DataHubCommand(string.Format("(OPCReload {0} {1})", LispString.EscapedString(labelPattern ?? "*"),
                doDisconnect == true ? 1 : 0));
        }

        /// <summary>
        /// Import OpcDa items manually
        /// </summary>
        /// <param name="context"></param>
        /// <param name="body">Server spec</param>
        /// <returns>Success</returns>
        public ApiResponse ImportItems(NancyContext context, ImportSpecification body)
        {
            string? temporaryFile = null;

            // Inline content is decoded, written as UTF-8 to a temporary file, and the body is
            // changed to point at that file with its content cleared. The generated expression
            // therefore refers to a file path.
            if ( !string.IsNullOrEmpty( body.FileContent ) )
            {
                temporaryFile = Path.GetTempFileName();
                var text = ZipHelper.GetStringFromEncodedString( body.FileContent );
                File.WriteAllText( temporaryFile, text, System.Text.Encoding.UTF8 );
                body.Filename = temporaryFile;
                body.FileContent = null;
            }

            var lisp = ConcreteHelper.ImportSpecToLisp(body);
            // The reply text becomes the message, and any occurrence of "error" in it makes the
            // code ErrorCode.Error.
            var res = ConcreteHelper.DataHubCommand( $"(OPCImportCsv {lisp})" );

            if ( !string.IsNullOrEmpty(temporaryFile) )
            {
                // Removes the temporary file after the import command has returned.
                File.Delete(temporaryFile);
            }
            
            return ApiResponse.Builder()
                .Code( res.Contains("error") ? ErrorCode.Error : ErrorCode.None )
                .Message( res )
                .Build();
        }
    }
}
