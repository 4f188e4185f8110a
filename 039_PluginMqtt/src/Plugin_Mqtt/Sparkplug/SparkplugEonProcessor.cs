/*
 * Presents a whole point model to a Sparkplug B broker as one edge node whose devices and metrics
 * come from the model. NodesFromModel builds that single node from the configured group and node
 * names, turns branches at the configured depth into devices and their points into metrics, and
 * caches the node and point-to-metric map. The birth, death and data builders later rely on that
 * cache. Incoming traffic is matched to the client's node table: a STATE "online" message resends
 * births, NCMD and DCMD payloads are written into points, and other message types change nothing.
 * GetNodesFromModel must therefore run before birth or data messages are built, or they find no
 * node or metrics.
 */
using Newtonsoft.Json.Serialization;
using MQTTnet;
using Valrotia.Sparkplug;
using Valrotia;
using Org.Eclipse.Tahu.Protobuf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Google.Protobuf;
using Payload = Org.Eclipse.Tahu.Protobuf.Payload;
using System.Text;
using Newtonsoft.Json;
using System.Data.SqlTypes;
using System.Dynamic;
using Plugin_Mqtt;
using Newtonsoft.Json.Linq;
using MQTTnet.Protocol;
using DataHubPlugin;
using static System.Net.WebUtility;


namespace Plugin_Mqtt.Sparkplug
{
    public class SparkplugEonProcessor : SparkplugProcessor, ISparkplugProcessor
    {
        /// <summary>
        /// Number of top model levels to skip when choosing devices; 0 when the owner is not an
        /// MqttThread or any part of the config chain is null.
        /// </summary>
        private int EonDeviceRemoveLevels => ((Owner as MqttThread)?.ConnectionConfig?.SparkplugConfig?.EonDeviceRemoveLevels ?? 0);

        /// <summary>
        /// Holds the single node built by NodesFromModel; the whole dictionary is replaced on each
        /// rebuild.
        /// </summary>
        private Dictionary<string, SparkplugNode> CachedNodes = new Dictionary<string, SparkplugNode>();
        /// <summary>
        /// Keyed by point full name and never cleared, so a point keeps the same alias across model
        /// rebuilds.
        /// </summary>
        private Dictionary<string, ulong> CachedMetricAliases = new Dictionary<string, ulong>();
        /// <summary>
        /// Starts at 1 and is incremented once for each point name not seen before.
        /// </summary>
        private ulong NextMetricAlias = 1;
        /// <summary>
        /// Death message kept once built, so a later stop reuses it rather than rebuilding it.
        /// </summary>
        private MQTTnet.MqttApplicationMessage WillMessage;

        public SparkplugEonProcessor(ThreadClass owner) : base(owner)
        {
        }

        public void ProcessSparkplugMessage(IMqttSparkplugClient source, MqttApplicationMessage appMessage)
        {
            Payload spPayload = null;

            // For "spBv1.0/G/DCMD/N/D" the parts are namespace, group G, type DCMD, edge node N
            // and device D.
            var parts = appMessage.Topic.Split('/');

            var pointName = NameProcessing.TopicToPointName(appMessage.Topic);

            // A null source or a topic without any '/' is ignored silently.
            if (source != null && parts.Length > 1)
            {
                var spAlias = parts[0];
                var sp_group_name = parts[1];
                var messageType = parts.Length > 2 ? parts[2].ToUpperInvariant() : null;
                var edgeNodeId = parts.Length > 3 ? parts[3] : null;
                var deviceId = parts.Length > 4 ? parts[4] : null;

                SparkplugDevice device = null;
                SparkplugNode node = null;

                // STATE topics have no namespace segment, so the second segment is the edge node
                // id.
                if (spAlias.Equals("STATE", StringComparison.InvariantCultureIgnoreCase))
                {
                    messageType = spAlias;
                    edgeNodeId = sp_group_name;
                }

                //Use the uniquenode to get the node
                if (!string.IsNullOrEmpty(edgeNodeId))
                {
                    // The lookup key combines group and edge node; node stays null when the client
                    // has no such node.
                    source.SparkplugNodes.TryGetValue(SparkplugNode.GetUniqueNodeName(sp_group_name, edgeNodeId), out node);
                    // Extra guard that rejects an entry whose group does not match the topic's
                    // group.
                    if (node != null && node.GroupName != sp_group_name)
                    {
                        node = null;
                    }
                }

                // STATE carries plain text rather than protobuf, so it is handled before the node
                // check and always returns here.
                if (messageType == "STATE")
                {
                    messageType = sp_group_name;

                    try
                    {
                        // The comparison ignores case; a decoding failure is swallowed and the
                        // message is dropped.
                        string bodyString = Encoding.UTF8.GetString(appMessage.Payload);
                        if (bodyString.ToLowerInvariant() == "offline")
                        {
                        }
                        else if (bodyString.ToLowerInvariant() == "online")
                        {
                            // Resends births for the cached node so the listening application sees
                            // its current definitions.
                            SendBirthMessage();
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    return;
                }

                if (node != null)
                {
                    try
                    {
                        // An unparsable payload is logged and the message dropped, before any
                        // point is touched.
                        spPayload = Payload.Parser.ParseFrom(appMessage.Payload);
                    } 
                    catch (Exception ex)
                    {
                        Log(LogLevel.ERROR, "Sparkplug message parsing error: {0}: {1}", appMessage.Topic, ex.Message);
                        return;
                    }

                    bool found = true;

                    // Only DCMD and NCMD write values; other known types are accepted without
                    // effect, and unknown types are logged as ignored.
                    switch (messageType)
                    {
                        case "DCMD":
                            // The device id is the fifth topic segment, null if the topic is
                            // shorter.
                            device = node.Devices[deviceId];
                            if (device != null) UpdateItemInformation(device, spPayload);
                            else Log(LogLevel.ERROR, "Could not find device {0} to update metrics", deviceId);
                            break;

                        case "NCMD":
                            UpdateItemInformation(node, spPayload);
                            break;

                        case "NBIRTH":
                            //Edge node birth, not used by eon devices
                            break;

                        case "NDEATH":
                            //Edge node's died, not used by eon devices
                            break;

                        case "NDATA":
                            //Edge node's sending its data, not used by eon devices
                            break;

                        case "DBIRTH":
                            //Device is added to group usually happens after node has come online
                            break;

                        case "DDEATH":
                            //Device is removed from group
                            break;

                        case "DDATA":
                            break;

                        case "STATE":
                            //Node on or off line status change
                            break;

                        default:
                            found = false;
                            break;
                    }

                    if (!found)
                    {
                        Log(LogLevel.INFORMATION, string.Format("Ignoring invalid message: {0}", messageType));
                    }
                }
                else
                {
                    Log(LogLevel.INFORMATION, string.Format("Message arrived for non-existent node: {0}", appMessage.Topic));
                }
            }
        }

        /// <summary>
        /// Applies a received payload to the points behind a node or device: SetPayload, then
        /// WritePoints with the payload timestamp, then FlushWrites. Both callers leave buildModel
        /// false, so no model is built; when true, the model is built first and emitted and
        /// disposed only after the writes.
        /// </summary>
        private void UpdateItemInformation(SparkplugItem item, Payload spPayload, bool buildModel = false)
        {
            DataModel<DataPoint> model = null;

            var domain = SparkplugDomain;

            if (buildModel)
            {
                model = new DataModel<DataPoint>(Owner);
                item.BuildModel(model, domain, IsReadOnly);
            }

            item.SetPayload(spPayload);

            item.WritePoints(domain, spPayload.Timestamp);

            item.FlushWrites();

            if (model != null)
            {
                model.Emit(domain);
                model.Dispose();
            }
        }

        /// <summary>
        /// A null node falls back to the first cached node, the only one an EoN setup holds; with
        /// no cache the result is an empty array.
        /// </summary>
        public override IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, IEnumerable<DataPoint> points, bool isHistorical)
        {
            MqttApplicationMessage[] result = null;

            if (node == null)
                node = CachedNodes.Values.FirstOrDefault();

            if (node != null)
                result = BuildDataMessages(node, points, isHistorical);
            else
                result = new MqttApplicationMessage[0];

            return result;
        }

        //If the cached metric alias dictionary contains the point then use that value or 
        //create a new one if not.
        private ulong GetMetricAlias(string pointName)
        {
            // Example: the first new point gets alias 1 and the next gets 2; asking again for the
            // first returns 1.
            if (!CachedMetricAliases.ContainsKey(pointName))
            {
                CachedMetricAliases.Add(pointName, NextMetricAlias++);
            }

            return CachedMetricAliases[pointName];
        }

        /// <summary>
        /// Walks a point and all its descendants, turning each wanted property, attribute or
        /// invalid non-assembly point into a definition metric on the device, or on the node when
        /// device is null. A null registrar accepts every point. Recursion into children happens
        /// even when the point itself is not wanted.
        /// </summary>
        private void AddMetricsRecursive(
            ThreadClass owner,
            SparkplugNode node, 
            SparkplugDevice device,
            DataPoint baseParent, 
            DataPoint parent, 
            DataPoint point, 
            PointRegistrar registrar)
        {
            if (registrar == null || registrar.WantPoint(point.FullName))
            {
                string name;

                List<string> relativename = new List<string>();

                //get the correct relative name. If the eon device depth specified is > 0 
                //then strip the specified levels off the front as this will be the device 
                //and take the next as the node name
                int extraStripLevels = 0;

                // Collects short names leaf-first up to baseParent, which is excluded; e.g. point
                // R/A/B/C with baseParent R gives [C, B, A].
                for (DataPointBase p = point; p != baseParent; p = p.Parent)
                {
                    relativename.Add(p.ShortName);
                }

                // Unstripped copy, used below to build a suffix when names clash.
                List<string> lastLevels = new List<string>(relativename);

                // The list is leaf-first, so dropping its tail removes the topmost levels. With 2
                // levels, [C, B, A] becomes [C]; with [C] alone the count is clamped to 0, so at
                // least one name always remains.
                if (EonDeviceRemoveLevels > 0)
                {
                    extraStripLevels = EonDeviceRemoveLevels;
                    if (relativename.Count <= EonDeviceRemoveLevels)
                    {
                        extraStripLevels = relativename.Count - 1;
                    }

                    relativename = relativename.Take(relativename.Count - extraStripLevels).ToList();
                }

                // Back into top-down order before joining.
                relativename.Reverse();

                //properties are different points in spark plug.
                //invalid nodes without children have no value so are pointless
                if (point.IsProperty ||
                    point.IsAttribute ||
                    (!point.IsValid && !point.IsAssembly))
                {
                    // E.g. [A, B, C] becomes the metric name "A/B/C".
                    name = String.Join("/", relativename);

                    // Alias keyed by full name, so it stays stable across rebuilds.
                    var metricAlias = GetMetricAlias(point.FullName);

                    SparkplugMetric m;

                    //get a parent object
                    SparkplugItem parent_item = (device == null) ? (SparkplugItem)node : (SparkplugItem)device;

                    //check to see if that metric name already exists, if so append the group name to it
                    if (parent_item.GetMetricByName(name) != null)
                    {
                        //reverse the level list as we want to append the levels starting at the device name
                        lastLevels.Reverse();
                        // The stripped top levels form the suffix; [C, B, A] reversed and 2 levels
                        // taken gives "A.B", so the name becomes "C(A.B)". With no stripped levels
                        // the suffix is "()".
                        string levels = String.Join(".", lastLevels.Take(extraStripLevels));
                        name = $"{name}({levels})";
                    }

                    // The definition metric carries the alias, type, name and point timestamp;
                    // data messages later send only the alias and value.
                    var basemetric = new Payload.Types.Metric
                    {
                        Alias = metricAlias,
                        Datatype = GetDataType((VariantType)point.CanonicalType),
                        Name = name,
                        Timestamp = JsonTime(point.Timestamp)
                    };

                    //The tag value should never be null as we make sure the point
                    //is valid before adding it here.
                    SetMetricValue(basemetric, point);

                    m = new SparkplugMetric(parent_item, basemetric);

                    m.PointName = point.FullName;

                    parent_item.DefinitionMetrics.Add(m);

                    // BuildDataMessages finds the metric for a changed point through this
                    // full-name key.
                    PointMetrics[point.FullName] = m;
                }
            }

            // Children are walked with the current point as their parent, keeping the same
            // baseParent.
            if (point.Children != null)
            {
                foreach (DataPoint child in point.Children.Values)
                {
                    AddMetricsRecursive(owner, node, device, baseParent, point, child, registrar);
                }
            }
        }

        public Dictionary<string, SparkplugNode> GetNodesFromModel(DataModel<DataPoint> model, PointRegistrar registrar)
        {
            return NodesFromModel(Owner, model, registrar);
        }

        /// <summary>
        /// Builds the single node: descends EonDeviceRemoveLevels levels from the model roots,
        /// keeps candidates whose full name starts any registered point name, and makes each
        /// candidate either a node metric or a device. The result replaces CachedNodes.
        /// </summary>
        private Dictionary<string, SparkplugNode> NodesFromModel(ThreadClass owner, DataModel<DataPoint> model, PointRegistrar registrar)
        {
            Dictionary<string, SparkplugNode> result = new Dictionary<string, SparkplugNode>();

            string group_id = EonGroupName;
            string node_id = EonNodeName;

            //Node for all devices, since we don't have this with EON devices only in topic name
            SparkplugNode node = new SparkplugNode(owner, group_id, node_id, null, null, NameProcessing);

            // A node with the same unique name is reused from the cache, then cleared before it is
            // filled again.
            if (CachedNodes.ContainsKey(node.UniqueName))
                node = CachedNodes[node.UniqueName];

            node.Clear();

            result.Add(node.UniqueName, node);

            //Get the first items that match the depth specified for the starting nodes.
            IEnumerable<DataPointBase> filteredModel = model.m_RootNodes.Values;
            // Each pass replaces the candidates with all their children; e.g. with 1 level, the
            // children of every root become candidates, and childless roots drop out.
            for (var x = 0; x < EonDeviceRemoveLevels; x++)
            {
                var newList = new List<DataPointBase>().AsEnumerable();
                foreach (var child in filteredModel)
                {
                    if (child.Children != null)
                        newList = newList.Concat(child.Children.Values);
                }

                filteredModel = newList;
            }

            //Then foreach of those iterate along their children and find any that contain sparkplug content
            foreach (var root in filteredModel.Cast<DataPoint>().Where(root => registrar.RegisteredPointNames.Any(x => x.StartsWith(root.FullName))))
            {
                // Properties and attributes become node metrics; with a null baseParent their
                // names run up to the model root.
                if (root.IsAttribute || root.IsProperty)
                {
                    AddMetricsRecursive(owner, node, null, null, null, root, registrar);
                }
                else
                {
                    // Any other candidate becomes a device named by its short name, with metric
                    // names relative to it.
                    var name = root.ShortName;
                    var device = new SparkplugDevice(node, name);

                    node.Devices.Add(device.Name, device);

                    if (root.Children != null)
                    {
                        foreach (DataPoint child in root.Children.Values)
                        {
                            AddMetricsRecursive(owner, node, device, root, root, child, registrar);
                        }
                    }
                }

                // Regenerates the payloads of the result nodes after each candidate is added.
                NodesToPayload(result.Values);
            }

            CachedNodes = result;

            return result;
        }

        /// <summary>
        /// Resets the sequence number of every cached node to 0, whichever nodes are passed in,
        /// then builds births for the nodes passed in.
        /// </summary>
        public IEnumerable<MqttApplicationMessage> BuildBirthMessages(IEnumerable<SparkplugNode> nodes)
        {
            foreach (var node in CachedNodes.Values)
            {
                node.ResetMessageSequenceNumber(0);
            }

            return BuildNodeAndDeviceBirthMessages(nodes.ToArray());
        }

        public IEnumerable<MqttApplicationMessage> BuildBirthMessages()
        {
            return BuildBirthMessages(CachedNodes.Values);
        }

        public IEnumerable<MqttApplicationMessage> BuildNodeDeathMessages(IEnumerable<SparkplugNode> spNodes)
        {
            return BuildEonNodeDeathMessages(spNodes);
        }

        /// <summary>
        /// Returns true whatever happens while sending.
        /// </summary>
        public bool SendBirthMessage()
        {
            var result = true;

            //Build a birth message and sent it.
            var messages = BuildBirthMessages();
            SendMqttMessages(messages);

            return result;
        }

        /// <summary>
        /// Only STOP builds a message: the node death messages must number exactly one, or
        /// InvalidDataException is thrown. That message is stored as WillMessage; any other type
        /// returns null.
        /// </summary>
        public MqttApplicationMessage BuildLastWillMessage(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes)
        {
            if (messageType == LastWillMessage.STOP)
            {
                //build and save the will message for when the client is stopped
                var willDeathMessages = BuildNodeDeathMessages(nodes);

                //For an EoN device we should only have one node that we send which we create in the NodesFromModel method.
                if (willDeathMessages.Count() != 1)
                    throw new System.IO.InvalidDataException("Sparkplug EoN device must manage exactly one node");

                WillMessage = willDeathMessages.First();
                return WillMessage;
            }

            return null;
        }

        /// <summary>
        /// STOP gives the stored will message, or builds it on first use; any other type gives
        /// births for the nodes passed in.
        /// </summary>
        public IEnumerable<MqttApplicationMessage> BuildStartStopMessages(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes)
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();

            if (messageType == LastWillMessage.STOP)
            {
                MqttApplicationMessage m;

                if (WillMessage != null)
                    m = WillMessage;
                else
                    m = BuildLastWillMessage(messageType, nodes);

                if (m != null)
                    result.Add(m);
            }
            else
            {
                result.AddRange(BuildBirthMessages(nodes.ToArray()));
            }

            return result;
        }

        /// <summary>
        /// Groups changed points into one payload per topic: device metrics go to DDATA under their
        /// device, node metrics to NDATA. Points with no registered metric are skipped. E.g. points
        /// on D1, D1 and D2 give two messages, each sent with QoS 1 and no retain.
        /// </summary>
        public MqttApplicationMessage[] BuildDataMessages(SparkplugNode node, IEnumerable<DataPoint> points, bool isHistorical)
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();
            MqttQualityOfServiceLevel qos = MqttQualityOfServiceLevel.AtLeastOnce;
            Dictionary<string, Payload> payloads = new Dictionary<string, Payload>();

            foreach (var p in points)
            {
                SparkplugMetric m;

                //point should already be registered or it wouldn't be in the list of points provided
                if (PointMetrics.TryGetValue(p.FullName, out m))
                {
                    string topic;

                    if (m.Parent is SparkplugDevice)
                        topic = "spBv1.0/" + EonGroupName + "/DDATA/" + EonNodeName + "/" + m.DeviceName;
                    else if (m.Parent is SparkplugNode)
                        topic = "spBv1.0/" + EonGroupName + "/NDATA/" + EonNodeName;
                    else
                        throw new System.IO.InvalidDataException(string.Format("Metric parent must be Device or Node, not {0}", m.Parent.GetType().Name));

                    Payload payload;

                    if (!payloads.TryGetValue(topic, out payload))
                    {
                        // The payload timestamp is the build time, not the time of any point.
                        payload = new Payload
                        {
                            Timestamp = JsonTime(DateTime.UtcNow)
                        };
                        payloads.Add(topic, payload);
                    }

                    var metric = new Payload.Types.Metric()
                    {
                        Alias = m.Alias,
                        IsHistorical = isHistorical
                    };

                    SetMetricValue(metric, p);
                    payload.Metrics.Add(metric);
                }
            }

            foreach (var topic in payloads.Keys)
            {
                var payload = payloads[topic];

                // Every topic takes its sequence number from the node passed in, one increment per
                // message.
                payload.Seq = node.IncrementSyntheticSequence();

                byte[] data = payload.ToByteArray();

                MqttApplicationMessage appmsg = new MqttApplicationMessageBuilder()
                    .WithPayload(data)
                    .WithQualityOfServiceLevel(qos)
                    .WithRetainFlag(false)
                    .WithTopic(topic)
                    .Build();

                result.Add(appmsg);
            }

            return result.ToArray();
        }

        public IEnumerable<string> GetSubscriptionTopics(IEnumerable<SparkplugNode> nodes)
        {
            var result = new List<string>();

            // Command topics for this node and its devices, plus the application state pattern.
            result.Add("spBv1.0/" + EonGroupName + "/NCMD/" + EonNodeName + "/#");
            result.Add("spBv1.0/" + EonGroupName + "/DCMD/" + EonNodeName + "/#");
            result.Add(ApplicationStatePattern);

            return result;
        }
    }
}
