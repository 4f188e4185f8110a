/*
 * Defines address-space node types for alarms, audit events and event areas. The two condition
 * classes keep a list of extra attribute child nodes, filled through AddAttribute, and report them
 * ahead of the base children whenever GetChildren is called, so those attributes appear wherever
 * the node's children are enumerated. AreaState is a folder set up as an event notifier, linked to
 * its parent by HasNotifier, that clients can subscribe to for events.
 */
namespace Plugin_OPCUA {
    using System.Collections.Generic;
    using Opc.Ua;
    using Opc.Ua.Server;

    public class AEAlarmConditionState : AlarmConditionState, IAttributedConditionState {
        public List<BaseInstanceState> AttributeChildren { get; private set; }

        public AEAlarmConditionState(NodeState parent) : base(parent) {
            AttributeChildren = new List<BaseInstanceState>();
        }

        public void AddAttribute(BaseInstanceState child) {
            AttributeChildren.Add(child);
        }

        public override void GetChildren(
            ISystemContext context,
            IList<BaseInstanceState> children
        ) {
            // Attribute children go into the list first; the base class then appends its own
            // standard children to the same list.
            children.AddRange(AttributeChildren);
            base.GetChildren(context, children);
        }
    }
    public class AEAuditEventState : AuditEventState, IAttributedConditionState {
        public List<BaseInstanceState> AttributeChildren { get; private set; }

        public AEAuditEventState(NodeState parent) : base(parent) {
            AttributeChildren = new List<BaseInstanceState>();
        }

        public void AddAttribute(BaseInstanceState child) {
            AttributeChildren.Add(child);
        }

        public override void GetChildren(
            ISystemContext context,
            IList<BaseInstanceState> children
        ) {
            children.AddRange(AttributeChildren);
            base.GetChildren(context, children);
        }
    }
    #region AreaState Class
    /// <summary>
    /// Stores a area in the address space.
    /// </summary>
    public class AreaState : FolderState {
        #region Constructors
        public AreaState(
            ISystemContext context,
            NodeState parent,
            NodeId nodeId,
            string areaName
        ) :
            base(parent) {
            // Initialize runs before the properties below are set, so these assignments override
            // whatever defaults it applies.
            Initialize(context);
            //see UA Part 3.  7.7 Name.
            SymbolicName = areaName;

            NodeId = nodeId;
            BrowseName = new QualifiedName(areaName, nodeId.NamespaceIndex);
            DisplayName = BrowseName.Name;
            Description = null;
            ReferenceTypeId = ReferenceTypes.HasNotifier;
            TypeDefinitionId = ObjectTypeIds.FolderType;
            EventNotifier = EventNotifiers.SubscribeToEvents;
        }
        #endregion
    }
    #endregion
}
