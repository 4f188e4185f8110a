/*
 * Bit flags that describe an OPC DA browse node: branch, leaf, property, and the parent and
 * explicit markers.
 */
using Valrotia;
using System;

namespace RemoteConfig.OpcDa
{
    [Flags]
    internal enum OPC_NODE_TYPE
    {
        OPC_NODE_BRANCH = 0x0001,
        OPC_NODE_LEAF = 0x0002,
        OPC_NODE_PROPERTY = 0x0004,
        OPC_NODE_PARENT_IS_LEAF = 0x0008,
        OPC_NODE_IS_EXPLICIT = 0x0010,
    };
}
