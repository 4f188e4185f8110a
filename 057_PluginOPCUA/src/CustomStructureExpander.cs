/*
 * Flattens a server-defined structure received as an ExtensionObject into one child point per
 * field under the subscribed parent point, and writes edits to those children back into the
 * structure. The constructor resolves the node's type description and decides whether the
 * structure is an option set, meaning it has both a Value and a ValidBits field and CheckOptionSet
 * confirms it with reference names. OnNotification decodes a base64 binary body, then routes the
 * fields either through SetOptionSet, which splits them into one boolean per name, or straight to
 * SetDataPoints. SetDataPoints creates each child point once and caches its FieldValue in
 * m_fieldValues. DataPoint_OnChanged later edits that cache, or the option-set bytes through
 * ConvertOptionSet, re-encodes the parent body and calls WriteNodeValue. Writes therefore depend
 * on an earlier notification having set ParentDataPoint and filled the caches.
 */
using System;
using System.Xml;
using System.Linq;
using Opc.Ua;
using Opc.Ua.Client;
using System.Collections.Generic;
using Opc.Ua.Schema.Binary;
using Valrotia;
using System.Collections;

namespace Plugin_OPCUA
{
    /// <summary>
    /// 将结构体扩展展开为一层且可解析具有透明性的结构进行处理
    /// <para>eg: 解析后的结构体包括EUInformation，Range以及所有能够被识别为透明结构（FieldValue.SwitchValueSpecified == false）字段，并且能够作为独立于ParentDataPoint的DataPoint进行创建和通讯</para>
    /// </summary>
    public class CustomStructureExpander : DataPointExpander
    {
        #region Private Members

        /// <summary>
        /// Bit flags OR-ed into AccessRights in SetDataPoints: a node that is both readable and
        /// writeable ends with 1 | 2 = 3.
        /// </summary>
        private const int AccessRightReadable = 1;
        private const int AccessRightWriteable = 2;

        private TypeDescription m_type;
        /// <summary>
        /// Non-null only when the resolved description is a StructuredType; OnNotification decodes
        /// bodies only in that case.
        /// </summary>
        private StructuredType m_structuredType;
        /// <summary>
        /// Set by the constructor; SetOptionSet clears it for good when a decoded value lacks Value
        /// or ValidBits, so later notifications and writes take the plain field path.
        /// </summary>
        private bool m_isOptionSet;
        /// <summary>
        /// Held as object and cast to LocalizedText[] on use; entry i names bit i % 8 of byte i / 8
        /// in the Value bytes.
        /// </summary>
        private object m_referenceValues;
        /// <summary>
        /// Assigned only when the description is not a StructuredType; the as cast leaves it null
        /// for any other kind of description.
        /// </summary>
        private EnumeratedType m_enumeratedType;
        /// <summary>
        /// The non-null fields of the latest option-set decode, in decoded order; ConvertOptionSet
        /// edits its Value bytes in place and DataPoint_OnChanged encodes this whole list as the
        /// new body.
        /// </summary>
        private IList<FieldValue> m_optionSetFileds = new List<FieldValue>();

        #endregion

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
        public CustomStructureExpander(
            Session session, 
            NodeId nodeId,
            int valueRank,
            OpcUaBehaviorType writeBehaviorType,
            OpcUaClientThread parentThread,
            DataModel<ClientPoint> dataModel) :
            base(session, nodeId, valueRank, writeBehaviorType, parentThread, dataModel)
        {
            bool hasBinaryEncoding = false;
            bool hasValidBits = false;

            // If no description is found, m_structuredType stays null and OnNotification never
            // decodes a body for this node.
            if (ExtensionObjectUtils.FindTypeDescription(m_session, nodeId, out m_type))
            {
                m_structuredType = m_type as StructuredType;
                if (m_structuredType != null)
                {
                    // Both field names must be present before CheckOptionSet is asked to confirm
                    // the option set and fetch its names.
                    foreach (var item in m_structuredType.Field)
                    {
                        if (item.Name == "Value")
                        {
                            hasBinaryEncoding = true;
                        }
                        else if (item.Name == "ValidBits")
                        {
                            hasValidBits = true;
                        }
                    }
                    if ((hasBinaryEncoding) && (hasValidBits))
                    {
                        LocalizedText[] referenceValues = null;
                        // The connection's MaxRequestItemCount is passed on to bound the request;
                        // referenceValues receives the bit names used by SetOptionSet and
                        // ConvertOptionSet.
                        m_isOptionSet = ExtensionObjectUtils.CheckOptionSet(m_session, m_structuredType, parentThread.ConnectionConfig.MaxRequestItemCount, out referenceValues);
                        if (m_isOptionSet)
                        {
                            m_referenceValues = referenceValues;
                            return;
                        }
                    }
                }
                else
               { 
                    // Reached only when the description exists but is not structured.
                    m_enumeratedType = m_type as EnumeratedType;
                }
            }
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
                // Saved for DataPoint_OnChanged, which reads the parent's access levels and
                // replaces its ExtensionObject body.
                ParentDataPoint = parentPoint;

                // The value is rendered as XML so the encoding of its Body can be checked; only a
                // body whose xsi:type contains base64binary (compared case-insensitively) is
                // decoded, and any other body returns silently.
                var xmlResult = ExtensionObjectUtils.ConvertValueEx(m_session, exObj, m_type);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlResult.ToString());
                // Only the first Body element in document order is used.
                XmlNodeList xmlBodyList = xmlDoc.DocumentElement.GetElementsByTagName("Body");
                if (xmlBodyList.Count == 0)
                {
                    return;
                }
                XmlElement xmlBodyElement = (XmlElement)xmlBodyList.Item(0);
                string strType = xmlBodyElement.GetAttribute("xsi:type");

                // A Body without a type attribute is ignored, and all points keep their last
                // values.
                if (string.IsNullOrEmpty(strType))
                {
                    return; 
                }
                else if (!strType.ToLowerInvariant().Contains("base64binary"))
                {
                    //并非Base64Binary,暂不做处理
                    return; 
                }
                // Enumerated or unresolved types stop here, after the XML checks, so no child
                // points are made for them.
                if (m_structuredType != null)
                {
                    // decode body.
                    IList<FieldValue> exValues = ExDecoder.Decode(
                        m_session,
                        m_structuredType,
                        System.Convert.FromBase64String(xmlBodyElement.InnerText),
                        ExtensionObjectEncoding.Binary);
                    // A null decode result leaves every child point unchanged.
                    if (exValues == null)
                    {
                        return;
                    }

                    // save values.
                    if (m_isOptionSet)
                    {
                        // May downgrade to SetDataPoints if this value lacks either option-set
                        // field.
                        SetOptionSet(parentPoint, exValues);
                    }
                    else
                    {
                        // Each decoded field becomes its own child point.
                        SetDataPoints(parentPoint, exValues);
                    }
                }

            }
            catch (Exception ex)
            {
                // Malformed XML, bad base64 or decode errors are traced and swallowed, so a bad
                // notification leaves the previous values in place.
                Utils.Trace(Utils.TraceMasks.Error, "Failed to decode ExtensionObject. message={0}", ex.Message);
            }
        }
        /// <summary>
        /// Turns the two option-set byte arrays into one boolean field per reference name whose
        /// ValidBits bit is set. For example, ValidBits byte 0x05, Value byte 0x04 and names [A, B,
        /// C] give A = false (bit 0), skip B (bit 1 not valid), and C = true (bit 2).
        /// </summary>
        private void SetOptionSet(ClientPoint parentPoint, IList<FieldValue> exValues)
        {
            FieldValue validField = null;
            FieldValue rawField = null;

            // Refilled on every notification so the cache used for writes always matches the
            // latest decode; null entries are dropped.
            m_optionSetFileds.Clear();
            foreach (var item in exValues)
            {
                if (item != null)
                {
                    if (item.Name == "Value")
                    {
                        validField = item;
                    }
                    else if (item.Name == "ValidBits")
                    {
                        rawField = item;
                    }
                    m_optionSetFileds.Add(item);
                }
            }

            // Missing either field switches this expander permanently to plain field handling for
            // this and all later values.
            if ((validField == null) || (rawField == null))
            {
                m_isOptionSet = false;
                SetDataPoints(parentPoint, exValues);
                return;
            }

            var subFieldValues = new List<FieldValue>();

            // Both fields are cast to byte[]; a value of another type throws, and the exception is
            // caught in OnNotification.
            byte[] validValue = (byte[])rawField.Value;
            byte[] subValues = (byte[])validField.Value;

            // If the two arrays differ in length no points are updated, though m_optionSetFileds
            // has already been refreshed.
            if (validValue.Length == subValues.Length)
            {
                LocalizedText[] referenceValues = (LocalizedText[])m_referenceValues;

                int refIndex = 0;

                for (int row = 0; row < validValue.Length; row++)
                {
                    byte validBit = validValue[row];
                    byte subValue = subValues[row];

                    // Bits are read from least significant up, and refIndex keeps counting across
                    // bytes, so bit b of byte r maps to name r * 8 + b. Bits past the last name
                    // are ignored, and refIndex also advances for invalid bits so the positions
                    // stay aligned.
                    for (int bit = 0; bit < 8 && refIndex < referenceValues.Length; bit++, refIndex++)
                    {
                        if ((validBit & 0x01) == 0x01)
                        {
                            subFieldValues.Add(new FieldValue()
                            {
                                Name = referenceValues[refIndex].Text,
                                TypeName = new XmlQualifiedName("boolean"),
                                Value = ((subValue & 0x01) == 0x01) ? true: false,
                            });
                        }
                        // Shifts the next bit of both bytes into position 0 for the mask test.
                        validBit >>= 1;
                        subValue >>= 1;
                    }
                }
                // The synthesized fields are named by reference text, so each child's ShortName
                // can later be matched in ConvertOptionSet.
                SetDataPoints(parentPoint, subFieldValues);
            }         
        }
        /// <summary>
        /// Creates or updates one child point per decoded field and records the field in
        /// m_fieldValues, which the write path relies on.
        /// </summary>
        private void SetDataPoints(ClientPoint parentPoint, IList<FieldValue> exValues)
        {
            foreach (var item in exValues)
            {
                // Skips unnamed entries, array length fields (NoOf…), optional-field flags
                // (…Specified) and Reserved1, so none of them gets a point.
                if (item != null && item.Name != null && !item.Name.StartsWith("NoOf") && !item.Name.EndsWith("Specified") && !(item.Name == "Reserved1"))
                {
                    // create new data point for field.
                    ClientPoint memberPoint = m_parentThread.LookupOrCreatePoint(parentPoint.FullName + '.' + item.Name, null) as ClientPoint;

                    // Setup runs only the first time this expander sees the point; later
                    // notifications go straight to the value update.
                    if (!m_datapoints.ContainsKey(memberPoint.FullName))
                    {
                        // Links the point back to this expander and marks it as a structure field.
                        memberPoint.Expander = this;
                        memberPoint.IsStructureField = true;
                        // set data point attributes.
                        memberPoint.Node = parentPoint.Node;
                        // The child shares the parent's node id and access levels, so a write
                        // targets the whole structure node, not a separate node.
                        memberPoint.NodeId = parentPoint.NodeId;
                        memberPoint.AccessLevels = parentPoint.AccessLevels;

                        // determine the access rights.
                        memberPoint.AccessRights = 0;

                        // CurrentRead maps to AccessRightReadable and CurrentWrite to
                        // AccessRightWriteable.
                        if ((memberPoint.AccessLevels & AccessLevels.CurrentRead) != 0)
                        {
                            memberPoint.AccessRights |= AccessRightReadable;
                        }

                        if ((memberPoint.AccessLevels & AccessLevels.CurrentWrite) != 0)
                        {
                            memberPoint.AccessRights |= AccessRightWriteable;
                        }

                        memberPoint.BuiltInType = BuiltInType.Variant;
                        // The Variant set just above is replaced at once by the type derived from
                        // the field; the map and canonical type both follow from it.
                        memberPoint.BuiltInType = ExtensionObjectUtils.GetBuiltInType(item);
                        memberPoint.BuiltInTypeMap = memberPoint.BuiltInType;
                        memberPoint.CanonicalType = OpcUaUtils.BuiltinTypeToCanonicalType(memberPoint.BuiltInType);

                        // Array-valued fields get the Array flag added to their scalar canonical
                        // type.
                        if (item.Value != null && item.Value.GetType().IsArray)
                        {
                            memberPoint.CanonicalType |= Valrotia.CanonicalType.Array;
                        }

                        memberPoint.NativeType = ExtensionObjectUtils.GetNativeType(item);

                        // The child refers to the parent's ExtensionObject.
                        memberPoint.ExtensionObject = parentPoint.ExtensionObject;
                        // add member/child datapoints.
                        m_datapoints.Add(memberPoint.FullName, memberPoint);

                        // add member datapoints to data model.
                        m_dataModel.AddProperty(memberPoint, parentPoint);

                        // polulate data model.
                        IsPendingModels = true;
                    }
                    else
                    {
                        // Only for points that already exist: a field with a switch value is
                        // skipped when IsEnableFieldValue reports it disabled, so the point keeps
                        // its last value.
                        if (item.SwitchValueSpecified)
                        {
                            if (!FieldValue.IsEnableFieldValue(item, exValues))
                            {
                                continue;
                            }
                        }
                    }
                    // push down value.
                    if (memberPoint.BuiltInType != BuiltInType.Guid)
                    {
                        // Non-Guid values are stored as decoded.
                        memberPoint.Value = item.Value;
                    }
                    else
                    {
                        // Guids are stored as strings, and a null Guid as the empty string.
                        memberPoint.Value = item.Value == null ? "" : item.Value.ToString();
                    }
                    // Indexed by full name; DataPoint_OnChanged edits this entry and re-encodes
                    // all cached fields. In option-set mode these are the synthesized boolean
                    // fields, not the raw bytes.
                    m_fieldValues[memberPoint.FullName] = item;

               }
            }
       }
        /// <summary>
        /// Sets or clears the bit named by the point's ShortName in the cached Value bytes. For
        /// name index 10: row 10 / 8 = 1 and shift 10 % 8 = 2, so true ORs subValues[1] with 0x04
        /// and false ANDs it with 0xFB. It returns true whenever a Value field exists, even if no
        /// name matched and the bytes are unchanged.
        /// </summary>
        private bool ConvertOptionSet(ClientPoint point)
        {
            bool hasResult = false;

            FieldValue validField = null;
            byte[] subValues;
            LocalizedText[] referenceValues;
            byte subValue;
            byte validBit;

            foreach (var item in m_optionSetFileds)
            {
                // Takes the first non-null field named Value from the last option-set decode.
                if (item != null && item.Name == "Value")
                {
                    validField = item;
                    break;
                }
            }

            // Without a Value field the method returns false and DataPoint_OnChanged abandons the
            // write.
            if (validField == null)
            {
                return hasResult;
            }

            subValues = (byte[])validField.Value;
            referenceValues = (LocalizedText[])m_referenceValues;
            subValue = 0x01;
            // validBit here is the count of bits per byte, used as divisor and modulus; subValue
            // 0x01 is the mask that gets shifted.
            validBit = 0x08;
            int validRow = 0;

            for (int index = 0; index < referenceValues.Length; index++)
            {
                // Names are matched by exact text, and the first match wins.
                if (referenceValues[index].Text == point.ShortName)
                {
                    validRow = index / validBit;
                    // The (bool) unboxing throws for a non-boolean value, and DataPoint_OnChanged
                    // catches that and skips the write.
                    if ((bool)point.Value)
                    {
                        subValue = (byte)(0xff & subValue << (index % validBit));
                        subValues[validRow] = (byte)(subValues[validRow] | subValue);
                    }
                    else
                    {
                        subValue = (byte)(0xff & ~(subValue << (index % validBit)));
                        subValues[validRow] = (byte)(subValues[validRow] & subValue);
                    }
                    break;
                }
            }

            // The array was edited in place; it is assigned back to the same field.
            validField.Value = subValues;
            return hasResult = true;
        }

        #endregion

        #region DataPoint_OnChanged for DataPoint

        /// <summary>
        /// Handles a change on a child point: a config change moves the point's value, timestamp
        /// and quality to the point now registered under its name, and any other change is encoded
        /// into the parent structure and written to the server.
        /// </summary>
        protected override void DataPoint_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
        {
            ClientPoint memberPoint = point as ClientPoint;
            if (flags.HasFlag(ChangeFlags.OnConfigChanged))
            {
                // If lookup by name yields a different instance, the value, timestamp and quality
                // are copied over so the replacement does not start empty.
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
                    // Read-only fields never reach the encoding step.
                    return;
                }

                // push value down to the ua server.
                // never write to the server if the UserSetOnly flag is set. 
                if (!flags.HasFlag(ChangeFlags.UserSetOnly))
                {
                    // The parent's access levels are checked as well before writing; a failure is
                    // only logged at stack-trace level.
                    if ((ParentDataPoint.AccessLevels & AccessLevels.CurrentWrite) == 0)
                    {
                        Utils.Trace(Utils.TraceMasks.StackTrace, "UA Client: UA Server node is not writable. PointName={0}, NodeId={1}", (string.IsNullOrEmpty(memberPoint.FullName)) ? memberPoint.ShortName : memberPoint.FullName, (memberPoint.NodeId == null) ? "null" : memberPoint.NodeId.ToString());
                        return;
                    }

                    // exit if field not found.
                    if (!m_fieldValues.ContainsKey(memberPoint.FullName))
                    {
                        // Only fields recorded by SetDataPoints can be written back.
                        return;
                    }

                    // Stays the default range unless the array conversion below produces one.
                    NumericRange range = new NumericRange();

                    // convert the arrays and write to server.
                    try
                    {
                        // A null value writes nothing.
                        if (memberPoint.Value != null)
                        {
                            if (m_isOptionSet)
                            {
                                // Flips the named bit in the cached raw fields, then encodes the
                                // whole list, ValidBits included, as the new binary body.
                                if (ConvertOptionSet(memberPoint))
                                {
                                    ParentDataPoint.ExtensionObject.Body = ExEncoder.Encode(new BinaryEncoder(ServiceMessageContext.GlobalContext), m_optionSetFileds);
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // ValueRank 1 takes the one-dimensional array conversion, which
                                // also yields the range; any other rank uses scalar conversion.
                                if (memberPoint.ValueRank == 1)
                                {
                                    m_fieldValues[memberPoint.FullName].Value = OpcUaClientThread.ConvertArrayValue(memberPoint, out range);
                                }
                                else
                                {
                                    m_fieldValues[memberPoint.FullName].Value = m_parentThread.ConvertValue(memberPoint);
                                }
                                // All cached field values are encoded together, so one changed
                                // member rewrites the entire structure body.
                                ParentDataPoint.ExtensionObject.Body = ExEncoder.Encode(new BinaryEncoder(ServiceMessageContext.GlobalContext), new List<FieldValue>(m_fieldValues.Values));
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    catch
                    {
                        // Any conversion or encoding error abandons the write silently.
                        return;
                    }
                    // Runs only after the parent body has been replaced.
                    WriteNodeValue(point, memberPoint, range);
                }
            }
            return;
        }

        #endregion
    }
}
