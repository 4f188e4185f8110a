/*
 * Serves one metadata property of a data point, such as state labels, units or ranges. When its
 * value is read while the parent point has no monitors, it reads the point on the server thread,
 * maps the point's metadata to the value for this property's browse name and passes that value to
 * the node manager, then returns the base read result. MetadataPropertyValue performs the mapping
 * and is static, so it needs no node.
 */
using System;
using System.Collections.Generic;

using Opc.Ua;
using Opc.Ua.Server;

using Valrotia;

namespace Plugin_OPCUA
{
	/// <summary>
	/// State of a MetadataProperty node
	/// </summary>
	class MetadataPropertyState : PropertyState
	{
		private OpcUaServerThread ParentThread;
		public DataPointNode ParentPoint { get; private set; }

		public MetadataPropertyState(NodeState parent, OpcUaServerThread thread) : base (parent)
		{
			ParentThread = thread;
			// ParentPoint is null when the parent's handle is not a DataPointNode.
			ParentPoint = parent.Handle as DataPointNode;
		}

		#region public methods
		public override object GetAttributeValue(
			FilterContext context,
			NodeId typeDefinitionId,
			IList<QualifiedName> relativePath,
			uint attributeId,
			NumericRange indexRange)
		{
			return base.GetAttributeValue(context, typeDefinitionId, relativePath, attributeId, indexRange);
		}

		public override ServiceResult ReadAttribute(
			ISystemContext context,
			uint attributeId,
			NumericRange indexRange,
			QualifiedName dataEncoding,
			DataValue value)
		{
			return base.ReadAttribute(context, attributeId, indexRange, dataEncoding, value);
		}

		/// <summary>
		/// Returns the metadata information
		/// </summary>
		/// <param name="browseName">the name of the metadata property</param>
		/// <param name="info">the metadata</param>
		public static object MetadataPropertyValue(string browseName, PointMetaInfo info)
		{
			object propertyValue = null;
			
			// Only these six browse names map to a value; any other name returns null.
			switch (browseName)
			{
				case "TrueState":
					propertyValue = info.ContactCloseLabel;
					break;

				case "FalseState":
					propertyValue = info.ContactOpenLabel;
					break;

				case "EngineeringUnits":
					propertyValue = new EUInformation(info.Eu, "http://www.datahub.example/DataHub");
					break;

				case "InstrumentRange":
					// Range takes the high limit first, then the low.
					propertyValue = new Range(info.InstrumentHigh, info.InstrumentLow);
					break;

				case "EURange":
					propertyValue = new Range(info.EuHigh, info.EuLow);
					break;

				case "Description":
					propertyValue = info.Description;
					break;
			}

			return propertyValue;
		}
		#endregion

		#region overridden methods
		protected override ServiceResult ReadValueAttribute(
			ISystemContext context,
			NumericRange indexRange,
			QualifiedName dataEncoding,
			ref object value,
			ref DateTime sourceTimestamp)
		{
			// get the point's info if not yet monitored
			if (ParentPoint.MonitorCount == 0)
			{
				// Metadata is fetched only while the point has no monitors; otherwise only the
				// base read runs.
				ParentThread.RunInThread(
				delegate()
				{
					DataPoint[] dps = ParentThread.ReadPoints(new string[] { ParentPoint.FullName }, false);
					// The result is used only when the first point is present, defined and carries
					// metadata; otherwise nothing is added.
					if (dps != null && dps[0] != null && !dps[0].IsUndefined && dps[0].MetaInfo != null)
					{
						var propval = MetadataPropertyValue(BrowseName.Name, dps[0].MetaInfo);
						ParentThread.OpcUaServerInstance.NodeManager.AddMetadataNode(ParentPoint,BrowseName.Name, propval, false);
					}
				}
				);
			}

			return base.ReadValueAttribute(context, indexRange, dataEncoding, ref value, ref sourceTimestamp);
		} 

		protected override ServiceResult ReadNonValueAttribute(ISystemContext context, uint attributeId, ref object value)
		{
			return base.ReadNonValueAttribute(context, attributeId, ref value);
		}
		#endregion
	}
}
