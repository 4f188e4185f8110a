/*
 * Packages an OPC UA ExtensionObject value into one object that round-trips through DataContract
 * XML text, together with its data type, its encoding type id, the endpoint URL and a list of
 * related node descriptions. The nested helper fills that object in several steps. It asks the
 * client thread for the data type schema, reads six attributes of each schema node in batches, and
 * browses each node in both directions for references that describe fields and encodings. It then
 * recurses into the encoding nodes it found. Read results are cached per target node inside the
 * helper instance, so later calls for the same target reuse them. The ExtensionObject itself is
 * stored as Base64 of its DataContract form, while the static converters turn LocalizedText values
 * to and from XML and keep other types as plain text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;

using Opc.Ua;
using Opc.Ua.Client;

namespace Plugin_OPCUA
{
    #region UaValueContainer
    /// <summary>
    /// Only the fields marked DataMember below are written. DataContractSerializer does not run the
    /// constructor when reading, so the empty-list substitution there does not apply to
    /// deserialized instances.
    /// </summary>
    [DataContract(Namespace = Namespaces.OpcUa)]
    public class UaValueContainer
    {
        #region Public Properties

        /// <summary>
        /// Stored as an int in the contract and cast back here. Apart from deserialization, only
        /// the constructor sets it.
        /// </summary>
        public BuiltInType BuiltInType
        {
            get { return (BuiltInType)builtInType; }
        }

        public NodeId DataType
        {
            get { return dataType; }
        }

        public string Data
        {
            // After the helper's SerializeToContainer this holds Base64 text of the
            // ExtensionObject's DataContract form; the constructor call made there passes null.
            get { return data; }
        }

        /// <summary>
        /// Encoding NodeId of the wrapped ExtensionObject, already resolved against the session's
        /// namespace table. DeserializeFromContainer writes it back as the object's TypeId.
        /// </summary>
        public NodeId TypeId
        {
            get { return typeId; }
        }

        /// <summary>
        /// Never null after the public constructor. After Deserialize it holds whatever list the
        /// XML carried.
        /// </summary>
        public List<UaReferenceValue> References
        {
            get { return references; }
        }

        public string Url
        {
            get { return url; }
        }
        #endregion

        #region container creator and static convert methods
        /// <summary>
        /// A null references list is replaced by an empty one, so callers can enumerate it without
        /// a null check.
        /// </summary>
        public UaValueContainer(BuiltInType type, NodeId dataType, string data, NodeId typeId, List<UaReferenceValue> references, string url)
        {
            this.builtInType = (int)type;
            this.dataType = dataType;
            this.data     = data;
            this.typeId   = typeId;
            this.references = references;
            if (this.references == null)
            {
                this.references = new List<UaReferenceValue>();
            }
            this.url      = url;
        }

        /// <summary>
        /// Returns an empty string for a null container. UTF8Encoding(false) omits the byte order
        /// mark, so the decoded string starts directly with the XML declaration, which the prefix
        /// test in Deserialize relies on.
        /// </summary>
        public static string Serialize(UaValueContainer container)
        {
            string strXml = "";
            if (container == null) return strXml;

            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(UaValueContainer));

                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Encoding = new System.Text.UTF8Encoding(false);
                XmlWriter xmlWriter = XmlWriter.Create(ms, xmlSettings);
                dataContractSerializer.WriteObject(xmlWriter, container);
                xmlWriter.Flush();

                strXml = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }

            return strXml;
        }

        /// <summary>
        /// A null object gives null; any other object is deserialized from its ToString text.
        /// </summary>
        public static UaValueContainer Deserialize(object xml)
        {
            if (xml == null) return null;
            return Deserialize(xml.ToString());
        }

        public static UaValueContainer Deserialize(string xml)
        {
            UaValueContainer container = null;
            // Only text that starts with exactly this declaration and root element name is parsed.
            // Anything else returns null instead of throwing, including the same XML preceded by a
            // byte order mark, written with other quoting, or with extra whitespace.
            if (string.IsNullOrEmpty(xml) || !xml.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><UaValueContainer ")) return container;

            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(UaValueContainer));

                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(xml);
                ms.Write(byteArray, 0, byteArray.Length);
                ms.Position = 0;

                XmlReader xmlReader = XmlReader.Create(ms);
                // The as cast yields null if the root is a different contract type, while
                // malformed XML after the prefix makes ReadObject throw.
                container = dataContractSerializer.ReadObject(xmlReader) as UaValueContainer;
            }

            return container;
        }
        #endregion

        #region UaValueContainerHelper
        /// <summary>
        /// Each helper instance owns its own node cache. Reusing one instance for values with the
        /// same target avoids re-reading nodes, and a new instance starts empty.
        /// </summary>
        public class UaValueContainerHelper
        {
            #region Private Fileds
            /// <summary>
            /// Targetid <-->(nodeid<-->UaReferenceValue)
            /// </summary>
            private Dictionary<string, Dictionary<string, UaReferenceValue>> m_references = new Dictionary<string,Dictionary<string,UaReferenceValue>>();
            #endregion

            #region Public Methods
            /// <summary>
            /// Returns null when obj is null. If the schema lookup fails, references stays null and
            /// the container gets an empty list, so the value is still packed, just without node
            /// descriptions.
            /// </summary>
            public UaValueContainer SerializeToContainer(OpcUaClientThread thread, Session session, ExpandedNodeId nodeId, ExtensionObject obj, NodeId dataType)
            {
                UaValueContainer container = null;
                if (obj == null) return container;

                string typeDescriptionXml;
                List<NodeId> nodeIds;
                List<UaReferenceValue> references = null;
                if (thread.ExObjHelper.GetDataTypeSchema(session, nodeId, out typeDescriptionXml, out nodeIds))
                {
                    // Bounds how many levels of encoding nodes GetNodeParameters follows; see the
                    // nested call at its end.
                    int nestCount = 5;
                    references = GetNodeParameters(thread, nodeId.ToString(), nodeIds, thread.ConnectionConfig.MaxRequestItemCount, ref nestCount);
                }
                // The object's TypeId is mapped to a NodeId with the session's namespace table,
                // and the endpoint URL is stored as its original string.
                container = SerializeToContainer(
                    ExpandedNodeId.ToNodeId(obj.TypeId, session.NamespaceUris),
                    obj, dataType, references, session.ConfiguredEndpoint.EndpointUrl.OriginalString);
                return container;
            }
            #endregion

            #region Private Methods

            /// <summary>
            /// Returns everything cached for targetId plus the nodes newly read here. It returns
            /// null when the thread, its session or the list is null. maxNodesPerMessage counts
            /// items; six are read per node, so a read holds a sixth as many nodes, and at least one.
            /// </summary>
            private List<UaReferenceValue> GetNodeParameters(OpcUaClientThread thread, string targetId, List<NodeId> nodeIds2, uint maxNodesPerMessage, ref int nestCount)
            {
                // For example, 1000 gives 166 nodes per read (996 items), and any value under 12
                // gives one node per read.
                int maxNodes = Math.Max(1, (int)maxNodesPerMessage / 6);
                if (thread == null || thread.Session == null || nodeIds2 == null) return null;

                List<NodeId> nodeIds = new List<NodeId>();
                if (!m_references.ContainsKey(targetId))
                {
                    m_references[targetId] = new Dictionary<string, UaReferenceValue>();
                }
                Dictionary<string, UaReferenceValue> references = m_references[targetId];
                // The result list shares the UaReferenceValue objects stored in the cache, so
                // references appended to them in the browse phase below also reach the caller.
                List<UaReferenceValue> resultReferences = new List<UaReferenceValue>(references.Values);

                // Null ids and nodes already cached for this target are skipped, so a repeat call
                // with the same list makes no server requests. A NodeId listed twice that is not
                // yet cached is read twice; both copies go into the result, and the later one
                // replaces the earlier in the cache.
                foreach (NodeId nodeId in nodeIds2)
                {
                    if (nodeId == null) continue;
                    string id1 = nodeId.ToString();
                    if (!references.ContainsKey(id1))
                    {
                        nodeIds.Add(nodeId);
                    }
                }

                #region Read BaseNodeInfo
                {
                    // Ceiling division. For example, 400 nodes at 166 per read gives 2 full reads
                    // plus one for the remaining 68, so 3 requests.
                    int nQuery = nodeIds.Count / maxNodes + (nodeIds.Count % maxNodes > 0 ? 1 : 0);

                    for (int i = 0; i < nQuery; i++)
                    {
                        ReadValueIdCollection nodesToRead = new ReadValueIdCollection();

                        // The last batch takes the remainder: with the numbers above, i = 2 gives
                        // 400 - 332 = 68.
                        int count = nodeIds.Count - i * maxNodes;
                        if (count > maxNodes) count = maxNodes;
                        for (var j = 0; j < count; j++)
                        {
                            NodeId nodeId = nodeIds[(i * maxNodes) + j];
                            // The six attributes per node are added in this fixed order. The
                            // parsing loop below walks them by offset from valueIndex, and the
                            // error handler maps that offset back to a name, so all three places
                            // must change together.
                            nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.NodeClass });
                            nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.DisplayName });
                            nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.BrowseName });
                            nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.DataType });
                            nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.ValueRank });
                            nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.Value });
                        }

                        int timeout          = int.MaxValue;
                        DataValueCollection values = null;
                        DiagnosticInfoCollection diag  = null;

                        ResponseHeader responseHeaderRead = thread.Session.Read(
                            null,
                            timeout,
                            TimestampsToReturn.Neither,
                            nodesToRead,
                            out values,
                            out diag);

                        // check the diagnostics.
                        if (StatusCode.IsNotGood(responseHeaderRead.ServiceResult))
                        {
                            // A bad service result aborts the whole call with an exception.
                            // Batches already processed stay in the cache, so a later call reads
                            // only the nodes that are still missing.
                            throw new Exception(string.Format(thread._("Could not read node parameters for {0} nodes: {1}"), nodeIds.Count, responseHeaderRead.ServiceResult));
                        }

                        // The parsing below indexes values by position, so a reply of a different
                        // length is rejected rather than read out of alignment.
                        if (values.Count != nodesToRead.Count)
                        {
                            throw new Exception(string.Format(thread._("Could not read node parameters for {0} nodes: result length is {1}"),
                                nodesToRead.Count,
                                values.Count));
                        }

                        // valueIndex is where this node's six values start; k moves through them
                        // as each attribute is consumed.
                        int valueIndex = 0;
                        for (int j = 0; j < count; j++)
                        {
                            NodeId nodeId = nodeIds[(i * maxNodes) + j];
                            UaReferenceValue reference = new UaReferenceValue()
                            {
                                NodeId = nodeId,
                            };
                            int k = valueIndex;
                            try
                            {
                                #region NodeClass
                                // A null value leaves NodeClass at 0, the same as unparsable text,
                                // so the node is not treated as a Variable.
                                if (values[k].WrappedValue.Value != null)
                                {
                                    if (!int.TryParse(values[k].WrappedValue.Value.ToString(), out reference.NodeClass))
                                    {
                                        reference.NodeClass = 0;//Unspecified
                                    }
                                }
                                k++;
                                #endregion

                                #region DisplayName
                                // DisplayName and BrowseName take the Variant's text form,
                                // whatever type the server returned.
                                reference.DisplayName = values[k].WrappedValue.ToString();
                                k++;
                                #endregion

                                #region BrowseName
                                reference.BrowseName = values[k].WrappedValue.ToString();
                                k++;
                                #endregion
                                // Only Variable nodes get DataType, ValueRanks and Value; for
                                // other classes these stay null or 0. k then stops early, while
                                // valueIndex still advances by six.
                                if (reference.NodeClass == (int)NodeClass.Variable)
                                {
                                    #region DataType
                                    // A DataType value that is not a NodeId gives null, and
                                    // ConvertValueToXml then returns an empty string for this
                                    // node.
                                    NodeId dataType = values[k].Value as NodeId;
                                    reference.DataType = dataType;
                                    k++;
                                    #endregion

                                    #region ValueRanks
                                    if (values[k].Value != null)
                                    {
                                        // A missing value leaves ValueRanks at its default of 0,
                                        // and TryParse also writes 0 when parsing fails.
                                        int.TryParse(values[k].Value.ToString(), out reference.ValueRanks);
                                    }
                                    k++;
                                    #endregion

                                    #region Value
                                    if (values[k].Value != null)
                                    {
                                        // A declared rank that allows several shapes is narrowed
                                        // to the shape of the actual value, so ConvertValueToXml
                                        // can pick the matching LocalizedText serializer.
                                        // ScalarOrOneDimension becomes OneDimension for an array
                                        // and Scalar otherwise.
                                        if (reference.ValueRanks == ValueRanks.ScalarOrOneDimension)
                                        {
                                            if (values[k].Value != null)
                                            {
                                                if (values[k].Value.GetType().IsArray)
                                                {
                                                    reference.ValueRanks = ValueRanks.OneDimension;
                                                }
                                                else
                                                {
                                                    reference.ValueRanks = ValueRanks.Scalar;
                                                }
                                            }
                                        }
                                        else if (reference.ValueRanks == ValueRanks.OneOrMoreDimensions && values[k].Value != null)
                                        {
                                            // OneOrMoreDimensions is narrowed by the array's rank
                                            // when it is 1 or 2, and a higher rank keeps the
                                            // declared value. A value that is not an array makes
                                            // GetArrayRank throw, which the catch below reports
                                            // under the name Value.
                                            int rank = values[k].Value.GetType().GetArrayRank();
                                            if (rank == 1)
                                            {
                                                reference.ValueRanks = ValueRanks.OneDimension;
                                            }
                                            else if (rank == 2)
                                            {
                                                reference.ValueRanks = ValueRanks.TwoDimensions;
                                            }
                                        }

                                        using (MemoryStream stream = new MemoryStream())
                                        {
                                            if (values[k].Value != null)
                                            {
                                                // ExtensionObjects are stored as Base64 of their
                                                // DataContract form, the same encoding as the
                                                // container's own data. ByteStrings are stored as
                                                // Base64 of the raw bytes, and every other value
                                                // goes through ConvertValueToXml.
                                                if (values[k].Value is ExtensionObject)
                                                {
                                                    DataContractSerializer dataContractSerializer2 = new DataContractSerializer(typeof(ExtensionObject));
                                                    dataContractSerializer2.WriteObject(stream, values[k].Value);
                                                    reference.Value = Convert.ToBase64String(stream.ToArray());
                                                }
                                                else if (values[k].WrappedValue.TypeInfo.BuiltInType == BuiltInType.ByteString)
                                                {
                                                    reference.Value = Convert.ToBase64String((byte[])values[k].Value);
                                                } 
                                                else
                                                {
                                                    reference.Value = UaValueContainerHelper.ConvertValueToXml(reference.DataType,
                                                        reference.ValueRanks, values[k].WrappedValue);
                                                }
                                            }
                                        }
                                    }
                                    k++;
                                    #endregion
                                }
                            }
                            catch(Exception ex)
                            {
                                // A ServiceResultException gets its message built from its status
                                // code; other exceptions keep their own message.
                                ServiceResultException sre = ex as ServiceResultException;

                                string message = ex.Message;
                                if (sre != null)
                                {
                                    message = OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
                                }

                                string name = "Unknown";
                                // k - valueIndex is the offset of the attribute being handled when
                                // the error occurred; for example, a failure while taking the
                                // DataType value gives 3.
                                switch (k - valueIndex)
                                {
                                    case 0: name = "NodeClass";  break;
                                    case 1: name = "DisplayName";  break;
                                    case 2: name = "BrowseName";  break;
                                    case 3: name = "DataType";  break;
                                    case 4: name = "ValueRank";  break;
                                    case 5: name = "Value";  break;
                                }

                                // The failure is only traced. The node is still cached and
                                // returned with whatever fields were set before the error.
                                Utils.Trace(Utils.TraceMasks.Error, thread._("UA Client: DataType read error: NodeId='{0}', Name={1}: {2}"), nodeId.ToString(), name, message);
                            }

                            // Advances by six no matter how many values this node consumed, which
                            // keeps the next node aligned with its block in values.
                            valueIndex += 6;

                            // Overwrites any earlier cache entry with the same NodeId text.
                            references[reference.NodeId.ToString()] = reference;
                            resultReferences.Add(reference);
                        }
                    }
                }
                #endregion

                #region Browse
                // Collects encoding node ids found while browsing, keyed by their text so each is
                // queued once. The nested call below reads them.
                Dictionary<string, NodeId> encodings = new Dictionary<string, NodeId>();
                ClientBrowseDescriptionCollection nodesToBrowse = new ClientBrowseDescriptionCollection();

                // Each newly read node is browsed on its own, with one inverse and one forward
                // description. Both cover all reference types and their subtypes, use no node
                // class filter and request every result field.
                for (int i = 0; i < nodeIds.Count; i++)
                {
                    string id = nodeIds[i].ToString();
                    nodesToBrowse = new ClientBrowseDescriptionCollection();

                    #region Build browse request.

                    nodesToBrowse.Add(new ClientBrowseDescription()
                    {
                        NodeId = nodeIds[i],
                        BrowseDirection = BrowseDirection.Inverse,
                        ReferenceTypeId = ReferenceTypeIds.References,
                        IncludeSubtypes = true,
                        NodeClassMask = 0,
                        ResultMask = (uint)BrowseResultMask.All
                    });

                    nodesToBrowse.Add(new ClientBrowseDescription()
                    {
                        NodeId = nodeIds[i],
                        BrowseDirection = BrowseDirection.Forward,
                        ReferenceTypeId = ReferenceTypeIds.References,
                        IncludeSubtypes = true,
                        NodeClassMask = 0,
                        ResultMask = (uint)BrowseResultMask.All
                    });

                    #endregion

                    // Both descriptions go in one call, given the same per-message item count as
                    // the reads. The results come back in a single collection, and r.IsForward
                    // separates the two directions below.
                    var results = BrowseHelper.Browse(thread.Session, nodesToBrowse, maxNodesPerMessage);

                    foreach(ReferenceDescription r  in results)
                    {
                        // Drops a HasTypeDefinition reference that points back at the node itself.
                        if (r.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition && r.NodeId == nodeIds[i]) continue;

                        bool isAdd = false;
                        #region Get All Field EncodingNode
                        // Inverse references of type HasDescription (unless it points at the node
                        // itself), HasEncoding, HasSubtype or HasComponent are kept. One
                        // exception: when the source is neither Structure nor Union and the
                        // reference is a HasEncoding whose TypeId is the ReferenceDescription data
                        // type, the source is queued as an encoding instead of being kept.
                        if (!r.IsForward)
                        {
                            if (r.NodeId != DataTypeIds.Structure && r.NodeId != DataTypeIds.Union)
                            {
                                if (r.ReferenceTypeId == ReferenceTypeIds.HasEncoding && r.TypeId == DataTypeIds.ReferenceDescription)
                                {
                                    encodings[r.NodeId.ToString()] = ExpandedNodeId.ToNodeId(r.NodeId, thread.Session.NamespaceUris);
                                }
                                else if ((r.ReferenceTypeId == ReferenceTypeIds.HasDescription && r.NodeId != nodeIds[i])
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasEncoding
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasSubtype
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasComponent 
                                    )
                                {
                                    isAdd = true;
                                }
                            }
                            else
                            {
                                if ((r.ReferenceTypeId == ReferenceTypeIds.HasDescription && r.NodeId != nodeIds[i])
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasEncoding
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasSubtype
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasComponent 
                                    )
                                {
                                    isAdd = true;
                                }
                            }
                        }
                        else
                        {
                            // Forward references are kept when the target is neither Structure nor
                            // Union and the type is one of the four above, HasProperty or
                            // HasTypeDefinition, except a Variable node's reference to
                            // DataTypeEncodingType. A VariableType node also keeps any reference
                            // to DataTypeDictionaryType or DataTypeDescriptionType. The NodeClass
                            // checks use the entry the read phase already cached under id.
                            if ((r.NodeId != DataTypeIds.Structure && r.NodeId != DataTypeIds.Union)
                                && ((r.ReferenceTypeId == ReferenceTypeIds.HasDescription && r.NodeId != nodeIds[i])
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasEncoding
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasSubtype
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasComponent
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasProperty
                                    || r.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition
                                )
                                    && (!(references[id].NodeClass == (int)NodeClass.Variable && r.NodeId == ObjectTypeIds.DataTypeEncodingType))
                                || (references[id].NodeClass == (int)NodeClass.VariableType
                                    && (r.NodeId == VariableTypeIds.DataTypeDictionaryType || r.NodeId == VariableTypeIds.DataTypeDescriptionType)))
                            {
                                isAdd = true;
                                // A kept HasProperty reference whose TypeId maps to the
                                // ReferenceDescription data type also queues its target for the
                                // nested read.
                                if (r.ReferenceTypeId == ReferenceTypeIds.HasProperty && ExpandedNodeId.ToNodeId(r.TypeId, thread.Session.NamespaceUris) == DataTypeIds.ReferenceDescription)
                                {
                                    encodings[r.NodeId.ToString()] = ExpandedNodeId.ToNodeId(r.NodeId, thread.Session.NamespaceUris);
                                }
                            }
                        }

                        if (isAdd)
                        {
                            // The entry for id normally exists from the read phase. It is the same
                            // object already in resultReferences, so the appended reference
                            // reaches the caller.
                            if (!references.ContainsKey(id))
                            {
                                references[id] = new UaReferenceValue();
                            }
                            references[id].References.Add(r);
                        }
                        #endregion
                    }
                }
                #endregion

                #region Encoding
                //Add encoding to nodeIds list to get node parameter
                if (nestCount > 0 && encodings.Count > 0)
                {
                    // nestCount is passed by ref, so one counter is shared by the whole chain of
                    // calls. Starting from 5, at most five nested reads run, and encodings found
                    // by the fifth are not followed.
                    nestCount--;
                    // The nested call uses the same targetId and so shares this cache. Its result
                    // starts with every cached entry for the target, including ones already in
                    // resultReferences; the Contains check removes those by reference equality,
                    // since UaReferenceValue does not override Equals.
                    foreach (UaReferenceValue item in GetNodeParameters(thread, targetId, new List<NodeId>(encodings.Values), maxNodesPerMessage, ref nestCount))
                    {
                        if (!resultReferences.Contains(item)) resultReferences.Add(item);
                    }
                }
                #endregion

                return resultReferences;
            }

            /// <summary>
            /// Builds a container marked as ExtensionObject with no data yet, then fills the data
            /// from obj. nodeId becomes the container's TypeId.
            /// </summary>
            public static UaValueContainer SerializeToContainer(NodeId nodeId, ExtensionObject obj, NodeId dataType, List<UaReferenceValue> references, string url)
            {
                return UaValueContainerHelper.SerializeToContainer(new UaValueContainer(BuiltInType.ExtensionObject, dataType, null, nodeId, references, url), obj);
            }

            /// <summary>
            /// Writes into the given container and returns that same instance, not a copy. The
            /// ExtensionObject goes through DataContractSerializer straight into the stream, and
            /// data holds the Base64 of those bytes.
            /// </summary>
            public static UaValueContainer SerializeToContainer(UaValueContainer container, ExtensionObject obj)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    DataContractSerializer dataContractSerializer2 = new DataContractSerializer(typeof(ExtensionObject));
                    dataContractSerializer2.WriteObject(stream, obj);
                    container.data = Convert.ToBase64String(stream.ToArray());
                }
                return container;
            }

            /// <summary>
            /// Reverses SerializeToContainer: it decodes Data from Base64, reads it back as an
            /// ExtensionObject and replaces its TypeId with the container's. Returns null for a
            /// null container, while null or non-Base64 Data makes Convert.FromBase64String throw.
            /// </summary>
            public static ExtensionObject DeserializeFromContainer(UaValueContainer container)
            {
                ExtensionObject obj = null;
                if (container == null) return obj;

                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] byteArray = Convert.FromBase64String(container.Data);
                    DataContractSerializer dataContractSerializer2 = new DataContractSerializer(typeof(ExtensionObject));
                    ms.Write(byteArray, 0, byteArray.Length);
                    ms.Position = 0;
                    obj = (ExtensionObject)dataContractSerializer2.ReadObject(ms);
                    obj.TypeId = new ExpandedNodeId(container.TypeId);
                }
                return obj;
            }

            /// <summary>
            /// Returns an empty string when the type, its identifier or the value is null, or when
            /// the identifier is not a number, such as a string or GUID id. Only the identifier is
            /// compared, not the namespace index.
            /// </summary>
            public static string ConvertValueToXml(NodeId dataTypeId, int valueRank, Variant data)
            {
                string str = "";
                if (dataTypeId == null || dataTypeId.Identifier == null || data.Value == null) return str;

                uint id = 0;
                if (!uint.TryParse(dataTypeId.Identifier.ToString(), out id)) return str;

                using (MemoryStream ms = new MemoryStream())
                {
                    DataContractSerializer dataContractSerializer2 = null;
                    XmlWriter xmlWriter = null;
                    try
                    {
                        XmlWriterSettings xmlSettings = new XmlWriterSettings();
                        xmlSettings.Encoding = new System.Text.UTF8Encoding(false);
                        xmlWriter = XmlWriter.Create(ms, xmlSettings);

                        // LocalizedText with Scalar or OneDimension rank becomes DataContract XML,
                        // and LocalizedText with any other rank returns an empty string. Every
                        // other type returns the value's ToString; for example, an Int32 of 42
                        // gives "42".
                        if (id == DataTypes.LocalizedText)
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                dataContractSerializer2 = new DataContractSerializer(typeof(LocalizedText));
                            }
                            if (valueRank == ValueRanks.OneDimension)
                            {
                                dataContractSerializer2 = new DataContractSerializer(typeof(LocalizedText[]));
                            }
                        }
                        else if (data.Value != null)
                        {
                            str = data.Value.ToString();
                        }

                        if (dataContractSerializer2 != null)
                        {
                            dataContractSerializer2.WriteObject(xmlWriter, data.Value);

                            xmlWriter.Flush();
                            str = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                        }
                    }
                    finally
                    {
                        // Closing the writer in finally also runs when WriteObject throws; the
                        // exception itself still propagates.
                        if (xmlWriter != null) xmlWriter.Close();
                    }
                }
                return str;
            }

            /// <summary>
            /// Inverse of ConvertValueToXml for the two LocalizedText cases only. The input string
            /// is returned unchanged for nulls, non-numeric identifiers, other data types and other
            /// ranks.
            /// </summary>
            public static object ConvertValueFromXml(NodeId dataTypeId, int valueRank, string data)
            {
                object value = data;

                if (dataTypeId == null || dataTypeId.Identifier == null || data == null) return value;

                uint id = 0;
                if (!uint.TryParse(dataTypeId.Identifier.ToString(), out id)) return value;

                using (MemoryStream ms = new MemoryStream())
                {
                    DataContractSerializer dataContractSerializer = null;
                    XmlReader xmlReader = null;

                    try
                    {
                        if (id == DataTypes.LocalizedText)
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                dataContractSerializer = new DataContractSerializer(typeof(LocalizedText));
                            }
                            if (valueRank == ValueRanks.OneDimension)
                            {
                                dataContractSerializer = new DataContractSerializer(typeof(LocalizedText[]));
                            }
                        }

                        if (dataContractSerializer != null)
                        {
                            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);
                            ms.Write(byteArray, 0, byteArray.Length);
                            ms.Position = 0;

                            xmlReader = XmlReader.Create(ms);
                            // Text that is not valid XML for the chosen type makes ReadObject
                            // throw; the reader is still closed in finally.
                            value = dataContractSerializer.ReadObject(xmlReader);
                        }
                    }
                    finally
                    {
                        if (xmlReader != null) xmlReader.Close();
                    }
                }

                return value;
            }
            #endregion
        }
        #endregion
        #region ReferenceInfo
        /// <summary>
        /// Holds one node's attributes plus the references kept for it while browsing. Order fixes
        /// the element order in the XML, so renumbering changes the serialized form.
        /// </summary>
        [DataContract(Namespace = Namespaces.OpcUa)]
        [DebuggerDisplay("NodeId = {NodeId}, DisplayName = {DisplayName}, DataType = {DataType}")]
        public class UaReferenceValue
        {
            [DataMember(Order=0)]
            public NodeId NodeId;
            /// <summary>
            /// Raw NodeClass number, 0 when the read gave none or could not be parsed.
            /// </summary>
            [DataMember(Order = 1)]
            public int NodeClass;
            /// <summary>
            /// Initialized so that browse results can be appended at once. A deserialized instance
            /// gets this list from the XML rather than from the initializer.
            /// </summary>
            [DataMember(Order = 2)]
            public List<ReferenceDescription> References = new List<ReferenceDescription>();
            [DataMember(Order = 3)]
            public string BrowseName;
            [DataMember(Order = 4)]
            public string DisplayName;
            [DataMember(Order = 5)]
            public NodeId DataType;
            /// <summary>
            /// Text form of the node's value: Base64 for ExtensionObject or ByteString values,
            /// otherwise the output of ConvertValueToXml.
            /// </summary>
            [DataMember(Order = 6)]
            public string Value;
            /// <summary>
            /// The declared ValueRank, narrowed by the actual value where the read phase could do
            /// so.
            /// </summary>
            [DataMember(Order = 7)]
            public int ValueRanks;
        }
        #endregion
        #region Fields

        /// <summary>
        /// Kept as an int and exposed as BuiltInType through the property.
        /// </summary>
        [DataMember(Order = 0)]
        private int builtInType;

        [DataMember(Order = 1)]
        private NodeId dataType;

        [DataMember(Order = 2)]
        private string data;

        [DataMember(Order = 3)]
        private NodeId typeId;

        [DataMember(Order = 4)]
        List<UaReferenceValue> references;

        [DataMember(Order = 5)]
        private string url;
        #endregion
    }
    #endregion
}
