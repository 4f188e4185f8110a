/*
 * Models a Sparkplug edge node in a group. It holds node-level definition metrics, its devices by
 * name, an index of the templates they declare, and the birth, message and synthetic sequence
 * counters. The constructor clears state, sets the definition and then indexes templates, so
 * Templates and Devices exist before FindTemplates fills them. Point values pass through
 * WritePoint into a write buffer that FlushWrites empties. Model changes go to ModelPointChanged
 * subscribers through FireModelPointChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Timers;
using Google.Protobuf;
using Org.Eclipse.Tahu.Protobuf;
using Valrotia.Sparkplug;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;

namespace Valrotia.Sparkplug
{
    /// <summary>
    /// Carries the arguments of one FireModelPointChange call to ModelPointChanged subscribers.
    /// </summary>
    public class ModelPointChangedEventArgs : EventArgs
    {
        public string PointName;
        public char SplitChar;
        public PointFlags RwFlags;
        public VariantType VarType;
        public bool IsProperty;

        public ModelPointChangedEventArgs(string pointName, char splitChar, PointFlags rwFlags, VariantType varType, bool isProperty)
        {
            PointName = pointName; SplitChar = splitChar; RwFlags = rwFlags; VarType = varType; IsProperty = isProperty;
        }
    }

    public class SparkplugNode : SparkplugItem
    {
        public long BirthSequenceNumber;
        public Dictionary<string, SparkplugTemplate> Templates;

        public event EventHandler<ModelPointChangedEventArgs> ModelPointChanged;
        Plugin_Mqtt.MqttPointWriteBuffer WriteBuffer;

        public string Group { get; private set; }
        
        public Dictionary<string, SparkplugDevice> Devices { get; private set; }
        public override string GroupName {  get { return Group; }  }
        public override string NodeName { get { return Name; } }
        public override string DeviceName { get { return null;  } }

        public HashSet<string> WrittenPointNames { get; protected set; } = new HashSet<string>();

        /// <summary>
        /// 256 lies outside the 0 to 255 range that the counters wrap within, so it marks that no
        /// sequence number has been seen yet.
        /// </summary>
        public ulong MessageSequenceNumber = 256;
        public ulong SyntheticSequenceNumber = 256;

        private ThreadClass Owner { get; set; }

        public SparkplugNode(ThreadClass owner, string group, string name, Org.Eclipse.Tahu.Protobuf.Payload definition, string pointPrefix, Plugin_Mqtt.MqttNameProcessing nameProcessing)
        {
            Owner = owner;

            // Clear must run first because it creates the Templates and Devices dictionaries used
            // below.
            Clear();

            Group = group;
            Name = name;
            NameProcessing = nameProcessing;
            SetDefinition(definition, true);
            // A prefix ending in ':' is dropped, so "site:" becomes null while "site" is kept.
            PointPrefix = (pointPrefix != null) && (pointPrefix.EndsWith(":")) ? null : pointPrefix;

            FindTemplates(DefinitionMetrics);
            FindTemplates(Devices.Values);

            WriteBuffer = new Plugin_Mqtt.MqttPointWriteBuffer(owner, true);

            // The birth sequence metric is hidden so it is not published as a data point.
            HiddenMetrics.Add(BdSeqName);
        }

        public void Clear()
        {
            Templates = new Dictionary<string, SparkplugTemplate>();
            Devices = new Dictionary<string, SparkplugDevice>();
            SetDefinition(null, true);
        }

        /// <summary>
        /// Adds an Int64 bdSeq metric with value 0 when the payload has none, creating the payload
        /// if it is null. Returns the payload, which may be a new object.
        /// </summary>
        public Payload ConfigureBdSeq(Payload definition)
        {
            if (this != null)
            {
                var test = definition?.Metrics?.FirstOrDefault(x => x.Name == BdSeqName);

                if (test == null)
                {
                    if (definition == null)
                    {
                        definition = new Payload();
                    }

                    definition.Metrics.Add(new Metric
                    {
                        Name = BdSeqName,
                        Datatype = (uint)SparkplugType.Int64,
                        IntValue = 0,
                    });
                }
            }

            return definition;
        }

        /// <summary>
        /// Needs a bdSeq metric among DefinitionMetrics, for example one added by ConfigureBdSeq.
        /// The counter is not wrapped; it grows on each call and is stored into that metric.
        /// </summary>
        public Int64 IncrementBdSeq()
        {
            BirthSequenceNumber++;
            var metric = DefinitionMetrics.FirstOrDefault(x => x.Name == BdSeqName);
            metric.Metric.LongValue = (ulong)BirthSequenceNumber;
            return BirthSequenceNumber;
        }

        public void Log(LogLevel level, string message)
        {
            Owner.DataHubLog(LogFacility.Plugin, level, $"[Sparkplug] {message}");
        }

        public void WritePoint(string pointName, object value, PointQuality quality, double windowsTime, PointVQTFlags vqtFlags, PointWrite writeFlags, bool sync)
        {
            // Each name is recorded in WrittenPointNames before the value is queued, so the set
            // lists every point written through this node.
            AddWrittenPoint(pointName);
            var packet = new Plugin_Mqtt.MqttVqt(pointName, value, quality, windowsTime, vqtFlags) { WriteFlags = writeFlags };
            WriteBuffer.WritePoint(packet);
        }

        public void AddWrittenPoint(string pointname)
        {
            if (!WrittenPointNames.Contains(pointname))
            {
                WrittenPointNames.Add(pointname);
            }
        }

        public override void FlushWrites()
        {
            WriteBuffer.Flush();
        }

        public void FireModelPointChange(string pointName, char splitChar, PointFlags rwFlags = PointFlags.Readable | PointFlags.Writable, VariantType varType = VariantType.None, bool isProperty = false)
        {
            ModelPointChanged?.Invoke(this, new ModelPointChangedEventArgs(pointName, splitChar, rwFlags, varType, isProperty));
        }

        /// <summary>
        /// Indexes templates by full name and, when the name has a slash, also by its last segment,
        /// so "folder/Motor" is stored under both "folder/Motor" and "Motor". A later template with
        /// the same key replaces the earlier one. Items that are not metrics, such as devices, are
        /// searched through their own definition metrics.
        /// </summary>
        private void FindTemplates(IEnumerable<SparkplugItem> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item is SparkplugMetric)
                    {
                        var template = (item as SparkplugMetric)?.Template;

                        if (template != null)
                        {
                            Templates[template.Name] = template;
                            if (template.Name.Contains("/"))
                            {
                                var shortName = template.Name.Substring(template.Name.LastIndexOf('/') + 1);
                                Templates[shortName] = template;
                            }
                        }
                    }
                    else
                    {
                        FindTemplates(item.DefinitionMetrics);
                    }
                }
            }
        }

        public static string GetUniqueNodeName(string group, string name)
        {
            return group + "/" + name;
        }

        public void AddDevice(SparkplugDevice device)
        {
            // A device with an existing name replaces the old entry, and its templates are added
            // to the index.
            Devices[device.Name] = device;
            FindTemplates(device.DefinitionMetrics);
        }

        public SparkplugDevice GetDevice(string name)
        {
            return Devices.ContainsKey(name) ? Devices[name] : null;
        }

        public override void BuildModel(DataModel<DataPoint> model, string domain, bool isReadOnly)
        {
            // Node-level metrics are built before the devices.
            base.BuildModel(model, domain, isReadOnly);

            foreach (var device in Devices.Values)
            {
                device.BuildModel(model, domain, isReadOnly);
            }
        }

        public override void CollectDataPoints(string domain, HashSet<string> points)
        {
            // Unlike BuildModel, devices are collected before the node's own metrics.
            foreach (var device in Devices.Values)
            {
                device.CollectDataPoints(domain, points);
            }

            base.CollectDataPoints(domain, points);
        }

        protected ulong NextMessageSequenceNumber()
        {
            // Wraps within 0 to 255, so 255 is followed by 0.
            MessageSequenceNumber = (MessageSequenceNumber + 1) % 256;
            return MessageSequenceNumber;
        }

        /// <summary>
        /// The first call adopts the incoming number and succeeds. Later calls advance the counter
        /// whether or not it matches: at 5, an incoming 6 returns true, and an incoming 8 returns
        /// false with the counter left at 6.
        /// </summary>
        public bool IncrementAndCompareDataSequence(ulong incomingSequenceNumber)
        {
            if (MessageSequenceNumber == 256)
            {
                MessageSequenceNumber = incomingSequenceNumber;
                return true;
            }

            return NextMessageSequenceNumber() == incomingSequenceNumber;
        }

        public void ResetMessageSequenceNumber(ulong startingNumber)
        {
            MessageSequenceNumber = startingNumber;
        }

        public void ResetSyntheticSequenceNumber(ulong startingNumber)
        {
            SyntheticSequenceNumber = startingNumber;
        }

        public ulong IncrementSyntheticSequence()
        {
            // Wraps like the message counter; from the initial 256 the first call gives 1.
            SyntheticSequenceNumber = (SyntheticSequenceNumber + 1) % 256;
            return SyntheticSequenceNumber;
        }
    }
}
