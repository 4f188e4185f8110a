using System;
using Opc.Ua;
using Opc.Ua.Client;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Connections which for UA Client.
    /// </summary>
    [Serializable, DebuggerDisplay("IsEnabled = {IsEnabled}, Connections = {Connections.Count}")]
    public class OpcUaClient : IEquatable<OpcUaClient>
    {
        /// <summary>
        /// Create a new instance of the OpcUaClient class with default settings
        /// </summary>
        public OpcUaClient()
        {
            // A new client starts enabled with an empty list, so Clone and Equals can read
            // Connections.Count on an instance built here without a null check.
            IsEnabled = true;
            Connections = new List<OpcUaClientConnection>();
        }

        /// <summary>
        /// Is this configuration enabled.
        /// </summary>
        /// <value>True when this configuration enabled, false otherwise.</value>
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// A map of all connections. Each OpcUaClientConnection has its own connection end point.
        /// </summary>
        [XmlArrayItem("connection", typeof(OpcUaClientConnection))]
        public List<OpcUaClientConnection> Connections
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a deep copy of the current instance of the OpcUaClient class.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public OpcUaClient Clone()
        {
            OpcUaClient clone = new OpcUaClient();
            clone.IsEnabled = IsEnabled;

            // Each connection is cloned rather than shared, so editing the copy leaves this
            // instance's connections untouched.
            foreach (var conn in Connections)
            {
                clone.Connections.Add(conn.Clone());
            }

            return clone;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, <c>false</c>.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(OpcUaClient other)
        {
            bool result = true;

            // A null other, a different count or a different enabled flag ends the check here,
            // before the loop below indexes both lists as if they had the same length.
            if (other == null ||
                Connections.Count != other.Connections.Count
                || IsEnabled != other.IsEnabled)
            {
                result = false;
            }
            else
            {
                // The comparison is by position, so the same connections in a different order
                // count as unequal.
                for (int i = 0; i < Connections.Count; i++)
                {
                    if (!Connections[i].Equals(other.Connections[i]))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
