/*
 * Exposes a data point as an OPC UA variable node whose attribute state is mirrored in a wrapped
 * DataPointState. The constructor creates that state, routes the node's read and write events to
 * it, then derives data type, value rank, array dimensions, access levels and reference type from
 * the point. Getters read the wrapped state, and most setters write both it and the base node, so
 * both copies match when set through this class. ReadAttribute performs reads itself and turns
 * exceptions into status codes. Group checks and SetValue pass straight to the wrapped state.
 */
using System;
using System.Collections.Generic;

using Opc.Ua;
using Opc.Ua.Server;

using Valrotia;

namespace Plugin_OPCUA
{
	public class DataPointVariableState : BaseDataVariableState, IAccessibleNodeState
	{
		/// <summary>
		/// Used when the point allows protocol writes or has no rights set; other points get
		/// CurrentRead.
		/// </summary>
		private const byte ReadWriteAccessLevel = 0x63;

		private DataPointState m_dataPointState;

		public DataPointVariableState(
			NodeState parent,
			DataPointNode point,
			string pointName,
			OpcUaServerThread thread
		)
            : base(parent)
        {
			// The description is stored on both this node and the wrapped state.
			m_dataPointState = new DataPointState(parent, point, pointName, thread);
			Description = m_dataPointState.Description = new LocalizedText(pointName);

			// Client value reads and writes are routed to the wrapped state's handlers.
			this.OnReadValue += m_dataPointState.OnValueRead;
			this.OnWriteValue += m_dataPointState.OnValueWrite;

            // Data type, value rank and array dimension reads are likewise answered by the wrapped
            // state.
            this.OnReadDataType += m_dataPointState.ReadDataType;
			this.OnReadValueRank += m_dataPointState.ReadValueRank;
			this.OnReadArrayDimensions += m_dataPointState.ReadArrayDimensions;

			// For a standard canonical type, the type and shape come from the runtime type of the
			// current value; a null value gives BaseDataType and Scalar.
			if (point.CanonicalType == CanonicalType.StandardCanonicalType)
			{
				if (point.Value != null)
				{
					DefaultDataType = DataType = OpcUaUtils.DataTypeToBuiltInType(point.Value.GetType());
				}
				else
				{
					DefaultDataType = DataType = DataTypeIds.BaseDataType;
				}
				if (point.Value != null && point.Value.GetType().IsArray)
				{
					int rank = point.Value.GetType().GetArrayRank();
					IList<uint> dimensions = new List<uint>();
					// Rank 1, e.g. int[], gives OneDimension with dimensions {1}; any higher rank,
					// e.g. int[,] or int[,,], gives TwoDimensions with dimensions {2}.
					if (rank == 1)
					{
						ValueRank = ValueRanks.OneDimension;
						dimensions.Add(1);
					}
					else
					{
						ValueRank = ValueRanks.TwoDimensions;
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
				// The type comes from the canonical type; if the ArrayFlag bits equal ScalarFlag
				// the node is scalar, otherwise one-dimensional with dimensions {1}.
				DefaultDataType = DataType = (uint)OpcUaUtils.CanonicalTypeToDataType(point.CanonicalType);
				if ((point.CanonicalType & CanonicalType.ArrayFlag) == CanonicalType.ScalarFlag)
				{
					ValueRank = ValueRanks.Scalar;
					ArrayDimensions = null;
				}
				else
				{
					ValueRank = ValueRanks.OneDimension;
					IList<uint> dimensions = new List<uint>();
					dimensions.Add(1);
					ArrayDimensions = new ReadOnlyList<uint>(dimensions);
				}
			}

			// No rights at all counts as read-write; otherwise only the ProtocolWrite bit grants
			// write.
			if (point.AccessRights == AccessRights.None)
			{
				AccessLevel = ReadWriteAccessLevel;
			}
			else
			{
				AccessLevel = (point.AccessRights & AccessRights.ProtocolWrite) == AccessRights.ProtocolWrite ? ReadWriteAccessLevel : AccessLevels.CurrentRead;
			}
			// History read is always added, and the user level copies the final node level.
			AccessLevel |= AccessLevels.HistoryRead;
			UserAccessLevel = AccessLevel;

			Value = point.Value;
			TypeDefinitionId = VariableTypeIds.BaseDataVariableType;
			// Property points link by HasProperty, all others by HasComponent.
			ReferenceTypeId = point.IsProperty ? ReferenceTypeIds.HasProperty : ReferenceTypeIds.HasComponent;
		}

		#region accessors
		/// <summary>
		/// Kept only in the wrapped state; the base node gets no copy.
		/// </summary>
		public NodeId DefaultDataType
		{
			get { return m_dataPointState.DefaultDataType; }
			set { m_dataPointState.DefaultDataType = value; }
		}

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

		public object Value
		{
			get { return m_dataPointState.Value; }
			set { m_dataPointState.Value = base.Value = value; }
		}

		public byte UserAccessLevel
		{
			get { return m_dataPointState.UserAccessLevel; }
			set { m_dataPointState.UserAccessLevel = base.UserAccessLevel = value; }
		}

		public byte AccessLevel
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

		/// <summary>
		/// Kept only in the wrapped state.
		/// </summary>
		public bool IsChanged
		{
			get { return m_dataPointState.IsChanged; }
			set { m_dataPointState.IsChanged = value; }
		}
		#endregion
		#region public
		public override ServiceResult ReadAttribute(
			ISystemContext context,
			uint attributeId,
			NumericRange indexRange,
			QualifiedName dataEncoding,
			DataValue value)
		{
			// With no DataValue to fill, the read cannot return a result.
			if (value == null)
			{
				return StatusCodes.BadStructureMissing;
			}

			ServiceResult error = null;
			object unwrapedValue = value.Value;
			// read value .. read it here otherwise delegate does not get called if the value is too long
			if (attributeId == Attributes.Value)
			{
				// The read may update the timestamp; picoseconds are reset because only the
				// DateTime comes back.
				DateTime timestamp = value.SourceTimestamp;
				try
				{
					error = ReadValueAttribute(context, indexRange, dataEncoding, ref unwrapedValue, ref timestamp);
					value.SourceTimestamp = timestamp;
					value.SourcePicoseconds = 0;
				}
				catch (Exception e)
				{
					error = new ServiceResult(e, StatusCodes.BadUnexpectedError);
				}
			}
			else
			{
				try
				{
					error = ReadNonValueAttribute(context, attributeId, ref unwrapedValue);
				}
				catch (Exception e)
				{
					error = new ServiceResult(e, StatusCodes.BadUnexpectedError);
				}
			}

			// overwrite the status code if no error.
			if (error != null && error != ServiceResult.Good)
			{
				// A null or Good result sets status 0, the Good code; any other result copies its
				// status code.
				value.StatusCode = error.StatusCode;
			}
			else
			{
				value.StatusCode = 0;
			}

			// The value is written back even on error, so the DataValue holds whatever the read
			// left.
			value.Value = unwrapedValue;
			return error;
		}

		protected override ServiceResult ReadValueAttribute(
			ISystemContext context,
			NumericRange indexRange,
			QualifiedName dataEncoding,
			ref object value,
			ref DateTime sourceTimestamp)
		{
			return base.ReadValueAttribute(context, indexRange, dataEncoding, ref value, ref sourceTimestamp);
		}

		protected override ServiceResult ReadNonValueAttribute(ISystemContext context, uint attributeId, ref object value)
		{
			return base.ReadNonValueAttribute(context, attributeId, ref value);
		}

		public void AddAccessibleGroup(string groupname) { m_dataPointState.AddAccessibleGroup(groupname); }

		public void RemoveAccessibleGroup(string groupname) { m_dataPointState.RemoveAccessibleGroup(groupname); }

		public bool IsAccessible(string groupname) { return m_dataPointState.IsAccessible(groupname); }

		/// <summary>
		/// Sets the value in the underlying DataHub primitive representing this object using the value
		/// of nodeState
		/// </summary>
		public override void SetValue(BaseVariableState nodeState, object value)
		{
			// A null node state is ignored; otherwise the value goes to the wrapped state.
			if (nodeState == null) return;

			m_dataPointState.SetValue(nodeState, value);
		}
		#endregion

	}
}
