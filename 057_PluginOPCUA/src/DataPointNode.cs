/*
 * Extends a data point with its OPC UA node handle, type description, monitor count and a
 * name-keyed table of metadata node handles, which one method fills and the other reads.
 */
using System.Collections.Generic;
using Opc.Ua;
using Opc.Ua.Server;
using OpcUaDataType = Opc.Ua.DataTypeIds;
using DataTypeSchema = Opc.Ua.Schema.Binary;
using Valrotia;

namespace Plugin_OPCUA
{
    [System.Diagnostics.DebuggerDisplay("DomainName = {DomainName}, ShortName = {ShortName}")]
    public class DataPointNode : DataPoint
    {
        public Opc.Ua.Server.NodeHandle Handle;
        public Opc.Ua.Schema.Binary.TypeDescription TypeDescription;
        public int MonitorCount { get; set; }

        public void AddMetadataNode(string name, Opc.Ua.Server.NodeHandle handle)
        {
            // Dictionary.Add throws on a name that is already present, so each metadata name can
            // be registered only once per point.
            MetadataNodeHandles.Add(name, handle);
        }

        public Opc.Ua.Server.NodeHandle GetMetadataNode(string name)
        {
            Opc.Ua.Server.NodeHandle handle = null;
            // A missing name leaves handle null, so callers get null instead of an exception.
            MetadataNodeHandles.TryGetValue(name, out handle);

            return handle;
        }

        #region private members
        private Dictionary<string, Opc.Ua.Server.NodeHandle> MetadataNodeHandles = new Dictionary<string, Opc.Ua.Server.NodeHandle>();
        #endregion
    }
}
