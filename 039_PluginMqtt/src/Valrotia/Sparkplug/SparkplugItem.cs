/*
 * Abstract base for a tree of Sparkplug items linked by Parent. Each item holds a definition
 * payload, the metrics it declared, and a value payload, the latest update. SetPayload merges each
 * update into the matching definition metric, found by name and then by alias. Names, topics,
 * point prefix and name processing come from the item's own fields at the root and are built by
 * walking up Parent below it. BuildModel, WritePoints and CollectDataPoints pass the work to both
 * metric lists. The conversion helpers map Sparkplug, variant and CLR types and read protobuf
 * value oneofs through dynamic access and cached reflection.
 */
using Google.Protobuf.Collections;
using Org.Eclipse.Tahu.Protobuf;
using Plugin_Mqtt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Valrotia.Sparkplug
{
    public abstract class SparkplugItem
    {
        private Guid Id            = Guid.NewGuid();
        /// <summary>
        /// Each entry is a regular expression. HideMetricOrProperty hides any name that any entry
        /// matches.
        /// </summary>
        protected HashSet<string> HiddenMetrics = new HashSet<string>();

        /// <summary>
        /// Left null on child items so the NameProcessing getter falls back to the parent's value.
        /// </summary>
        private MqttNameProcessing _NameProcessing;

        public const string BdSeqName = "bdSeq";
        
        public SparkplugItem()
        {

        }

        /// <summary>
        /// Runs the parameterless constructor first, then links this item under its parent, which
        /// all inherited name and prefix lookups depend on.
        /// </summary>
        public SparkplugItem(    SparkplugItem       parent) 
            : this()
        {
            Parent       = parent;
        }

        /// <summary>
        /// Goes through the NameProcessing property, so a child without its own processor uses the
        /// nearest ancestor's.
        /// </summary>
        private string Normalized(string name)
        {
            return NameProcessing.TopicToPointNameCharacterConversion(name);
        }
        
        /// <summary>
        /// For a SparkplugNode the payload first passes through ConfigureBdSeq, and the payload
        /// that call returns is the one stored. With rebuildMetrics false, Definition is replaced
        /// but DefinitionMetrics keeps the list built from the earlier definition.
        /// </summary>
        public void SetDefinition(Payload definition, bool rebuildMetrics = true)
        {
            if (this is SparkplugNode)
            {
                definition = (this as SparkplugNode).ConfigureBdSeq(definition);
            }
            Definition = definition;
            if (rebuildMetrics)
            {
                DefinitionMetrics = new SparkplugMetricList(this, definition?.Metrics);
            }
        }

        /// <summary>
        /// DefinitionMetrics must already be set, normally by SetDefinition, because it is indexed
        /// here without a null check. ValueMetrics is rebuilt from each new payload, while
        /// definition metrics are updated in place so they hold the latest merged state.
        /// </summary>
        public void SetPayload(Payload payload)
        {
            Payload = payload;
            ValueMetrics = new SparkplugMetricList(this, payload.Metrics);

            foreach (var update in payload.Metrics)
            {
                var m = DefinitionMetrics[update.Name]?.Metric;
                // Updates that carry only an alias and no name are matched by alias instead.
                if (m == null) { m = DefinitionMetrics[update.Alias]?.Metric; }
                // Skips the merge when the lookup returned the very same object as the update.
                if (m != null && update != m)
                {
                    // Protobuf MergeFrom merges sub-messages field by field and appends repeated
                    // fields. Clearing each part the update carries makes MergeFrom replace that
                    // part instead of combining old and new content.
                    if (update.DatasetValue         != null) { m.DatasetValue = null; }
                    if (update.TemplateValue        != null) { m.TemplateValue = null; }
                    if (update.ExtensionValue       != null) { m.ExtensionValue = null; }
                    if (update.Metadata             != null) { m.Metadata = null; }
                    if (update.Properties           != null) { m.Properties= null; }
                    m.MergeFrom(update);
                }
            }
        }
        
        public MqttNameProcessing NameProcessing
        {
            // A root item must set its own processor: its Parent is null, so the fallback would
            // throw there.
            get { return _NameProcessing ?? Parent.NameProcessing; }
            protected set { _NameProcessing = value; }
        }

        public Payload      Definition          { get; protected set; }
        public Payload      Payload             { get; protected set; }

        public string       Name                { get; protected set; }
        /// <summary>
        /// Each of these three names delegates to the parent by default, so the item at the top of
        /// the tree has to override them.
        /// </summary>
        public virtual string GroupName  { get { return Parent.GroupName; } }
        public virtual string NodeName   { get { return Parent.NodeName;  } }
        public virtual string DeviceName { get { return Parent.DeviceName;} }

        public string NormalizeNodeName { get { return Normalized(NodeName); } }
        public string NormalizedName { get { return Normalized(Name); } }

        private string _PointPrefix { get; set; }
        /// <summary>
        /// Only the root's stored prefix is ever returned. A value set on an item that has a parent
        /// is stored but ignored by the getter.
        /// </summary>
        public string PointPrefix { get { if (Parent != null) { return Parent.PointPrefix; } return _PointPrefix; } set { _PointPrefix = value; } }

        public SparkplugNode Node
        {
            get
            {
                // Starts from this item, so a SparkplugNode returns itself. The result is null if
                // no ancestor is a node.
                SparkplugItem node = this;
                while (node != null && !(node is SparkplugNode))
                {
                    node = node.Parent;
                }
                return node as SparkplugNode;
            }
        }

        /// <summary>
        /// Sentinel cached by GetEnumIntValue when a type has no nested ValueOneofCase enum.
        /// </summary>
        private const uint InvalidEnumValue = 999999;

        // What was sent to us
        public SparkplugMetricList DefinitionMetrics { get; protected set; }

        // What this item was
        public SparkplugItem       Parent            { get; protected set; }

        // What we are getting
        public SparkplugMetricList ValueMetrics      { get; protected set; }

        // Used to identify the item by name (Group + Node + Device ID's)
        public virtual string UniqueName
        {
            // For example group "G1", node "N1" and device "D1" give "G1/N1/D1". An empty device
            // gives "G1/N1".
            get { return GroupName + "/" + NodeName + (!String.IsNullOrEmpty(DeviceName) ? "/" + DeviceName : ""); }
        }

        // Used to identify the thing this represents
        public virtual string BaseTopicName()
        {
            // Computed once and cached. Later changes to Name or to the parents' names are not
            // reflected.
            if (_BaseTopicName == null)
            {
                if (this.Parent == null)
                {
                    // For example group "plant" and node "edge" give "plant/edge", and a child
                    // named "pump" then gets "plant/edge/pump".
                    _BaseTopicName = GroupName + "/" + NodeName;
                }
                else
                {
                    _BaseTopicName = Parent.BaseTopicName() + "/" + Name;
                }
            }
            return _BaseTopicName;
        }

        // Used to create the point name to send to the DataHub
        public virtual string BasePointName(string domain)
        {
            // The first result is cached and returned for every later call, whatever domain those
            // calls pass.
            string result = _BasePointName;
            if (_BasePointName == null)
            {
                if (Parent == null)
                {
                    var prefixPart = String.IsNullOrEmpty(PointPrefix) ? "" : PointPrefix + ".";
                    var groupName  = Normalized(this.GroupName);
                    if (String.IsNullOrEmpty(domain))
                    {
                        // With no domain, the group becomes the domain part. For example prefix
                        // "P", group "G" and node "N" give "G:P.N".
                        result = groupName + ":" + prefixPart + NormalizeNodeName;
                    }
                    else if (domain != prefixPart)
                    {
                        // Reached whenever the domain is not exactly PointPrefix followed by a
                        // dot. Domain "D" with prefix "P" gives "D:P.G.N". With an empty prefix
                        // the result is "D:G.N".
                        result = domain + ":" + prefixPart + groupName + "." + NormalizeNodeName;
                    }
                    else
                    {
                        // Reached only when the domain equals the prefix plus a dot, so the prefix
                        // is not repeated after the colon.
                        result = domain + ":" + groupName + "." + NormalizeNodeName;
                    }
                }
                else
                {
                    // A child appends its normalized name to the parent's point name, for example
                    // "D:G.N" becomes "D:G.N.pump".
                    result = Parent.BasePointName(domain) + "." + NormalizedName;
                }
                _BasePointName = result;
            }
            return result;
        }
        private string _BaseTopicName;
        private string _BasePointName;

        public Payload.Types.Metric GetMetricByAlias(UInt64 alias)
        {
            // Yields null when the definition list has no entry for the alias.
            return DefinitionMetrics[alias]?.Metric;
        }

        public Payload.Types.Metric GetMetricByName(string name)
        {
            return DefinitionMetrics[name]?.Metric;
        }
        
        /// <summary>
        /// Adds model entries for definition metrics first and then for value metrics, skipping any
        /// name matched by HiddenMetrics.
        /// </summary>
        public virtual void BuildModel(DataModel<DataPoint> model, string domain, bool isReadOnly)
        {
            if (DefinitionMetrics != null)
            {
                foreach (var metric in DefinitionMetrics)
                {
                    if (!HideMetricOrProperty(metric.Name))
                    {
                        metric.BuildModel(model, domain, isReadOnly);
                    }
                }
            }
            if (ValueMetrics != null)
            {
                foreach (var metric in ValueMetrics)
                {
                    if (!HideMetricOrProperty(metric.Name))
                    {
                        metric.BuildModel(model, domain, isReadOnly);
                    }
                }
            }
        }

        // Upsert the changes made to the outputs backing this object
        public virtual void WritePoints(string domain, UInt64 timestamp)
        {
            if (ValueMetrics != null)
            {
                foreach (var metric in ValueMetrics)
                {
                    // Metrics sent with an alias and no name take their name from the definition
                    // metric with the same alias.
                    if (String.IsNullOrEmpty(metric.Name))
                    {
                        var lookup = GetMetricByAlias(metric.Metric.Alias);
                        if (lookup?.Name != null)
                        {
                            metric.Name = lookup.Name;
                        }
                        else
                        {
                            // Placeholder name used when the alias matches no named definition
                            // metric.
                            metric.Name = "<undefined>";
                        }
                    }
                    // Still false when the definition metric's own name is empty. Such a metric is
                    // not written.
                    if (!String.IsNullOrEmpty(metric.Name))
                    {
                        var defMetric = DefinitionMetrics[metric.Metric.Alias];
                        if (defMetric != null)
                        {
                            // Copies the definition metric's point name so the value lands on the
                            // point the definition created.
                            metric.PointName = defMetric.PointName;
                        }
                        if (!HideMetricOrProperty(metric.Name))
                        {
                            metric.WritePoints(domain, timestamp);
                        }
                    }
                }
            }
        }

        public virtual void FlushWrites()
        {
            // Hands the writes to the enclosing node, so this item must sit under a SparkplugNode.
            Node.FlushWrites();
        }
        
        public virtual string GetPointName(string domain)
        {
            // The base class has no point name of its own. Derived items may override this.
            return null;
        }

        /// <summary>
        /// Metric names can contain "/", so the path is matched by joining longer and longer
        /// leading parts. For parts ["a","b","c"] the names tried are "a", then "a/b", then
        /// "a/b/c". If a metric named "a/b" is found, the search continues inside it with ["c"].
        /// Once any prefix matches, longer prefixes are not tried even if the nested search returns
        /// null.
        /// </summary>
        public virtual SparkplugMetric FindDefinitionMetric(string[] parts)
        {
            SparkplugMetric foundDefinition = null;
            if (DefinitionMetrics != null || ValueMetrics != null)
            {
                for (int i = 1; i <= parts.Length; i += 1)
                {
                    string part = string.Join("/", parts.Take(i));
                    // Definition metrics take priority over value metrics with the same name.
                    foundDefinition = DefinitionMetrics?[part];
                    if (foundDefinition == null)
                    {
                        foundDefinition = ValueMetrics?[part];
                    }
                    if (foundDefinition != null)
                    {
                        if (i >= parts.Length)
                        {
                            break;
                        }
                        foundDefinition = foundDefinition.FindDefinitionMetric(parts.Skip(i).ToArray());
                        break;
                    }
                }

            }
            return foundDefinition;
        }

        public bool HideMetricOrProperty(string name)
        {
            // Patterns are not anchored, so a match anywhere in the name hides it. An empty set
            // hides nothing.
            return HiddenMetrics.Any(x => Regex.IsMatch(name, x));
        }

        public virtual void CollectDataPoints(string domain, HashSet<string> points)
        {
            // Both lists add to one shared set, so the same point name reported twice appears
            // once.
            if (DefinitionMetrics != null) { DefinitionMetrics.CollectDataPoints(domain, points); }
            if (ValueMetrics != null) { ValueMetrics.CollectDataPoints(domain, points); }
        }

        public HashSet<string> GetDataPoints(string domain)
        {
            var result = new HashSet<string>();
            CollectDataPoints(domain, result);
            return result;
        }

        #region Static Methods

        /// <summary>
        /// Maps the oneof case of a property value. IntValue becomes Int64 and LongValue becomes
        /// UInt64, property sets become byte arrays, and any unlisted case becomes Empty.
        /// </summary>
        public VariantType SparkplugTypeToVariantType(Payload.Types.PropertyValue.ValueOneofCase spType)
        {
            switch (spType)
            {
                case Payload.Types.PropertyValue.ValueOneofCase.BooleanValue     : return VariantType.Boolean;
                case Payload.Types.PropertyValue.ValueOneofCase.DoubleValue      : return VariantType.Double;
                case Payload.Types.PropertyValue.ValueOneofCase.ExtensionValue   : return VariantType.String;
                case Payload.Types.PropertyValue.ValueOneofCase.FloatValue       : return VariantType.Single;
                case Payload.Types.PropertyValue.ValueOneofCase.IntValue         : return VariantType.Int64;
                case Payload.Types.PropertyValue.ValueOneofCase.LongValue        : return VariantType.UInt64;
                case Payload.Types.PropertyValue.ValueOneofCase.None             : return VariantType.Empty;
                case Payload.Types.PropertyValue.ValueOneofCase.PropertysetsValue: return VariantType.ByteArray;
                case Payload.Types.PropertyValue.ValueOneofCase.PropertysetValue : return VariantType.ByteArray;
                case Payload.Types.PropertyValue.ValueOneofCase.StringValue      : return VariantType.String;
                default                                                          : return VariantType.Empty;
            }
        }

        public static SparkplugType PointBaseTypeToSparkplugType(PointType pointType)
        {
            // Point types not listed below keep the Bytes default.
            var result = SparkplugType.Bytes;
            switch (pointType)
            {
                case PointType.Integer   : result = SparkplugType.Int64; break;
                case PointType.Float     : result = SparkplugType.Double; break;
                case PointType.String    : result = SparkplugType.String; break;
                case PointType.Stream    : result = SparkplugType.Bytes; break;
            }
            return result;
        }

        public static SparkplugType VariantTypeToSparkplugType(VariantType vt)
        {
            switch (vt)
            {
                case VariantType.SByte          : return SparkplugType.Int8;
                case VariantType.Int16          : return SparkplugType.Int16;
                case VariantType.Int32          : return SparkplugType.Int32;
                case VariantType.Int64          : return SparkplugType.Int64;
                // The platform-sized Int and UInt map to the 32-bit Sparkplug types, and Decimal
                // is widened to Double. Anything unlisted becomes Unknown.
                case VariantType.Int            : return SparkplugType.Int32;
                case VariantType.Byte           : return SparkplugType.UInt8;
                case VariantType.UInt16         : return SparkplugType.UInt16;
                case VariantType.UInt32         : return SparkplugType.UInt32;
                case VariantType.UInt64         : return SparkplugType.UInt64;
                case VariantType.UInt           : return SparkplugType.UInt32;
                case VariantType.Single         : return SparkplugType.Float;
                case VariantType.Double         : return SparkplugType.Double;
                case VariantType.Boolean        : return SparkplugType.Boolean;
                case VariantType.String         : return SparkplugType.String;
                case VariantType.DateTime       : return SparkplugType.DateTime;
                case VariantType.Decimal        : return SparkplugType.Double;
                case VariantType.ByteArray      : return SparkplugType.Bytes;
                default                         : return SparkplugType.Unknown;
            }
        }
            
        public static VariantType SparkplugTypeToVariantType(SparkplugType spType)
        {
            switch (spType)
            {
                case SparkplugType.Int8         : return VariantType.SByte;
                case SparkplugType.Int16        : return VariantType.Int16;
                case SparkplugType.Int32        : return VariantType.Int32;
                case SparkplugType.Int64        : return VariantType.Int64;
                case SparkplugType.UInt8        : return VariantType.Byte;
                case SparkplugType.UInt16       : return VariantType.UInt16;
                case SparkplugType.UInt32       : return VariantType.UInt32;
                case SparkplugType.UInt64       : return VariantType.UInt64;
                case SparkplugType.Float        : return VariantType.Single;
                case SparkplugType.Double       : return VariantType.Double;
                case SparkplugType.Boolean      : return VariantType.Boolean;
                case SparkplugType.String       : return VariantType.String;
                case SparkplugType.DateTime     : return VariantType.DateTime;
                // Textual and structured Sparkplug types (Text, UUID, Template, property sets,
                // DataSet) are carried as strings, while Bytes and File are carried as byte
                // arrays.
                case SparkplugType.Text         : return VariantType.String;
                case SparkplugType.UUID         : return VariantType.String;
                case SparkplugType.Bytes        : return VariantType.ByteArray;
                case SparkplugType.File         : return VariantType.ByteArray;
                case SparkplugType.Template     : return VariantType.String;
                case SparkplugType.PropertySet  : return VariantType.String;
                case SparkplugType.PropertySetList: return VariantType.String;
                case SparkplugType.DataSet      : return VariantType.String;
                default                         : return VariantType.Empty;
            }
        }

        public static Type SparkplugTypeToType(SparkplugType spType)
        {
            switch (spType)
            {
                case SparkplugType.Int8         : return typeof(sbyte);
                case SparkplugType.Int16        : return typeof(Int16);
                case SparkplugType.Int32        : return typeof(Int32);
                case SparkplugType.Int64        : return typeof(Int64);
                case SparkplugType.UInt8        : return typeof(byte);
                case SparkplugType.UInt16       : return typeof(UInt16);
                case SparkplugType.UInt32       : return typeof(UInt32);
                case SparkplugType.UInt64       : return typeof(UInt64);
                case SparkplugType.Float        : return typeof(Single);
                case SparkplugType.Double       : return typeof(Double);
                case SparkplugType.Boolean      : return typeof(Boolean);
                case SparkplugType.String       : return typeof(String);
                case SparkplugType.DateTime     : return typeof(DateTime);
                case SparkplugType.Text         : return typeof(String);
                case SparkplugType.UUID         : return typeof(String);
                case SparkplugType.DataSet      : return typeof(String);
                // Bytes is typed as String because GetDynamicValue returns bytes as a Base64
                // string. Unknown falls to Object, so mixed values still fit an array of that
                // type.
                case SparkplugType.Bytes        : return typeof(String);
                case SparkplugType.File         : return typeof(String);
                case SparkplugType.Template     : return typeof(String);
                case SparkplugType.PropertySet  : return typeof(String);
                case SparkplugType.PropertySetList: return typeof(String);
                default: return typeof(Object);
            }
        }

        /// <summary>
        /// Handles only data sets with exactly one column. Any other shape, or a null data set,
        /// returns null.
        /// </summary>
        protected object GetDataSetValue(Payload.Types.DataSet dataSet)
        {
            System.Array result = null;
            var items = new List<object>();
            if (dataSet != null && dataSet.NumOfColumns == 1)
            {
                // Get the type of data.   If no type specified, use Unknown
                var singleType = SparkplugType.Unknown;
                // Only the first column type is read, because only one column is handled.
                if (dataSet.Types_.Count > 0) { singleType = (SparkplugType)dataSet.Types_[0]; }

                foreach (var row in dataSet.Rows)
                {
                    var value = GetDynamicValue(singleType, row.Elements[0]);
                    items.Add(value);
                }
                var elementType = SparkplugTypeToType(singleType);
                var temp        = items.ToArray();
                // Builds an array of the column's CLR type, for example Int32 with three rows
                // gives an int[3]. Array.Copy then unboxes each object into that typed array.
                result          = Array.CreateInstance(elementType, temp.Length);
                Array.Copy(temp, result, temp.Length);
            }
            return result;
        }

        /// <summary>
        /// Per protobuf message type, caches the numeric value of each ValueOneofCase member name
        /// so the enum is parsed only once.
        /// </summary>
        private static Dictionary<System.Type, Dictionary<string, uint>> ParentTypeToEnumValue = new Dictionary<System.Type, Dictionary<string, uint>>();

        private static uint GetEnumIntValue(System.Type parentType, string enumValueName)
        {
            Dictionary<string, uint> dict;
            // The outer lock guards only the per-type map. Each inner dictionary has its own lock,
            // so lookups for different types do not block each other.
            lock (ParentTypeToEnumValue) { if (!ParentTypeToEnumValue.TryGetValue(parentType, out dict)) { dict = new Dictionary<string, uint>(); ParentTypeToEnumValue[parentType] = dict; } }
            uint outValue;
            // The value is parsed on first use and cached. Types without a ValueOneofCase enum
            // cache the sentinel instead.
            lock (dict) { if (!dict.TryGetValue(enumValueName, out outValue)) { var enumType = GetCaseType(parentType); if (enumType != null) { outValue = EnumValue(enumType, enumValueName); } else { outValue = InvalidEnumValue; } dict[enumValueName] = outValue; } }
            return outValue;
        }

        private static Dictionary<System.Type, System.Type> CaseTypeMap = new Dictionary<Type, Type>();

        private static System.Type GetCaseType(System.Type parentType)
        {
            System.Type result;
            // A null result is cached too, so types without the nested enum are not searched by
            // reflection again.
            lock (CaseTypeMap) { if (!CaseTypeMap.TryGetValue(parentType, out result)) { result = parentType.GetNestedType("ValueOneofCase"); CaseTypeMap[parentType] = result; } }
            return result;
        }

        private static uint EnumValue(System.Type enumType, string valueName)
        {
            // Parsing ignores case. Enum.Parse throws when the name is not a member of the enum.
            return Convert.ToUInt32(Enum.Parse(enumType, valueName, true));
        }

        /// <summary>
        /// The parent argument is any protobuf value holder with a ValueOneofCase, read through
        /// dynamic member access. Holders without that nested enum give null, as do types with no
        /// case below, such as File.
        /// </summary>
        protected object GetDynamicValue(SparkplugType dataType, dynamic parent)
        {
            dynamic result = null;
            System.Type valType = parent.GetType();
            var valEnumType = GetCaseType(valType);
            if (valEnumType != null)
            {
                // The integer payload is taken from IntValue or LongValue, whichever oneof case is
                // set, otherwise 0. The integer cases below narrow it and keep the low-order bits
                // unless overflow checking is enabled in the build. For example 300 read as UInt8
                // gives 44, and 0xFFFFFFFF read as Int8 gives -1.
                ulong value = (uint)parent.ValueCase == GetEnumIntValue(valType, "IntValue") ? parent.IntValue : (uint)parent.ValueCase == GetEnumIntValue(valType, "LongValue") ? parent.LongValue : (ulong)0;
                switch (dataType)
                {
                    case SparkplugType.Boolean:    result = parent.BooleanValue; break;
                    // ToBase64 turns the protobuf ByteString into text. A null byte string gives
                    // null.
                    case SparkplugType.Bytes:      result = parent.BytesValue?.ToBase64(); break;
                    case SparkplugType.DataSet:    result = GetDataSetValue(parent.DatasetValue); break;
                    case SparkplugType.DateTime:
                        try
                        {
                            // LongValue is taken as milliseconds, divided into seconds, converted
                            // and passed to FromOADate, and the result is marked as UTC.
                            result = DateTime.SpecifyKind(DateTime.FromOADate(DataPointBase.UnixTimeToWindowsTime((double)parent.LongValue / 1000)), DateTimeKind.Utc);
                        }
                        catch (Exception exp)
                        {
                            // A value FromOADate rejects is logged through the enclosing node and
                            // the result stays null.
                            Node.Log(LogLevel.Warning, String.Format("Invalid timestamp received: {0}: {1}", parent.LongValue, exp.Message));
                        }
                        break;
                    case SparkplugType.Double:     result = parent.DoubleValue; break;
                    case SparkplugType.Float:      result = parent.FloatValue; break;
                    case SparkplugType.Int8:       result = (sbyte)(value); break;
                    case SparkplugType.Int16:      result = (Int16)(value); break;
                    case SparkplugType.Int32:      result = (Int32)(value); break;
                    case SparkplugType.Int64:      result = (Int64)(value); break;
                    case SparkplugType.UInt8:      result = (byte)(value); break;
                    case SparkplugType.UInt16:     result = (UInt16)(value); break;
                    case SparkplugType.UInt32:     result = (UInt32)(value); break;
                    case SparkplugType.UInt64:     result = (UInt64)(value); break;
                    case SparkplugType.PropertySet:result = parent.Properties?.ToString(); break;
                    case SparkplugType.PropertySetList:result = parent.Properties?.ToString(); break;
                    case SparkplugType.String:     result = parent.StringValue; break;
                    case SparkplugType.Template:   result = parent.TemplateValue?.ToString(); break;
                    case SparkplugType.Text:       result = parent.StringValue; break;
                    case SparkplugType.Unknown:
                        // With no declared type, the value is read from whichever scalar case is
                        // actually set. Any other case, such as bytes, leaves the result null.
                        if ((uint)parent.ValueCase == EnumValue(valEnumType, "BooleanValue"))      { result = parent.BooleanValue; }
                        else if ((uint)parent.ValueCase == EnumValue(valEnumType, "DoubleValue"))  { result = parent.DoubleValue; }
                        else if ((uint)parent.ValueCase == EnumValue(valEnumType, "FloatValue"))   { result = parent.FloatValue; }
                        else if ((uint)parent.ValueCase == EnumValue(valEnumType, "IntValue"))     { result = parent.IntValue; }
                        else if ((uint)parent.ValueCase == EnumValue(valEnumType, "LongValue"))    { result = parent.LongValue; }
                        else if ((uint)parent.ValueCase == EnumValue(valEnumType, "StringValue"))  { result = parent.StringValue; }
                        break;
                    case SparkplugType.UUID:
                        var uuid = Guid.Empty;
                        // Only a string that parses as a GUID gives a value. Anything else leaves
                        // the result null.
                        if (!String.IsNullOrEmpty(parent.StringValue) && Guid.TryParse(parent.StringValue, out uuid))
                        {
                            result = uuid;
                        }
                        break;
                }
            }
            return result;
        }

        #endregion
    }
}
