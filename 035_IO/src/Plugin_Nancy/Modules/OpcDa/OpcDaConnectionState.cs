/*
 * Keeps one OPC DA server connection for a host and server definition, plus a cache of item
 * properties. SetServer sets the target, and Connect or AccessServer opens the link on demand.
 * Each access resets an idle countdown that DisconnectionTick counts down until it disconnects.
 * The property cache fills through AddProperty and is emptied on every Connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valrotia;

using Opc;
using Opc.Da;
using OpcCom;

using Nancy;
using Nancy.Security;
using Nancy.Extensions;
using Action = System.Func<Nancy.NancyContext, object>;

namespace Plugin_Nancy.Modules.OpcDa
{
    public class OpcDaConnectionState
    {
        private IO.Swagger.config.Models.OpcDaServer ServerDefinition = null;
        /// <summary>
        /// Ticks left before an idle disconnect; starting at 1 means a never-used state disconnects
        /// on its second tick.
        /// </summary>
        private int TimeoutCount;

        public bool IsConnected
        {
            get
            {
                return (DaServer != null && DaServer.IsConnected);
            }
        }

        public string Host
        {
            get;
            private set;
        }

        public string Server
        {
            get;
            private set;
        }

        private Opc.Da.Server DaServer
        {
            get;
            set;
        }

        private Dictionary<int, ItemProperty> ServerProperties = new Dictionary<int, ItemProperty>();
        private int MaxTimeoutTicks = 6;

        public OpcDaConnectionState()
        {
            ServerProperties = new Dictionary<int, ItemProperty>();
            TimeoutCount = 1;
        }

        public void SetServer(string host, string servername, IO.Swagger.config.Models.OpcDaServer serverDefinition)
        {
            Host = host;
            Server = servername;
            ServerDefinition = serverDefinition;

            // Disconnect only drops a live server, so a dead one stays here and Connect replaces
            // it.
            if (DaServer != null)
            {
                Disconnect();
            }
        }

        public Opc.Da.Server Connect()
        {
            // Reuses a still-connected server; otherwise builds one from the definition URL, and
            // returns null if the connection fails or no definition exists.
            TimeoutCount = MaxTimeoutTicks;
            if (ServerDefinition != null)
            {
                if (DaServer == null || !DaServer.IsConnected)
                {
                    DaServer = new Opc.Da.Server(new OpcCom.Factory(), new Opc.URL(ServerDefinition.Url));
                }
            }

            ServerProperties.Clear();

            if (DaServer != null)
                DaServer.Connect();

            return (IsConnected) ? DaServer : null;
        }

        public Opc.Da.Server AccessServer()
        {
            TimeoutCount = MaxTimeoutTicks;
            if (!IsConnected)
                Connect();

            return DaServer;
        }

        public void AddProperty(ItemProperty prop)
        {
            // Only codes of 100 or more that carry an item name are cached; the first property per
            // code wins.
            if (prop.ID.Code >= 100 && !string.IsNullOrEmpty(prop.ItemName))
            {
                if (!ServerProperties.ContainsKey(prop.ID.Code))
                {
                    ServerProperties.Add(prop.ID.Code, prop);
                }
            }
        }

        public PropertyID[] GetPropertyIds()
        {
            return ServerProperties.Values.Select(x => x.ID).ToArray();
        }

        public void Disconnect()
        {
            if (DaServer != null && DaServer.IsConnected)
            {
                DaServer.Disconnect();
                DaServer = null;
            }
        }

        public bool DisconnectionTick()
        {
            // Post-decrement: after an access sets 6, ticks one to six return false and the
            // seventh disconnects.
            if(TimeoutCount-- <= 0)
            {
                Disconnect();
                return true;
            }

            return false;
        }
    }
}
