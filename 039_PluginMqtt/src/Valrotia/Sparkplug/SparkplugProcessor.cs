/*
 * Converts data points and Sparkplug node/device definitions into Sparkplug B protobuf payloads
 * and MQTT messages, and leaves delivery to whoever subscribes to OnEventPublish. Changed points
 * collect in PendingDataChanges and are drained by BuildDataChangeMessages, whose payload format
 * the subclass supplies through the abstract overload. For births, NodesToPayload and
 * DevicesToPayload clone each item's definition metrics into a stored definition.
 * UpdatePayloadMetrics then overwrites their values from Owner.ReadPoints, and the result is
 * serialized onto NBIRTH and DBIRTH topics. SparkplugDomain and SparkplugPointPrefix derive point
 * names from TopicPrefix, SparkplugPrefix and NameProcessing, while SetMetricValue maps each
 * point's variant type to a Sparkplug datatype and value field.
 */
using Google.Protobuf;
using Org.Eclipse.Tahu.Protobuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types.DataSet.Types;
using Plugin_Mqtt;
using MQTTnet;

namespace Valrotia.Sparkplug
{
    public abstract partial class SparkplugProcessor : IDisposable
    {
        /// <summary>
        /// Rolling counter advanced by NextBirthSequence; it starts at 0, so the first value handed
        /// out is 1.
        /// </summary>
        ulong BirthSequenceNumber;

        // Accumulation of data changes for output block
        protected MqttPointWriteBuffer WriteBuffer;
        public MqttNameProcessing NameProcessing { get; set; }
        public string TopicPrefix { get; set; }
        protected ThreadClass Owner { get; set; }
        public bool ClientIsAuthoritative { get; set; }
        public event EventHandler<MqttApplicationMessage> OnEventPublish;
        public PointRegistrar Registrar { get; set; }
        public bool IsReadOnly { get; set; }
        public string ApplicationId { get; set; }
        public bool IsEonDevice { get; set; }
        public bool IsPrimaryApplication { get; set; }
        public bool IsNonPrimaryApplication { get; set; }
        public bool IsSmartBroker { get; set; }
        public string EonGroupName { get; set; }
        public string EonNodeName { get; set; }
        /// <summary>
        /// Filled by AddPendingDataChange and emptied by the parameterless BuildDataChangeMessages
        /// overload or by ClearPendingDataChanges.
        /// </summary>
        public List<DataPoint> PendingDataChanges { get; set; }
        public SparkplugNode MySparkplugNode { get; set; }

        /// <summary>
        /// Domain part of point names. A TopicPrefix ending in a colon wins with the colon
        /// stripped, e.g. "Plant:" gives "Plant". Otherwise an enabled, non-empty
        /// NameProcessing.PrefixDomain is used, falling back to TopicPrefix.
        /// </summary>
        public string SparkplugDomain
        {
            get {
                string s;
                if(!string.IsNullOrWhiteSpace(TopicPrefix) && TopicPrefix.EndsWith(":"))
                {
                    s = TopicPrefix.Substring(0, TopicPrefix.Length - 1);
                } else
                {
                    if (!NameProcessing.UsePrefixDomain || string.IsNullOrEmpty(NameProcessing.PrefixDomain))
                    {
                        // Throws only when neither the prefix domain nor TopicPrefix supplies a
                        // value; a whitespace-only TopicPrefix passes this check and is returned
                        // as is.
                        if (string.IsNullOrEmpty(TopicPrefix)) throw new InvalidDataException("At least one of broker data domain or Sparkplug data point prefix must be defined");
                    }
                    s = NameProcessing.UsePrefixDomain && !string.IsNullOrEmpty(NameProcessing.PrefixDomain) 
                            ? NameProcessing.PrefixDomain : TopicPrefix;
                }
                return s;
            }
        }

        public string SparkplugPrefix { get; set; }
        public string ApplicationStateTopic => "STATE/" + ApplicationId;
        /// <summary>
        /// MQTT multi-level wildcard that matches every application state topic, including
        /// ApplicationStateTopic.
        /// </summary>
        public string ApplicationStatePattern => "STATE/#";

        /// <summary>
        /// Name prefix for Sparkplug data points. With PrefixDomain "D" and SparkplugPrefix "sp" it
        /// yields "D:sp."; with no prefix domain and SparkplugPrefix "sp" it yields "sp:"; with
        /// only TopicPrefix "Plant" it yields "Plant:".
        /// </summary>
        public string SparkplugPointPrefix
        {
            get {
                // Sparkplug prefix will already be a fully formed domain prefix
                if (!string.IsNullOrWhiteSpace(TopicPrefix) && TopicPrefix.EndsWith(":")) return TopicPrefix;

                // Inside a prefix domain, the Sparkplug or topic prefix becomes a dot-terminated
                // first name segment rather than the domain.
                if (NameProcessing.UsePrefixDomain && !string.IsNullOrEmpty(NameProcessing.PrefixDomain))
                {
                    if(!string.IsNullOrEmpty(SparkplugPrefix)) return NameProcessing.PrefixDomain + ":" + SparkplugPrefix + ".";
                    if (!string.IsNullOrEmpty(TopicPrefix)) return NameProcessing.PrefixDomain + ":" + TopicPrefix + ".";
                    return NameProcessing.PrefixDomain + ":";
                }

                // Without a prefix domain, the Sparkplug prefix (else TopicPrefix) is itself the
                // domain; an empty TopicPrefix here yields just ":".
                if(!string.IsNullOrEmpty(SparkplugPrefix)) return SparkplugPrefix + ":";
                return TopicPrefix + ":";
            }
        }

        public Dictionary<string, SparkplugMetric> PointMetrics = new Dictionary<string, SparkplugMetric>();

        /// <summary>
        /// Read once by the constructor, after the initializer has already run, so the buffer is
        /// created with 100 ms and later assignments do not reach it.
        /// </summary>
        public int WriteBufferAccumulationMs { get; set; } = 100;

        public SparkplugProcessor(ThreadClass owner)
        {
            Owner = owner;
            WriteBuffer = new MqttPointWriteBuffer(owner, WriteBufferAccumulationMs);
            PendingDataChanges = new List<DataPoint>();
        }

        /// <summary>
        /// The format string is first embedded as an argument, so its placeholders survive, and is
        /// then formatted with args; literal braces in format must be doubled.
        /// </summary>
        protected virtual void Log(LogLevel level, string format, params object[] args)
        {
            format = string.Format("[Sparkplug] {0}", format);
            var logMessage = string.Format(format, args);
            Owner.DataHubLog(LogFacility.Protocol, level, logMessage);
        }

        public void AddPendingDataChange(DataPoint point)
        {
            PendingDataChanges.Add(point);
        }

        public void ClearPendingDataChanges()
        {
            PendingDataChanges.Clear();
        }

        public abstract IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, IEnumerable<DataPoint> points, bool isHistorical = false);

        /// <summary>
        /// Drains the pending list: the abstract overload receives PendingDataChanges itself, and
        /// the list is cleared as soon as that call returns.
        /// </summary>
        public IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, bool isHistorical = false)
        {
            var messages = BuildDataChangeMessages(node, PendingDataChanges, isHistorical);
            ClearPendingDataChanges();
            return messages;
        }

        /// <summary>
        /// Base implementations do nothing; subclasses override them.
        /// </summary>
        public virtual void DropAllNodePoints(IEnumerable<SparkplugNode> nodes)
        {
        }

        public virtual void DropAllNodePoints()
        {
        }

        /// <summary>
        /// Wraps the bytes in an MqttApplicationMessage without setting QoS and hands it to the
        /// event; nothing is sent from here.
        /// </summary>
        protected void Publish(string topic, Byte[] message, bool retain)
        {
            var appMsg = new MqttApplicationMessage
            {
                Payload = message,
                Retain = retain,
                Topic = topic,
            };
            Publish(appMsg);
        }

        protected void Publish(MqttApplicationMessage appMsg)
        {
            // With no subscriber, the message is silently discarded.
            OnEventPublish?.Invoke(this, appMsg);
        }

        /// <summary>
        /// Pushes each prepared message through OnEventPublish in order.
        /// </summary>
        public void SendMqttMessages(IEnumerable<MqttApplicationMessage> messages)
        {
            foreach (var message in messages)
            {
                Publish(message);
            }
        }

        /// <summary>
        /// Converts an OLE Automation date to Sparkplug's millisecond epoch time. The Unix time
        /// from WindowsTimeToUnixTime is scaled by 1000 and truncated, and results at or before the
        /// epoch become 0.
        /// </summary>
        public UInt64 JsonTime(double windowsTime)
        {
            var dt = DataPoint.WindowsTimeToUnixTime(windowsTime);
            return (ulong)(dt > 0 ? dt * 1000 : 0);
        }

        public UInt64 JsonTime(DateTime utcTime)
        {
            // Unspecified kind is taken as UTC rather than local time; Local values are shifted to
            // UTC before conversion to an OLE date.
            if (utcTime.Kind == DateTimeKind.Unspecified)
                utcTime = DateTime.SpecifyKind(utcTime, DateTimeKind.Utc);
            return JsonTime(utcTime.ToUniversalTime().ToOADate());
        }

        /// <summary>
        /// Packs an array into a one-column DataSet named "value", with one row per element and the
        /// column type taken from the element type. A null array yields an empty DataSet with no
        /// columns; a non-array throws on the cast.
        /// </summary>
        private DataSet DataSetValueFromArray(object arrayValue, VariantType canonicalType)
        {
            var d = new DataSet();
            // Strips the array flag so the switch sees the element type, e.g. VT_ARRAY|VT_I4
            // becomes VT_I4.
            canonicalType &= ~VariantType.VT_ARRAY;
            var arr = (Array)arrayValue;
            if (arr != null)
            {
                d.NumOfColumns = 1;
                d.Types_.Add((uint)SparkplugItem.VariantTypeToSparkplugType(canonicalType));
                d.Columns.Add("value");
                foreach (var item in arr)
                {
                    var r = new Row();
                    var e = new DataSetValue();
                    // Bool, float and double elements are unboxed directly, so they must already
                    // be of that exact CLR type. Element types not listed leave the cell empty,
                    // but the row is still added.
                    switch (canonicalType)
                    {
                        case VariantType.VT_BOOL:
                            e.BooleanValue = (bool)item;
                            break;
                        case VariantType.VT_BSTR:
                            e.StringValue = string.IsNullOrEmpty(item as string) ? "" : item as string;
                            break;
                        case VariantType.VT_I2:
                        case VariantType.VT_I4:
                        case VariantType.VT_I1:
                        case VariantType.VT_INT:
                            // Signed values keep their two's-complement bits, e.g. -1 is stored as
                            // 4294967295.
                            e.IntValue = (uint)Convert.ToInt32(item);
                            break;
                        case VariantType.VT_U1:
                        case VariantType.VT_U2:
                        case VariantType.VT_U4:
                        case VariantType.VT_UINT:
                            e.IntValue = (uint)Convert.ToUInt32(item);
                            break;
                        case VariantType.VT_I8:
                            e.LongValue = (ulong)Convert.ToInt64(item);
                            break;
                        case VariantType.VT_U8:
                            e.LongValue = (ulong)Convert.ToUInt64(item);
                            break;
                        case VariantType.VT_R4:
                            e.FloatValue = (float)item;
                            break;
                        case VariantType.VT_R8:
                        case VariantType.VT_CY:
                            e.DoubleValue = (double)item;
                            break;
                        case VariantType.VT_DATE:
                            // Non-DateTime items in a date array leave the cell empty.
                            if (item is DateTime)
                            {
                                var dt = (DateTime)(item);
                                e.LongValue = JsonTime(dt);
                            }
                            break;
                    }
                    r.Elements.Add(e);
                    d.Rows.Add(r);
                }
            }
            return d;
        }

        /// <summary>
        /// Fills a protobuf metric's value field and datatype from a point. The datatype comes from
        /// the canonical type, then the current type, then the point's base value type, each tried
        /// only while the previous one gave Unknown.
        /// </summary>
        protected void SetMetricValue(Payload.Types.Metric metric, DataPoint point)
        {
            var varType = (VariantType)point.CanonicalType;

            uint dataType = GetDataType((VariantType)(point.CanonicalType));
            if(dataType == (uint)SparkplugType.Unknown)
            {
                dataType = GetDataType((VariantType)(point.CurrentType));
            }
            if(dataType == (uint)SparkplugType.Unknown)
            {
                dataType = (uint)SparkplugItem.PointBaseTypeToSparkplugType(((DataPointBase)point).ValueType);
            }

            metric.IsNull = false;
            // Arrays become a DataSet whatever GetDataType returned, since it reports String for
            // arrays.
            if ((varType & VariantType.VT_ARRAY) != 0)
            {
                dataType = (uint)SparkplugType.DataSet;
                metric.DatasetValue = DataSetValueFromArray(point.Value, varType);
            }
            else 
            {
                // A null value routes to the default branch. Otherwise the variant type is rebuilt
                // from the chosen Sparkplug type, so the value field written matches the datatype
                // sent.
                if (point.Value == null)
                    varType = VariantType.VT_EMPTY;
                else
                    varType = SparkplugItem.SparkplugTypeToVariantType((SparkplugType)(byte)dataType);
                switch (varType)
                {
                    case VariantType.VT_I2:
                    case VariantType.VT_I4:
                    case VariantType.VT_I1:
                    case VariantType.VT_U1:
                    case VariantType.VT_U2:
                    case VariantType.VT_U4:
                    case VariantType.VT_INT:
                    case VariantType.VT_UINT:
                        // All 32-bit and smaller integers go out through IntVal cast to uint,
                        // keeping the bit pattern of negatives.
                        metric.IntValue = (uint)point.IntVal;
                        break;
                    case VariantType.VT_I8:
                    case VariantType.VT_U8:
                        metric.LongValue = (ulong)point.IntVal;
                        break;
                    case VariantType.VT_BOOL:
                        metric.BooleanValue = point.IntVal != 0;
                        break;
                    case VariantType.VT_BLOB:
                        // A blob's string value must be Base64, or FromBase64 throws.
                        metric.BytesValue = ByteString.FromBase64(point.StrVal);
                        break;
                    case VariantType.VT_BSTR:
                        metric.StringValue = point.StrVal;
                        break;
                    case VariantType.VT_DATE:
                        // A value that is not a DateTime is sent as JsonTime of OLE date 0.
                        double oadate = 0;
                        if (point.Value is DateTime)
                        {
                            oadate = ((DateTime)(point.Value)).ToOADate();
                        }
                        metric.LongValue = JsonTime(oadate);
                        break;
                    case VariantType.VT_R8:
                    case VariantType.VT_CY:
                        metric.DoubleValue = point.DblVal;
                        break;
                    case VariantType.VT_R4:
                        metric.FloatValue = Convert.ToSingle(point.DblVal);
                        break;
                    // Reached for null values and for types the switch doesn't list. The value is
                    // taken by the point's base type and the datatype is overridden to match;
                    // other base types leave the value unset.
                    default:
                        switch (point.ValueType)
                        {
                            case PointType.Int:
                                // Both branches store the same bits and only the declared datatype
                                // differs, e.g. -5 goes out as Int64 and 5 as UInt64.
                                if (((DataPointBase)point).IntVal < 0)
                                {
                                    metric.LongValue = (ulong)point.IntVal;
                                    dataType = (uint)SparkplugType.Int64;
                                }
                                else
                                {
                                    metric.LongValue = (ulong)point.IntVal;
                                    dataType = (uint)SparkplugType.UInt64;
                                }
                                break;
                            case PointType.Float:
                                metric.DoubleValue = point.DblVal;
                                dataType = (uint)SparkplugType.Double;
                                break;
                            case PointType.String:
                                metric.StringValue = point.StrVal;
                                dataType = (uint)SparkplugType.String;
                                break;
                            // Object points are flagged null with datatype Unknown.
                            case PointType.Object:
                                metric.IsNull = true;
                                dataType = (uint)SparkplugType.Unknown;
                                break;
                        }
                        break;
                }
            }
            metric.Timestamp = JsonTime(point.Timestamp);
            // Assigned last so the default-branch overrides take effect.
            metric.Datatype = dataType;
        }

        /// <summary>
        /// Counts 1, 2, … 255, then wraps to 0.
        /// </summary>
        protected UInt64 NextBirthSequence()
        {
            BirthSequenceNumber = (BirthSequenceNumber + 1) % 256;
            return BirthSequenceNumber;
        }

        protected uint GetDataType(VariantType canonicalType)
        {
            // Arrays report String here; SetMetricValue replaces this with DataSet.
            if ((canonicalType & VariantType.VT_ARRAY) != 0)
                return (uint)SparkplugType.String;

            switch (canonicalType)
            {
                case VariantType.VT_BOOL:
                    return (uint)SparkplugType.Boolean;
                case VariantType.VT_BSTR:
                    return (uint)SparkplugType.String;
                case VariantType.VT_CY:
                    return (uint)SparkplugType.Double;
                case VariantType.VT_DATE:
                    return (uint)SparkplugType.DateTime;
                case VariantType.VT_DECIMAL:
                    return (uint)SparkplugType.Int64;
                // Unknown is what makes SetMetricValue fall back to the current and base types.
                case VariantType.VT_EMPTY:
                    return (uint)SparkplugType.Unknown;
                case VariantType.VT_HRESULT:
                    return (uint)SparkplugType.Int64;
                case VariantType.VT_I1:
                    return (uint)SparkplugType.Int8;
                case VariantType.VT_I2:
                    return (uint)SparkplugType.Int16;
                case VariantType.VT_I4:
                    return (uint)SparkplugType.Int32;
                case VariantType.VT_I8:
                    return (uint)SparkplugType.Int64;
                case VariantType.VT_INT:
                    return (uint)SparkplugType.Int32;
                case VariantType.VT_R4:
                    return (uint)SparkplugType.Float;
                case VariantType.VT_R8:
                    return (uint)SparkplugType.Double;
                case VariantType.VT_U1:
                    return (uint)SparkplugType.UInt8;
                case VariantType.VT_U2:
                    return (uint)SparkplugType.UInt16;
                case VariantType.VT_U4:
                    return (uint)SparkplugType.UInt32;
                case VariantType.VT_U8:
                    return (uint)SparkplugType.UInt64;
                case VariantType.VT_UINT:
                    return (uint)SparkplugType.UInt32;
            }
            // Any variant type not listed, including blobs, is reported as String.
            return (uint)SparkplugType.String;
        }

        //
        // Setup node/device birth/death messages
        //
        public IEnumerable<MqttApplicationMessage> BuildNodeAndDeviceBirthMessages(IEnumerable<SparkplugNode> spNodes)
        {
            // Nodes are materialized once so each payload at index idx lines up with its node,
            // since NodesToPayload returns definitions in input order. Messages come out as each
            // node's NBIRTH followed by its DBIRTHs.
            var nodeArray = spNodes.ToArray();
            var payloads = NodesToPayload(nodeArray).ToArray();
            var messages = new List<MqttApplicationMessage>();

            for (int idx = 0; idx < payloads.Length; idx++)
            {
                var p = payloads[idx];
                var spNode = nodeArray[idx];

                // Configured EoN group and node names override each node's own names.
                string GroupName = !string.IsNullOrEmpty(EonGroupName) ? EonGroupName : spNode.GroupName;
                string NodeName = !string.IsNullOrEmpty(EonNodeName) ? EonNodeName : spNode.Name;

                // Overwrites the cloned definition values with current point values before
                // serialization.
                UpdatePayloadMetrics(p, spNode);

                // Node births carry Seq 0 and reset the node's counter, so the device births after
                // it take their Seq from that counter.
                p.Seq = 0;
                p.Timestamp = (ulong)(DataPointBase.WindowsTimeToUnixTime(DateTimeHelper.ToOADatePrecise(DateTime.UtcNow)) * 1000);
                spNode.ResetSyntheticSequenceNumber(0);
                var buffer = p.ToByteArray();
                var topic = "spBv1.0/" + GroupName + "/NBIRTH/" + NodeName;
                var qos = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce; //0 QOS is "No guarantee of delivery". Spec says birth should use at least level 1.

                var message = new MqttApplicationMessageBuilder()
                    .WithPayload(buffer)
                    .WithQualityOfServiceLevel(qos)
                    .WithRetainFlag(false)
                    .WithTopic(topic)
                    .Build();
                messages.Add(message);

                var devices = spNode.Devices.Values.ToArray();
                // Device definitions are rebuilt here in the order of the devices array, so each
                // payload pairs with the device at the same index.
                var payloadDevices = DevicesToPayload(devices).ToArray();
                for (int didx = 0; didx < payloadDevices.Length; didx++)
                {
                    var pd = payloadDevices[didx];
                    var spDevice = devices[didx];
                    UpdatePayloadMetrics(pd, spDevice);

                    pd.Seq = spNode.IncrementSyntheticSequence();
                    // All device births share the node birth's timestamp.
                    pd.Timestamp = p.Timestamp;

                    buffer = pd.ToByteArray();
                    topic = "spBv1.0/" + GroupName + "/DBIRTH/" + NodeName + "/" + spDevice.DeviceName;
                    qos = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce; //0 QOS is "No guarantee of delivery". Spec says birth should use at least level 1.

                    message = new MqttApplicationMessageBuilder()
                        .WithPayload(buffer)
                        .WithQualityOfServiceLevel(qos)
                        .WithRetainFlag(false)
                        .WithTopic(topic)
                        .Build();
                    messages.Add(message);
                }
            }

            return messages.ToArray();
        }


        //
        // Setup node/device birth/death messages
        //
        public IEnumerable<MqttApplicationMessage> BuildEonNodeDeathMessages(IEnumerable<SparkplugNode> spNodes)
        {
            // The payloads are used only for their count, and rebuilding them refreshes each
            // node's definition as a side effect; every death carries a fresh payload holding just
            // bdSeq.
            var payloads = NodesToPayload(spNodes).ToArray();
            var messages = new List<MqttApplicationMessage>();

            for (int idx = 0; idx < payloads.Length; idx++)
            {
                Payload p = new Payload();
                var spNode = spNodes.ElementAt(idx);
                // bdSeq is advanced before it is written, so the death reports the incremented
                // value.
                spNode.IncrementBdSeq();
                p.Timestamp = JsonTime(DateTime.UtcNow);
                p.Seq = 0;
                p.Metrics.Add(new Payload.Types.Metric { Name = "bdSeq", Datatype = (uint)SparkplugType.Int64, LongValue = (ulong)spNode.BirthSequenceNumber });

                string GroupName = string.IsNullOrEmpty(EonGroupName) ? spNode.GroupName : EonGroupName;
                // The node name falls back to the node's NodeName property.
                string NodeName = string.IsNullOrEmpty(EonNodeName) ? spNode.NodeName : EonNodeName;

                var buffer = p.ToByteArray();
                var topic = "spBv1.0/" + GroupName + "/NDEATH/" + NodeName;
                var qos = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce; //0 QOS is "No guarantee of delivery". Spec says birth should use at least level 1.

                var message = new MqttApplicationMessageBuilder()
                    .WithPayload(buffer)
                    .WithQualityOfServiceLevel(qos)
                    .WithRetainFlag(false)
                    .WithTopic(topic)
                    .Build();
                messages.Add(message);
            }

            return messages;
        }

        /// <summary>
        /// Indexes definitions and payload metrics by name, where a duplicate name makes Add throw.
        /// It reads every non-bdSeq definition metric's point in one ReadPoints call, then
        /// overwrites the datatype and value of each payload metric that has both a definition and
        /// a returned point. Metrics without a match keep their cloned values.
        /// </summary>
        protected void UpdatePayloadMetrics(Payload node, SparkplugItem spNode)
        {
            var metricDefinitions = new Dictionary<string, SparkplugMetric>();
            var payloadMetrics = new Dictionary<string, Payload.Types.Metric>();
            var points = new Dictionary<string, DataPoint>();

            foreach (var m in spNode.DefinitionMetrics)
            {
                metricDefinitions.Add(m.Name, m);
            }
            foreach (var m in node.Metrics)
            {
                payloadMetrics.Add(m.Name, m);
            }

            // bdSeq is left out of the read so it keeps the value already in the payload.
            var metricNames = spNode.DefinitionMetrics
                .Where(y => y.Name != "bdSeq")
                .Select(x => x.GetPointName(SparkplugDomain)).ToArray();
            var dataPoints = Owner.ReadPoints(metricNames, true);
            // A null read leaves all metrics as cloned from the definition.
            if (dataPoints == null)
            {
                Log(LogLevel.Warning, "{0}: Sparkplug EoN definition contains no metrics", spNode.Name);
                return;
            }
            foreach (var p in dataPoints)
            {
                points.Add(p.FullName, p);
            }

            foreach (var m in payloadMetrics.Keys)
            {
                SparkplugMetric metric;
                if (metricDefinitions.TryGetValue(m, out metric))
                {
                    DataPoint pd;
                    if (points.TryGetValue(metric.GetPointName(SparkplugDomain), out pd))
                    {
                        payloadMetrics[m].Datatype = GetDataType((VariantType)(pd.CanonicalType));
                        SetMetricValue(payloadMetrics[m], pd);
                    }
                }
            }
        }

        /// <summary>
        /// For each node, clones every definition metric into a new payload, rebuilds its devices'
        /// definitions and stores the payload as the node definition. Protobuf Clone is deep, so
        /// later edits to the payload leave the definition metrics untouched. Returns each node's
        /// Definition in input order, or an empty list for null.
        /// </summary>
        public List<Payload> NodesToPayload(IEnumerable<SparkplugNode> nodes)
        {
            if (nodes == null) return new List<Payload>();
            foreach (var node in nodes)
            {
                var p = new Payload();
                foreach (var m in node.DefinitionMetrics)
                {
                    // This is a fully fledged payload metric, now including any data quality/value
                    var metric = m.Metric.Clone();

                    // Append this metric to the definition
                    p.Metrics.Add(metric);
                }

                // The return value is discarded; the call refreshes each device's stored
                // definition.
                DevicesToPayload(node.Devices.Values);

                // Save the (now fully data populated) node definition
                node.SetDefinition(p, false);
            }

            return nodes.Select(x => x.Definition).ToList();
        }

        /// <summary>
        /// Device counterpart of NodesToPayload, with no null check on devices; the list follows
        /// the order of the given sequence.
        /// </summary>
        public List<Payload> DevicesToPayload(IEnumerable<SparkplugDevice> devices)
        {
            foreach (var device in devices)
            {
                var p = new Payload();
                foreach (var m in device.DefinitionMetrics)
                {
                    // This is a fully fledged payload metric, now including any data quality/value
                    var metric = m.Metric.Clone();

                    // Append this metric to the definition
                    p.Metrics.Add(metric);
                }

                // Save the (now fully data populated) node definition
                device.SetDefinition(p, false);
            }

            return devices.Select(x => x.Definition).ToList();
        }

        /// <summary>
        /// Disposes the write buffer once; nulling it makes later calls no-ops.
        /// </summary>
        public void Dispose()
        {
            if (WriteBuffer != null)
            {
                WriteBuffer.Dispose();
                WriteBuffer = null;
            }
        }
    }
}
