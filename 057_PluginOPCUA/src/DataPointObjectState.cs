 /*
  * Defines OPC UA node classes for data points that also track which user groups may access them.
  * DataPointObjectState is an object node that keeps its own set of group names.
  * DataPointPropertyState is a property node that owns a DataPointState and mirrors into it each
  * variable attribute it sets. It routes value reads, value writes, reads of data type, value rank
  * and array dimensions, group access and SetValue calls to that inner state. Its constructor
  * derives the data type, rank, dimensions and access level from the DataPointNode it is built
  * from.
  */
 using System;
 using System.Collections.Generic;
 using Opc.Ua;
 
 namespace Plugin_OPCUA
 {
     // Class for Client Node, contain the folder and variable hierarchy
     internal class DataPointObjectState : BaseObjectState, IAccessibleNodeState
     {
         /// <summary>
         /// Group names allowed to access this node; because it is a set, each name is held at most
         /// once.
         /// </summary>
         private HashSet<string> m_GroupRoles = new HashSet<string>();

         public DataPointObjectState(NodeState parent)
             : base(parent)
         {
         }

         public void AddAccessibleGroup(String groupname)
         {
             // Adding a name that is already present leaves the set unchanged.
             if (!m_GroupRoles.Contains(groupname))
             {
                 m_GroupRoles.Add(groupname);
             }
         }

         public void RemoveAccessibleGroup(String groupname)
         {
             // Removing a name that is not present does nothing.
             if (m_GroupRoles.Contains(groupname))
             {
                 m_GroupRoles.Remove(groupname);
             }
         }

         public bool IsAccessible(String groupname)
         {
             // Access is granted only by an exact, case-sensitive match, so a node with no groups
             // added is accessible to no group.
             return m_GroupRoles.Contains(groupname);
         }
     }
 
     // Class for Client PropertyNode, contain the variable value
     public class DataPointPropertyState : PropertyState, IAccessibleNodeState
     {
         // To handle any access from server.
         private DataPointState m_dataPointState;
         
         // Constructor
         public DataPointPropertyState(NodeState parent, DataPointNode point, string pointName, OpcUaServerThread thread)
             : base(parent)
         {
             // The inner state is built with this property's parent, not with the property itself,
             // and gets the same description.
             m_dataPointState = new DataPointState(parent, point, pointName, thread);
             m_dataPointState.Description = pointName;
             Description = pointName;

             // Register the event handlers.
             OnReadValue += m_dataPointState.OnValueRead;
             // Reads and writes of this node's Value attribute are handed to the inner state's
             // handlers.
             OnWriteValue += m_dataPointState.OnValueWrite;
             // The attribute read handlers are combined with any handlers already attached rather
             // than replacing them.
             OnReadDataType = (NodeAttributeEventHandler<NodeId>)Delegate.Combine(OnReadDataType, new NodeAttributeEventHandler<NodeId>(m_dataPointState.ReadDataType));
             OnReadValueRank = (NodeAttributeEventHandler<int>)Delegate.Combine(OnReadValueRank, new NodeAttributeEventHandler<int>(m_dataPointState.ReadValueRank));
             OnReadArrayDimensions = (NodeAttributeEventHandler<IList<uint>>)Delegate.Combine(OnReadArrayDimensions, new NodeAttributeEventHandler<IList<uint>>(m_dataPointState.ReadArrayDimensions));

             // Inherit DataPoint Setting
             if (point.Value != null)
             {
                 if (point.Value != null)
                 {
                     // When a value is present, the data type comes from the value's runtime type;
                     // the canonical type is used only when the point has no value.
                     DefaultDataType = DataType = OpcUaUtils.DataTypeToBuiltInType(point.Value.GetType());
                 }
                 else
                 {
                     DefaultDataType = DataType = (uint)OpcUaUtils.CanonicalTypeToDataType(point.CanonicalType);
                 }


                 // Example: a double[] has rank 1 and gives ValueRank 1 with dimensions [1]; a
                 // double[,] has rank 2 and gives ValueRank 2 with dimensions [2]; any rank above
                 // 2 also goes to the second branch.
                 if (point.Value != null && point.Value.GetType().IsArray)
                 {
                     int rank = point.Value.GetType().GetArrayRank();
                     IList<uint> dimensions = new List<uint>();

                     if (rank == 1)
                     {
                         ValueRank = 1;
                         dimensions.Add(1);
                     }
                     else
                     {
                         ValueRank = 2;
                         dimensions.Add(2);
                     }

                     ArrayDimensions = new ReadOnlyList<uint>(dimensions);
                 }
                 else
                 {
                     ValueRank = ValueRanks.Scalar;
                     ArrayDimensions = null;
                 }
             }
             else
             {
                 // Without a value, the shape comes from the canonical type: any bit set within
                 // 0xF000 makes the property a one-dimensional array with dimensions [1], and
                 // otherwise it is a scalar.
                 DefaultDataType = DataType = (uint)OpcUaUtils.CanonicalTypeToDataType(point.CanonicalType);
                 if ((point.CanonicalType & 0xF000) == 0)
                 {
                     ValueRank = ValueRanks.Scalar;
                     ArrayDimensions = null;
                 }
                 else
                 {
                     ValueRank = 1;
                     IList<uint> dimensions = new List<uint>();
                     dimensions.Add(1);
                     ArrayDimensions = new ReadOnlyList<uint>(dimensions);
                 }
             }

             // When bit 0x02 of the point's access rights is set, the node is readable and
             // writable with 0x60 also ORed in; otherwise it is read-only. History read is added
             // in both cases, and the user access level is set to the same byte.
             if ((point.AccessRights & 0x02) != 0)
                 AccessLevel = (byte)(AccessLevels.CurrentReadOrWrite | 0x60);
             else
                 AccessLevel = AccessLevels.CurrentRead;
             AccessLevel |= AccessLevels.HistoryRead;
             UserAccessLevel = AccessLevel;
             // Each of these assignments goes through the hiding properties below, so the inner
             // state and the base node receive the same value.
             Value = point.Value;

             TypeDefinitionId = VariableTypeIds.PropertyType;
             ReferenceTypeId = ReferenceTypeIds.HasProperty;
         }

         // Getters and Setters
         public NodeId DefaultDataType
         {
             // DefaultDataType exists only on the inner state; the base node has no copy of it.
             get { return m_dataPointState.DefaultDataType; }
             set { m_dataPointState.DefaultDataType = value; }
         }
         
         /// <summary>
         /// These properties hide the base members with new: getters read the inner state, and
         /// setters write the inner state and the base node together. Code that holds this node as
         /// a PropertyState or BaseVariableState sees the base values, so attributes must be set
         /// through these properties to keep both in step.
         /// </summary>
         public new NodeId DataType
         {
             get { return m_dataPointState.DataType; }
             set { m_dataPointState.DataType = base.DataType = value; }
         }

         public new int ValueRank
         {
             get { return m_dataPointState.ValueRank; }
             set { m_dataPointState.ValueRank = base.ValueRank = value; }
         }

         public new Variant WrappedValue
         {
             get { return m_dataPointState.WrappedValue; }
             set { m_dataPointState.WrappedValue = base.WrappedValue = value; }
         }

         public new object Value
         {
             get { return m_dataPointState.Value; }
             set { m_dataPointState.Value = base.Value = value; }
         }

         public new byte UserAccessLevel
         {
             get { return m_dataPointState.UserAccessLevel; }
             set { m_dataPointState.UserAccessLevel = base.UserAccessLevel = value; }
         }

         public new byte AccessLevel
         {
             get { return m_dataPointState.AccessLevel; }
             set { m_dataPointState.AccessLevel = base.AccessLevel = value; }
         }

         public new ReadOnlyList<uint> ArrayDimensions
         {
             get { return m_dataPointState.ArrayDimensions; }
             set { m_dataPointState.ArrayDimensions = base.ArrayDimensions = value; }
         }

         public new double MinimumSamplingInterval
         {
             get { return m_dataPointState.MinimumSamplingInterval; }
             set { m_dataPointState.MinimumSamplingInterval = base.MinimumSamplingInterval = value; }
         }

         public new bool IsValueType
         {
             get { return m_dataPointState.IsValueType; }
             set { m_dataPointState.IsValueType = base.IsValueType = value; }
         }

         public new bool Historizing
         {
             get { return m_dataPointState.Historizing; }
             set { m_dataPointState.Historizing = base.Historizing = value; }
         }

         public new VariableCopyPolicy CopyPolicy
         {
             get { return m_dataPointState.CopyPolicy; }
             set { m_dataPointState.CopyPolicy = base.CopyPolicy = value; }
         }

         public new StatusCode StatusCode
         {
             get { return m_dataPointState.StatusCode; }
             set { m_dataPointState.StatusCode = base.StatusCode = value; }
         }

         public new DateTime Timestamp
         {
             get { return m_dataPointState.Timestamp; }
             set { m_dataPointState.Timestamp = base.Timestamp = value; }
         }

         // Add supporting to IsChanged flag.
         public bool IsChanged
         {
             get { return m_dataPointState.IsChanged; }
             set
             {
                 // The flag is stored only on the inner state.
                 m_dataPointState.IsChanged = value;
             }
         }

         public override ServiceResult ReadAttribute(
             ISystemContext context,
             uint attributeId,
             NumericRange indexRange,
             QualifiedName dataEncoding,
             DataValue value)
         {
             // A missing DataValue yields BadStructureMissing and no attribute is read.
             if (value == null)
             {
                 return StatusCodes.BadStructureMissing;
             }

             ServiceResult result = null;
             object actualValue = value.Value;

             if (attributeId == Attributes.Value)
             {
                 DateTime sourceTimestamp = value.SourceTimestamp;

                 // read value.
                 try
                 {
                     // The source timestamp is passed by reference so the read can update it;
                     // picoseconds are reset to 0 only when the read returns without throwing.
                     result = ReadValueAttribute(context, indexRange, dataEncoding, ref actualValue, ref sourceTimestamp);

                     value.SourceTimestamp = sourceTimestamp;
                     value.SourcePicoseconds = 0;
                 }
                 catch (Exception e)
                 {
                     // An exception from either read becomes BadUnexpectedError carrying the
                     // exception, instead of reaching the caller.
                     result = new ServiceResult(e, StatusCodes.BadUnexpectedError);
                 }
             }
             else
             {
                 // read other attribute.
                 try
                 {
                     result = ReadNonValueAttribute(context, attributeId, ref actualValue);
                 }
                 catch (Exception e)
                 {
                     result = new ServiceResult(e, StatusCodes.BadUnexpectedError);
                 }
             }

             // A null result or ServiceResult.Good maps to Good; any other result has its status
             // code copied into the DataValue.
             if (result != null && result != ServiceResult.Good)
             {
                 value.StatusCode = result.StatusCode;
             }
             else
             {
                 value.StatusCode = StatusCodes.Good;
             }

             // Any bad status clears the value, so the caller never receives the incoming or
             // partly read value alongside an error.
             if (StatusCode.IsBad(value.StatusCode))
             {
                 value.Value = null;
             }
             else
             {
                 value.Value = actualValue;
             }

             // The returned result may be null while value.StatusCode is Good.
             return result;
         }
 
         // This function only called if Node.Value attribute read, refer to OnReadValue
         protected override ServiceResult ReadValueAttribute(ISystemContext context, NumericRange indexRange, QualifiedName dataEncoding, ref object value, ref DateTime sourceTimestamp)
         {
             // The base implementation calls the OnReadValue handler wired in the constructor,
             // which is how value reads reach the inner state.
             return base.ReadValueAttribute(context, indexRange, dataEncoding, ref value, ref sourceTimestamp);
         }
 
         // This function works for any non value attribute
         protected override ServiceResult ReadNonValueAttribute(ISystemContext context, uint attributeId, ref object value)
         {
             return base.ReadNonValueAttribute(context, attributeId, ref value);
         }

         public void AddAccessibleGroup(String groupname)
         {
             // Group access lives only on the inner state; this property keeps no set of its own.
             m_dataPointState.AddAccessibleGroup(groupname);
         }

         public void RemoveAccessibleGroup(String groupname)
         {
             m_dataPointState.RemoveAccessibleGroup(groupname);
         }

         public bool IsAccessible(String groupname)
         {
             return m_dataPointState.IsAccessible(groupname);
         }

         public override void SetValue(BaseVariableState nodeState, object value)
         {
             // A null node is ignored and nothing is passed to the inner state.
             if (nodeState == null)
             {
                 return;
             }

             m_dataPointState.SetValue(nodeState, value);
         }

     }
}
