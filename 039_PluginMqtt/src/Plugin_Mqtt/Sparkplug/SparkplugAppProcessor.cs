/*
 * Acts as a Sparkplug B host application over MQTT: incoming messages are split by topic, births
 * create or redefine nodes and devices and register their points, data messages update point
 * values, and deaths drop points and mark them Not Connected. SparkplugClients maps each node's
 * unique name to the client that sent its NBIRTH, and message handling, write lookups and
 * disconnection all resolve nodes through it. In smart broker mode, NCMD/DCMD writes are recorded
 * in PointWrites and cleared when a data message for the same point arrives. A one-second timer
 * hands a check to the owner thread, which disconnects nodes whose writes stay unconfirmed past
 * WriteTimeout. Outbound, changed data points become NCMD/DCMD payloads, and a primary application
 * publishes retained ONLINE/OFFLINE state messages.
 */
using Valrotia;
using Valrotia.Sparkplug;
using Google.Protobuf;
using MQTTnet;
using Org.Eclipse.Tahu.Protobuf;
using Plugin_Mqtt.Mosquitto;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Plugin_Mqtt.Sparkplug
{
    /// <summary>
    /// Processes Sparkplug traffic on behalf of an owning thread and builds the outbound command,
    /// state and birth messages.
    /// </summary>
    public class SparkplugAppProcessor : SparkplugProcessor, ISparkplugProcessor, IDisposable
    {
        public bool SendBirthMessages { get; set; }
        /// <summary>
        /// Seconds a recorded write may stay unconfirmed before DropFailedWrites disconnects its
        /// node; converted with TimeSpan.FromSeconds, so fractions are allowed.
        /// </summary>
        public double WriteTimeout { get; set; }
        /// <summary>
        /// When true, a data message whose sequence does not match, arriving through a known
        /// client, forces that client off with a PROTOCOL error instead of having its sequence
        /// rewritten.
        /// </summary>
        public bool DetectOutOfOrder { get; set; }
        /// <summary>
        /// When false, each timer pass empties PointWrites instead of disconnecting nodes, so
        /// recorded writes never cause a disconnect.
        /// </summary>
        public bool DetectFailedWrites { get; set; }

        /// <summary>
        /// Maps node names to clients which will allow writes to the client.
        /// </summary>
        private Dictionary<string, IMqttSparkplugClient> SparkplugClients = new Dictionary<string, IMqttSparkplugClient>();

        /// <summary>
        /// Keeps track of recently written points.
        /// </summary>
        private Dictionary<string, PointWriteInfo> PointWrites = new Dictionary<string, PointWriteInfo>();
        /// <summary>
        /// Fires every 1000 ms, first after 1000 ms, from the moment the processor is constructed.
        /// </summary>
        private Timer ExpiryTimer;
        /// <summary>
        /// 0 when no failed-write check is queued, 1 while one is pending; set by the timer tick
        /// and cleared in DropFailedWrites' finally block.
        /// </summary>
        private int FailedWriteInterlock;

        /// <summary>
        /// Defaults are 5 s write timeout, birth messages on, and both detections on; the expiry
        /// timer starts here, before any property can be changed.
        /// </summary>
        public SparkplugAppProcessor(ThreadClass owner) : base(owner)
        {
            WriteTimeout = 5;
            SendBirthMessages = true;
            DetectOutOfOrder = true;
            DetectFailedWrites = true;
            ExpiryTimer = new Timer((state) => OnExpiryTimerTick(state), null, 1000, 1000);
        }

        /// <summary>
        /// Parses the topic by position, for example "spBv1.0/G1/DDATA/E1/D1" gives group G1, type
        /// DDATA, edge node E1 and device D1. Shorter topics leave the later parts null. The
        /// namespace part is only compared against "STATE" and is otherwise not checked.
        /// </summary>
        public void ProcessSparkplugMessage(IMqttSparkplugClient source, MQTTnet.MqttApplicationMessage appMessage)
        {
            Payload spPayload = null;
            var topicParts = appMessage.Topic.Split('/');
            var isValidMessage = true;

            // A null source, or a topic without any '/', is ignored silently.
            if (source != null && topicParts.Length > 1)
            {
                var namespaceName = topicParts[0];
                var groupId = topicParts[1];
                var messageType = topicParts.Length > 2 ? topicParts[2] : null;
                var edgeNodeId = topicParts.Length > 3 ? topicParts[3] : null;
                var deviceId = topicParts.Length > 4 ? topicParts[4] : null;
                SparkplugNode spNode = null;
                SparkplugDevice spDevice = null;
                HashSet<string> points;
                IMqttSparkplugClient client = null;

                // application state messages have no namespace prefix
                if (namespaceName.Equals("STATE", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A topic such as "STATE/host1" becomes type STATE with edgeNodeId "host1".
                    // STATE messages are then skipped by the check below.
                    messageType = namespaceName;
                    edgeNodeId = groupId;
                }
                // Upper-casing lets a lowercase type such as "ndata" match the cases below.
                messageType = messageType?.ToUpperInvariant();

                // In smart broker mode the node is found through the client that birthed it,
                // whichever client sent this message, and that client is kept for disconnection.
                // Otherwise only the source's own nodes are searched and client stays null.
                if (IsSmartBroker)
                {
                    if (SparkplugClients.TryGetValue(SparkplugNode.GetUniqueNodeName(groupId, edgeNodeId), out client))
                    {
                        client.SparkplugNodes.TryGetValue(SparkplugNode.GetUniqueNodeName(groupId, edgeNodeId), out spNode);
                    }
                }
                else
                {
                    source.SparkplugNodes.TryGetValue(SparkplugNode.GetUniqueNodeName(groupId, edgeNodeId), out spNode);
                }

                if (messageType != "STATE")
                {
                    // Command messages are only recorded for write tracking. Outside smart broker
                    // mode, or for an unknown node, they are dropped without any other handling.
                    if (messageType == "DCMD" || messageType == "NCMD")
                    {
                        // smart brokers track written points to detect failed writes
                        if (IsSmartBroker && spNode != null)
                        {
                            try
                            {
                                spPayload = Payload.Parser.ParseFrom(appMessage.Payload);
                                if (messageType == "DCMD")
                                {
                                    spDevice = spNode.GetDevice(deviceId);
                                    if (spDevice != null)
                                    {
                                        RememberDeviceWrites(spNode, spDevice, spPayload);
                                    }
                                    else
                                    {
                                        // A DCMD for a device the node never birthed is not
                                        // tracked.
                                        return;
                                    }
                                }
                                else
                                {
                                    RememberDeviceWrites(spNode, spPayload);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A malformed command is logged and otherwise ignored, since
                                // nothing follows this branch.
                                Log(LogLevel.Error, "Sparkplug message parsing error: {0}: {1}", appMessage.Topic, ex.Message);
                            }
                        }
                    }
                    else if (spNode != null || messageType == "NBIRTH")
                    {
                        try
                        {
                            spPayload = Payload.Parser.ParseFrom(appMessage.Payload);
                        }
                        catch (Exception ex)
                        {
                            Log(LogLevel.Error, "Sparkplug message parsing error: {0}: {1}", appMessage.Topic, ex.Message);
                            return;
                        }

                        // Births and deaths reset both the data and synthetic counters to the
                        // payload's seq instead of comparing them.
                        if (messageType == "NBIRTH" || messageType == "NDEATH")
                        {
                            // node can be null with NBIRTH
                            if (spNode != null)
                            {
                                spNode.ResetMessageSequenceNumber(spPayload.Seq);
                                spNode.ResetSyntheticSequenceNumber(spPayload.Seq);
                            }
                        }
                        else if (!spNode.IncrementAndCompareDataSequence(spPayload.Seq) && DetectOutOfOrder)
                        {
                            // client is only set in smart broker mode. Elsewhere a mismatch with
                            // detection on neither disconnects nor rewrites the sequence, and
                            // processing continues to the switch.
                            if (client != null)
                            {
                                Log(LogLevel.Error, "Out of sequence message received from {0}. Received {1} and expected {2}. Forcing disconnection.",
                                    client.ClientId, spPayload.Seq, spNode.MessageSequenceNumber);
                                DisconnectNode(spNode, MosquittoError.PROTOCOL);
                            }
                        }
                        else
                        {
                            // inject a synthetic sequence number if it does not match
                            var syntheticSequence = spNode.IncrementSyntheticSequence();
                            if (spPayload.Seq != syntheticSequence)
                            {
                                spPayload.Seq = syntheticSequence;
                                var payload = spPayload.ToByteArray();
                                appMessage.Payload = payload;
                                if (appMessage is MqttBrokerMessage)
                                {
                                    (appMessage as MqttBrokerMessage).NewPayload = appMessage.Payload;
                                }
                            }
                        }

                        // At this point spNode is non-null for every type except a first NBIRTH.
                        switch (messageType)
                        {
                            case "NBIRTH":
                                if (spNode == null)
                                {
                                    // A first birth builds the node from the payload. The source
                                    // is notified before the node is added to its map.
                                    spNode = new SparkplugNode(Owner, groupId, edgeNodeId, spPayload, SparkplugPrefix, NameProcessing);
                                    source.OnNodeCreated(spNode);
                                }
                                else
                                {
                                    // A repeated NBIRTH keeps the existing node object and
                                    // replaces its definition.
                                    spNode.SetDefinition(spPayload, true);
                                }
                                // Storing both mappings is what lets smart broker lookups,
                                // DisconnectNode and GetSparkplugNodeFromTopic find this node
                                // later. A rebirth from a different client moves the node to that
                                // client.
                                source.SparkplugNodes[spNode.UniqueName] = spNode;
                                SparkplugClients[spNode.UniqueName] = source;
                                points = spNode.GetDataPoints(SparkplugDomain);
                                // Points go to the Registrar when present, with true as its second
                                // argument; otherwise they are registered directly on the owner.
                                if (Registrar != null)
                                {
                                    Registrar.RegisterPoints(points, true);
                                }
                                else
                                {
                                    Owner.RegisterPoints(points.ToArray());
                                }
                                // buildModel is true on births, so the data model is rebuilt from
                                // the new definition.
                                UpdateItemInformation(spNode, spPayload, true);
                                break;

                            case "NDEATH":
                                // NDEATH drops the node's points and forgets the node and its
                                // pending writes, but passes false so the sending client stays
                                // connected.
                                points = spNode.GetDataPoints(SparkplugDomain);
                                DropAndResetPoints(points);
                                DisconnectNode(spNode, MosquittoError.SUCCESS, false);
                                break;

                            case "NDATA":
                                UpdateItemInformation(spNode, spPayload, false);
                                break;

                            case "DBIRTH":
                                // deviceId is null when the topic has only four parts.
                                spDevice = spNode.GetDevice(deviceId);
                                if (spDevice == null)
                                {
                                    spDevice = new SparkplugDevice(spNode, deviceId, spPayload);
                                    // Both a new and a redefined device are passed to AddDevice.
                                    spNode.AddDevice(spDevice);
                                    source.OnDeviceCreated(spNode, spDevice);
                                }
                                else
                                {
                                    // A re-birth replaces an existing device's definition before it
                                    // is re-added, so the templates of the new definition are found.
                                    spDevice.SetDefinition(spPayload, true);
                                    spNode.AddDevice(spDevice);
                                }
                                points = spDevice.GetDataPoints(SparkplugDomain);
                                if (Registrar != null)
                                {
                                    Registrar.RegisterPoints(points, true);
                                }
                                else
                                {
                                    Owner.RegisterPoints(points.ToArray());
                                }
                                UpdateItemInformation(spDevice, spPayload, true);
                                break;

                            case "DDEATH":
                                // A death for an unknown device is ignored.
                                spDevice = spNode.GetDevice(deviceId);
                                if (spDevice == null)
                                {
                                    break;
                                }
                                points = spDevice.GetDataPoints(SparkplugDomain);
                                // The device's points are dropped and marked Not Connected, but
                                // the device stays in the node so a later DBIRTH finds and
                                // redefines it.
                                DropAndResetPoints(points);
                                break;

                            case "DDATA":
                                // Data for an unknown device is ignored without a warning.
                                spDevice = spNode.GetDevice(deviceId);
                                if (spDevice == null)
                                {
                                    break;
                                }
                                UpdateItemInformation(spDevice, spPayload, false);
                                break;

                            case "DCMD":
                                break;

                            case "NCMD":
                                break;

                            default:
                                // Any other type, for example an unrecognised word in the type
                                // position, is logged as invalid.
                                isValidMessage = false;
                                break;
                        }

                        if (!isValidMessage)
                        {
                            Log(LogLevel.Warning, $"Ignoring invalid message: {messageType}");
                            return;
                        }
                    }
                    else
                    {
                        // Data, death or device messages for a node that never sent NBIRTH (or was
                        // forgotten after NDEATH) only log a warning.
                        Log(LogLevel.Warning, $"Message arrived for non-existent node: {appMessage.Topic}");
                    }
                }
            }
        }

        /// <summary>
        /// Determines if read back metric a is different from the known written value b.
        /// </summary>
        private bool MetricValuesNeedTracking(Payload.Types.Metric a, Payload.Types.Metric b)
        {
            // Returns true when the commanded value differs from the value last received for that
            // metric.
            return !a.IsValueEqual(b);
        }

        /// <summary>
        /// Recalls points written to the device.
        /// </summary>
        private void RememberDeviceWrites(SparkplugNode node, SparkplugDevice device, Payload spPayload)
        {
            // For each command metric, the known metric is found by name or, when the name is
            // empty, by alias. Only metrics whose commanded value differs from the current one are
            // recorded. Recording a point again replaces its timestamp, so a repeated write
            // restarts its timeout.
            var deviceWritePoints = new HashSet<string>();
            var deviceMetrics = spPayload.Metrics;
            foreach (var metric in deviceMetrics)
            {
                // With a null device the node's own metrics are searched, which is how NCMD writes
                // are handled.
                SparkplugItem item = device ?? (SparkplugItem)node;
                var knownMetric = !string.IsNullOrEmpty(metric.Name)
                    ? item.ValueMetrics[metric.Name]
                    : item.ValueMetrics[metric.Alias];
                if (knownMetric != null)
                {
                    var name = knownMetric.GetPointName(SparkplugDomain);
                    if (MetricValuesNeedTracking(metric, knownMetric.Metric))
                    {
                        deviceWritePoints.Add(name);
                    }
                }
            }
            foreach (var name in deviceWritePoints)
            {
                // Keyed by point name, so there is at most one pending write per point; the entry
                // carries the node name so DisconnectNode can purge it.
                PointWrites[name] = new PointWriteInfo()
                {
                    PointName = name,
                    NodeUniqueName = node.UniqueName,
                    Timestamp = DateTime.Now
                };
            }
        }

        /// <summary>
        /// Convenience overload keyed by the node's unique name.
        /// </summary>
        private SparkplugNode DisconnectNode(SparkplugNode node, MosquittoError rc, bool disconnectClient = true)
        {
            return DisconnectNode(node.UniqueName, rc, disconnectClient);
        }

        /// <summary>
        /// Acts only when the node is mapped in SparkplugClients; otherwise it returns null and
        /// changes nothing. The client is notified of the death first, then the node's pending
        /// writes and its mapping are removed, and finally the client may be disconnected with rc
        /// as its integer code.
        /// </summary>
        private SparkplugNode DisconnectNode(string uniqueName, MosquittoError rc, bool disconnectClient = true)
        {
            SparkplugNode node = null;
            if (SparkplugClients.TryGetValue(uniqueName, out var client))
            {
                node = client.SparkplugNodes[uniqueName];
                client.OnNodeDeath(node);

                // Keys are copied because removing entries while enumerating the dictionary would
                // throw.
                var keys = PointWrites.Keys.ToList();
                foreach (var key in keys)
                {
                    var write = PointWrites[key];
                    if (write.NodeUniqueName == uniqueName)
                    {
                        PointWrites.Remove(key);
                    }
                }

                SparkplugClients.Remove(uniqueName);
                if (disconnectClient)
                {
                    client.Disconnect((int)rc);
                }
            }
            return node;
        }

        private void OnExpiryTimerTick(object state)
        {
            // Runs on a timer thread. Exchange returns the previous flag, so a new check is queued
            // only when none is pending, and ticks that arrive while one is outstanding are
            // skipped.
            if (Interlocked.Exchange(ref FailedWriteInterlock, 1) == 0)
            {
                Owner.RunInThread(() =>
                {
                    DropFailedWrites();
                });
            }
        }

        /// <summary>
        /// Drop nodes that had a write failure.
        /// </summary>
        private void DropFailedWrites()
        {
            try
            {
                if (DetectFailedWrites)
                {
                    var now = DateTime.Now;
                    var writeTimeout = TimeSpan.FromSeconds(WriteTimeout);
                    var threshold = now - writeTimeout;
                    // Node names are collected first because DisconnectNode removes entries from
                    // PointWrites, which would break the enumeration. A node listed twice is
                    // harmless, since the second call finds no mapping.
                    var nodes = new List<string>();

                    foreach (var write in PointWrites.Values)
                    {
                        if (write.Timestamp < threshold)
                        {
                            nodes.Add(write.NodeUniqueName);
                        }
                    }
                    foreach (var nodeName in nodes)
                    {
                        DisconnectNode(nodeName, MosquittoError.KEEPALIVE);
                    }
                }
                else
                {
                    PointWrites.Clear();
                }
            }
            catch { }
            finally
            {
                Interlocked.Exchange(ref FailedWriteInterlock, 0);
            }
        }

        /// <summary>
        /// Node-level writes (NCMD) are tracked against the node's own metrics.
        /// </summary>
        private void RememberDeviceWrites(SparkplugNode node, Payload spPayload)
        {
            RememberDeviceWrites(node, null, spPayload);
        }

        /// <summary>
        /// SelectMany is deferred, so the nodes reflect SparkplugClients at the time the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<SparkplugNode> GetEonNodes()
        {
            return SparkplugClients.Values.SelectMany(x => x.SparkplugNodes.Values);
        }

        /// <summary>
        /// Applies a payload to a node or device and clears the confirmed writes.
        /// </summary>
        private void UpdateItemInformation(SparkplugItem item, Payload spPayload, bool buildModel = false)
        {
            var model = (Owner as ThreadWithModel<DataPoint>)?.Model;
            var domain = SparkplugDomain;
            item.SetPayload(spPayload);
            if (buildModel)
            {
                item.BuildModel(model, domain, IsReadOnly);
            }
            foreach (var metric in spPayload.Metrics)
            {
                SparkplugMetric knownMetric;
                if (!string.IsNullOrEmpty(metric.Name))
                {
                    knownMetric = item.DefinitionMetrics[metric.Name];
                }
                else
                {
                    knownMetric = item.DefinitionMetrics[metric.Alias];
                }
                if (knownMetric != null)
                {
                    var pointName = knownMetric.GetPointName(domain);
                    if (PointWrites.ContainsKey(pointName))
                    {
                        PointWrites.Remove(pointName);
                    }
                }
            }
            item.WritePoints(domain, spPayload.Timestamp);
            item.FlushWrites();
            if (model != null)
            {
                model.Emit(domain);
                model.Dispose();
            }
        }

        /// <summary>
        /// Only points named with SparkplugPointPrefix are turned into writes. The prefix is
        /// removed, a placeholder namespace is prepended so NameProcessing converts the rest into a
        /// topic, and the placeholder is then replaced by "spBv1.0/". Points that do not resolve to
        /// a known node and metric produce no message.
        /// </summary>
        public override IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, IEnumerable<DataPoint> points, bool isHistorical)
        {
            var result = new List<MQTTnet.MqttApplicationMessage>();
            foreach (var p in points)
            {
                if (p.Name.StartsWith(SparkplugPointPrefix))
                {
                    // remove the tag provider name
                    var pointName = p.Name.Substring(SparkplugPointPrefix.Length);
                    var topicName = "__xyzzy__:" + pointName;

                    // convert the point name to a topic
                    var topic = NameProcessing.PointNameToTopic(topicName);
                    topic = topic.Replace("__xyzzy__/", "spBv1.0/");

                    // true requires a metric match, so match.Metric is non-null whenever match is
                    // returned.
                    var match = GetSparkplugNodeFromTopic(topic, true);

                    if (match != null)
                    {
                        Payload writePayload;
                        if (match.Device != null)
                        {
                            writePayload = CreateDeviceWrite(match.Device, match.Metric.Metric, p, isHistorical);
                        }
                        else
                        {
                            writePayload = CreateNodeWrite(match.Metric.Metric, p, isHistorical);
                        }
                        // The CodedOutputStream is flushed before ToArray because it buffers
                        // output; without the flush, ms could hold an incomplete payload.
                        var ms = new MemoryStream();
                        using (var output = new Google.Protobuf.CodedOutputStream(ms))
                        {
                            writePayload.WriteTo(output);
                            output.Flush();
                            var payload = ms.ToArray();
                            // Commands are sent with QoS 1 and not retained, on the NCMD or DCMD
                            // topic chosen by GetSparkplugNodeFromTopic.
                            var message = new MqttApplicationMessage()
                            {
                                Payload = payload,
                                QualityOfServiceLevel = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce,
                                Retain = false,
                                Topic = match.DeviceCommandTopic
                            };
                            result.Add(message);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Node writes use the same payload shape as device writes.
        /// </summary>
        private Payload CreateNodeWrite(Payload.Types.Metric metric, DataPoint point, bool isHistorical)
        {
            return CreateDeviceWrite(null, metric, point, isHistorical);
        }

        /// <summary>
        /// Builds a single-metric payload addressed only by the known metric's alias and datatype,
        /// with no name. The point's timestamp, converted with JsonTime, is used for both the
        /// payload and the metric. SetMetricValue fills in the value from the point.
        /// </summary>
        private Payload CreateDeviceWrite(SparkplugDevice device, Payload.Types.Metric metric, DataPoint point, bool isHistorical)
        {
            var payload = new Payload();
            payload.Timestamp = JsonTime(point.Timestamp);
            var data = new Payload.Types.Metric();
            data.Alias = metric.Alias;
            data.Timestamp = payload.Timestamp;
            data.Datatype = metric.Datatype;
            data.IsHistorical = isHistorical;
            SetMetricValue(data, point);
            payload.Metrics.Add(data);
            return payload;
        }

        /// <summary>
        /// Keeps track of a written point until the value is read back.
        /// </summary>
        private class PointWriteInfo
        {
            /// <summary>
            /// Name of the written point; it is also the key in PointWrites.
            /// </summary>
            public string PointName { get; set; }
            public string NodeUniqueName { get; set; }
            /// <summary>
            /// Local time when the write was recorded, compared against DateTime.Now in
            /// DropFailedWrites.
            /// </summary>
            public DateTime Timestamp { get; set; }
        }

        /// <summary>
        /// Used to encapsulate all of the names for write preparation.
        /// </summary>
        private class SparkplugDeviceWriteInfo
        {
            public SparkplugNode Node;
            public SparkplugDevice Device;
            public SparkplugMetric Metric;    // may be null
            /// <summary>
            /// spBv1.0 NCMD or DCMD topic used to send the write.
            /// </summary>
            public string DeviceCommandTopic;
        }

        /// <summary>
        /// Expects "spBv1.0/group/edge[/device]/metric path". A device part is only tried when
        /// there are more than four parts. Example: "spBv1.0/G1/E1/D1/Temp" looks for metric
        /// ["Temp"] on device D1 if it exists, else ["D1","Temp"] on the node. "spBv1.0/G1/E1/Temp"
        /// looks for ["Temp"] on the node. The node must be mapped in SparkplugClients. With
        /// getMetric true, null is returned unless a metric is found.
        /// </summary>
        private SparkplugDeviceWriteInfo GetSparkplugNodeFromTopic(string topic, bool getMetric)
        {
            SparkplugDeviceWriteInfo info = null;
            var topicParts = topic.Split('/');
            if (topicParts.Length >= 3)
            {
                var group = topicParts[1];
                var edgeNode = topicParts[2];
                var deviceName = topicParts.Length > 4 ? topicParts[3] : null;
                string metricTopic = null;
                string[] metricTopicParts = null;

                var uniqueName = SparkplugNode.GetUniqueNodeName(group, edgeNode);
                if (SparkplugClients.TryGetValue(uniqueName, out var client))
                {
                    if (client.SparkplugNodes.TryGetValue(uniqueName, out var spNode))
                    {
                        SparkplugDevice spDevice = null;
                        if (deviceName != null)
                        {
                            spDevice = spNode.GetDevice(deviceName);
                            if (spDevice != null)
                            {
                                metricTopicParts = topicParts.Skip(4).ToArray();
                            }
                            else
                            {
                                metricTopicParts = topicParts.Skip(3).ToArray();
                            }
                        }
                        else
                        {
                            metricTopicParts = topicParts.Skip(3).ToArray();
                        }
                        metricTopic = string.Join("/", metricTopicParts);

                        SparkplugMetric spMetric = null;
                        if (getMetric && !string.IsNullOrEmpty(metricTopic))
                        {
                            if (spDevice != null)
                            {
                                spMetric = spDevice.FindDefinitionMetric(metricTopicParts);
                            }
                            else
                            {
                                spMetric = spNode.FindDefinitionMetric(metricTopicParts);
                            }
                        }

                        string deviceCommandTopic;
                        // A metric owned by the node, or no metric at all, is written with NCMD.
                        // Otherwise DCMD targets the device named in the topic.
                        if (spMetric == null || spMetric.Parent is SparkplugNode)
                        {
                            deviceCommandTopic = $"spBv1.0/{group}/NCMD/{edgeNode}";
                        }
                        else
                        {
                            deviceCommandTopic = $"spBv1.0/{group}/DCMD/{edgeNode}/{deviceName}";
                        }

                        if (spNode != null && topic != null)
                        {
                            if (!getMetric || spMetric != null)
                            {
                                info = new SparkplugDeviceWriteInfo()
                                {
                                    Device = spDevice,
                                    Node = spNode,
                                    DeviceCommandTopic = deviceCommandTopic,
                                    Metric = spMetric,
                                };
                            }
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Each node's points are dropped, unregistered and forced to Not Connected.
        /// </summary>
        public override void DropAllNodePoints(IEnumerable<SparkplugNode> nodes)
        {
            foreach (var node in nodes)
            {
                var points = node.GetDataPoints(SparkplugDomain);
                DropAndResetPoints(points.ToArray());
            }
        }

        /// <summary>
        /// Covers every node of every mapped client. The mappings themselves are left in place.
        /// </summary>
        public override void DropAllNodePoints()
        {
            foreach (var client in SparkplugClients.Values)
            {
                DropAllNodePoints(client.SparkplugNodes.Values);
            }
        }

        /// <summary>
        /// Drop points and assert VT=NC on all leaf tags.
        /// </summary>
        /// <param name="pointNames">Points to drop.</param>
        private void DropAndResetPoints(IEnumerable<string> pointNames)
        {
            // Points are unregistered only from an enabled Registrar. They are always dropped from
            // the owner and then forced to Not Connected.
            if (Registrar?.IsEnabled ?? false)
            {
                foreach (var pointName in pointNames)
                {
                    Registrar.UnregisterPoint(pointName);
                }
            }
            // The names are copied once so the drop and the Not Connected write both use the same
            // snapshot.
            var expandedNames = pointNames.ToArray();
            Owner.DropPoints(expandedNames);
            SetNotConnected(expandedNames, true);
        }

        /// <summary>
        /// Sets VT=NC on points if enabled.
        /// </summary>
        /// <param name="pointNames">Names to VT=NC on.</param>
        private void SetNotConnected(IEnumerable<string> pointNames, bool force)
        {
            // Runs when the client is authoritative or when forced, as DropAndResetPoints always
            // does. The current values are read back and rewritten unchanged except for a
            // NotConnected quality.
            if (ClientIsAuthoritative || force)
            {
                try
                {
                    var notConnected = Owner.ReadPoints(pointNames.ToArray(), false).Select(x => new Valrotia.PointVQT(x) { Quality = Valrotia.PointQuality.NotConnected }).ToArray();
                    if (notConnected.Length > 0)
                    {
                        // The write buffer is flushed first, so values already buffered are
                        // written before the Not Connected qualities.
                        WriteBuffer.Flush();
                        Owner.WritePoints(notConnected);
                    }
                }
                catch (Exception ex)
                {
                    // A failure here is logged as a warning and does not stop the caller.
                    Log(LogLevel.Warning, "Could not mark points as Not Connected: {0}", ex.Message);
                }
            }
        }

        public MqttApplicationMessage BuildLastWillMessage(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes)
        {
            // Only a primary application publishes state: "ONLINE" for START and "OFFLINE"
            // otherwise, retained at QoS 1 on ApplicationStateTopic. The nodes argument is not
            // used.
            if (IsPrimaryApplication)
            {
                // protocol 1.0 application state messages
                var payload = messageType == LastWillMessage.START ? "ONLINE" : "OFFLINE";
                return new MqttApplicationMessage()
                {
                    Payload = Encoding.UTF8.GetBytes(payload),
                    QualityOfServiceLevel = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce,
                    Retain = true,
                    Topic = ApplicationStateTopic
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Holds the single state message for a primary application, or is empty otherwise.
        /// </summary>
        public IEnumerable<MqttApplicationMessage> BuildStartStopMessages(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes)
        {
            var messages = new List<MqttApplicationMessage>();
            var eonMessage = BuildLastWillMessage(messageType, nodes);
            if (eonMessage != null)
            {
                messages.Add(eonMessage);
            }
            return messages;
        }

        public IEnumerable<string> GetSubscriptionTopics(IEnumerable<SparkplugNode> nodes)
        {
            var result = new List<string>();
            // One wildcard subscription covers all Sparkplug B traffic, whatever nodes are passed.
            result.Add("spBv1.0/#");
            return result;
        }

        /// <summary>
        /// Host births consist only of the START state message, so the list is empty for a
        /// non-primary application.
        /// </summary>
        public IEnumerable<MqttApplicationMessage> BuildBirthMessages()
        {
            var messages = new List<MqttApplicationMessage>();
            // protocol 1.0 application state messages
            messages.AddRange(BuildStartStopMessages(LastWillMessage.START, null));
            return messages;
        }

        public IEnumerable<MqttApplicationMessage> BuildNodeDeathMessages(IEnumerable<SparkplugNode> nodes)
        {
            // Returns an empty list, so no node death messages are produced by this processor.
            return new List<MqttApplicationMessage>();
        }

        public IEnumerable<MqttApplicationMessage> BuildBirthMessages(IEnumerable<SparkplugNode> nodes)
        {
            var messages = new List<MqttApplicationMessage>();
            // Delegates to BuildNodeAndDeviceBirthMessages from the base processor.
            messages.AddRange(BuildNodeAndDeviceBirthMessages(nodes));
            return messages;
        }

        public Dictionary<string, SparkplugNode> GetNodesFromModel(DataModel<DataPoint> model, PointRegistrar registrar)
        {
            // Returns null for any model and registrar; this processor learns its nodes from
            // births instead.
            return null;
        }

        public bool SendBirthMessage()
        {
            // Returns true once the ONLINE state message has been passed to SendMqttMessages, and
            // false without sending when this is not the primary application.
            if (IsPrimaryApplication)
            {
                var messages = BuildBirthMessages();
                SendMqttMessages(messages);
                return true;
            }
            return false;
        }
    }
}
