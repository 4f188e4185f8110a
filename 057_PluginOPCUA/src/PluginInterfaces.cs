// The plugin's own interfaces that its classes implement and the repository does not hold,
// with the members their implementations and callers use.
using System;
using System.Collections.Generic;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// A window that other dialogs disable while they are open, through its own UI thread.
    /// </summary>
    public interface IEnable
    {
        void Enable(bool enabled);
        object Invoke(Delegate method);
    }

    /// <summary>
    /// A node that only the named user groups may see.
    /// </summary>
    public interface IAccessibleNodeState
    {
        void AddAccessibleGroup(string groupname);
        void RemoveAccessibleGroup(string groupname);
        bool IsAccessible(string groupname);
    }

    /// <summary>
    /// An alarm or event node that carries the hub alarm's attributes as extra children.
    /// </summary>
    public interface IAttributedConditionState
    {
        List<BaseInstanceState> AttributeChildren { get; }
        void AddAttribute(BaseInstanceState child);
    }

    /// <summary>
    /// A hub script command of the plugin.
    /// </summary>
    public interface IDataHubCommand
    {
        string Name { get; }
        int MinArgsCount { get; }
        int MaxArgsCount { get; }
        string Description { get; }
        uint AuthFlags { get; }
        string Execute(string[] args);
    }

    /// <summary>
    /// A certificate store with the role it plays for the plugin and the name it is shown under.
    /// </summary>
    public class EnhancedCertificateStoreIdentifier : CertificateStoreIdentifier
    {
        public SecurityStoreType SecurityStoreType { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Keeps the OPC UA client connections of the plugin's threads.
    /// </summary>
    public class OpcUaConnectionManager
    {
    }
}
