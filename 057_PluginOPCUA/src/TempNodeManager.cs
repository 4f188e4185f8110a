using System;
using System.Linq;

using Opc.Ua;
using Opc.Ua.Server;


namespace Plugin_OPCUA
{
    public class TempNodeManager : CustomNodeManager2
    {
        #region Constructors
        /// <summary>
        /// Passes no configuration to the base constructor.
        /// </summary>
        public TempNodeManager(IServerInternal server, params string[] namespaceUris) : base(server, namespaceUris)
        {

        }

        /// <summary>
        /// Initializes the node manager.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="configuration">The configuration for the node manager.</param>
        /// <param name="namespaceUris">The URIs of the namespaces managed by the node manager.</param>
        public TempNodeManager(IServerInternal server, ApplicationConfiguration configuration, params string[] namespaceUris)
        : base(server, configuration, namespaceUris)
        {

        }
        #endregion
    }


    public static class HandleExtensions
    {
        /// <summary>
        /// Only the eight listed fields are carried over; a field added to NodeHandle later is left
        /// at its default unless added here.
        /// </summary>
        public static NodeHandle Copy(this NodeHandle src)
        {
            // The copy is shallow: the new handle gets the same Node, MonitoredNode, NodeId and
            // other references as the source, so only the handle's own fields can be changed
            // independently.
            return new NodeHandle()
            {
                ComponentPath = src.ComponentPath,
                Index = src.Index,
                MonitoredNode = src.MonitoredNode,
                Node = src.Node,
                NodeId = src.NodeId,
                ParsedNodeId = src.ParsedNodeId,
                RootId = src.RootId,
                Validated = src.Validated
            };
        }
    }
}
