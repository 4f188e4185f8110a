/*
 * Flattens an OPC UA Range value into two child points, Low and High, each carrying a double.
 * OnNotification feeds both members to the base UpdateFieldValue. DataPoint_OnChanged writes an
 * edited member into the parent's Range body in place, then calls WriteNodeValue. A notification
 * must come first to set ParentDataPoint, which writes read.
 */
using System;
using Opc.Ua;
using Opc.Ua.Client;
using Valrotia;
using System.Xml;

namespace Plugin_OPCUA
{
    /// <summary>
    /// 将结构体类型Range转化为一层结构处理
    /// </summary>
    public class RangeExpander : DataPointExpander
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
        public RangeExpander(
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
        /// 当订阅结构体节点并有改动时，将改动信息传送给此方法进行处理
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
                // Saved for DataPoint_OnChanged, which edits this parent's body.
                ParentDataPoint = parentPoint;

                // A body of another type gives null here; the exception from reading Low is caught
                // below, so neither member updates.
                var rangeValue = exObj.Body as Range;
                FieldValue lowField = new FieldValue()
                {
                    Name = "Low",
                    TypeName = new XmlQualifiedName("double"),
                    Value = rangeValue.Low,
                };
                FieldValue highField = new FieldValue()
                {
                    Name = "High",
                    TypeName = new XmlQualifiedName("double"),
                    Value = rangeValue.High,
                };
                // Low is updated before High, each through the base UpdateFieldValue.
                UpdateFieldValue(parentPoint, lowField);
                UpdateFieldValue(parentPoint, highField);
            }
            catch (Exception ex)
            {
                // Failures are traced and swallowed, so both points keep their previous values.
                Utils.Trace(Utils.TraceMasks.Error, "Failed to decode ExtensionObject. message={0}", ex.Message);
            }
        }
        #endregion

        #region DataPoint_OnChanged for DataPoint      
        /// <summary>
        /// Writes an edited Low or High into the parent's Range and sends it to the server; a
        /// config change instead moves the point's value, timestamp and quality to the point now
        /// registered under its name.
        /// </summary>
        protected override void DataPoint_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
        {
            ClientPoint memberPoint = point as ClientPoint;
            if (flags.HasFlag(ChangeFlags.OnConfigChanged))
            {
                // If lookup by name yields a different instance, it receives this point's value,
                // timestamp and quality.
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

                    // A default range is passed, since both members are scalars.
                    NumericRange range = new NumericRange();

                    // convert the arrays and write to server.
                    try
                    {
                        // The parent's body is edited in place; a missing or differently typed
                        // body ends the write.
                        Range rangeValue = ParentDataPoint.ExtensionObject.Body as Range;
                        if (rangeValue == null)
                        {
                            return;
                        }
                        if (memberPoint.ShortName == "Low")
                        {
                            // Unboxing with (double) requires a boxed Double; an int or float
                            // value throws and is caught below, so nothing is written.
                            rangeValue.Low = (double)memberPoint.Value;
                        }
                        else if (memberPoint.ShortName == "High")
                        {
                            rangeValue.High = (double)memberPoint.Value;
                        }
                        else
                        {
                            // Any other member name writes nothing.
                            return;
                        }
                        // The edited Range is set back as the parent's body before the write.
                        ParentDataPoint.ExtensionObject.Body = rangeValue;
                    }
                    catch
                    {
                        return;
                    }
                    // Sends the whole Range with the changed bound.
                    WriteNodeValue(point, memberPoint, range);
                }
            }
            return;
        }

        #endregion
    }
}
