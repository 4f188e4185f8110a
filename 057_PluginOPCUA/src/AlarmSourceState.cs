/*
 * Keeps one OPC UA object node for an alarm and event source, along with the condition and event
 * nodes created beneath it. OnAlarmChanged and OnEventOccurred look up a child by the status
 * point's full name. On first sight they create it and turn its attributes into properties; on
 * later calls they copy the incoming values onto it, and each call reports the result to event
 * subscribers. Every alarm update issues a fresh EventId and indexes the alarm under that id's hex
 * string in m_events. Client Acknowledge, Confirm and AddComment calls therefore resolve only
 * through an alarm's latest EventId. Acknowledge and Confirm don't change state here; they raise
 * ConditionAcknowledged or ConditionConfirmed with the caller's user name and comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia;
using Opc.Ua;
using Opc.Ua.Server;

namespace Plugin_OPCUA
{
	public class SourceState : BaseObjectState
	{
		/// <summary>
		/// Supplies the SystemContext used for every node creation, attribute write and event
		/// report in this class.
		/// </summary>
		AlarmServerNodeManager m_nodeManager;
		AESource m_source;
		/// <summary>
		/// One condition node per status point, keyed by the point's full name; filled lazily by
		/// LookupOrCreateAlarm.
		/// </summary>
		Dictionary<string, AEAlarmConditionState> m_alarms;
		/// <summary>
		/// Keyed by the hex string of each alarm's current EventId. UpdateAlarm drops the old key
		/// and adds the new one, so each alarm has at most one entry here.
		/// </summary>
		Dictionary<string, AEAlarmConditionState> m_events;
		/// <summary>
		/// ConditionRefresh returns every entry here without checking Retain.
		/// </summary>
		Dictionary<NodeId, AEAlarmConditionState> m_branches;
		/// <summary>
		/// Simple (non-condition) event nodes, keyed by status point full name like m_alarms.
		/// </summary>
		Dictionary<string, AEAuditEventState> m_simpleEvents;

		LocalizedText[] s_ResponseOptions = new LocalizedText[] { "Online", "Offline", "No Change" };

		DialogConditionState m_dialog;
		/// <summary>
		/// Raised by OnAcknowledge after the EventId is validated; subscribers decide what
		/// acknowledging actually changes.
		/// </summary>
		public event EventHandler<SourceAcknowledgedEventArgs> ConditionAcknowledged;
		public event EventHandler<SourceAcknowledgedEventArgs> ConditionConfirmed;

		/// <summary>
		/// The node is created without a parent. BrowseName uses the source's name in the namespace
		/// of nodeId. SymbolicName holds sourcePath and later becomes SourceName on every alarm and
		/// event created here.
		/// </summary>
		public SourceState(AlarmServerNodeManager nodeManager, NodeId nodeId, string sourcePath, AESource source)
			: base(null)
		{
			Initialize(nodeManager.SystemContext);

			m_nodeManager = nodeManager;
			m_source = source;
			this.NodeId = nodeId;
			BrowseName = new QualifiedName(Utils.Format("{0}", m_source.Name), nodeId.NamespaceIndex);
			DisplayName = BrowseName.Name;
			Description = null;
			ReferenceTypeId = null;
			TypeDefinitionId = ObjectTypeIds.BaseObjectType;

			EventNotifier = EventNotifiers.None;

			SymbolicName = sourcePath;

			m_alarms = new Dictionary<string, AEAlarmConditionState>();
			m_events = new Dictionary<string, AEAlarmConditionState>();
			m_branches = new Dictionary<NodeId, AEAlarmConditionState>();
			m_simpleEvents = new Dictionary<string, AEAuditEventState>();
		}

		/// <summary>
		/// Returns all events that still have their retain flag set recursively.
		/// </summary>
		public override void ConditionRefresh(ISystemContext context, List<IFilterTarget> events, bool includeChildren)
		{
			// check if events have already been collected by a child object.
			for (int ii = 0; ii < events.Count; ii++)
			{
				// A snapshot whose Handle is this source means this object already contributed
				// during the current refresh pass; returning early prevents duplicate conditions.
				InstanceStateSnapshot snapshot = events[ii] as InstanceStateSnapshot;

				if (snapshot != null && snapshot.Handle == this)
				{
					return;
				}
			}

			// add the dialog.
			if (m_dialog != null)
			{
				if (m_dialog.Retain.Value)
				{
					InstanceStateSnapshot snapshot = new InstanceStateSnapshot();
					snapshot.Initialize(context, m_dialog);
					snapshot.Handle = this;
					events.Add(snapshot);
				}
			}

			// add the alarms.
			foreach (AlarmConditionState alarm in m_alarms.Values)
			{
				// Only retained alarms are refreshed; UpdateAlarm clears Retain once an alarm is
				// disabled or back to normal.
				if (alarm.Retain.Value)
				{
					InstanceStateSnapshot snapshot = new InstanceStateSnapshot();
					snapshot.Initialize(context, alarm);
					snapshot.Handle = this;
					events.Add(snapshot);
				}
			}

			// add the branches.
			foreach (AlarmConditionState alarm in m_branches.Values)
			{
				InstanceStateSnapshot snapshot = new InstanceStateSnapshot();
				snapshot.Initialize(context, alarm);
				snapshot.Handle = this;
				events.Add(snapshot);
			}
		}

		/// <summary>
		/// Order matters: UpdateAlarm assigns the new EventId before ReportChanges, so subscribers
		/// see an id that FindAlarmByEventId can resolve.
		/// </summary>
		public AEAlarmConditionState OnAlarmChanged(ConditionChangedEventArgs e)
		{
			var node = LookupOrCreateAlarm(e.Condition, e.StatusPoint.FullName);
			UpdateAlarm(node, e.Condition);
			ReportChanges(node);
			return node;
		}

		/// <summary>
		/// A missing point gets a top-level condition with a null branch id, so it has suppressed
		/// and shelving states and is added as a child of this source.
		/// </summary>
		public AEAlarmConditionState LookupOrCreateAlarm(AECondition condition, string fullPointName)
		{
			AEAlarmConditionState node;

			if (!m_alarms.TryGetValue(fullPointName, out node))
			{
				node = CreateAlarm(condition, fullPointName, null);
				m_alarms[fullPointName] = node;
			}
			return node;
		}

		/// <summary>
		/// Every call reports the node, including the first, where CreateEvent has already filled
		/// it. Later calls refill the standard fields and write the attribute values into the
		/// existing properties.
		/// </summary>
		public AEAuditEventState OnEventOccurred(EventOccurredEventArgs e)
		{
			AEAuditEventState node;

			if (!m_simpleEvents.TryGetValue(e.StatusPoint.FullName, out node))
			{
				node = CreateEvent(e.Event, e.StatusPoint.FullName);
				m_simpleEvents[e.StatusPoint.FullName] = node;
			}
			else
			{
				if (node != null)
				{
					FillEventNode(e.Event, node);
					UpdateAttributes(node, e.Event.Attributes);
				}
			}
			ReportChanges(node);
			return node;
		}

		/// <summary>
		/// Creates a new dialog.
		/// </summary>
		private DialogConditionState CreateDialog(string dialogName)
		{
			ISystemContext context = m_nodeManager.SystemContext;

			DialogConditionState dialog = new DialogConditionState(this);

			dialog.SymbolicName = dialogName;

			dialog.EnabledState = new TwoStateVariableState(dialog);
			dialog.EnabledState.TransitionTime = new PropertyState<DateTime>(dialog.EnabledState);
			dialog.EnabledState.EffectiveDisplayName = new PropertyState<LocalizedText>(dialog.EnabledState);
			dialog.EnabledState.Create(context, null, Opc.Ua.BrowseNames.EnabledState, null, false);

			dialog.ReferenceTypeId = ReferenceTypeIds.HasComponent;

			dialog.Create(context, null, new QualifiedName(dialogName, BrowseName.NamespaceIndex), null, true);

			AddChild(dialog);

			dialog.EventId.Value = Guid.NewGuid().ToByteArray();
			dialog.EventType.Value = dialog.TypeDefinitionId;
			dialog.SourceNode.Value = NodeId;
			dialog.SourceName.Value = SymbolicName;
			dialog.ConditionName.Value = dialog.SymbolicName;
			dialog.Time.Value = DateTime.UtcNow;
			dialog.ReceiveTime.Value = dialog.Time.Value;
			dialog.LocalTime.Value = Utils.GetTimeZoneInfo();
			dialog.Message.Value = "The dialog was activated";
			dialog.Retain.Value = true;
			dialog.SetEnableState(context, true);
			dialog.SetSeverity(context, EventSeverity.Low);
			dialog.Prompt.Value = "Please specify a new state for the source.";
			dialog.ResponseOptionSet.Value = s_ResponseOptions;
			dialog.DefaultResponse.Value = 2;
			dialog.CancelResponse.Value = 2;
			dialog.OkResponse.Value = 0;
			dialog.OnRespond = OnRespond;

			dialog.AutoReportStateChanges = true;
			dialog.Activate(context);

			return dialog;
		}

		/// <summary>
		/// Optional components are assigned before node.Create, which builds the children that are
		/// set. The EventId stays unset until UpdateAlarm gives it one.
		/// </summary>
		private AEAlarmConditionState CreateAlarm(AECondition alarm, string pointName, NodeId branchId)
		{
			ISystemContext context = m_nodeManager.SystemContext;

			AEAlarmConditionState node = null;
			node = new AEAlarmConditionState(this);

			node.SymbolicName = alarm.Name;
			node.Comment = new ConditionVariableState<LocalizedText>(node);
			node.ClientUserId = new PropertyState<string>(node);
			node.AddComment = new AddCommentMethodState(node);

			node.ConfirmedState = new TwoStateVariableState(node);
			node.Confirm = new AddCommentMethodState(node);

			// Only a trunk condition (null branchId) gets SuppressedState and ShelvingState.
			if (NodeId.IsNull(branchId))
			{
				node.SuppressedState = new TwoStateVariableState(node);
				node.ShelvingState = new ShelvedStateMachineState(node);
			}

			node.EnabledState = new TwoStateVariableState(node);
			node.EnabledState.TransitionTime = new PropertyState<DateTime>(node.EnabledState);
			node.EnabledState.EffectiveDisplayName = new PropertyState<LocalizedText>(node.EnabledState);
			node.EnabledState.Create(context, null, Opc.Ua.BrowseNames.EnabledState, null, false);

			node.ActiveState = new TwoStateVariableState(node);
			node.ActiveState.TransitionTime = new PropertyState<DateTime>(node.ActiveState);
			node.ActiveState.EffectiveDisplayName = new PropertyState<LocalizedText>(node.ActiveState);
			node.ActiveState.Create(context, null, Opc.Ua.BrowseNames.ActiveState, null, false);

			node.ReferenceTypeId = ReferenceTypeIds.HasComponent;

			node.Create(context, null, new QualifiedName(alarm.Name, BrowseName.NamespaceIndex), null, true);

			// Branch conditions are not attached as children of the source.
			if (NodeId.IsNull(branchId))
			{
				AddChild(node);
			}

			node.EventType.Value = node.TypeDefinitionId;
			node.SourceNode.Value = NodeId;
			node.SourceName.Value = SymbolicName;
			node.ConditionName.Value = node.SymbolicName;
			node.Time.Value = DateTime.UtcNow;
			node.ReceiveTime.Value = node.Time.Value;
			node.LocalTime.Value = Utils.GetTimeZoneInfo();
			node.BranchId.Value = branchId;

			// Client method calls on the condition are routed to the handlers below, which all run
			// against this source's m_events index.
			node.OnEnableDisable = OnEnableDisableAlarm;
			node.OnAcknowledge = OnAcknowledge;
			node.OnAddComment = OnAddComment;
			node.OnConfirm = OnConfirm;
			node.OnShelve = OnShelve;
			node.OnTimedUnshelve = OnTimedUnshelve;

			if (node != null)
				CreateAttributes(node, alarm.Attributes);

			return node;
		}

		/// <summary>
		/// Each character outside ASCII letters, digits and underscore becomes an underscore, for
		/// example "Set Point.Hi" becomes "Set_Point_Hi". Names differing only in such characters,
		/// like "A-B" and "A.B", map to the same name.
		/// </summary>
		private string SanitizeAttributeName(string attributeName)
		{
			var rgx = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9_]");
			return rgx.Replace(attributeName, "_");
		}

		/// <summary>
		/// Fills the standard fields via FillEventNode and adds one property per attribute; the
		/// node is added as a child of this source.
		/// </summary>
		private AEAuditEventState CreateEvent(AEEvent alarm, string pointName)
		{
			ISystemContext context = m_nodeManager.SystemContext;

			AEAuditEventState node = null;
			node = new AEAuditEventState(this);

			node.SymbolicName = alarm.Name;
			node.ReferenceTypeId = ReferenceTypeIds.HasComponent;
			node.Create(context, null, new QualifiedName(alarm.Name, BrowseName.NamespaceIndex), null, true);

			AddChild(node);
			FillEventNode(alarm, node);

			if (node != null)
				CreateAttributes(node, alarm.Attributes);

			return node;
		}

		private void FillEventNode(AEEvent alarm, AEAuditEventState node)
		{
			node.BrowseName = new QualifiedName(alarm.Name, BrowseName.NamespaceIndex);
			node.EventType.Value = node.TypeDefinitionId;
			node.SourceNode.Value = NodeId;
			node.SourceName.Value = SymbolicName;
			node.ReceiveTime.Value = node.Time.Value;
			node.LocalTime.Value = Opc.Ua.Utils.GetTimeZoneInfo();
			// The source severity is cast straight to the OPC UA ushort severity with no
			// rescaling.
			node.Severity.Value = (ushort)alarm.Severity;
			node.Time.Value = alarm.TimeEvent.ToDateTimeUtc();
			node.Message.Value = new LocalizedText(alarm.Message);
		}

		/// <summary>
		/// Updates the instance.
		/// </summary>
		private void UpdateAlarm(AlarmConditionState node, AECondition alarm)
		{
			// alarm is null when called from the shelving handlers. In that case only EventId,
			// times and Retain change, and Retain can only be cleared by a disabled EnabledState.
			ISystemContext context = m_nodeManager.SystemContext;

			// remove from old event list.
			if (node.EventId.Value != null)
			{
				// Dropping the old key means a client still holding the previous EventId gets
				// BadEventIdUnknown on Acknowledge or Confirm.
				m_events.Remove(Opc.Ua.Utils.ToHexString(node.EventId.Value));
			}

			// create new unique id.
			node.EventId.Value = Guid.NewGuid().ToByteArray();
			// This now-timestamp is kept only when alarm is null; otherwise the condition's event
			// time overwrites it below.
			node.Time.Value = DateTime.UtcNow;
			node.ReceiveTime.Value = node.Time.Value;

			// get current sub-conditon.
			if (alarm?.ActiveSubcondition != null)
			{
				Valrotia.AESubCondition subCondition = alarm.ActiveSubcondition;
				node.Description = new LocalizedText(subCondition.Description);
				node.Severity.Value = (ushort)subCondition.Severity;
			}

			// save event. 
			m_events[Opc.Ua.Utils.ToHexString(node.EventId.Value)] = node as AEAlarmConditionState;

			// set retain flag.
			node.Retain.Value = true;

			if (alarm != null)
			{
				node.Time.Value = alarm.TimeEvent.ToDateTimeUtc();
				node.Message.Value = new LocalizedText(alarm.Message);

				// Each source flag drives one state. Example: State = Enabled|Current gives
				// enabled, active, unacknowledged and unconfirmed; it is also not suppressed
				// unless a SuppressedOrShelved attribute says otherwise.
				node.SetEnableState(context, alarm.State.HasFlag(Valrotia.AEConditionState.Enabled));
				node.SetAcknowledgedState(context, alarm.State.HasFlag(Valrotia.AEConditionState.Acknowledged));
				node.SetConfirmedState(context, alarm.State.HasFlag(Valrotia.AEConditionState.Confirmed));
				node.SetActiveState(context, alarm.State.HasFlag(Valrotia.AEConditionState.Current));
				if (node is IAttributedConditionState)
				{
					// When a SuppressedOrShelved attribute is present, suppression is left to
					// UpdateAttributes, which sets it from that attribute's value. Otherwise
					// suppression mirrors the absence of the Enabled flag.
					if (alarm.Attributes?.FirstOrDefault(x => x.Name == "SuppressedOrShelved") == null)
						node.SetSuppressedState(context, !alarm.State.HasFlag(Valrotia.AEConditionState.Enabled));
				}
				else
				{
					node.SetSuppressedState(context, !alarm.State.HasFlag(Valrotia.AEConditionState.Enabled));
				}

				node.SetComment(context, alarm.Comment, alarm.Acknowleger);
				// The source severity is reinterpreted numerically as an OPC UA EventSeverity.
				node.SetSeverity(context, (Opc.Ua.EventSeverity)(int)alarm.Severity);
				node.EnabledState.TransitionTime.Value = alarm.TimeEvent.ToDateTimeUtc();
				node.ActiveState.TransitionTime.Value = alarm.TimeLastActive.ToDateTimeUtc();
			}

			if (alarm != null && node is IAttributedConditionState)
			{
				UpdateAttributes(node as IAttributedConditionState, alarm.Attributes);
			}

			// the retain flag is cleared when the condition is disabled or has returned to normal.
			if (!node.EnabledState.Id.Value || ((!node.ActiveState.Id.Value && alarm != null && !alarm.State.HasFlag(Valrotia.AEConditionState.Suppressed))))
			{
				// Example: enabled, not active, Suppressed flag unset clears Retain. The same
				// alarm with the Suppressed flag set stays retained, and a null alarm on an
				// enabled node stays retained.
				node.Retain.Value = false;
			}
		}

		/// <summary>
		/// A numeric string turns into a bool by non-zero test, so "0" becomes false and "2"
		/// becomes true. Everything else, including "true", goes through Convert.ChangeType, which
		/// throws on failure. Callers catch that and keep the raw value.
		/// </summary>
		private object ChangeType(Type cType, object value)
		{
			if (cType == typeof(bool) && value is string && int.TryParse((string)value, out int val))
			{
				value = val != 0;
			}
			else
			{
				value = Convert.ChangeType(value, cType);
			}
			return value;
		}

	/// <summary>
	/// Each attribute becomes a HasProperty child named by its sanitized name. Its value is
	/// converted to the CLR type for Vartype when one is known, and kept raw otherwise or when
	/// conversion fails.
	/// </summary>
	private void CreateAttributes(IAttributedConditionState parent, IList<Valrotia.AEAttribute> attributes)
	{
		foreach (var attribute in attributes)
		{
			var attName = SanitizeAttributeName(attribute.Name);
			var gscCType = OpcUaUtils.CanonicalTypeToType(attribute.Vartype);

			object value = attribute.Value;
			if (gscCType != null)
			{
				try
				{
					value = ChangeType(gscCType, value);
				}
				catch { }
			}

			PropertyState property = new PropertyState(parent as NodeState);
			property.Create(m_nodeManager.SystemContext, null, attName, null, true);
			property.TypeDefinitionId = VariableTypeIds.PropertyType;
			property.DisplayName = attName;
			property.AccessLevel = 0x63;
			property.Description = new LocalizedText(attName);
			property.IsValueType = true;
			property.SymbolicName = attName;
			property.UserAccessLevel = 0x63;
			// DataType comes from the same Vartype as the value conversion, so the declared type
			// matches a converted value.
			property.DataType = (uint)OpcUaUtils.CanonicalTypeToDataType(attribute.Vartype);
			property.Value = value;
			property.ReferenceTypeId = ReferenceTypeIds.HasProperty;
			parent.AddAttribute(property);
		}
	}

	/// <summary>
	/// Only updates properties that already exist; an attribute with no matching property is
	/// skipped, and none are added here. Matching is by sanitized name, and the first match wins.
	/// </summary>
	private void UpdateAttributes(IAttributedConditionState state, IList<Valrotia.AEAttribute> attributes)
	{
		ISystemContext context = m_nodeManager.SystemContext;

		foreach (var attribute in attributes)
		{
			var name = SanitizeAttributeName(attribute.Name);
			var child = state.AttributeChildren.FirstOrDefault(x => x.BrowseName == name);

			object value = attribute.Value;

			if (name == "SuppressedOrShelved" && state is AlarmConditionState ac)
			{
				// "SuppressedOrShelved" is a field that means event was not submitted due to alarm in shelved state
				try
				{
					// Any non-zero numeric value suppresses, for example "1" gives true and "0"
					// gives false. A non-numeric value throws, and the suppressed state is left
					// unchanged.
					ac.SetSuppressedState(context, Convert.ToDouble(value) != 0);
				}
				catch {; }
			}
		else if (child != null)
		{
			var cType = OpcUaUtils.CanonicalTypeToType(attribute.Vartype);

			if (cType != null)
			{
				try
				{
					value = ChangeType(cType, value);
				}
				catch { }
			}

			// The value is written with Good status and the current UTC time as its timestamp.
			child.WriteAttribute(context, Attributes.Value, NumericRange.Empty, new DataValue(new Variant(value), StatusCodes.Good, DateTime.UtcNow));
		}
	}
}

private ServiceResult OnEnableDisableAlarm(
	ISystemContext context,
	ConditionState condition,
	bool enabling)
{
	// all alarms are enabled - nothing to do.
	return ServiceResult.Good;
}

/// <summary>
/// Only checks that eventId is an alarm's current EventId; the comment text is not stored by this
/// handler.
/// </summary>
private ServiceResult OnAddComment(
	ISystemContext context,
	ConditionState condition,
	byte[] eventId,
	LocalizedText comment)
{
	// look for the event.
	AlarmConditionState alarm = FindAlarmByEventId(eventId);

	if (alarm == null)
	{
		return StatusCodes.BadEventIdUnknown;
	}

	// nothing more to do.
	return ServiceResult.Good;
}

/// <summary>
/// The eventId must be the alarm's latest one, because UpdateAlarm removes earlier ids from
/// m_events.
/// </summary>
private ServiceResult OnAcknowledge(
	ISystemContext context,
	ConditionState condition,
	byte[] eventId,
	LocalizedText comment)
{
	// look for the event.
	AlarmConditionState alarm = FindAlarmByEventId(eventId);

	if (alarm == null)
	{
		return StatusCodes.BadEventIdUnknown;
	}

	// send acknowledged event.
	if (ConditionAcknowledged != null)
	{
		// The user passed on is the identity of the calling session. This
		// method does not change the acknowledged state itself; only the event subscribers can act
		// on it.
		ConditionAcknowledged(this, new SourceAcknowledgedEventArgs(condition as AEAlarmConditionState, GetUserName(context), comment?.Text));
	}

	// nothing more to do.
	return ServiceResult.Good;
}

/// <summary>
/// Same lookup rule as OnAcknowledge; the confirmation is passed to ConditionConfirmed subscribers.
/// </summary>
private ServiceResult OnConfirm(
	ISystemContext context,
	ConditionState condition,
	byte[] eventId,
	LocalizedText comment)
{
	// look for the event.
	AlarmConditionState alarm = FindAlarmByEventId(eventId);

	if (alarm == null)
	{
		return StatusCodes.BadEventIdUnknown;
	}

	// send confirmed event.
	if (ConditionConfirmed != null)
	{
		ConditionConfirmed(this, new SourceAcknowledgedEventArgs(condition as AEAlarmConditionState, GetUserName(context), comment?.Text));
	}

	// nothing more to do.
	return ServiceResult.Good;
}

/// <summary>
/// UpdateAlarm with a null condition issues a new EventId and timestamps but keeps the enabled and
/// active states, then the change is reported.
/// </summary>
private ServiceResult OnShelve(
	ISystemContext context,
	AlarmConditionState alarm,
	bool shelving,
	bool oneShot,
	double shelvingTime)
{
	// set the shelving state.
	alarm.SetShelvingState(context, shelving, oneShot, shelvingTime);

	// report message.
	alarm.Message.Value = "The alarm shelved.";

	// report changes.
	UpdateAlarm(alarm, null);
	ReportChanges(alarm);
	return ServiceResult.Good;
}

/// <summary>
/// Mirrors OnShelve after shelving is switched off, so the unshelved state is reported under a new
/// EventId.
/// </summary>
private ServiceResult OnTimedUnshelve(
	ISystemContext context,
	AlarmConditionState alarm)
{
	// turn off the shelving state.
	alarm.SetShelvingState(context, false, false, 0);

	// report message.
	alarm.Message.Value = "The timed shelving period expired.";

	// report changes.
	UpdateAlarm(alarm, null);
	ReportChanges(alarm);
	return ServiceResult.Good;
}

private ServiceResult OnRespond(
	ISystemContext context,
	DialogConditionState dialog,
	int selectedResponse)
{
	// set new response.
	dialog.SetResponse(context, selectedResponse);

	// set a message that includes the response.
	dialog.Message.Value = "The dialog was deactivated";

	// stop returning the event automatically.
	dialog.Retain.Value = false;

	return ServiceResult.Good;
}

/// <summary>
/// Triggers notifications for changes to the specified object.
/// </summary>
/// <param name="alarm">The condition.</param>
private void ReportChanges(BaseInstanceState alarm)
{
	// Passing true also clears the masks of child nodes, so value changes on the condition's
	// components reach monitored items before the event is reported.
	alarm.ClearChangeMasks(m_nodeManager.SystemContext, true);

	// A snapshot is only built and reported when something is monitoring events on the node.
	if (AreEventsMonitored)
	{
		Opc.Ua.InstanceStateSnapshot e = new Opc.Ua.InstanceStateSnapshot();
		e.Initialize(m_nodeManager.SystemContext, alarm);
		alarm.ReportEvent(m_nodeManager.SystemContext, e);
	}
}

/// <summary>
/// Find the alarm that the event id refers to.
/// </summary>
private AlarmConditionState FindAlarmByEventId(byte[] eventId)
{
	// A null id returns null, so the calling handlers answer BadEventIdUnknown.
	if (eventId == null)
	{
		return null;
	}

	AEAlarmConditionState alarm = null;

	// The lookup key uses the same hex formatting as UpdateAlarm used when storing it.
	if (!m_events.TryGetValue(Opc.Ua.Utils.ToHexString(eventId), out alarm))
	{
		return null;
	}

	return alarm;
}

/// <summary>
/// Converts the string in a branch id to a record number
/// </summary>
private uint GetRecordNumber(AlarmConditionState alarm)
{
	if (NodeId.IsNull(alarm?.BranchId?.Value))
	{
		return 0;
	}

	uint? id = alarm.BranchId.Value.Identifier as uint?;

	if (id != null)
	{
		return id.Value;
	}

	return 0;
}

/// <summary>
/// Get the name of the current user.
/// </summary>
private string GetUserName(ISystemContext context)
{
	// Without a user identity the event arguments carry a null user name.
	if (context.UserIdentity != null)
	{
		return context.UserIdentity.DisplayName;
	}

	return null;
}
}

	/// <summary>
	/// Carries the condition, caller name and comment to ConditionAcknowledged and
	/// ConditionConfirmed subscribers. ConditionState is null when the acted-on condition is not an
	/// AEAlarmConditionState.
	/// </summary>
	public class SourceAcknowledgedEventArgs : EventArgs
	{
		public AEAlarmConditionState ConditionState;
		public string Username;
		public string Comment;

		public SourceAcknowledgedEventArgs(AEAlarmConditionState condition, string username, string comment)
		{
			ConditionState = condition;
			Username = username;
			Comment = comment;
		}
	}
}
