/*
 * Carries a point's name, value, quality and timestamp, along with access rights and a canonical
 * type, for the OPC UA server. It is built with read-write defaults, by copying a DataPointNode,
 * or from a server node state.
 */
using System;
using Opc.Ua.Server;
using OpcUaDataType = Opc.Ua.DataTypeIds;
using DataTypeSchema = Opc.Ua.Schema.Binary;
using Valrotia;

namespace Plugin_OPCUA
{
    public class UaServerVqt : PointVQT
    {
        public int AccessRights;
        public Int16 CanonicalType;

        public UaServerVqt()
        {
            AccessRights = Opc.Ua.AccessLevels.CurrentRead | Opc.Ua.AccessLevels.CurrentWrite;
            CanonicalType = 0;
        }

        public UaServerVqt(DataPointNode point)
        {
            AccessRights = point.AccessRights;
            CanonicalType = point.CanonicalType;

            Name = point.Name;
            Quality = point.Quality;
            Timestamp = point.Timestamp;
            // The value type follows Value.
            Value = point.Value;
        }

        /// <summary>
        /// Chains to the default constructor first, so access rights and canonical type keep their
        /// defaults when the state is not a variable.
        /// </summary>
        public UaServerVqt(string name, Opc.Ua.BaseInstanceState state) : this()
        {
            Opc.Ua.BaseVariableState variableState = state as Opc.Ua.BaseVariableState;
            Name = name;

            if (variableState != null)
            {
                CanonicalType = (Int16)OpcUaUtils.DataTypeToCanonicalType(variableState.DataType);
                Quality = OpcUaUtils.StatusCodesToPointQuality(variableState.StatusCode);
                // The timestamp is turned into UTC before it becomes an OLE Automation date, a
                // double that counts days.
                Timestamp = variableState.Timestamp.ToUniversalTime().ToOADate();
                Value = variableState.Value;
                Flags = PointVQTFlags.HasDataType | PointVQTFlags.HasValue | PointVQTFlags.HasTimestamp;
            }
        }
    }
}
