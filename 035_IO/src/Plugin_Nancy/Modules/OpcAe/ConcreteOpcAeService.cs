using System;
using System.Collections.Generic;
using System.Linq;


using Valrotia;

using Opc;
using Opc.Ae;
using OpcCom;

using Nancy;
using Nancy.Security;
using Nancy.Extensions;
using Action = System.Func<Nancy.NancyContext, object>;
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using System.IO;

namespace Plugin_Nancy.Modules.OpcAe
{
    /// <summary>
    /// Implementation of the OpcAeService interface.  
    /// </summary>
    public class ConcreteOpcAeService : OpcaeService
    {
        /// <summary>
        /// Configuration directory for the plugin.
        /// </summary>
        private readonly string ConfigDir;

        /// <summary>
        /// Name of the configuration file belonging to this module.
        /// </summary>
        private readonly string ConfigFileName;

        /// <summary>
        /// Name of the plugin class instance this module belongs to.
        /// Matches the plugin class instance name configured in the
        /// Fundamentals setup.
        /// </summary>
        private readonly string PluginClassName = "OPCAE";

        /// <summary>
        /// Instantiate a new OPC AE RESTful web service implementation.
        /// </summary>
        public ConcreteOpcAeService()
        {
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = Path.Combine(ConfigDir, "Plugin_OPCAE.cfg");
        }

        /// <summary>
        /// Convert a lisp expression containing a list of strings into a C# string list.
        /// </summary>
        /// <param name="lispExpr">Lisp expression containing list of strings.</param>
        /// <returns>C# list of strings.</returns>
        private List<string> GetStringList(string lispExpr)
        {
            LispString stringExpr = new LispString(lispExpr);
            string[] expr = stringExpr.GetNextExpression();
            if (expr != null)
                return expr.ToList();
            else
                return new List<string>();
        }

        /// <summary>
        /// List the currently configured OPC AE connections (both server and client) and their configuration.
        /// </summary>
        /// <param name="context">Nancy context for the request.</param>
        /// <returns>The OPC AE configuration top level data structure.</returns>
        public OpcAeConfiguration GetConfiguration(NancyContext context)
        {
            LispConfigLoader loader = new LispConfigLoader(ConfigFileName);
            // Index 3 of OPCAEServerInit holds the server flag word; bits are tested below with
            // the same masks SetConfiguration writes.
            int flags = loader.ReadInt("OPCAEServerInit", 3);
            List<OpcAeServerConnection> clientConnections = new List<OpcAeServerConnection>();
            foreach (string[] attachProperty in loader.GetAllProperties("OPCAEAttach"))
            {
                // Index 7 of each attach entry is its flag word, matching the seventh value
                // SetConfiguration writes after the label.
                OPCAeClientFlags clientFlags = (OPCAeClientFlags)loader.ReadInt(attachProperty, 7);
                OpcAeFilterSpec filter = null;
                // Filters are paired with connections by label at index 1; a connection with no
                // matching filter entry gets a null filter.
                var filterProp = loader.GetAllProperties("OPCAEFilter").FirstOrDefault(x => x[1] == attachProperty[1]);
                if (filterProp != null)
                {
                    OPCAeClientFlags filterFlags = (OPCAeClientFlags)loader.ReadInt(filterProp, 2);
                    OPCAeEventTypes filterByTypeValue = (OPCAeEventTypes)loader.ReadInt(filterProp, 3);
                    filter = OpcAeFilterSpec.Builder()
                        .FilterByArea(filterFlags.HasFlag(OPCAeClientFlags.FilterByArea))
                        .FilterByCategory(filterFlags.HasFlag(OPCAeClientFlags.FilterByCategory))
                        .FilterBySource(filterFlags.HasFlag(OPCAeClientFlags.FilterBySource))
                        .FilterByEventType(filterFlags.HasFlag(OPCAeClientFlags.FilterByType))
                        .FilterBySeverity(filterFlags.HasFlag(OPCAeClientFlags.FilterBySeverity))
                        .FilterBySimpleEvent(filterByTypeValue.HasFlag(OPCAeEventTypes.Simple))
                        .FilterByConditionEvent(filterByTypeValue.HasFlag(OPCAeEventTypes.Condition))
                        .FilterByTrackingEvent(filterByTypeValue.HasFlag(OPCAeEventTypes.Tracking))
                        .MinSeverity(loader.ReadInt(filterProp, 4))
                        .MaxSeverity(loader.ReadInt(filterProp, 5))
                        .CategoryFilters(GetStringList(loader.ReadString(filterProp, 6)))
                        .AreaFilters(GetStringList(loader.ReadString(filterProp, 7)))
                        .SourceFilters(GetStringList(loader.ReadString(filterProp, 8)))
                        .Build();
                }
                OpcAeServerConnection server = OpcAeServerConnection.Builder()
                    .Label(loader.ReadString(attachProperty, 1))
                    .Host(loader.ReadString(attachProperty, 2))
                    .Protocol(loader.ReadString(attachProperty, 3))
                    .ServerId(loader.ReadString(attachProperty, 4))
                    .Domain(loader.ReadString(attachProperty, 5))
                    .DetailDomain(loader.ReadString(attachProperty, 6))
                    .RetryTime((int)(loader.ReadDouble(attachProperty, 8) * 1000.0))
                    .ConnectWait((int)(loader.ReadDouble(attachProperty, 9) * 1000.0))
                    .AcceptIncompleteAck(clientFlags.HasFlag(OPCAeClientFlags.AcceptIncompleteAck))
                    .AcceptOutOfOrderEvents(clientFlags.HasFlag(OPCAeClientFlags.AcceptOutOfOrder))
                    .Enabled(clientFlags.HasFlag(OPCAeClientFlags.Enabled))
                    .IsReadOnly(clientFlags.HasFlag(OPCAeClientFlags.ReadOnly))
                    .NoInitialConditionLoad(clientFlags.HasFlag(OPCAeClientFlags.SkipInitialState))
                    .WriteDetailPoints(clientFlags.HasFlag(OPCAeClientFlags.UseDetails))
                    .UseDetailDomain(clientFlags.HasFlag(OPCAeClientFlags.UseDetailDomain))
                    .SourceNoArea(clientFlags.HasFlag(OPCAeClientFlags.SourceNoArea))
                    .Filters(filter)
                    .Build();
                clientConnections.Add(server);
            }
            // Reading takes the client and server enable values from the file as they were
            // written; SetConfiguration writes 1 when a value is true.
            return OpcAeConfiguration.Builder()
                .EnableClient(loader.ReadBool("OPCAEEnableClient"))
                .EnableServer(loader.ReadBool("OPCAEEnableServer"))
                .ServerDomain(loader.ReadString("OPCAEServerInit", 1))
                .ServerDetailDomain(loader.ReadString("OPCAEServerInit", 2))
                .AcceptIncompleteAck((flags & 0x4000) != 0)
                .AutoRefreshConditions((flags & 0x20000) != 0)
                .SendShutdownOnChange((flags & 0x10000) != 0)
                .SourceNoArea((flags & 0x800000) != 0)
                .ClientConnections(clientConnections)
                .Build();
        }

        /// <summary>
        /// Escapes and quotes a string so it can be placed in a lisp expression in the config file
        /// or a hub command.
        /// </summary>
        private string stringc(string s)
        {
            return LispString.EscapedString(s, true, true);
        }

        /// <summary>
        /// Builds a lisp list, so a list of a and b becomes ("a" "b") and an empty list becomes ().
        /// </summary>
        private string StringsToLisp(List<string> strings)
        {
            return string.Format("({0})", String.Join(" ", strings.Select(x => stringc(x))));
        }

        /// <summary>
        /// Set the full configuration of the OPC AE module.
        /// </summary>
        /// <param name="context">Nancy context for the request.</param>
        /// <param name="body">Updated configuration data to store; all attributes are required, all connections
        /// are replaced.</param>
        /// <returns>Status of the configuration save.</returns>
        public ApiResponse SetConfiguration(NancyContext context, OpcAeConfiguration body)
        {
            ConfigBuilder builder = new ConfigBuilder();
            int serverFlags = 0;

            serverFlags |= ConcreteHelper.ToInt(body.AcceptIncompleteAck, OPCAEServerFlags.AcceptIncompleteAck);
            serverFlags |= ConcreteHelper.ToInt(body.AutoRefreshConditions, OPCAEServerFlags.ConfigAutoRefresh);
            serverFlags |= ConcreteHelper.ToInt(body.SendShutdownOnChange, OPCAEServerFlags.ConfigSendShutdown);
            serverFlags |= ConcreteHelper.ToInt(body.SourceNoArea, OPCAEServerFlags.SourceNoArea);

            // The file is rewritten in full from the request body, so anything not appended here
            // is dropped from the config.
            builder.Append("enable", 1);
            builder.Append("autostart", 0);
            builder.Append("OPCAEEnableClient", ConcreteHelper.ToInt(body.EnableClient, 1));
            builder.Append("OPCAEEnableServer", ConcreteHelper.ToInt(body.EnableServer, 1));
            builder.AppendFormat("(OPCAEServerInit {0} {1} {2})\n", 
                stringc(body.ServerDomain), stringc(body.ServerDetailDomain), ConcreteHelper.ToHex(serverFlags));
            // A blank line keeps the server settings visually apart from the connection entries.
            builder.Append("\n");

            // Every connection and its filter are written afresh; connections left out of the body
            // are removed from the file.
            foreach(OpcAeServerConnection conn in body.ClientConnections)
            {
                // These two bits are set on every connection regardless of the body, so they
                // appear in every written flag word.
                int clientFlags = 0x300000;
                int filterFlags = 0;
                int filterTypes = 0;

                clientFlags |= ConcreteHelper.ToInt(conn.AcceptIncompleteAck, OPCAeClientFlags.AcceptIncompleteAck);
                clientFlags |= ConcreteHelper.ToInt(conn.AcceptOutOfOrderEvents, OPCAeClientFlags.AcceptOutOfOrder);
                clientFlags |= ConcreteHelper.ToInt(conn.Enabled, OPCAeClientFlags.Enabled);
                clientFlags |= ConcreteHelper.ToInt(conn.IsReadOnly, OPCAeClientFlags.ReadOnly);
                clientFlags |= ConcreteHelper.ToInt(conn.NoInitialConditionLoad, OPCAeClientFlags.SkipInitialState);
                clientFlags |= ConcreteHelper.ToInt(conn.UseDetailDomain, OPCAeClientFlags.UseDetailDomain);
                clientFlags |= ConcreteHelper.ToInt(conn.WriteDetailPoints, OPCAeClientFlags.UseDetails);
                clientFlags |= ConcreteHelper.ToInt(conn.SourceNoArea, OPCAeClientFlags.SourceNoArea);

                // A connection without filters gets no filter entry, which GetConfiguration reads
                // back as a null filter.
                OpcAeFilterSpec filters = conn.Filters;
                if (filters != null)
                {
                filterFlags |= ConcreteHelper.ToInt(filters.FilterByArea, OPCAeClientFlags.FilterByArea);
                filterFlags |= ConcreteHelper.ToInt(filters.FilterByCategory, OPCAeClientFlags.FilterByCategory);
                filterFlags |= ConcreteHelper.ToInt(filters.FilterByEventType, OPCAeClientFlags.FilterByType);
                filterFlags |= ConcreteHelper.ToInt(filters.FilterBySeverity, OPCAeClientFlags.FilterBySeverity);
                filterFlags |= ConcreteHelper.ToInt(filters.FilterBySource, OPCAeClientFlags.FilterBySource);
                filterTypes |= ConcreteHelper.ToInt(filters.FilterByConditionEvent, OPCAeEventTypes.Condition);
                filterTypes |= ConcreteHelper.ToInt(filters.FilterBySimpleEvent, OPCAeEventTypes.Simple);
                filterTypes |= ConcreteHelper.ToInt(filters.FilterByTrackingEvent, OPCAeEventTypes.Tracking);
                }

                builder.AppendFormat("(OPCAEAttach {0} {1} {2} {3} {4} {5} {6} {7} {8})\n",
                    stringc(conn.Label), 
                    stringc(conn.Host),
                    stringc(conn.Protocol),
                    stringc(conn.ServerId),
                    stringc(conn.Domain),
                    stringc(conn.DetailDomain),
                    ConcreteHelper.ToHex(clientFlags),
                    ((double)conn.RetryTime) / 1000.0,
                    ((double)conn.ConnectWait) / 1000.0);
                // The filter line reuses the connection label as its key; GetConfiguration pairs
                // them by that label, so labels must be unique.
                if (filters != null)
                builder.AppendFormat("  (OPCAEFilter {0} {1} {2} {3} {4} {5} {6} {7})\n",
                    stringc(conn.Label),
                    ConcreteHelper.ToHex(filterFlags),
                    ConcreteHelper.ToHex(filterTypes),
                    filters.MinSeverity, filters.MaxSeverity,
                    StringsToLisp(filters.CategoryFilters),
                    StringsToLisp(filters.AreaFilters),
                    StringsToLisp(filters.SourceFilters));
            }

            ConcreteHelper.WriteConfigFile(ConfigFileName, builder.ToString());
            // The plugin reads the file only on reload, so the reload comes after the write.
            ConcreteHelper.SendReloadCommand(PluginClassName);
            // Success is reported once the write and reload calls return; failures from those
            // calls propagate to the caller.
            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }

        /// <summary>
        /// List the OPC AE servers available at a particular OPC host.
        /// </summary>
        /// <param name="context">Nancy context for the request.</param>
        /// <param name="host">Host to connect to for discovering servers.</param>
        /// <returns>List of OPC AE servers available to connect to; note each configured connection must specify 
        /// which host (and domain) and which server (identified by APP ID or CLSID) to connect to.</returns>
        public OpcDaServerList ListOpcAeServers(NancyContext context, string host)
        {
            List<OpcDaServer> servers = new List<OpcDaServer>();
            try
            {
                string response = ConcreteHelper.DataHubCommand($"(OPCAEQueryServers {stringc(host)})");
                LispString error = new LispString(response);
                string[] items = error.GetNextExpression();
                // The reply is a list whose first item is "error" on failure; otherwise each later
                // item is a server description.
                if(items[0] != "error")
                {
                    for (int i = 1; i < items.Length; i++)
                    {
                        LispString serverGrepper = new LispString(items[i]);
                        string[] server = serverGrepper.GetNextExpression();
                        // Return the APPID if set; otherwise return the CLSID string
                        //
                        string appid = string.IsNullOrEmpty(server[2]) ? server[3] : server[2];
                        string serverUrl = $"opcae://{host}/{appid}/{server[0]}";
                        servers.Add(OpcDaServer.Builder().Guid(server[0]).Url(serverUrl).Appid(appid).Name(server[4]).Build());
                    }
                }
            }
            catch(Exception ex)
            {
                ConcreteHelper.Log(LogFacility.OpcDa, LogLevel.Error, "Could not read servers from " + host + ": " + ex.Message);
            }
            return OpcDaServerList.Builder().Servers(servers).Build();
        }

        /// <summary>
        /// Recursive function for generating a subtree of the OPC AE server hierarchy.  
        /// </summary>
        /// <param name="conn">Running OPC AE server instance.</param>
        /// <param name="browseType">Area, source or event filter browse mode.</param>
        /// <param name="parentId">Parent tree node name.</param>
        /// <param name="recursive">If true, browse the full tree; if false, just load the immediate tree branches.</param>
        /// <returns>List of tree subnodes.</returns>
        private List<GenericTreeItem> GetChildren(Opc.Ae.Server conn, BrowseType browseType, string parentId, bool recursive)
        {
            List<GenericTreeItem> children = new List<GenericTreeItem>();
            BrowseElement[] elements = conn.Browse(parentId, browseType, null);
            if (elements != null)
            {
                // Every browse node is marked as both branch and leaf; GetSources corrects this
                // for the sources view.
                children = elements.Select(x => GenericTreeItem
                    .Builder()
                    .Children(recursive ? GetChildren(conn, browseType, x.QualifiedName, recursive) : null)
                    .DisplayName(x.Name)
                    .FullPath(x.QualifiedName)
                    .IsBranch(true)
                    .IsLeaf(true)
                    .IsSelected(false)
                    .NodeClass(x.NodeType.ToString())
                    .Build()).ToList();
            }
            return children;
        }

        /// <summary>
        /// Convert a list of event categories to a list of GenericTreeItems.
        /// </summary>
        /// <param name="conn">Running OPC AE server instance.</param>
        /// <param name="eventType">Browse condition, simple or tracking event types.</param>
        /// <returns>List of event categories converted to GenericTreeItems.</returns>
        private List<GenericTreeItem> GetEventCategories(Opc.Ae.Server conn, EventType eventType)
        {
            List<GenericTreeItem> list = new List<GenericTreeItem>();
            // Categories are queried one event type at a time, with the enum value used as the
            // type mask.
            Category[] categories = conn.QueryEventCategories((int)eventType);
            if (categories != null)
            {
                list = categories.Select(x => GenericTreeItem.Builder()
                    .DisplayName(x.Name)
                    .FullPath(x.Name)
                    .IsBranch(false)
                    .IsLeaf(true)
                    .IsSelected(false)
                    .Children(null)
                    .NodeClass(null)
                    .Build()).ToList();
            }
            return list;
        }

        /// <summary>
        /// Set the leaf status in a subtree of the GenericTreeItem tree.
        /// </summary>
        /// <param name="items">List of tree items to update.</param>
        /// <param name="isBranch">Set to true if this node should be a branch.</param>
        /// <param name="isLeaf">Set to true if this node should be a leaf.</param>
        private void SetLeafState(List<GenericTreeItem> items, bool isBranch, bool isLeaf)
        {
            foreach (GenericTreeItem item in items)
            {
                SetLeafState(item, isBranch, isLeaf);
            }
        }

        /// <summary>
        /// Set node leaf state for a single node.
        /// </summary>
        /// <param name="item">Node to update.</param>
        /// <param name="isBranch">Set to true if this node should be a branch.</param>
        /// <param name="isLeaf">Set to true if this node should be a leaf.</param>
        private void SetLeafState(GenericTreeItem item, bool isBranch, bool isLeaf)
        {
            item.IsBranch = isBranch;
            item.IsLeaf = isLeaf;
        }

        /// <summary>
        /// Convert the area tree into a source tree for the same server.  Area trees will have source nodes
        /// as children in the new combined view.
        /// </summary>
        /// <param name="conn">Running OPC AE server instance.</param>
        /// <param name="areas">List of areas to query for sources.</param>
        private void GetSources(Opc.Ae.Server conn, List<GenericTreeItem> areas)
        {
            foreach (GenericTreeItem area in areas)
            {
                // All areas are branches and not leaves
                //
                SetLeafState(area, true, false);
                // All children of the areas are leaves
                //
                List<GenericTreeItem> sources = GetChildren(conn, BrowseType.Source, area.FullPath, false);
                SetLeafState(sources, false, true);
                // Sub-areas are handled before sources are appended, so the recursion sees only
                // areas; areas must have a non-null Children list, as recursive browsing builds.
                GetSources(conn, area.Children);
                // Sources go after the sub-areas, which puts area branches before source leaves in
                // each node.
                area.Children.AddRange(sources);
            }
        }

        /// <summary>
        /// Copy a generic tree item
        /// </summary>
        /// <param name="other">Other item to copy.</param>
        /// <returns>Copy of the item</returns>
        private GenericTreeItem CopyTreeItem(GenericTreeItem other)
        {
            return GenericTreeItem.Builder()
                .DisplayName(other.DisplayName)
                .FullPath(other.FullPath)
                .IsBranch(other.IsBranch)
                .IsLeaf(other.IsLeaf)
                .IsSelected(other.IsSelected)
                .NodeClass(other.NodeClass)
                .Children(other.Children.Select(x => CopyTreeItem(x)).ToList())
                .Build();
        }

        /// <summary>
        /// Get the event hierarchy of an OPC AE server. Note that this is a custom visualization that is
        /// helpful for configuring OPC AE client connections; it's not part of the actual OPC AE spec.
        /// </summary>
        /// <param name="context">Nancy context for the request.</param>
        /// <param name="host">Host to query for server definitions.</param>
        /// <param name="server">Server ID of the selected OPC AE server.</param>
        /// <returns>Root node of the OPC AE visualization.</returns>
        public OpcAeHierarchy GetHierarchy(NancyContext context, string host, string server)
        {
            OpcDaServerList allServers = ListOpcAeServers(context, host);
            GenericTreeItem root = null;

            // The server may be given as a GUID, name, URL or APPID; the first server matching any
            // of these is used.
            var matchingServer = allServers.Servers.FirstOrDefault(x => x.Guid == server || x.Name == server || x.Url == server || x.Appid == server);
            if (matchingServer != null)
            {
                Opc.Ae.Server conn = new Opc.Ae.Server(new OpcCom.Factory(), new URL(matchingServer.Url));
                if(conn != null)
                {
                    try
                    {
                        conn.Connect();
                        var areas = GetChildren(conn, BrowseType.Area, null, true);

                        // Condition categories apply to all events
                        //
                        var categories = GetEventCategories(conn, EventType.Condition);
                        categories.AddRange(GetEventCategories(conn, EventType.Simple));
                        categories.AddRange(GetEventCategories(conn, EventType.Tracking));

                        // Source nodes are just a deeper visualization of the area nodes, with source items
                        // added as child nodes.
                        //
                        var sources = areas.Select(x => CopyTreeItem(x)).ToList();
                        GetSources(conn, sources);

                        // Generate the consolidated tree
                        //
                        var areasRoot = GenericTreeItem.Builder().DisplayName("Areas").Children(areas).Build();
                        var sourcesRoot = GenericTreeItem.Builder().DisplayName("Sources").Children(sources).Build();
                        var categoriesRoot = GenericTreeItem.Builder().DisplayName("Event Categories").Children(categories).Build();
                        root = GenericTreeItem.Builder()
                            .DisplayName(matchingServer.Name)
                            .Children(new List<GenericTreeItem> { areasRoot, sourcesRoot, categoriesRoot })
                            .Build();
                    }
                    catch(Exception e)
                    {
                        ConcreteHelper.Log(LogFacility.OpcAe, LogLevel.Error, "Could not connect to OPC A&E server: {0}: {1}", 
                            matchingServer.Url, e.Message);
                    }
                    conn?.Disconnect();
                }
            }
            // A null root node means the server was not found or could not be browsed.
            return OpcAeHierarchy.Builder().RootNode(root).Build();
        }

        /// <summary>
        /// Get the client connection status for the configured OPC AE client connections.  
        /// </summary>
        /// <param name="context">Nancy context for the request.</param>
        /// <returns>List of statuses for each configured OPC AE client connection.</returns>
        public OpcDaStatusInformation GetStatusInformation(NancyContext context)
        {
            OpcDaStatusInformation statuses = OpcDaStatusInformation.Builder().ClientStatusList(new List<ClientConnectionStatus>()).Build();
            string response = ConcreteHelper.DataHubCommand("(OPCAEQueryConnections *)");
            LispString grepper = new LispString(response);
            string[] connections = grepper.GetNextExpression();
            // The reply's first item is a header; each later item names one connection.
            for (int i = 1; i < connections.Length; i++)
            {
                response = ConcreteHelper.DataHubCommand($"(OPCAEQueryConnection {stringc(connections[i])})");
                grepper = new LispString(response);
                string[] properties = grepper.GetNextExpression();
                // Short replies are skipped, since the status is read from index 10 and the name
                // from index 1.
                if(properties.Length > 10)
                {
                    ClientConnectionStatus status = ClientConnectionStatus.Builder()
                        .ConnectionName(properties[1])
                        .Status(properties[10])
                        .Build();
                    statuses.ClientStatusList.Add(status);
                }
            }
            return statuses;
        }

        /// <summary>
        /// Send a reload command to the OPCAE client and/or server plugins.
        /// </summary>
        /// <param name="context">Nancy context for the request.</param>
        /// <param name="labelPattern">Pattern to match to client connection labels to reload; null for all, empty string
        /// to reload the OPC AE server plugin only.</param>
        /// <param name="doDisconnect">If set to true, always disconnect from all outgoing connections in this scope; if 
        /// set to false, the configuration of unchanged outgoing connections should be left alone; if not set, default
        /// behavior is to disconnect from all outgoing OPC AE client connections in the given label scope.</param>
        public void ReloadServers(NancyContext context, string labelPattern, bool? doDisconnect)
        {
            // Reloads everything; 'labelPattern' and 'doDisconnect' are ignored
            //
            string response = ConcreteHelper.DataHubCommand($"(OPCAEReload)");
        }
    }
}
