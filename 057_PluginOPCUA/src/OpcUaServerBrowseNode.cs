using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// A helper class to store browse node for permissions
    /// </summary>
    [DebuggerDisplay("NodeId = {NodeId}, DisplayName = {DisplayName}")]
    [Serializable]
    public class OpcUaServerBrowseNode : IEquatable<OpcUaServerBrowseNode>
    {
        /// <summary>
        /// Initialize a new instance of OpcUaServerBrowseNode
        /// </summary>
        public OpcUaServerBrowseNode()
        {
            // All three strings start empty rather than null, so the ordinal comparisons in Equals
            // never see null on an untouched instance.
            this.NodeId = this.DisplayName = this.FullPath = string.Empty;
        }

        /// <summary>
        /// Gets or sets node id
        /// </summary>
        public string NodeId { get; set; }

        /// <summary>
        /// Gets or sets displayname
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets full path of node
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Validate the equality of two OpcUaServerBrowseNode objects
        /// </summary>
        /// <param name="other">another OpcUaServerBrowseNode object</param>
        /// <returns>true when two OpcUaServerBrowseNode objects are equal</returns>
        public bool Equals(OpcUaServerBrowseNode other)
        {
            bool isTheSame = true;
            // Equality is ordinal and case-sensitive on all three fields. A null argument throws.
            if (this.NodeId != other.NodeId ||
                this.DisplayName != other.DisplayName ||
                this.FullPath != other.FullPath)
            {
                isTheSame = false;
                return isTheSame;
            }

            return isTheSame;
        }
    }
}
