// Stand-in for the node states of the OPC UA .NET stack (not served): the in-memory address space
// nodes that a server's node managers hold. A node keeps its attributes, children and references;
// reads and writes of its attributes go through the handlers the OPC UA plugin (057) hangs on
// them, and clearing its change masks tells its monitors that it changed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua
{
    /// <summary>
    /// What changed on a node since its change masks were last cleared.
    /// </summary>
    [Flags]
    public enum NodeStateChangeMasks
    {
        None = 0,
        Children = 1,
        References = 2,
        NonValue = 4,
        Value = 8,
        Deleted = 16
    }

    public delegate void NodeStateChangedHandler(ISystemContext context, NodeState node, NodeStateChangeMasks changes);
    public delegate ServiceResult NodeAttributeEventHandler<T>(ISystemContext context, NodeState node, ref T value);
    public delegate ServiceResult NodeValueEventHandler(ISystemContext context, NodeState node, NumericRange indexRange, QualifiedName dataEncoding, ref object value, ref StatusCode statusCode, ref DateTime timestamp);
    public delegate void NodeStateReportEventHandler(ISystemContext context, NodeState node, IFilterTarget e);

    /// <summary>
    /// The context of an operation on nodes: the tables to resolve ids with and who asks.
    /// </summary>
    public interface ISystemContext
    {
        object SystemHandle { get; }
        NodeId SessionId { get; }
        IUserIdentity UserIdentity { get; }
        NamespaceTable NamespaceUris { get; }
        StringTable ServerUris { get; }
        object TypeTable { get; }
        EncodeableFactory EncodeableFactory { get; }
        INodeIdFactory NodeIdFactory { get; }
    }

    public interface INodeIdFactory
    {
        NodeId New(ISystemContext context, NodeState node);
    }

    public class SystemContext : ISystemContext
    {
        public object SystemHandle { get; set; }
        public NodeId SessionId { get; set; }
        public IUserIdentity UserIdentity { get; set; }
        public NamespaceTable NamespaceUris { get; set; } = new NamespaceTable();
        public StringTable ServerUris { get; set; } = new StringTable();
        public object TypeTable { get; set; }
        public EncodeableFactory EncodeableFactory { get; set; } = EncodeableFactory.GlobalFactory;
        public INodeIdFactory NodeIdFactory { get; set; }
    }

    /// <summary>
    /// A reference from a node: its type, direction and target.
    /// </summary>
    public interface IReference
    {
        NodeId ReferenceTypeId { get; }
        bool IsInverse { get; }
        ExpandedNodeId TargetId { get; }
    }

    /// <summary>
    /// A reference whose target node is held in memory.
    /// </summary>
    public class NodeStateReference : IReference
    {
        public NodeStateReference(NodeId referenceTypeId, bool isInverse, NodeState target)
        {
            ReferenceTypeId = referenceTypeId;
            IsInverse = isInverse;
            Target = target;
            TargetId = target.NodeId;
        }

        public NodeStateReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            ReferenceTypeId = referenceTypeId;
            IsInverse = isInverse;
            TargetId = targetId;
        }

        public NodeId ReferenceTypeId { get; private set; }
        public bool IsInverse { get; private set; }
        public ExpandedNodeId TargetId { get; private set; }
        public NodeState Target { get; private set; }
    }

    /// <summary>
    /// Walks the references of a node that pass a filter.
    /// </summary>
    public interface INodeBrowser : IDisposable
    {
        IReference Next();
    }

    class NodeBrowser : INodeBrowser
    {
        readonly Queue<IReference> m_references;

        public NodeBrowser(IEnumerable<IReference> references) { m_references = new Queue<IReference>(references); }

        public IReference Next() => m_references.Count > 0 ? m_references.Dequeue() : null;
        public void Dispose() => m_references.Clear();
    }

    /// <summary>
    /// An event or condition that an event filter is applied to.
    /// </summary>
    public interface IFilterTarget
    {
        bool IsTypeOf(FilterContext context, NodeId typeDefinitionId);
        object GetAttributeValue(FilterContext context, NodeId typeDefinitionId, IList<QualifiedName> relativePath, uint attributeId, NumericRange indexRange);
    }

    public class FilterContext
    {
        public FilterContext(NamespaceTable namespaceUris, object typeTree) { NamespaceUris = namespaceUris; TypeTree = typeTree; }
        public NamespaceTable NamespaceUris { get; private set; }
        public object TypeTree { get; private set; }
    }

    /// <summary>
    /// Nodes (or anything else) by node id.
    /// </summary>
    public class NodeIdDictionary<T> : Dictionary<NodeId, T>
    {
    }

    /// <summary>
    /// A list that its readers cannot change.
    /// </summary>
    public class ReadOnlyList<T> : IList<T>
    {
        readonly List<T> m_items;

        public ReadOnlyList(IEnumerable<T> items) { m_items = items == null ? new List<T>() : new List<T>(items); }

        public T this[int index] { get { return m_items[index]; } set { throw new NotSupportedException(); } }
        public int Count => m_items.Count;
        public bool IsReadOnly => true;
        public void Add(T item) { throw new NotSupportedException(); }
        public void Clear() { throw new NotSupportedException(); }
        public bool Contains(T item) => m_items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => m_items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_items.GetEnumerator();
        public int IndexOf(T item) => m_items.IndexOf(item);
        public void Insert(int index, T item) { throw new NotSupportedException(); }
        public bool Remove(T item) { throw new NotSupportedException(); }
        public void RemoveAt(int index) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// A node of the address space.
    /// </summary>
    public class NodeState : IFilterTarget
    {
        readonly List<BaseInstanceState> m_children = new List<BaseInstanceState>();
        readonly List<NodeStateReference> m_references = new List<NodeStateReference>();
        NodeId m_nodeId;
        QualifiedName m_browseName;
        LocalizedText m_displayName;
        LocalizedText m_description;

        protected NodeState(NodeClass nodeClass) { NodeClass = nodeClass; }

        public NodeClass NodeClass { get; protected set; }
        public object Handle { get; set; }
        public string SymbolicName { get; set; }
        public NodeStateChangeMasks ChangeMasks { get; set; }
        public NodeStateChangedHandler OnStateChanged;
        public NodeStateReportEventHandler OnReportEvent;
        public object Lock { get; } = new object();

        public NodeId NodeId
        {
            get { return m_nodeId; }
            set { m_nodeId = value; ChangeMasks |= NodeStateChangeMasks.NonValue; }
        }

        public QualifiedName BrowseName
        {
            get { return m_browseName; }
            set { m_browseName = value; ChangeMasks |= NodeStateChangeMasks.NonValue; }
        }

        public LocalizedText DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; ChangeMasks |= NodeStateChangeMasks.NonValue; }
        }

        public LocalizedText Description
        {
            get { return m_description; }
            set { m_description = value; ChangeMasks |= NodeStateChangeMasks.NonValue; }
        }

        /// <summary>
        /// Prepares a node created in code; its fields are already made by its constructor, so
        /// only the changes made so far are cleared.
        /// </summary>
        public virtual void Initialize(ISystemContext context)
        {
            ChangeMasks = NodeStateChangeMasks.None;
        }

        /// <summary>
        /// True while some client monitors the events of this node.
        /// </summary>
        public bool AreEventsMonitored { get; private set; }

        public void SetAreEventsMonitored(ISystemContext context, bool areEventsMonitored, bool includeChildren)
        {
            AreEventsMonitored = areEventsMonitored;
            if (!includeChildren) return;
            var children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (var child in children) child.SetAreEventsMonitored(context, areEventsMonitored, true);
        }

        /// <summary>
        /// Sets the ids and names of the node and its children.
        /// </summary>
        public virtual void Create(ISystemContext context, NodeId nodeId, QualifiedName browseName, LocalizedText displayName, bool assignNodeIds)
        {
            if (!NodeId.IsNull(nodeId)) NodeId = nodeId;
            else if (assignNodeIds && context != null && context.NodeIdFactory != null) NodeId = context.NodeIdFactory.New(context, this);
            if (!QualifiedName.IsNull(browseName)) BrowseName = browseName;
            DisplayName = displayName ?? (BrowseName == null ? null : new LocalizedText(BrowseName.Name));
        }

        #region Children and references
        public virtual void AddChild(BaseInstanceState child)
        {
            lock (m_children)
            {
                if (!m_children.Contains(child)) m_children.Add(child);
            }
            child.Parent = this;
            if (NodeId.IsNull(child.ReferenceTypeId)) child.ReferenceTypeId = ReferenceTypeIds.HasComponent;
            ChangeMasks |= NodeStateChangeMasks.Children;
        }

        public virtual void RemoveChild(BaseInstanceState child)
        {
            lock (m_children) m_children.Remove(child);
            if (child.Parent == this) child.Parent = null;
            ChangeMasks |= NodeStateChangeMasks.Children;
        }

        public virtual void GetChildren(ISystemContext context, IList<BaseInstanceState> children)
        {
            lock (m_children) foreach (var child in m_children) children.Add(child);
        }

        /// <summary>
        /// The child with the browse name (the name alone when the namespace index is 0).
        /// </summary>
        public virtual BaseInstanceState FindChild(ISystemContext context, QualifiedName browseName)
        {
            if (QualifiedName.IsNull(browseName)) return null;
            var children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (var child in children)
            {
                if (child.BrowseName == null) continue;
                if (child.BrowseName == browseName) return child;
                if (browseName.NamespaceIndex == 0 && child.BrowseName.Name == browseName.Name) return child;
            }
            return null;
        }

        public BaseInstanceState FindChild(ISystemContext context, QualifiedName browseName, bool createOrReplace, BaseInstanceState replacement)
        {
            BaseInstanceState child = FindChild(context, browseName);
            if (createOrReplace && replacement != null)
            {
                if (child != null) RemoveChild(child);
                AddChild(replacement);
                return replacement;
            }
            return child;
        }

        public void AddReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            lock (m_references)
            {
                if (!ReferenceExists(referenceTypeId, isInverse, targetId))
                    m_references.Add(new NodeStateReference(referenceTypeId, isInverse, targetId));
            }
            ChangeMasks |= NodeStateChangeMasks.References;
        }

        public bool RemoveReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            int removed;
            lock (m_references)
                removed = m_references.RemoveAll(r => r.ReferenceTypeId == referenceTypeId && r.IsInverse == isInverse && r.TargetId == targetId);
            if (removed > 0) ChangeMasks |= NodeStateChangeMasks.References;
            return removed > 0;
        }

        public bool ReferenceExists(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            lock (m_references)
                return m_references.Any(r => r.ReferenceTypeId == referenceTypeId && r.IsInverse == isInverse && r.TargetId == targetId);
        }

        /// <summary>
        /// The node's own references, without those to its children and parent.
        /// </summary>
        public virtual void GetReferences(ISystemContext context, IList<IReference> references)
        {
            lock (m_references) foreach (var reference in m_references) references.Add(reference);
        }

        /// <summary>
        /// Every reference of the node: to its children, to its parent, to its type definition and
        /// its own.
        /// </summary>
        internal List<IReference> GetAllReferences(ISystemContext context)
        {
            var all = new List<IReference>();
            var children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (var child in children) all.Add(new NodeStateReference(child.ReferenceTypeId ?? ReferenceTypeIds.HasComponent, false, child));
            var instance = this as BaseInstanceState;
            if (instance != null)
            {
                if (instance.Parent != null) all.Add(new NodeStateReference(instance.ReferenceTypeId ?? ReferenceTypeIds.HasComponent, true, instance.Parent));
                if (!NodeId.IsNull(instance.TypeDefinitionId)) all.Add(new NodeStateReference(ReferenceTypeIds.HasTypeDefinition, false, instance.TypeDefinitionId));
            }
            GetReferences(context, all);
            return all;
        }

        /// <summary>
        /// A browser over the references that match the type, direction and target browse name.
        /// </summary>
        public virtual INodeBrowser CreateBrowser(ISystemContext context, object view, NodeId referenceType, bool includeSubtypes,
            BrowseDirection browseDirection, QualifiedName browseName, IEnumerable<IReference> additionalReferences, bool internalOnly)
        {
            var matches = new List<IReference>();
            var candidates = GetAllReferences(context);
            if (additionalReferences != null) candidates.AddRange(additionalReferences);
            foreach (var reference in candidates)
            {
                if (browseDirection == BrowseDirection.Forward && reference.IsInverse) continue;
                if (browseDirection == BrowseDirection.Inverse && !reference.IsInverse) continue;
                if (!ReferenceTypeIds.Matches(referenceType, includeSubtypes, reference.ReferenceTypeId)) continue;
                if (!QualifiedName.IsNull(browseName))
                {
                    var target = reference is NodeStateReference ? ((NodeStateReference)reference).Target : null;
                    if (target != null && target.BrowseName != browseName) continue;
                }
                if (internalOnly && !(reference is NodeStateReference && ((NodeStateReference)reference).Target != null)) continue;
                matches.Add(reference);
            }
            return new NodeBrowser(matches);
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Reads an attribute into the value; the status of the read is also put on the value.
        /// </summary>
        public virtual ServiceResult ReadAttribute(ISystemContext context, uint attributeId, NumericRange indexRange, QualifiedName dataEncoding, DataValue value)
        {
            if (value == null) return StatusCodes.BadStructureMissing;
            object result = null;
            ServiceResult error;
            try
            {
                if (attributeId == Attributes.Value)
                {
                    DateTime timestamp = value.SourceTimestamp;
                    error = ReadValueAttribute(context, indexRange, dataEncoding, ref result, ref timestamp);
                    value.SourceTimestamp = timestamp;
                }
                else
                {
                    error = ReadNonValueAttribute(context, attributeId, ref result);
                }
            }
            catch (Exception e)
            {
                error = new ServiceResult(e, StatusCodes.BadUnexpectedError);
            }
            value.Value = result;
            value.StatusCode = error == null ? StatusCodes.Good : error.StatusCode;
            return error ?? ServiceResult.Good;
        }

        protected virtual ServiceResult ReadValueAttribute(ISystemContext context, NumericRange indexRange, QualifiedName dataEncoding, ref object value, ref DateTime sourceTimestamp)
        {
            return StatusCodes.BadAttributeIdInvalid;
        }

        protected virtual ServiceResult ReadNonValueAttribute(ISystemContext context, uint attributeId, ref object value)
        {
            switch (attributeId)
            {
                case Attributes.NodeId: value = NodeId; return ServiceResult.Good;
                case Attributes.NodeClass: value = NodeClass; return ServiceResult.Good;
                case Attributes.BrowseName: value = BrowseName; return ServiceResult.Good;
                case Attributes.DisplayName: value = DisplayName; return ServiceResult.Good;
                case Attributes.Description: value = Description; return ServiceResult.Good;
            }
            return StatusCodes.BadAttributeIdInvalid;
        }

        /// <summary>
        /// Writes an attribute from the value.
        /// </summary>
        public virtual ServiceResult WriteAttribute(ISystemContext context, uint attributeId, NumericRange indexRange, DataValue value)
        {
            if (value == null) return StatusCodes.BadStructureMissing;
            try
            {
                if (attributeId == Attributes.Value)
                {
                    StatusCode statusCode = value.StatusCode;
                    DateTime timestamp = value.SourceTimestamp;
                    return WriteValueAttribute(context, indexRange, value.Value, statusCode, timestamp);
                }
                return WriteNonValueAttribute(context, attributeId, value.Value);
            }
            catch (Exception e)
            {
                return new ServiceResult(e, StatusCodes.BadUnexpectedError);
            }
        }

        protected virtual ServiceResult WriteValueAttribute(ISystemContext context, NumericRange indexRange, object value, StatusCode statusCode, DateTime sourceTimestamp)
        {
            return StatusCodes.BadAttributeIdInvalid;
        }

        protected virtual ServiceResult WriteNonValueAttribute(ISystemContext context, uint attributeId, object value)
        {
            switch (attributeId)
            {
                case Attributes.DisplayName: DisplayName = value as LocalizedText; return ServiceResult.Good;
                case Attributes.Description: Description = value as LocalizedText; return ServiceResult.Good;
            }
            return StatusCodes.BadNotWritable;
        }
        #endregion

        #region Changes and events
        /// <summary>
        /// Tells the node's listeners what changed since the last call and resets the masks.
        /// </summary>
        public virtual void ClearChangeMasks(ISystemContext context, bool includeChildren)
        {
            if (includeChildren)
            {
                var children = new List<BaseInstanceState>();
                GetChildren(context, children);
                foreach (var child in children) child.ClearChangeMasks(context, true);
            }
            NodeStateChangeMasks changes = ChangeMasks;
            if (changes != NodeStateChangeMasks.None)
            {
                ChangeMasks = NodeStateChangeMasks.None;
                OnStateChanged?.Invoke(context, this, changes);
            }
        }

        /// <summary>
        /// Passes an event to the node's listeners and up to its parent and notifiers.
        /// </summary>
        public virtual void ReportEvent(ISystemContext context, IFilterTarget e)
        {
            OnReportEvent?.Invoke(context, this, e);
            var instance = this as BaseInstanceState;
            if (instance != null && instance.Parent != null && instance.Parent != this) instance.Parent.ReportEvent(context, e);
            List<NodeState> notifiers;
            lock (m_notifiers) notifiers = new List<NodeState>(m_notifiers);
            foreach (var notifier in notifiers) notifier.ReportEvent(context, e);
        }

        readonly List<NodeState> m_notifiers = new List<NodeState>();

        /// <summary>
        /// Makes the target a notifier of this node's events (or this node one of the target's).
        /// </summary>
        public void AddNotifier(ISystemContext context, NodeId referenceTypeId, bool isInverse, NodeState target)
        {
            if (isInverse) lock (m_notifiers) { if (!m_notifiers.Contains(target)) m_notifiers.Add(target); }
            AddReference(referenceTypeId ?? ReferenceTypeIds.HasNotifier, isInverse, target.NodeId);
        }

        public void RemoveNotifier(ISystemContext context, NodeState target, bool bidirectional)
        {
            lock (m_notifiers) m_notifiers.Remove(target);
            if (bidirectional) target.RemoveNotifier(context, this, false);
        }

        /// <summary>
        /// Adds the node's active conditions (its own and its children's) to the list.
        /// </summary>
        public virtual void ConditionRefresh(ISystemContext context, List<IFilterTarget> events, bool includeChildren)
        {
            if (!includeChildren) return;
            var children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (var child in children) child.ConditionRefresh(context, events, true);
        }

        public virtual bool IsTypeOf(FilterContext context, NodeId typeDefinitionId) => true;

        /// <summary>
        /// The attribute of the child at the relative path (the node itself for an empty path).
        /// </summary>
        public virtual object GetAttributeValue(FilterContext context, NodeId typeDefinitionId, IList<QualifiedName> relativePath, uint attributeId, NumericRange indexRange)
        {
            NodeState node = this;
            if (relativePath != null)
                foreach (var name in relativePath)
                {
                    node = node.FindChild(null, name);
                    if (node == null) return null;
                }
            var value = new DataValue();
            ServiceResult result = node.ReadAttribute(null, attributeId, indexRange, null, value);
            return ServiceResult.IsBad(result) ? null : value.Value;
        }
        #endregion

        public override string ToString() => DisplayName == null ? (NodeId == null ? base.ToString() : NodeId.ToString()) : DisplayName.Text;
    }

    /// <summary>
    /// A node that is a child of another node.
    /// </summary>
    public class BaseInstanceState : NodeState
    {
        protected BaseInstanceState(NodeClass nodeClass, NodeState parent) : base(nodeClass) { Parent = parent; }

        public NodeState Parent { get; internal set; }
        public NodeId TypeDefinitionId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public NodeId ModellingRuleId { get; set; }
    }

    public class BaseObjectState : BaseInstanceState
    {
        public BaseObjectState(NodeState parent) : base(NodeClass.Object, parent) { TypeDefinitionId = ObjectTypeIds.BaseObjectType; }

        public byte EventNotifier { get; set; }

        protected override ServiceResult ReadNonValueAttribute(ISystemContext context, uint attributeId, ref object value)
        {
            if (attributeId == Attributes.EventNotifier) { value = EventNotifier; return ServiceResult.Good; }
            return base.ReadNonValueAttribute(context, attributeId, ref value);
        }
    }

    public class FolderState : BaseObjectState
    {
        public FolderState(NodeState parent) : base(parent) { TypeDefinitionId = ObjectTypeIds.FolderType; }
    }

    /// <summary>
    /// A node with a value.
    /// </summary>
    public class BaseVariableState : BaseInstanceState
    {
        Variant m_value;
        NodeId m_dataType;
        int m_valueRank = ValueRanks.Scalar;
        StatusCode m_statusCode;
        DateTime m_timestamp;

        public BaseVariableState(NodeState parent) : base(NodeClass.Variable, parent)
        {
            TypeDefinitionId = VariableTypeIds.BaseVariableType;
            AccessLevel = UserAccessLevel = AccessLevels.CurrentRead;
        }

        public NodeValueEventHandler OnReadValue;
        public NodeValueEventHandler OnWriteValue;
        public NodeAttributeEventHandler<NodeId> OnReadDataType;
        public NodeAttributeEventHandler<int> OnReadValueRank;
        public NodeAttributeEventHandler<IList<uint>> OnReadArrayDimensions;
        public NodeAttributeEventHandler<byte> OnReadAccessLevel;
        public NodeAttributeEventHandler<byte> OnReadUserAccessLevel;

        public object Value
        {
            get { return m_value.Value; }
            set { m_value = new Variant(value); ChangeMasks |= NodeStateChangeMasks.Value; }
        }

        public Variant WrappedValue
        {
            get { return m_value; }
            set { m_value = value; ChangeMasks |= NodeStateChangeMasks.Value; }
        }

        public NodeId DataType
        {
            get { return m_dataType; }
            set { m_dataType = value; ChangeMasks |= NodeStateChangeMasks.NonValue; }
        }

        public int ValueRank
        {
            get { return m_valueRank; }
            set { m_valueRank = value; ChangeMasks |= NodeStateChangeMasks.NonValue; }
        }

        public StatusCode StatusCode
        {
            get { return m_statusCode; }
            set { m_statusCode = value; ChangeMasks |= NodeStateChangeMasks.Value; }
        }

        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; ChangeMasks |= NodeStateChangeMasks.Value; }
        }

        public ReadOnlyList<uint> ArrayDimensions { get; set; }
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
        public bool IsValueType { get; set; }
        public VariableCopyPolicy CopyPolicy { get; set; }

        /// <summary>
        /// Stores a value on the node (the plugin's nodes also pass it on to their point).
        /// </summary>
        public virtual void SetValue(BaseVariableState nodeState, object value)
        {
            if (nodeState != null) nodeState.Value = value;
        }

        /// <summary>
        /// The value comes from the read handler when there is one, else from the node; the index
        /// range is applied to it.
        /// </summary>
        protected virtual ServiceResult ReadValueAttribute(ISystemContext context, NumericRange indexRange, QualifiedName dataEncoding, ref object value, ref DateTime sourceTimestamp)
        {
            StatusCode statusCode = m_statusCode;
            DateTime timestamp = m_timestamp;
            object result = m_value.Value;
            ServiceResult error = ServiceResult.Good;
            NodeValueEventHandler handler = OnReadValue;
            if (handler != null)
            {
                error = handler(context, this, indexRange, dataEncoding, ref result, ref statusCode, ref timestamp);
                if (ServiceResult.IsBad(error)) { value = null; return error; }
            }
            else if (!indexRange.IsEmpty)
            {
                StatusCode rangeResult = indexRange.ApplyRange(ref result);
                if (StatusCode.IsBad(rangeResult)) { value = null; return rangeResult; }
            }
            value = result;
            sourceTimestamp = timestamp;
            if (StatusCode.IsNotGood(statusCode) && (error == null || StatusCode.IsGood(error.StatusCode))) return new ServiceResult(statusCode);
            return error;
        }

        protected override ServiceResult ReadNonValueAttribute(ISystemContext context, uint attributeId, ref object value)
        {
            switch (attributeId)
            {
                case Attributes.DataType:
                    {
                        NodeId dataType = m_dataType;
                        ServiceResult result = OnReadDataType == null ? ServiceResult.Good : OnReadDataType(context, this, ref dataType);
                        value = dataType;
                        return result;
                    }
                case Attributes.ValueRank:
                    {
                        int rank = m_valueRank;
                        ServiceResult result = OnReadValueRank == null ? ServiceResult.Good : OnReadValueRank(context, this, ref rank);
                        value = rank;
                        return result;
                    }
                case Attributes.ArrayDimensions:
                    {
                        IList<uint> dimensions = ArrayDimensions;
                        ServiceResult result = OnReadArrayDimensions == null ? ServiceResult.Good : OnReadArrayDimensions(context, this, ref dimensions);
                        value = dimensions == null ? null : dimensions.ToArray();
                        return result;
                    }
                case Attributes.AccessLevel:
                    {
                        byte level = AccessLevel;
                        ServiceResult result = OnReadAccessLevel == null ? ServiceResult.Good : OnReadAccessLevel(context, this, ref level);
                        value = level;
                        return result;
                    }
                case Attributes.UserAccessLevel:
                    {
                        byte level = UserAccessLevel;
                        ServiceResult result = OnReadUserAccessLevel == null ? ServiceResult.Good : OnReadUserAccessLevel(context, this, ref level);
                        value = level;
                        return result;
                    }
                case Attributes.MinimumSamplingInterval: value = MinimumSamplingInterval; return ServiceResult.Good;
                case Attributes.Historizing: value = Historizing; return ServiceResult.Good;
            }
            return base.ReadNonValueAttribute(context, attributeId, ref value);
        }

        /// <summary>
        /// The write handler gets the value when there is one; else the node stores it.
        /// </summary>
        protected override ServiceResult WriteValueAttribute(ISystemContext context, NumericRange indexRange, object value, StatusCode statusCode, DateTime sourceTimestamp)
        {
            if ((AccessLevel & AccessLevels.CurrentWrite) == 0) return StatusCodes.BadNotWritable;
            NodeValueEventHandler handler = OnWriteValue;
            if (handler != null)
            {
                ServiceResult result = handler(context, this, indexRange, null, ref value, ref statusCode, ref sourceTimestamp);
                if (ServiceResult.IsBad(result)) return result;
            }
            else
            {
                if (!indexRange.IsEmpty)
                {
                    object current = m_value.Value;
                    StatusCode rangeResult = indexRange.UpdateRange(ref current, value);
                    if (StatusCode.IsBad(rangeResult)) return rangeResult;
                    value = current;
                }
                Value = value;
            }
            StatusCode = statusCode;
            Timestamp = sourceTimestamp == DateTime.MinValue ? DateTime.UtcNow : sourceTimestamp;
            return ServiceResult.Good;
        }
    }

    public class BaseDataVariableState : BaseVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.BaseDataVariableType; }
    }

    /// <summary>
    /// A variable with a typed value.
    /// </summary>
    public class BaseDataVariableState<T> : BaseDataVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent) { }

        public new T Value
        {
            get { return base.Value is T ? (T)base.Value : default(T); }
            set { base.Value = value; }
        }
    }

    public class PropertyState : BaseVariableState
    {
        public PropertyState(NodeState parent) : base(parent)
        {
            TypeDefinitionId = VariableTypeIds.PropertyType;
            ReferenceTypeId = ReferenceTypeIds.HasProperty;
        }
    }

    public class PropertyState<T> : PropertyState
    {
        public PropertyState(NodeState parent) : base(parent) { }

        public new T Value
        {
            get { return base.Value is T ? (T)base.Value : default(T); }
            set { base.Value = value; }
        }
    }

    /// <summary>
    /// A type node; its supertype is named by an inverse HasSubtype reference.
    /// </summary>
    public class BaseTypeState : NodeState
    {
        protected BaseTypeState(NodeClass nodeClass) : base(nodeClass) { }

        public NodeId SuperTypeId { get; set; }

        public override void GetReferences(ISystemContext context, IList<IReference> references)
        {
            base.GetReferences(context, references);
            if (!NodeId.IsNull(SuperTypeId)) references.Add(new NodeStateReference(ReferenceTypeIds.HasSubtype, true, SuperTypeId));
        }
    }

    public class DataTypeState : BaseTypeState
    {
        public DataTypeState() : base(NodeClass.DataType) { }
    }

    public class DataItemState : BaseDataVariableState
    {
        public DataItemState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.DataItemType; }
    }

    public class AnalogItemState : DataItemState
    {
        public AnalogItemState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.AnalogItemType; }

        public PropertyState<Range> InstrumentRange { get; set; }
        public PropertyState<Range> EURange { get; set; }
        public PropertyState<EUInformation> EngineeringUnits { get; set; }
    }

    public class DiscreteItemState : DataItemState
    {
        public DiscreteItemState(NodeState parent) : base(parent) { }
    }

    public class TwoStateDiscreteState : DiscreteItemState
    {
        public TwoStateDiscreteState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.TwoStateDiscreteType; }
    }

    public class MultiStateDiscreteState : DiscreteItemState
    {
        public MultiStateDiscreteState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.MultiStateDiscreteType; }
    }

    public class ArrayItemState : DataItemState
    {
        public ArrayItemState(NodeState parent) : base(parent) { TypeDefinitionId = VariableTypeIds.ArrayItemType; }
    }

    public class YArrayItemState : ArrayItemState { public YArrayItemState(NodeState parent) : base(parent) { } }
    public class XYArrayItemState : ArrayItemState { public XYArrayItemState(NodeState parent) : base(parent) { } }
    public class ImageItemState : ArrayItemState { public ImageItemState(NodeState parent) : base(parent) { } }
    public class CubeItemState : ArrayItemState { public CubeItemState(NodeState parent) : base(parent) { } }
    public class NDimensionArrayItemState : ArrayItemState { public NDimensionArrayItemState(NodeState parent) : base(parent) { } }
}
