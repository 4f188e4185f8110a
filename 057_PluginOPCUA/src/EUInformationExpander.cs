/*
 * Flattens an EUInformation value into four child points, NamespaceUri, UnitId, DisplayName and
 * Description. On each notification it builds a FieldValue per member and hands it to the base
 * UpdateFieldValue. When a child is edited, DataPoint_OnChanged writes that member into the
 * parent's EUInformation body in place and calls WriteNodeValue. A notification must come first,
 * because it sets ParentDataPoint, which the write path reads.
 */
using System;
using Opc.Ua;
using Opc.Ua.Client;
using Valrotia;
using System.Xml;

namespace Plugin_OPCUA
{
    /// <summary>
    /// 将结构体类型EUInformation转化为一层结构处理
    /// </summary>
    public class EUInformationExpander : DataPointExpander
    {
        #region Constructors
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="session">会话</param>
        /// <param name="nodeId">节点ID</param>
        /// <param name="valueRank">值秩</param>
        /// <param name="writeBehaviorType">写行为类型;OnlyLocalOverride,OnlyRemoteOverride,BothRemoteValueSyncLocal,BothLocalValueSyncRemote,SubscribedLocalAddSyncLocal,SubscribedLocalAddSyncRemote</param>
        /// <param name="parentThread">父线程</param>
        /// <param name="dataModel">数据模型</param>
        public EUInformationExpander(
            Session session,
            NodeId nodeId,
            int valueRank,
            OpcUaBehaviorType writeBehaviorType,
            OpcUaClientThread parentThread,
            DataModel<ClientPoint> dataModel) :
            base(session, nodeId, valueRank, writeBehaviorType, parentThread, dataModel)
        {
        }
        #endregion

        #region DataPointExpander Implementation
        /// <summary>
        /// 当订阅结构体节点并有改变时，将改变信息传送给此方法进行处理
        /// </summary>
        /// <param name="dataValue">发生变动的DataVaule对象</param>
        /// <param name="exObj">结构体所对应的扩展对象</param>
        /// <param name="parentPoint">父点（订阅的关联结构体的点）</param>
        public override void OnNotification(
            DataValue dataValue,
            ExtensionObject exObj,
            ClientPoint parentPoint)
        {
            try
            {
                // Saved for DataPoint_OnChanged, which edits this parent's ExtensionObject body.
                ParentDataPoint = parentPoint;
                
                // A body of any other type leaves euObject null; the exception that follows is
                // caught below and traced, so no member is updated.
                var euObject = exObj.Body as EUInformation;
                FieldValue nsUriField = new FieldValue()
                {
                    Name = "NamespaceUri",
                    TypeName = new XmlQualifiedName("string"),
                    Value = euObject.NamespaceUri,
                };
                // UnitId is passed as its int value, tagged int32.
                FieldValue unitIdField = new FieldValue()
                {
                    Name = "UnitId",
                    TypeName = new XmlQualifiedName("int32"),
                    Value = euObject.UnitId,
                };
                // LocalizedText members become plain strings, and a null text becomes the empty
                // string, so the child points always hold strings.
                FieldValue displayField = new FieldValue()
                {
                    Name = "DisplayName",
                    TypeName = new XmlQualifiedName("string"),
                    Value = euObject.DisplayName == null ? "": euObject.DisplayName.ToString(),
                };
                FieldValue descriptionField = new FieldValue()
                {
                    Name = "Description",
                    TypeName = new XmlQualifiedName("string"),
                    Value = euObject.Description == null ? "" : euObject.Description.ToString(),
                };
                // Each member goes through the base UpdateFieldValue with the same parent, in the
                // order shown.
                UpdateFieldValue(parentPoint, nsUriField);
                UpdateFieldValue(parentPoint, unitIdField);
                UpdateFieldValue(parentPoint, displayField);
                UpdateFieldValue(parentPoint, descriptionField);
            }
            catch (Exception ex)
            {
                // Decode failures are traced and swallowed, leaving the previous member values in
                // place.
                Utils.Trace(Utils.TraceMasks.Error, "Failed to decode ExtensionObject. message={0}", ex.Message);
            }
        }
        #endregion

        #region DataPoint_OnChanged for DataPoint      

        /// <summary>
        /// Writes an edited member back into the parent's EUInformation and sends it to the server;
        /// a config change instead moves the point's value, timestamp and quality to the point now
        /// registered under its name.
        /// </summary>
        protected override void DataPoint_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
        {
            ClientPoint memberPoint = point as ClientPoint;
            if (flags.HasFlag(ChangeFlags.OnConfigChanged))
            {
                // If lookup by name yields a different instance, its value, timestamp and quality
                // are copied from this point.
                var newPoint = m_parentThread.LookupOrCreatePoint(point.Name, null);
                if (newPoint != point)
                {
                    newPoint.Value = point.Value;
                    newPoint.Timestamp = point.Timestamp;
                    newPoint.Quality = point.Quality;
                    return;
                }
            }

            else
            {
                // exit if server node is not writable.
                if ((memberPoint.AccessLevels & AccessLevels.CurrentWrite) == 0)
                {
                    // Read-only members are never written.
                    return;
                }

                // push value down to the ua server.
                // never write to the server if the UserSetOnly flag is set. 
                if (!flags.HasFlag(ChangeFlags.UserSetOnly))
                {
                    // The parent's access levels are checked too; a failure is only logged at
                    // stack-trace level.
                    if ((ParentDataPoint.AccessLevels & AccessLevels.CurrentWrite) == 0)
                    {
                        Utils.Trace(Utils.TraceMasks.StackTrace, "UA Client: UA Server node is not writable. PointName={0}, NodeId={1}", (string.IsNullOrEmpty(memberPoint.FullName)) ? memberPoint.ShortName : memberPoint.FullName, (memberPoint.NodeId == null) ? "null" : memberPoint.NodeId.ToString());
                        return;
                    }

                    // exit if field not found.
                    if (!m_fieldValues.ContainsKey(memberPoint.FullName))
                    {
                        // Only members already present in m_fieldValues can be written.
                        return;
                    }

                    // A default range is passed, since none of these members is an array.
                    NumericRange range = new NumericRange();

                    // convert the arrays and write to server.
                    try
                    {
                        // The parent's body object is edited in place; a missing or differently
                        // typed body ends the write.
                        EUInformation euObject = ParentDataPoint.ExtensionObject.Body as EUInformation;
                        if (euObject == null)
                        {
                            return; 
                        }
                        // Null becomes the empty string for the string members.
                        string textValue = memberPoint.Value == null ? "" : memberPoint.Value.ToString();
                        if (memberPoint.ShortName == "UnitId")
                        {
                            // Unboxing with (int) requires a boxed Int32; any other type throws
                            // and is caught below, so nothing is written.
                            euObject.UnitId = (int)memberPoint.Value;
                        }
                        else if (memberPoint.ShortName == "NamespaceUri")
                        {
                            euObject.NamespaceUri = textValue;
                        }
                        else if (memberPoint.ShortName == "DisplayName")
                        {
                            // A new LocalizedText is built from the text alone.
                            euObject.DisplayName = new LocalizedText(textValue);
                        }
                        else if (memberPoint.ShortName == "Description")
                        {
                            euObject.Description = new LocalizedText(textValue);
                        }
                        else
                        { 
                            // An unknown member name writes nothing.
                            return; 
                        }
                        // The edited object is set back as the parent's body before the write.
                        ParentDataPoint.ExtensionObject.Body = euObject;
                    }
                    catch
                    {
                        return;
                    }
                    // Sends the parent node with its updated body.
                    WriteNodeValue(point, memberPoint, range);
                }
            }
            return; 
        }
        #endregion

    }
}
