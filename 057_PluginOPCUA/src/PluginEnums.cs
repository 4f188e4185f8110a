// The plugin's own enumerations that its settings and dialogs name and that the repository does
// not hold; the values are the ones the callers use, in the order 030's REST model of the same
// settings gives them where it has them.
using System;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Transport of a client connection or a server endpoint.
    /// </summary>
    public enum ProtocolType
    {
        TCP,
        HTTP,
        HTTPS
    }

    /// <summary>
    /// Whether a client connection writes to the server synchronously or asynchronously.
    /// </summary>
    public enum OpcUaBehaviorType
    {
        SyncBehavior,
        AsyncBehavior
    }

    /// <summary>
    /// How a client connection gets its values: by subscription or by reads.
    /// </summary>
    public enum OpcUaReadBehaviorType
    {
        Subscription,
        SyncRead,
        AsyncRead,
        SyncCacheRead
    }

    /// <summary>
    /// What a selected node becomes in the hub's model (the element types of
    /// OpcUaClientManuallySelectNode).
    /// </summary>
    public enum ChildElementType : uint
    {
        Branch = OpcUaClientManuallySelectNode.BranchType,
        Attribute = OpcUaClientManuallySelectNode.AttributeType,
        Property = OpcUaClientManuallySelectNode.PropertyType
    }

    /// <summary>
    /// The kind of an OPC UA plugin thread.
    /// </summary>
    public enum ThreadType
    {
        Unknown,
        Server
    }

    /// <summary>
    /// The security policies a server endpoint offers, combined as flags.
    /// </summary>
    [Flags]
    public enum SecurityModes
    {
        None = 0x01,
        Basic128Rsa15 = 0x02,
        Basic256 = 0x04,
        Basic256Sha256 = 0x08
    }

    /// <summary>
    /// The user token types a server endpoint accepts, combined as flags.
    /// </summary>
    [Flags]
    public enum UserTokenTypes
    {
        Anonymous = 0x01,
        UserName = 0x02,
        Certificate = 0x04
    }

    /// <summary>
    /// The message encodings a server endpoint offers, combined as flags.
    /// </summary>
    [Flags]
    public enum EncodingTypes
    {
        Binary = 0x01,
        Xml = 0x02
    }

    /// <summary>
    /// Indexes into the discovery status image list of the connection dialog (UA_fail,
    /// UA_refresh, UA_searching, UA_success).
    /// </summary>
    public enum DiscoveryImageIndex
    {
        Fail = 0,
        Searching = 2,
        Success = 3
    }

    /// <summary>
    /// The access a session has to the nodes of its domains.
    /// </summary>
    [Flags]
    public enum NodeAccessLevels
    {
        None = 0
    }
}
