// Stand-in for the event and condition nodes of the OPC UA .NET stack (not served): events,
// conditions, alarms and dialogs as the OPC UA plugin's alarm server (057) builds them from the
// hub's alarms. Their fields are child properties that hold the values they are given; the state
// changes set those fields, and the method handlers the plugin hangs on them are kept for callers.
using System;
using System.Collections.Generic;

namespace Opc.Ua
{
    public enum EventSeverity
    {
        Max = 1000,
        High = 800,
        MediumHigh = 600,
        Medium = 500,
        MediumLow = 400,
        Low = 200,
        Min = 1
    }

    public delegate ServiceResult ConditionEnableEventHandler(ISystemContext context, ConditionState condition, bool enabling);
    public delegate ServiceResult ConditionAddCommentEventHandler(ISystemContext context, ConditionState condition, byte[] eventId, LocalizedText comment);
    public delegate ServiceResult AlarmConditionShelveEventHandler(ISystemContext context, AlarmConditionState alarm, bool shelving, bool oneShot, double shelvingTime);
    public delegate ServiceResult AlarmConditionTimedUnshelveEventHandler(ISystemContext context, AlarmConditionState alarm);
    public delegate ServiceResult DialogResponseEventHandler(ISystemContext context, DialogConditionState dialog, int selectedResponse);

    /// <summary>
    /// The identity of the user a session acts for.
    /// </summary>
    public interface IUserIdentity
    {
        string DisplayName { get; }
        UserTokenType TokenType { get; }
    }

    public delegate ServiceResult GenericMethodCalledEventHandler(ISystemContext context, MethodState method, IList<object> inputArguments, IList<object> outputArguments);

    public class MethodState : BaseInstanceState
    {
        public MethodState(NodeState parent) : base(NodeClass.Method, parent) { ReferenceTypeId = ReferenceTypeIds.HasComponent; }

        /// <summary>
        /// What a call of the method does.
        /// </summary>
        public GenericMethodCalledEventHandler OnCallMethod;
    }

    public class AddCommentMethodState : MethodState
    {
        public AddCommentMethodState(NodeState parent) : base(parent) { }
    }

    public class ConditionVariableState<T> : BaseDataVariableState<T>
    {
        public ConditionVariableState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.ConditionVariableType; }

        public PropertyState<DateTime> SourceTimestamp { get; set; }
    }

    /// <summary>
    /// A true/false state with its display text and the time it last changed.
    /// </summary>
    public class TwoStateVariableState : BaseDataVariableState<LocalizedText>
    {
        public TwoStateVariableState(NodeState parent) : base(parent)
        {
            TypeDefinitionId = VariableTypeIds.TwoStateVariableType;
            Id = new PropertyState<bool>(this);
            Id.BrowseName = "Id";
            AddChild(Id);
        }

        public PropertyState<bool> Id { get; set; }
        public PropertyState<DateTime> TransitionTime { get; set; }
        public PropertyState<LocalizedText> EffectiveDisplayName { get; set; }

        internal void Set(bool value, string trueText, string falseText)
        {
            if (Id.Value != value && TransitionTime != null) TransitionTime.Value = DateTime.UtcNow;
            Id.Value = value;
            Value = new LocalizedText(value ? trueText : falseText);
        }
    }

    public class FiniteStateMachineState : BaseObjectState
    {
        public FiniteStateMachineState(NodeState parent) : base(parent) { }

        public BaseDataVariableState<LocalizedText> CurrentState { get; set; }
    }

    public class ShelvedStateMachineState : FiniteStateMachineState
    {
        public ShelvedStateMachineState(NodeState parent) : base(parent) { }

        public PropertyState<double> UnshelveTime { get; set; }
    }

    /// <summary>
    /// An event: its id, type, source, time, message and severity as child properties.
    /// </summary>
    public class BaseEventState : BaseObjectState
    {
        public BaseEventState(NodeState parent) : base(parent)
        {
            EventId = Field<byte[]>("EventId");
            EventType = Field<NodeId>("EventType");
            SourceNode = Field<NodeId>("SourceNode");
            SourceName = Field<string>("SourceName");
            Time = Field<DateTime>("Time");
            ReceiveTime = Field<DateTime>("ReceiveTime");
            LocalTime = Field<TimeZoneDataType>("LocalTime");
            Message = Field<LocalizedText>("Message");
            Severity = Field<ushort>("Severity");
        }

        protected PropertyState<T> Field<T>(string name)
        {
            var property = new PropertyState<T>(this) { BrowseName = name, DisplayName = name };
            AddChild(property);
            return property;
        }

        public PropertyState<byte[]> EventId { get; set; }
        public PropertyState<NodeId> EventType { get; set; }
        public PropertyState<NodeId> SourceNode { get; set; }
        public PropertyState<string> SourceName { get; set; }
        public PropertyState<DateTime> Time { get; set; }
        public PropertyState<DateTime> ReceiveTime { get; set; }
        public PropertyState<TimeZoneDataType> LocalTime { get; set; }
        public PropertyState<LocalizedText> Message { get; set; }
        public PropertyState<ushort> Severity { get; set; }

        /// <summary>
        /// Gives the node and its children node ids from the context's factory.
        /// </summary>
        public override void Create(ISystemContext context, NodeId nodeId, QualifiedName browseName, LocalizedText displayName, bool assignNodeIds)
        {
            base.Create(context, nodeId, browseName, displayName, assignNodeIds);
            if (!assignNodeIds || context == null || context.NodeIdFactory == null) return;
            var children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (var child in children)
                if (NodeId.IsNull(child.NodeId)) child.Create(context, null, child.BrowseName, child.DisplayName, true);
        }
    }

    public class AuditEventState : BaseEventState
    {
        public AuditEventState(NodeState parent) : base(parent) { }
    }

    /// <summary>
    /// A condition: an event that keeps a state (enabled, retained, commented).
    /// </summary>
    public class ConditionState : BaseEventState
    {
        public ConditionState(NodeState parent) : base(parent)
        {
            ConditionName = Field<string>("ConditionName");
            BranchId = Field<NodeId>("BranchId");
            Retain = Field<bool>("Retain");
            LastSeverity = Field<ushort>("LastSeverity");
        }

        public PropertyState<string> ConditionName { get; set; }
        public PropertyState<NodeId> BranchId { get; set; }
        public PropertyState<bool> Retain { get; set; }
        public PropertyState<ushort> LastSeverity { get; set; }
        public TwoStateVariableState EnabledState { get; set; }
        public ConditionVariableState<LocalizedText> Comment { get; set; }
        public PropertyState<string> ClientUserId { get; set; }
        public AddCommentMethodState AddComment { get; set; }
        public bool AutoReportStateChanges { get; set; }

        public ConditionEnableEventHandler OnEnableDisable;
        public ConditionAddCommentEventHandler OnAddComment;

        public void SetEnableState(ISystemContext context, bool enabled)
        {
            if (EnabledState != null) EnabledState.Set(enabled, "Enabled", "Disabled");
        }

        public void SetSeverity(ISystemContext context, EventSeverity severity)
        {
            LastSeverity.Value = Severity.Value;
            Severity.Value = (ushort)severity;
        }

        public void SetComment(ISystemContext context, LocalizedText comment, string clientUserId)
        {
            if (Comment != null) Comment.Value = comment;
            if (ClientUserId != null) ClientUserId.Value = clientUserId;
        }
    }

    public class AcknowledgeableConditionState : ConditionState
    {
        public AcknowledgeableConditionState(NodeState parent) : base(parent)
        {
            AckedState = new TwoStateVariableState(this) { BrowseName = "AckedState" };
            AddChild(AckedState);
        }

        public TwoStateVariableState AckedState { get; set; }
        public TwoStateVariableState ConfirmedState { get; set; }
        public AddCommentMethodState Confirm { get; set; }
        public ConditionAddCommentEventHandler OnAcknowledge;
        public ConditionAddCommentEventHandler OnConfirm;

        public void SetAcknowledgedState(ISystemContext context, bool acknowledged) => AckedState.Set(acknowledged, "Acknowledged", "Unacknowledged");

        public void SetConfirmedState(ISystemContext context, bool confirmed)
        {
            if (ConfirmedState != null) ConfirmedState.Set(confirmed, "Confirmed", "Unconfirmed");
        }
    }

    /// <summary>
    /// An alarm: a condition that is active or not, and may be suppressed or shelved.
    /// </summary>
    public class AlarmConditionState : AcknowledgeableConditionState
    {
        public AlarmConditionState(NodeState parent) : base(parent) { }

        public TwoStateVariableState ActiveState { get; set; }
        public TwoStateVariableState SuppressedState { get; set; }
        public ShelvedStateMachineState ShelvingState { get; set; }
        public AlarmConditionShelveEventHandler OnShelve;
        public AlarmConditionTimedUnshelveEventHandler OnTimedUnshelve;

        public void SetActiveState(ISystemContext context, bool active)
        {
            if (ActiveState != null) ActiveState.Set(active, "Active", "Inactive");
        }

        public void SetSuppressedState(ISystemContext context, bool suppressed)
        {
            if (SuppressedState != null) SuppressedState.Set(suppressed, "Suppressed", "Unsuppressed");
        }

        /// <summary>
        /// Records the shelving: the state's text and the time left before it unshelves.
        /// </summary>
        public void SetShelvingState(ISystemContext context, bool shelved, bool oneShot, double shelvingTime)
        {
            if (ShelvingState == null) return;
            if (ShelvingState.CurrentState == null)
            {
                ShelvingState.CurrentState = new BaseDataVariableState<LocalizedText>(ShelvingState) { BrowseName = "CurrentState" };
                ShelvingState.AddChild(ShelvingState.CurrentState);
            }
            ShelvingState.CurrentState.Value = !shelved ? "Unshelved" : (oneShot ? "OneShotShelved" : "TimedShelved");
            if (ShelvingState.UnshelveTime != null) ShelvingState.UnshelveTime.Value = shelved && !oneShot ? shelvingTime : 0;
        }
    }

    /// <summary>
    /// A dialog: a condition that asks a question and takes one of its response options.
    /// </summary>
    public class DialogConditionState : ConditionState
    {
        public DialogConditionState(NodeState parent) : base(parent)
        {
            Prompt = Field<LocalizedText>("Prompt");
            ResponseOptionSet = Field<LocalizedText[]>("ResponseOptionSet");
            DefaultResponse = Field<int>("DefaultResponse");
            OkResponse = Field<int>("OkResponse");
            CancelResponse = Field<int>("CancelResponse");
            LastResponse = Field<int>("LastResponse");
            DialogState = new TwoStateVariableState(this) { BrowseName = "DialogState" };
            AddChild(DialogState);
        }

        public PropertyState<LocalizedText> Prompt { get; set; }
        public PropertyState<LocalizedText[]> ResponseOptionSet { get; set; }
        public PropertyState<int> DefaultResponse { get; set; }
        public PropertyState<int> OkResponse { get; set; }
        public PropertyState<int> CancelResponse { get; set; }
        public PropertyState<int> LastResponse { get; set; }
        public TwoStateVariableState DialogState { get; set; }
        public DialogResponseEventHandler OnRespond;

        public void Activate(ISystemContext context) => DialogState.Set(true, "Active", "Inactive");

        public void SetResponse(ISystemContext context, int response)
        {
            LastResponse.Value = response;
            DialogState.Set(false, "Active", "Inactive");
        }
    }

    /// <summary>
    /// A copy of an event's fields taken when it is reported.
    /// </summary>
    public class InstanceStateSnapshot : IFilterTarget
    {
        NodeState m_state;
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public object Handle { get; set; }

        public void Initialize(ISystemContext context, BaseInstanceState state)
        {
            m_state = state;
            m_values.Clear();
            var children = new List<BaseInstanceState>();
            state.GetChildren(context, children);
            foreach (var child in children)
            {
                var variable = child as BaseVariableState;
                if (variable != null && child.BrowseName != null) m_values[child.BrowseName.Name] = variable.Value;
            }
        }

        public bool IsTypeOf(FilterContext context, NodeId typeDefinitionId) => true;

        public object GetAttributeValue(FilterContext context, NodeId typeDefinitionId, IList<QualifiedName> relativePath, uint attributeId, NumericRange indexRange)
        {
            if (relativePath == null || relativePath.Count == 0) return attributeId == Attributes.NodeId && m_state != null ? m_state.NodeId : null;
            object value;
            return relativePath.Count == 1 && m_values.TryGetValue(relativePath[0].Name, out value) ? value : null;
        }
    }
}
