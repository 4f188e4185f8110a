/*
 * Walks the OPC UA address space from the Objects folder, or from a given point, using a browse
 * tree. Object nodes become branches and Variable nodes become monitored attribute or property
 * points, and each created point is recorded in a dictionary keyed by base name. AddMetaProperties
 * then takes that dictionary, browses each node's HasProperty children, batch-reads the well-known
 * metadata properties, and stores them in each point's MetaInfo. It also subscribes to later
 * changes of those properties. SetParameterToClientPoint and SetTypeDescription turn a variable's
 * UA type, rank and access level into point fields, caching binary structured-type descriptions in
 * m_customTypes. RequestTerminating and OnTerminate shut down: first they cancel connect work and
 * close the session, then they release subscriptions, handlers and the data model.
 */
using System;
using System.Xml;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.ComponentModel;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Valrotia;

namespace Plugin_OPCUA
{
    public partial class OpcUaClientThread : OpcUaThread
    {
        /// <summary>
        /// Recursively creates points under parent, where null means the Objects folder root, and
        /// records each in addedNodes keyed by BaseName. Returns false when there is no session,
        /// when creating a monitored item fails, or when m_connectCancelFlag is set. That false
        /// result makes every recursive caller return false as well, so the whole walk stops.
        /// Returns true once a level's children are all processed.
        /// </summary>
        private bool BrowseDescendants(ClientPoint parent, Dictionary<string, ClientNodeId> addedNodes, BrowseTree browseTree)
        {
            bool srccessFlag = false;
            // Without a session nothing can be browsed, and the false result stops the caller's
            // loop too.
            if (m_session == null)
            {
                return srccessFlag;
            }

            BrowseDescriptionCollection nodesToBrowse = new BrowseDescriptionCollection();
            ReferenceDescriptionCollection references;
            NodeId uanodeId = null;
            if (parent != null)
            {
                if (parent.NodeId.IsAbsolute)
                {
                    uanodeId = ExpandedNodeId.ToNodeId(parent.NodeId, m_session.NamespaceUris);
                }
                else
                {
                    uanodeId = (NodeId)parent.NodeId;
                }
            }
            else
            {
                uanodeId = ObjectIds.ObjectsFolder;
            }

            BrowseDescription nodeToBrowse = new BrowseDescription()
            {
                BrowseDirection = BrowseDirection.Forward,
                NodeId = uanodeId,
                ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                IncludeSubtypes = true,
                NodeClassMask = (uint)(NodeClass.Object | NodeClass.Variable),
                ResultMask = (uint)BrowseResultMask.All
            };
            nodesToBrowse.Add(nodeToBrowse);

            // Names are hierarchical: top-level children get DataDomain plus a colon, and deeper
            // ones get the parent's full name plus a dot. Example: DataDomain "Plant", child
            // "Line1", grandchild "Temp" gives "Plant:Line1", then "Plant:Line1.Temp".
            string basepath = parent == null ? ConnectionConfig.DataDomain + ":" : parent.Name + ".";
            // Children are looked up in browseTree by the parent's id, which is resolved against
            // the session namespace table so that absolute and index-based ids become the same
            // local NodeId.
            references = BrowseHelper.BrowseFromTree(m_session,
                                                     browseTree,
                                                     parent == null ? ObjectIds.ObjectsFolder : ExpandedNodeId.ToNodeId(parent.NodeId, m_session.NamespaceUris)
                                                    );

            if (references != null)
            {
                // refIds lines up index for index with references, holding each child id as a
                // local NodeId, the key form used to fetch that child's NodeParameters from
                // browseTree.children.
                List<NodeId> refIds = references.Select(child => child.NodeId).ToList()
                                .Select(expid => expid.IsAbsolute ? ExpandedNodeId.ToNodeId(expid, m_session.NamespaceUris) : (NodeId)expid).ToList();
                for (int i = 0; i < references.Count; i++)
                {
                    ReferenceDescription target = references[i];
                    NodeParameters nodeparm = browseTree.children[refIds[i]].nodeParameters;
                    // At the root, an Object whose string form is "Server" gets no point.
                    if (target.ToString() == "Server" && parent == null && target.NodeClass == NodeClass.Object)
                        continue;

                    string pointname = basepath + sanitizePointName(target.BrowseName.Name);
                    if (target.NodeClass == NodeClass.Variable)
                    {
                        // A ValueRank above 1 means two or more fixed dimensions; such variables
                        // are traced and skipped, so no point is created for them.
                        if (nodeparm.uaValueRanks > 1)
                        {
                            Utils.Trace(Utils.TraceMasks.StackTrace, _("The data type of the more than one dimension array is unsupported. PointName='{0}', NodeId='{1}'"), pointname, target.NodeId);
                            continue;
                        }
                        // Variant elements with rank 0 (one or more dimensions) or rank 1 are
                        // skipped as well. Scalar Variants (-1) and the negative ranks -2 and -3
                        // still pass this check.
                        if (nodeparm.uaValueType == BuiltInType.Variant && nodeparm.uaValueRanks > -1)
                        {
                            Utils.Trace(Utils.TraceMasks.StackTrace, _("The data type of Variant array is unsupported. PointName='{0}', NodeId='{1}'"), pointname, target.NodeId);
                            continue;
                        }
                    }
                    // Well-known metadata properties get no point of their own. Only the matching
                    // flag is set on the parent, with empty placeholder values; the real values
                    // are filled in later by AddMetaProperties.
                    if (target.TypeDefinition == VariableTypeIds.PropertyType && WellKnownMetaProperties.Contains(target.BrowseName.Name))
                    {
                        switch (target.BrowseName.Name)
                        {
                            case "EngineeringUnits":
                                parent.SetMetadata(MetadataFlags.EngineeringUnits, "", "", 0, 0, 0, 0, "", "");
                                break;
                            case "EURange":
                                parent.SetMetadata(MetadataFlags.EURange, "", "", 0, 0, 0, 0, "", "");
                                break;
                            case "InstrumentRange":
                                parent.SetMetadata(MetadataFlags.InstrumentRange, "", "", 0, 0, 0, 0, "", "");
                                break;
                            case "FalseState":
                                parent.SetMetadata(MetadataFlags.FalseState, "", "", 0, 0, 0, 0, "", "");
                                break;
                            case "TrueState":
                                parent.SetMetadata(MetadataFlags.TrueState, "", "", 0, 0, 0, 0, "", "");
                                break;
                            case "Description":
                                parent.SetMetadata(MetadataFlags.Description, "", "", 0, 0, 0, 0, "", "");
                                break;
                        }
                        continue;
                    }

                    // The point is fetched by its full name and then tied to the node and
                    // reference it came from, which later monitoring and metadata browsing read
                    // back.
                    ClientPoint childpoint = LookupOrCreatePoint(pointname) as ClientPoint;
                    childpoint.NodeId = target.NodeId;
                    childpoint.ReferenceDescription = target;

                    // Objects become branches and are recursed into at once, depth first, so a
                    // subtree is complete before the next sibling starts.
                    if (target.NodeClass == NodeClass.Object)
                    {
                        m_dataModel.AddBranch(childpoint, parent);
                        srccessFlag = BrowseDescendants(childpoint, addedNodes, browseTree);
                    }
                    else if (target.NodeClass == NodeClass.Variable)
                    {
                        // The type, rank and access data from browseTree become point fields
                        // before the point is attached and monitored.
                        SetParameterToClientPoint(childpoint,
                                                  nodeparm.uaValueType,
                                                  nodeparm.uaValueTypeMap,
                                                  nodeparm.uaValueRanks,
                                                  nodeparm.varType,
                                                  nodeparm.uaAccessLevels,
                                                  nodeparm.varTypeId);

                        // Property-typed variables with simple data types become properties. They
                        // become attributes instead when the parent is a branch and
                        // ModelPropsAsValues is on. Structured (ExtensionObject) or Range
                        // properties, and all ordinary variables, become attributes.
                        if (target.TypeDefinition == VariableTypeIds.PropertyType && nodeparm.uaValueTypeMap != BuiltInType.ExtensionObject &&
                            nodeparm.uaValueTypeMap != (BuiltInType)Opc.Ua.DataTypes.Range)
                        {
                            if (parent.IsBranch && ConnectionConfig.ModelPropsAsValues)
                            {
                                m_dataModel.AddAttribute(childpoint, parent);
                            }
                            else
                            {
                                m_dataModel.AddProperty(childpoint, parent);
                            }
                        }
                        else
                        {
                            m_dataModel.AddAttribute(childpoint, parent);
                        }
                        // One failed subscription aborts the entire walk, not just this child.
                        if (!CreateMonitoredItem(childpoint))
                        {
                            srccessFlag = false;
                            return srccessFlag;
                        }

                        // Variables can have hierarchical children of their own, so they are
                        // browsed as well; the result is checked below like any other.
                        srccessFlag = BrowseDescendants(childpoint, addedNodes, browseTree);
                        // Progress is reported whenever the total point count is a multiple of
                        // 1000, for example at 1000 and at 2000 points.
                        if (m_dataModel.Points.GetPoints().Count % 1000 == 0)
                        {
                            OnUpdateStatus("Attach Items: " + m_dataModel.Points.GetPoints().Count.ToString());
                        }
                    }
                    else
                    {
                        // Other node classes are passed over but count as success, so the loop
                        // goes on.
                        srccessFlag = true;
                    }
                    // Cancellation is checked after each child, so a cancel deep in the tree
                    // unwinds through every level.
                    if (m_connectCancelFlag || !srccessFlag)
                    {
                        srccessFlag = false;
                        return srccessFlag;
                    }

                    // The first point seen for a BaseName is kept. Later duplicates are not added,
                    // so AddMetaProperties handles one node per base name.
                    if (childpoint != null && !string.IsNullOrEmpty(childpoint.BaseName) && !addedNodes.ContainsKey(childpoint.BaseName))
                    {
                        addedNodes.Add(childpoint.BaseName,
                                       new ClientNodeId(target.NodeId.ToString(), childpoint)
                                      );
                    }
                }
                // Reached only when every child finished without an early return. A null reference
                // list leaves the result false.
                srccessFlag = true;
            }
            return srccessFlag;
        }
        /// <summary>
        /// Gets text from a metadata value by trying, in order: LocalizedText, a plain string, then
        /// the DisplayName of an EUInformation inside an ExtensionObject. Returns null when none
        /// match, and the callers then write nothing.
        /// </summary>
        private string GetStringValue(DataValue value)
        {
            string ret = (value.Value as LocalizedText)?.Text;
            if (ret == null)
            {
                ret = value.Value as string;
            }
            if (ret == null)
            {
                ret = (value.Value as ExtensionObject)?.Body is EUInformation euinfo ? euinfo.DisplayName.Text : null;
            }

            return ret;
        }

        /// <summary>
        /// Second pass after browsing. Builds one HasProperty browse per recorded node that has a
        /// point and a non-null id, keeps only well-known property names, and reads their values in
        /// batches. It then stores each value in the owning point's MetaInfo and creates a
        /// monitored item on the property node.
        /// </summary>
        private void AddMetaProperties(Dictionary<string, ClientNodeId> addedNodes)
        {
            ClientBrowseDescriptionCollection metadataToBrowse = new ClientBrowseDescriptionCollection();
            foreach (var item in addedNodes.Values.Where(x => x.Point != null && !x.IsNullNodeId))
            {
                metadataToBrowse.Add(new ClientBrowseDescription()
                {
                    BrowseDirection = BrowseDirection.Forward,
                    ReferenceTypeId = ReferenceTypeIds.HasProperty,
                    NodeId = (NodeId)item,
                    NodeClassMask = (uint)(NodeClass.Variable),
                    ResultMask = (uint)(BrowseResultMask.BrowseName),
                    Point = item.Point
                });
            }

            // Each browse result keeps its Parent description, and through it the owning point, so
            // values can be matched to points after the read.
            ClientReferenceDescription[] propertyreferences = BrowseHelper.Browse(Session, metadataToBrowse, m_maxRequestItemCount).Where(x => WellKnownMetaProperties.Contains(x.BrowseName.Name)).ToArray();

            // One Value read per property, in the same order as propertyreferences, so index i
            // links read id, result and property.
            var metanodesToRead = new ReadValueIdCollection(propertyreferences.Select(x => new ReadValueId() { NodeId = ExpandedNodeId.ToNodeId(x.NodeId, Session.NamespaceUris), AttributeId = Opc.Ua.Attributes.Value }));
            DataValueCollection metaresults;
            DiagnosticInfoCollection diagnosticInfos;
            OpcUaUtils.BatchRead(Session, metanodesToRead, (int)m_maxRequestItemCount, out metaresults, out diagnosticInfos);

            for (int i = 0; i < metanodesToRead.Count; i++)
            {
                ClientPoint point = propertyreferences[i].Parent.Point;
                DataValue value = metaresults[i];
                // A name outside these six leaves flags at None. SetMetadata then writes nothing,
                // but a monitored item is still created.
                MetadataFlags flags = MetadataFlags.None;
                switch (propertyreferences[i].Ref.BrowseName.Name)
                {
                    case "FalseState":
                        flags = MetadataFlags.FalseState;
                        break;
                    case "TrueState":
                        flags = MetadataFlags.TrueState;
                        break;
                    case "Description":
                        flags = MetadataFlags.Description;
                        break;
                    case "EngineeringUnits":
                        flags = MetadataFlags.EngineeringUnits;
                        break;
                    case "InstrumentRange":
                        flags = MetadataFlags.InstrumentRange;
                        break;
                    case "EURange":
                        flags = MetadataFlags.EURange;
                        break;
                }
                // MetaInfo must exist before the value is stored and the change handler attached.
                point.CreateMetaInfo();

                SetMetadata(point.MetaInfo, flags, value);
                MonitorMetadata(point);

                // Monitoring the property node keeps the metadata current after this first read.
                CreateMonitoredItem(point, metanodesToRead[i].NodeId, propertyreferences[i].Ref.BrowseName.Name, flags);
            }
        }
        private void MonitorMetadata(ClientPoint point)
        {
            point.MetaInfo.PropertyChanged += MetaInfo_PropertyChanged;
        }
        /// <summary>
        /// Writes one metadata item into info. Each case fills only its own argument slot (units,
        /// description, EU high/low, instrument high/low, false state, true state) and leaves the
        /// others empty or zero. A null string, or a body that is not a Range, leaves info
        /// unchanged.
        /// </summary>
        private void SetMetadata(PointMetaInfo info, MetadataFlags flags, DataValue value)
        {
            switch (flags)
            {
                default:
                case MetadataFlags.None:
                    {
                        break;
                    }
                case MetadataFlags.Description:
                    {
                        string descr = GetStringValue(value);
                        if (descr != null)
                            info.SetMetadata(flags, "", descr, 0, 0, 0, 0, "", "");
                        break;
                    }
                case MetadataFlags.EngineeringUnits:
                    {
                        string eng = GetStringValue(value);
                        if (eng != null)
                            info.SetMetadata(flags, eng, "", 0, 0, 0, 0, "", "");
                        break;
                    }
                // Min and Max flags fall into the range case and are always written under EURange,
                // because the server property holds both bounds in one Range. Example: High 100,
                // Low 0 gives high 100 and low 0.
                case MetadataFlags.EURange:
                case MetadataFlags.EUMax:
                case MetadataFlags.EUMin:
                    {
                        if ((value.Value as ExtensionObject)?.Body is Opc.Ua.Range euRange)
                            info.SetMetadata(MetadataFlags.EURange, "", "", euRange.High, euRange.Low, 0, 0, "", "");
                        break;
                    }

                // Same as the EU range, but the bounds go into the instrument slots.
                case MetadataFlags.InstrumentRange:
                case MetadataFlags.InstrumentMax:
                case MetadataFlags.InstrumentMin:
                    {
                        if ((value.Value as ExtensionObject)?.Body is Opc.Ua.Range Range)
                            info.SetMetadata(MetadataFlags.InstrumentRange, "", "", 0, 0, Range.High, Range.Low, "", "");
                        break;
                    }

                case MetadataFlags.FalseState:
                    {
                        string fs = GetStringValue(value);
                        if (fs != null)
                            info.SetMetadata(flags, "", "", 0, 0, 0, 0, fs, "");
                        break;
                    }
                case MetadataFlags.TrueState:
                    {
                        string ts = GetStringValue(value);
                        if (ts != null)
                            info.SetMetadata(flags, "", "", 0, 0, 0, 0, "", ts);
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies a variable's type data onto the point. Ranks -1, 1 and 2 map the built-in type to
        /// a canonical type, with ranks 1 and 2 also setting the Array bit. Example: Int32 with
        /// rank 1 gives Int32's canonical type OR Array. Any other rank, such as 0, -2 or -3, gives
        /// CnsType.Null.
        /// </summary>
        private void SetParameterToClientPoint(ClientPoint childpoint, BuiltInType uaValueType, BuiltInType uaValueTypeMap, int uaValueRanks, Type datatype, byte uaAccessLevels, NodeId dataTypeId)
        {
            // Structured values first look up their type description from the server's data type
            // schema.
            if (uaValueTypeMap == BuiltInType.ExtensionObject)
            {
                SetTypeDescription(childpoint);
            }

            childpoint.NativeType = datatype;
            childpoint.DataTypeId = dataTypeId;
            childpoint.BuiltInTypeMap = uaValueTypeMap;
            if (uaValueRanks == Opc.Ua.ValueRanks.OneDimension || uaValueRanks == Opc.Ua.ValueRanks.TwoDimensions || uaValueRanks == Opc.Ua.ValueRanks.Scalar)
            {
                childpoint.CanonicalType = OpcUaUtils.BuiltinTypeToCanonicalType(uaValueType);

                if (uaValueRanks != Opc.Ua.ValueRanks.Scalar)
                {
                    childpoint.CanonicalType |= (short)CnsType.Array;
                }
            }
            else
            {
                childpoint.CanonicalType = (short)CnsType.Null;
            }
            childpoint.BuiltInType = uaValueType;
            childpoint.ValueRank = uaValueRanks;

            childpoint.AccessLevels = uaAccessLevels;
            // Rights are rebuilt from zero: CurrentRead sets the read bit and CurrentWrite sets
            // the write bit. An access level with both bits gives both rights.
            childpoint.AccessRights = 0;
            if ((uaAccessLevels & Opc.Ua.AccessLevels.CurrentRead) != 0)
            {
                childpoint.AccessRights |= (int)ePointAccess.PointAccess_Read;
            }
            if ((uaAccessLevels & Opc.Ua.AccessLevels.CurrentWrite) != 0)
            {
                childpoint.AccessRights |= (int)ePointAccess.PointAccess_Write;
            }
        }

        /// <summary>
        /// Gets the data type schema for the point's node. For binary dictionaries, each named type
        /// is cached once in m_customTypes, with the first entry kept, and the cache is shared by
        /// all points. The point then gets the cached description that matches its data type name.
        /// Any exception is traced with the server's status text when there is one, and the point
        /// is left without a description.
        /// </summary>
        private void SetTypeDescription(ClientPoint point)
        {
            string dataTypeName = null;
            try
            {
                List<NodeId> TraversedDictionary;
                if (ExObjHelper.GetDataTypeSchema(m_session, point.NodeId, out dataTypeName, out TraversedDictionary))
                {
                    if (ExObjHelper.DataTypeSchemaType == Opc.Ua.EncodingType.Binary)
                    {
                        if (ExObjHelper.DataTypeSchema is Opc.Ua.Schema.Binary.TypeDictionary typenodes)
                        {
                            foreach (Opc.Ua.Schema.Binary.TypeDescription typeitem in typenodes.Items)
                            {
                                if (!string.IsNullOrEmpty(typeitem.Name) && !m_customTypes.ContainsKey(typeitem.Name))
                                {
                                    m_customTypes[typeitem.Name] = typeitem;
                                }
                            }
                        }
                    }
                    // XML schemas add nothing to the cache, but a type cached earlier from a
                    // binary dictionary can still match here.
                    if (m_customTypes.ContainsKey(dataTypeName))
                    {
                        point.TypeDescription = m_customTypes[dataTypeName];
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceResultException sre = ex as ServiceResultException;
                string err = ex.Message;
                if (sre != null)
                {
                    err = OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
                }
                Opc.Ua.Utils.Trace(Utils.TraceMasks.StackTrace, _("UA Client: The data schema information could not be retrieved. Name='{0}', Endpoint='{1}', PointName='{2}': {3}"), ConnectionConfig.ConnectionName, ConnectionConfig.EndpointURI, point.Name, err);
            }
        }

        /// <summary>
        /// Runs once, guarded by m_SelfTerminating. It stops the attach timer and sets the connect
        /// cancel flag before closing the session, so an ongoing browse sees the cancel and
        /// unwinds. Session close errors are ignored, because the connection may already be broken.
        /// </summary>
        public void RequestTerminating()
        {
            if (!m_SelfTerminating)
            {
                m_SelfTerminating = true;
                StopAttachTimer();
                SetConnectCancelFlag();
                m_MyState = ConnectionState.Terminating;
                try
                {
                    if (m_session != null)
                    {
                        m_session.Close(1000);
                    }
                }
                catch { }

                if (m_attachTimer != null)
                {
                    // Stops any further timer callbacks before the timer is disposed and released.
                    m_attachTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    m_attachTimer.Dispose();
                    m_attachTimer = null;
                }
                OnUpdateStatus(m_MyState.ToString());
                SelfTerminate();   
            }
        }
        /// <summary>
        /// Releases resources in order: forgets the read thread id, deletes subscriptions, disposes
        /// the value synchronizer, and closes the session with a 1000 ms timeout. It then unhooks
        /// the session events, detaches point_OnChanged from each point, disposes the data model,
        /// reports not-connected, and finally calls the base class.
        /// </summary>
        public override void OnTerminate()
        {
            if (m_readThread != null)
            {
                if (m_readThreadIds.Contains(m_readThread.ManagedThreadId))
                {
                    m_readThreadIds.Remove(m_readThread.ManagedThreadId);
                }
                m_readThread = null;
            }
            DeleteSubscriptions();
            if (m_valueSynchronizer != null)
            {
                m_valueSynchronizer.Dispose();
            }

            if (m_session != null)
            {
                try
                {
                    m_MyState = ConnectionState.NotConnected;
                    m_session.Close(1000);
                    // The event handlers are removed after Close. If Close throws, these removals
                    // are skipped, but the session reference is still cleared below.
                    m_session.SessionClosing -= ClientSession_SessionClosing;
                    m_session.SecureChannelClosed -= Session_SecureChannelClosed;
                    m_session.Notification -= Session_Notification;
                }
                catch { }
                Opc.Ua.Utils.Trace(Utils.TraceMasks.Information, _("UA Client: Disconnected with the UA Server. Name='{0}', Endpoint='{1}'"), ConnectionConfig.ConnectionName, ConnectionConfig.EndpointURI);
                m_session = null;
            }
            try
            {
                if (m_dataModel != null && m_dataModel.Points != null)
                {
                    // The points are copied to an array first, so the handler removal loop runs
                    // over a fixed snapshot.
                    DataPoint[] points = m_dataModel.Points.GetPoints().ToArray();
                    for (int ii = 0; ii < points.Length; ++ii)
                    {
                        points[ii].OnChanged -= point_OnChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                Opc.Ua.Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Failed to dispose of the point: {0}"), ex.Message);
            }

            m_dataModel?.Dispose();

            OnUpdateStatusToNotConnected();
            base.OnTerminate();
        }

        /// <summary>
        /// Maps a DataType value to a BuiltInType by its name. A NodeId is resolved through the
        /// session NodeCache to its DisplayName, and falls back to the NodeId's own string if not
        /// cached; other values use their string form. Example: a node whose cached DisplayName is
        /// "Double" gives Double. Any unlisted name, such as a custom structure type, gives Null.
        /// </summary>
        private Opc.Ua.BuiltInType FormatDataTypeValue(object value)
        {
            NodeId nodeId = value as NodeId;

            string output = string.Format("{0}", value);
            if (nodeId != null)
            {
                INode node = m_session.NodeCache.Find(nodeId);
                if (node != null)
                {
                    output = string.Format("{0}", node.DisplayName.Text);
                }
                else
                {
                    output = string.Format("{0}", nodeId);
                }
            }

            BuiltInType builtInType = BuiltInType.Null;

            switch (output)
            {
                case "Boolean":
                    builtInType = BuiltInType.Boolean;
                    break;
                case "SByte":
                    builtInType = BuiltInType.SByte;
                    break;
                case "Byte":
                    builtInType = BuiltInType.Byte;
                    break;
                case "Int16":
                    builtInType = BuiltInType.Int16;
                    break;
                case "UInt16":
                    builtInType = BuiltInType.UInt16;
                    break;
                case "Int32":
                    builtInType = BuiltInType.Int32;
                    break;
                case "UInt32":
                    builtInType = BuiltInType.UInt32;
                    break;
                case "Int64":
                    builtInType = BuiltInType.Int64;
                    break;
                case "UInt64":
                    builtInType = BuiltInType.UInt64;
                    break;
                case "Float":
                    builtInType = BuiltInType.Float;
                    break;
                case "Double":
                    builtInType = BuiltInType.Double;
                    break;
                case "String":
                    builtInType = BuiltInType.String;
                    break;
                case "DateTime":
                    builtInType = BuiltInType.DateTime;
                    break;
                case "Guid":
                    builtInType = BuiltInType.Guid;
                    break;
                case "ByteString":
                    builtInType = BuiltInType.ByteString;
                    break;
                case "XmlElement":
                    builtInType = BuiltInType.XmlElement;
                    break;
                case "NodeId":
                    builtInType = BuiltInType.NodeId;
                    break;
                case "ExpandedNodeId":
                    builtInType = BuiltInType.ExpandedNodeId;
                    break;
                case "StatusCode":
                    builtInType = BuiltInType.StatusCode;
                    break;
                case "QualifiedName":
                    builtInType = BuiltInType.QualifiedName;
                    break;
                case "LocalizedText":
                    builtInType = BuiltInType.LocalizedText;
                    break;
                case "ExtensionObject":
                    builtInType = BuiltInType.ExtensionObject;
                    break;
                case "DataValue":
                    builtInType = BuiltInType.DataValue;
                    break;
                case "Variant":
                    builtInType = BuiltInType.Variant;
                    break;
                case "DiagnosticInfo":
                    builtInType = BuiltInType.DiagnosticInfo;
                    break;
                case "Number":
                    builtInType = BuiltInType.Number;
                    break;
                case "Integer":
                    builtInType = BuiltInType.Integer;
                    break;
                case "UInteger":
                    builtInType = BuiltInType.UInteger;
                    break;
                case "Enumeration":
                    builtInType = BuiltInType.Enumeration;
                    break;
            }

            return builtInType;
        }

        /// <summary>
        /// Keeps the raw ExtensionObject on the point, then turns it into a value container with
        /// ExObjHelper and serializes that with UaValueContainer. A null object gives an empty
        /// string.
        /// </summary>
        private object ExtensionObjectToDataPointValue(DataValue dataValue, ExtensionObject obj, Session session, ClientPoint point, int valueRank)
        { 
            object value = "";
            point.ExtensionObject = obj;
            if (obj != null)
            {
                value = UaValueContainer.Serialize(ExObjHelper.ValueContainer.SerializeToContainer(this, session, point.NodeId, obj, point.DataTypeId));
            }
            return value;
        }
    }
}
