/*
 * Connects MQTT parser scripts to the point data model. MqttScriptCommandHelper publishes itself
 * to scripts as the variable "app", holds the callbacks those scripts assign, and turns topics and
 * JSON paths into domain-qualified point names. ProcessJson walks a JSON payload depth first. At
 * each node the object, array, property and value callbacks can stop or replace the default
 * handling, and scalar leaves end in WritePoint. WritePoint queues a VQT on the parser runtime and
 * registers the topic for publishing. When RuntimeData.IsTesting is set, registrations and writes
 * are recorded as text in the ledger instead of touching the model, and Log and Debug can write
 * there too. JsonExtensions adds script helpers that sort JObject properties by value kind, turn
 * JSON time values into UTC DateTime values, and cut or join slash-separated topic segments.
 */
using Valrotia;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using static Plugin_Mqtt.MqttScriptCommandHelper;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Per-parser script state: the owning thread, the runtime it writes into, the callback
    /// wrappers, the exclude list and a text ledger used when testing.
    /// </summary>
    public class MqttScriptCommandHelper
    {
        #region Fields

        /// <summary>
        /// Used for reading points and for plugin logging. When it is null, ReadPoints generates
        /// random values and Log writes to the ledger.
        /// </summary>
        private ThreadClass OwnerThread;
        private ScriptRuntimeData RuntimeData;
        private JsonParserData JsonData;

        /// <summary>
        /// Source of the script context and environment, the topic manager, the data model and the
        /// Vqts queue. It must be assigned before Context or ScriptEnv is read.
        /// </summary>
        private MqttAdvancedParserRuntime ParserRuntime;
        private ScriptContextEx Context => ParserRuntime.Context;
        private ScriptEnvironment ScriptEnv => ParserRuntime.ScriptEnv;

        /// <summary>
        /// Text record of writes, registrations, log lines and debug lines. SetLedger replaces it
        /// and GetLedger hands out the live builder.
        /// </summary>
        private StringBuilder Ledger;

        // handle conversion and assignment of values 
        private ScriptFunction PointNameModifierFunction;
        private ScriptFunction TopicNameModifierFunction;
        private ScriptFunction PrePublishMessageFunction;
        private ScriptFunction ObjectProcessorFunction;
        private ScriptFunction ArrayProcessorFunction;
        private ScriptFunction PropertyProcessorFunction;
        private ScriptFunction ValueProcessorFunction;
        private ScriptFunction ArrayValueNamerFunction;
        private ScriptFunction TopicInitializationFunction;

        // Paths that are skipped when processing JSON
        public object _ExcludePaths;
        /// <summary>
        /// Lazily built set of the string entries of ExcludePaths. Null means ExcludesPath must
        /// rebuild it on its next call.
        /// </summary>
        private HashSet<string> ExcludesPathLookup;

        /// <summary>
        /// Placed between a parent path and an object property name in ProcessJson. Array indexes
        /// are appended without it.
        /// </summary>
        private string PathSeparator = "/";


        /// <summary>
        /// Each callback property returns the ScriptFunction wrapper itself, but its setter
        /// replaces only the wrapper's Function. The wrappers made in the constructor therefore
        /// stay in place, and ResetCallbacks clears them by assigning null through these setters.
        /// </summary>
        public object PointNameModifier
        {
            get
            {
                return PointNameModifierFunction;
            }
            set
            {
                PointNameModifierFunction.Function = value;
            }
        }
        public object TopicNameModifier
        {
            get
            {
                return TopicNameModifierFunction;
            }
            set
            {
                TopicNameModifierFunction.Function = value;
            }
        }
        public object PrePublishMessage
        {
            get
            {
                return PrePublishMessageFunction;
            }
            set
            {
                PrePublishMessageFunction.Function = value;
            }
        }
        public object ObjectProcessor
        {
            get
            {
                return ObjectProcessorFunction;
            }
            set
            {
                ObjectProcessorFunction.Function = value;
            }
        }
        public object ArrayProcessor
        {
            get
            {
                return ArrayProcessorFunction;
            }
            set
            {
                ArrayProcessorFunction.Function = value;
            }
        }
        public object PropertyProcessor
        {
            get
            {
                return PropertyProcessorFunction;
            }
            set
            {
                PropertyProcessorFunction.Function = value;
            }
        }
        public object ValueProcessor
        {
            get
            {
                return ValueProcessorFunction;
            }
            set
            {
                ValueProcessorFunction.Function = value;
            }
        }
        public object ArrayValueNamer
        {
            get
            {
                return ArrayValueNamerFunction;
            }
            set
            {
                ArrayValueNamerFunction.Function = value;
            }
        }
        public object TopicInitialization
        {
            get
            {
                return TopicInitializationFunction;
            }
            set
            {
                TopicInitializationFunction.Function = value;
            }
        }
        /// <summary>
        /// Assigning a value drops the cached lookup, so the next ExcludesPath call rebuilds it
        /// from the new value.
        /// </summary>
        public object ExcludePaths
        {
            get
            {
                return _ExcludePaths;
            }
            set
            {
                _ExcludePaths = value;
                ExcludesPathLookup = null;
            }
        }


        /// <summary>
        /// Null when no runtime data was supplied.
        /// </summary>
        public string DefaultDomain => RuntimeData?.DefaultDomain;

        #endregion

        public MqttScriptCommandHelper(ThreadClass ownerThread, MqttAdvancedParserRuntime parserRuntime, ScriptRuntimeData runtimeData)
        {
            OwnerThread = ownerThread;
            ParserRuntime = parserRuntime;
            RuntimeData = runtimeData;
            Ledger = new StringBuilder();

            // The wrappers must exist before any script assigns a callback, because every callback
            // setter dereferences them.
            PointNameModifierFunction = new ScriptFunction(parserRuntime);
            TopicNameModifierFunction = new ScriptFunction(parserRuntime);
            ObjectProcessorFunction = new ScriptFunction(parserRuntime);
            ArrayProcessorFunction = new ScriptFunction(parserRuntime);
            PropertyProcessorFunction = new ScriptFunction(parserRuntime);
            ValueProcessorFunction = new ScriptFunction(parserRuntime);
            ArrayValueNamerFunction = new ScriptFunction(parserRuntime);
            TopicInitializationFunction = new ScriptFunction(parserRuntime);
            PrePublishMessageFunction = new ScriptFunction(parserRuntime);

            // Context is read through ParserRuntime, so this call must come after ParserRuntime is
            // assigned above.
            Context.SetVariable("app", this, true);
        }

        #region Script Methods

        public void SetJsonData(JsonParserData jsonData)
        {
            JsonData = jsonData;
        }

        /// <summary>
        /// Goes through the property setters, so each ScriptFunction keeps its identity and the
        /// exclude lookup is reset as well.
        /// </summary>
        public void ResetCallbacks()
        {
            PointNameModifier = null;
            TopicNameModifier = null;
            PrePublishMessage = null;
            ObjectProcessor = null;
            ArrayProcessor = null;
            PropertyProcessor = null;
            ValueProcessor = null;
            ArrayValueNamer = null;
            TopicInitialization = null;
            ExcludePaths = null;
        }

        public string NormalizeTopic(string topic)
        {
            return NormalizeTopicName(topic);
        }

        /// <summary>
        /// Splits on '/', drops empty and "." segments, and lets ".." remove the last kept segment,
        /// so leading, trailing and doubled slashes vanish. Example: "a//./b/../c" gives "a/c", and
        /// "../x" gives "x" because a ".." with nothing before it is ignored. A null topic throws
        /// from Split.
        /// </summary>
        public static string NormalizeTopicName(string topic)
        {
            var parts = topic.Split('/');
            var normalized = new List<string>();
            for (int i = 0; i < parts.Length; i++)
            {
                switch (parts[i])
                {
                    case "":
                        break;
                    case ".":
                        break;
                    case "..":
                        if (normalized.Count > 0)
                            normalized.RemoveAt(normalized.Count - 1);
                        break;
                    default:
                        normalized.Add(parts[i]);
                        break;

                }
            }
            return string.Join("/", normalized);
        }

        /// <summary>
        /// This overload passes a null point name, so the name is derived from the topic and path.
        /// </summary>
        public void RegisterPoint(string topic, string jsonPath, string aspPublishName)
        {
            RegisterPoint(topic, jsonPath, aspPublishName, null);
        }

        /// <summary>
        /// The initial value is wrapped with Good quality and the current UTC time as an OLE date.
        /// </summary>
        public void RegisterPoint(string topic, string jsonPath, string aspPublishName, object initialValue)
        {
            var ts = DateTime.UtcNow.ToOADate();
            RegisterPoint(topic, jsonPath, null, aspPublishName, new MqttVqt(null, initialValue,
                                 PointQuality.Good, ts));
        }

        public void RegisterPoint(string topic, string jsonPath, string pointName, string aspPublishName, object initialValue)
        {
            var ts = DateTime.UtcNow.ToOADate();
            RegisterPoint(topic, jsonPath, pointName, aspPublishName, new MqttVqt(null, initialValue,
                                 PointQuality.Good, ts));
        }

        public void RegisterPoint(string topic, string jsonPath, string pointName, string aspPublishName, object initialValue,
                                 PointQuality initialQuality, DateTime initialTimestamp)
        {
            // The caller's timestamp is converted to UTC before it becomes an OLE date.
            var ots = initialTimestamp.ToUniversalTime().ToOADate();

            RegisterPoint(topic, jsonPath, pointName, aspPublishName, new MqttVqt(null, initialValue,
                                 initialQuality, ots));
        }

        /// <summary>
        /// Main registration path. It names the point, makes sure the topic has TopicData and
        /// writes any initial value. Outside testing, it also adds the point to the model and
        /// routes the topic to it.
        /// </summary>
        public void RegisterPoint(string topic, string jsonPath, string pointName, string aspPublishName, MqttVqt initialValue)
        {
            if (string.IsNullOrWhiteSpace(pointName))
            {
                if (PointNameModifierFunction.HasFunction)
                {
                    // A result that is not a string becomes null, and then nothing below is
                    // registered.
                    pointName = PointNameModifierFunction.RunFunction(topic, jsonPath) as string;
                }
                else
                {

                    // Example: topic "plant/line1" with jsonPath "temp" is named from
                    // "plant/line1/temp".
                    var path = topic + (string.IsNullOrEmpty(jsonPath) ? "" : "/" + jsonPath);
                    pointName = PointNameFromTopic(path);
                }
            }

            if (pointName != null)
            {
                var lookupTopic = topic;

                // The topic is looked up, or created, even in testing mode, and before the initial
                // value is written.
                var topicData = ParserRuntime.Manager.LookupTopicData(lookupTopic);
                if (topicData == null)
                    topicData = ParserRuntime.Manager.AddTopicData(lookupTopic, ParserRuntime.Parser);

                // A null initial value skips the write. The value goes through WritePoint, so in
                // testing it lands in the ledger.
                if (initialValue?.Value != null)
                    WritePoint(topic, jsonPath, pointName, initialValue.Value, initialValue.Quality, initialValue.DateTime);

                // Only outside testing is the point added to the data model with read and write
                // flags, and the runtime told to route this topic and path to it.
                if (!RuntimeData.IsTesting)
                {
                    ParserRuntime.Model.AddToDataModel(pointName, '.', (PointFlags)(
                        PointFlags.CanRead | PointFlags.CanWrite), VariantType.Invalid, false);
                

                    // assign this point to receive incoming MQTT and update
                    ParserRuntime.RegisterPoint(lookupTopic, jsonPath, pointName, aspPublishName);
                    // This goes through the runtime with true as the last argument. WritePoint
                    // instead uses the manager's AddPointData with false when it adds an output
                    // point.
                    ParserRuntime.AddPointData(topicData, jsonPath, pointName, aspPublishName, true);
                }
                else
                {
                    // In testing, only the registration text is recorded.
                    Debug("Register: "
                          + pointName + " for topic " + topic
                          + (string.IsNullOrEmpty(jsonPath) ? "" : "/" + jsonPath)
                          + "\n");
                }
            }
        }

        /// <summary>
        /// Resolves the final point name and prefixes the default domain when none is present. In
        /// testing it then records the write in the ledger. Otherwise it queues a VQT on
        /// ParserRuntime.Vqts and, for a non-blank topic, registers the point as an output of that
        /// topic.
        /// </summary>
        public void WritePoint(string topic, string jsonPath, string pointName, object value,
                            PointQuality quality, DateTime timestamp)
        {
            var compName = pointName;
            // The modifier runs only when a topic is given, and then it wins over an explicit
            // pointName. The explicit name is used only as the fallback when the function yields
            // null or empty.
            if (PointNameModifierFunction.HasFunction && !string.IsNullOrWhiteSpace(topic))
            {
                compName = PointNameModifierFunction.RunFunction(topic, jsonPath) as string;
                if (string.IsNullOrEmpty(compName))
                    compName = pointName;
            }
            else
            {
                // Without a modifier, an explicit name is used as given. Only a blank name is
                // derived from the topic and path.
                if (string.IsNullOrWhiteSpace(pointName))
                    compName = PointNameFromTopic(topic + (string.IsNullOrWhiteSpace(jsonPath) ? "" : "/" + jsonPath));
            }

            // Try to resolve domain
            string name = DataPointBase.unqualifyName(compName, out string aldomain);
            // When no domain is found, the name returned by unqualifyName gets DefaultDomain and a
            // colon in front. Otherwise compName keeps its existing domain.
            if (string.IsNullOrWhiteSpace(aldomain))
                compName = DefaultDomain + ":" + name;

            // Testing returns here, so neither the VQT queue nor topic publishing is touched.
            if (RuntimeData.IsTesting)
            {
                AddLedger(String.Format("Write: {0} = {1} ({2}, {3})\n",
                                compName, value, quality, timestamp));

                return;
            }

            var vqt = new MqttVqt
            {
                Name = compName,
                Quality = quality,
                Timestamp = timestamp.ToUniversalTime().ToOADate(),
                Value = value
            };

            ParserRuntime.Vqts.Add(vqt);

            // Register output point for the topic so that changes are published
            if (!string.IsNullOrWhiteSpace(topic))
            {
                // Null when no format is marked as default, and then the point is registered with
                // a null format name.
                var publishFormat = ParserRuntime.Parser.PublishFormats.FirstOrDefault(x=> x.IsDefaultPublishFormat);

                var topicData = ParserRuntime.Manager.LookupTopicData(topic);
                if (topicData == null)
                    topicData = ParserRuntime.Manager.AddTopicData(topic, ParserRuntime.Parser);

                ParserRuntime.Manager.AddPointData(topicData, jsonPath,  compName, publishFormat?.Name, false);
            }
        }

        public void WritePoint(string basePointName, JProperty property, PointQuality quality, DateTime timestamp)
        {
            // The point name is the base name, a dot and the property name. With no topic, nothing
            // is registered for publishing, and the value written is the property's JToken.
            string pointName = basePointName + "." + property.Name;
            WritePoint(null, null, pointName, property.Value, quality, timestamp);
        }


        // skip pointName
        public void WritePoint(string topic, string jsonPath, object value)
        {
            // Uses the local DateTime.Now, which the main overload converts to UTC.
            WritePoint(topic, jsonPath, (string)null, value, PointQuality.Good, DateTime.Now);
        }

        public void WritePoint(string topic, string jsonPath, object value, PointQuality quality, DateTime timestamp)
        {
            WritePoint(topic, jsonPath, (string)null, value,
                       quality, timestamp);
        }

        public void WritePoint(string topic, string jsonPath, JProperty property)
        {
            // Appends the property name to jsonPath with "/", so a derived point name includes it.
            WritePoint(topic, jsonPath + "/" + property.Name, (string)null, property.Value,
                        PointQuality.Good, DateTime.Now);
        }

        // Skip Topic/JsonPath            
        public void WritePoint(string pointName, object value, PointQuality quality, DateTime timestamp)
        {
            WritePoint(null, null, pointName, value, quality, timestamp);
        }
        public void WritePoint(string pointName, object value)
        {
            WritePoint(null, null, pointName, value, PointQuality.Good, DateTime.Now);
        }

        public DataPoint ReadPoint(string pointName)
        {
            // Wraps the name in a one-element array and returns that single result.
            return ReadPoints(new string[] { pointName })[0];
        }

        public DataPoint[] ReadPoints(IEnumerable<string> pointNames)
        {
            DataPoint[] points;
            // With an owner thread, points are read through it. Without one, each name gets a
            // point with a random value from 0 up to 100, Good quality and the current UTC time.
            if (OwnerThread != null)
            {
                points = OwnerThread.ReadPoints(pointNames.ToArray(), true);
            }
            else
            {
                Random rand = new Random();
                points = pointNames.Select(x => new DataPoint(x)
                {
                    Value = rand.NextDouble() * 100.0,
                    Quality = PointQuality.Good,
                    Timestamp = DateTime.UtcNow.ToOADate()
                }).ToArray();
            }
            return points;
        }

        public void SetLedger(string value)
        {
            Ledger = new StringBuilder(value);
        }

        /// <summary>
        /// Adds a trailing newline when it is missing, and creates the ledger if it is null.
        /// </summary>
        public void AddLedger(string message)
        {
            if (!message.EndsWith("\n"))
                message += "\n";

            if (Ledger == null)
            {
                SetLedger(message);
                return;
            }

            Ledger.Append(message);
        }

        public StringBuilder GetLedger()
        {
            return this.Ledger;
        }

        /// <summary>
        /// In testing, or without an owner thread, the message goes to the ledger. Otherwise it
        /// goes to the plugin log at Error level with a fixed prefix.
        /// </summary>
        public void Log(string message)
        {

            if (RuntimeData.IsTesting || OwnerThread == null)
            {
                AddLedger(message);
                return;
            }

            OwnerThread.DataHubLog(LogFacility.Plugin, LogLevel.Error, "[MQTT Advanced Parser] " + message);
        }

        /// <summary>
        /// Outside testing, and with an owner thread, debug messages are dropped.
        /// </summary>
        public void Debug(string message)
        {
            if (RuntimeData.IsTesting || OwnerThread == null)
            {
                AddLedger(message);
            }
        }

        /// <summary>
        /// Example: "a//b/./c" is first normalized to "a/b/c". It is then mapped by
        /// MqttNameProcessing with slashes turned into dots, using the broker flag and the
        /// default-domain settings.
        /// </summary>
        public string PointNameFromTopic(string topic)
        {
            // Normalize paths such as topic/./sub or topic//sub
            topic = this.NormalizeTopic(topic);

            var pn = new MqttNameProcessing
            {
                ConvertSlashToDot = true,
                IsServer = RuntimeData.IsBroker,
                PrefixDomain = RuntimeData.DefaultDomain,
                UsePrefixDomain = RuntimeData.UseDefaultDomain
            };

            return pn.TopicToPointName(topic);
        }

        // all to handle nested child paths: json/path/property or topic path/property

        public string PointNameFromTopic(string topic, string path)
        {
            return PointNameFromTopic(topic + "/" + path);
        }

        public string TopicFromPointName(string pointName)
        {
            // Uses the same MqttNameProcessing settings as PointNameFromTopic.
            var pn = new MqttNameProcessing
            {
                ConvertSlashToDot = true,
                IsServer = RuntimeData.IsBroker,
                PrefixDomain = RuntimeData.DefaultDomain,
                UsePrefixDomain = RuntimeData.UseDefaultDomain
            };

            return pn.PointNameToTopic(pointName);
        }


        public object RunTopicInitializationScript(TopicData topicData, string message, object jsonObject, out string errorMessage)
        {
            object result = null;
            // Passes the topic, its original form, the raw message text and the parsed JSON. The
            // callback's error message is handed back through errorMessage.
            result = TopicInitializationFunction.RunFunction(topicData.Topic, topicData.OriginalTopic,
                                                             message, jsonObject);
            errorMessage = TopicInitializationFunction.ErrorMessage;

            return result;
        }

        /// <summary>
        /// Called from Parser to allow for customizing topic name mapping
        /// </summary>
        /// <param name="topicData"></param>
        /// <param name="jsonObject"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string RunTopicNameModifierFunction(TopicData topicData, object jsonObject, out string errorMessage)
        {
            // The topic is returned unchanged when no modifier is set or the modifier returns
            // null. Any other result is turned into a string and normalized, so "/a//b/" becomes
            // "a/b".
            string topic = topicData.Topic;
            errorMessage = null;
            if (TopicNameModifierFunction.HasFunction)
            {
                object result = null;
                result = TopicNameModifierFunction.RunFunction(topicData.Topic, jsonObject);
                if (result != null)
                    topic = NormalizeTopicName(result.ToString());

                errorMessage = TopicNameModifierFunction.ErrorMessage;
            }

            return topic;
        }

        public bool RewritePublishMessage(MqttPublishRequest request)
        {
            var result = true;
            string errors;
            // The parser's initialization script runs before the pre-publish callback sees the
            // request.
            ParserRuntime.RunInitializationScript(false, out errors);


            if (PrePublishMessageFunction.HasFunction)
            {
                object text = null;
                text = PrePublishMessageFunction.RunFunction(request);
                // Only a bool result decides; any other result, or no callback at all, lets the
                // publish go ahead.
                if (text is bool)
                    result = (bool)text;
            }
            return result;
        }

        public object RunScript(string script, List<ScriptVariable> locals, out Exception scriptException)
        {

            object result = null;
            scriptException = null;
            // An empty or null script returns null without compiling anything.
            if (!string.IsNullOrEmpty(script))
            {
                var scriptExpression = ScriptEnv.CreateScript(Context, null, script, false);
                // The script is executed before its compile exception is checked. A compile error
                // is reported through scriptException and the log, and the expression is disposed
                // afterwards.
                result = scriptExpression.Execute(locals);

                if (scriptExpression.CompileException != null)
                {
                    scriptException = scriptExpression.CompileException;
                    this.Log("Exception in script: " + scriptExpression.CompileException.Message);
                }

                scriptExpression.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Matching is exact and case-sensitive against paths as ProcessJson builds them, such as
        /// "data/raw" or "items[0]". Entries that are not strings are ignored. A single string is
        /// not an IEnumerable of objects, so it excludes nothing.
        /// </summary>
        public bool ExcludesPath(string path)
        {
            if (ExcludesPathLookup == null)
            {
                ExcludesPathLookup = new HashSet<string>();
                // populate if not set 
                if (ExcludePaths is IEnumerable<object>)
                {
                    foreach (var excludePath in ((IEnumerable<object>)this.ExcludePaths).Where(x => x is string))
                    {
                        ExcludesPathLookup.Add((string)excludePath);
                    }
                }
            }

            return ExcludesPathLookup.Contains(path);
        }


        // Process all Json properties
        public void ProcessJson(JsonParserData parserData, string topic, string path, object parentObject, object jsonObject, int level)
        {
            // Depth-first walk in which level is the depth and path is the slash path from the
            // payload root. Example: {"a":{"b":1},"c":[5,6]} on topic "t" writes leaves at "a/b",
            // "c[0]" and "c[1]".
            parserData.Level = level;

            object writeOutput = null;

            // An excluded path skips the node and its whole subtree, callbacks included.
            if (this.ExcludesPath(path))
            {
                writeOutput = null; // short circuit touching the data at all
            }
            else if (jsonObject is JObject)
            {
                writeOutput = this.ObjectProcessorFunction.RunFunction(topic, path, jsonObject);
                // Descent stops when the callback reports an error or returns false. Any other
                // result, including null when no callback is set, lets children be processed.
                if (string.IsNullOrEmpty(ObjectProcessorFunction.ErrorMessage) &&
                                              (!(writeOutput is bool) || (bool)writeOutput))
                {
                    // write each sub-child 
                    foreach (JProperty property in (jsonObject as JObject).AllProperties())
                    {
                        // At the root the path is empty, so children get bare names such as "a".
                        var fullPath = (string.IsNullOrEmpty(path) ? "" : path + PathSeparator)
                                            + property.Name;
                        ProcessJson(parserData, topic, fullPath, jsonObject, property.Value, level + 1);
                    }
                }
            }
            else if (jsonObject is JArray)
            {
                writeOutput = ArrayProcessorFunction.RunFunction(topic, path, jsonObject);
                if (string.IsNullOrEmpty(ArrayProcessorFunction.ErrorMessage) &&
                                              (!(writeOutput is bool) || (bool)writeOutput))
                {
                    // write each sub-child 
                    int nIndex = 0;
                    foreach (var item in (jsonObject as JArray).Children())
                    {
                        object customName = null;
                        if (ArrayValueNamerFunction.HasFunction)
                            customName = ArrayValueNamerFunction.RunFunction(path, nIndex);

                        string indexPath;
                        if (customName != null)
                            indexPath = customName.ToString();
                        else
                            indexPath = (string.IsNullOrEmpty(path) ? "" : path) + string.Format("[{0}]", nIndex);

                        ProcessJson(parserData, topic, indexPath, jsonObject, item, level + 1);
                        nIndex++;
                    }
                }
            }
            else if (jsonObject is JProperty)
            {
                var writeScript = PropertyProcessorFunction.RunFunction(topic, path, jsonObject);
                // Only a false result stops descent here.
                if (!(writeScript is bool) || (bool)writeScript)
                {
                    var property = jsonObject as JProperty;

                    var fullPath = (string.IsNullOrEmpty(path) ? "" : path + PathSeparator)
                                                + property.Name;
                    ProcessJson(parserData, topic, fullPath, jsonObject, property.Value, level + 1);
                }
            }
            else
            {
                // is a JValue - value or object type value
                // Assume a scalar value
                if (ValueProcessorFunction.HasFunction)
                {
                    ValueProcessorFunction.RunFunction(topic, path, jsonObject);
                }
                else
                {
                    // Write Output value
                    WritePoint(topic, path, jsonObject);
                }
            }

            parserData.Level = level; // in case script barfed
        }

        public void ProcessJson()
        {
            // Script entry point. It reads the "input" and "topic" script variables and starts at
            // depth 0 with an empty path. Nothing happens unless input is a JsonParserData.
            var parserData = Context.GetVariable("input", false) as JsonParserData;
            var topic = Context.GetVariable("topic", false) as string;

            if (parserData != null)
            {
                ProcessJson(parserData, topic, "", null, parserData.Json, 0);

            }
        }

        // Allows `script` wrapped in `` to be translated as code using a ScriptExpression
        public class ScriptStringExpression
        {
            public ScriptExpression Expression;
            public string Code;

            /// <summary>
            /// Keeps the code text and starts with a new, empty ScriptExpression. The implicit
            /// conversion below lets a plain string be passed wherever this type is expected.
            /// </summary>
            public ScriptStringExpression(string code)
            {
                Code = code;
                Expression = new ScriptExpression();
            }

            public static implicit operator ScriptStringExpression(string code)
            {
                return new ScriptStringExpression(code);
            }
        }
        #endregion
    }

    /// <summary>
    /// Extension helpers on JObject, JToken and topic strings. The property filters return an empty
    /// list for a null object.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// Example: property "temp" with base "line1" gives "line1/temp".
        /// </summary>
        public static string FullName(this JProperty property, string baseName)
        {
            return baseName + "/" + property.Name;
        }

        /// <summary>
        /// Null, date, array and object values are left out, so nested structures never appear in
        /// this list.
        /// </summary>
        public static List<JProperty> ScalarProperties(this JObject jObject)
        {
            var result = new List<JProperty>();

            if (jObject != null)
            {
                result = jObject.Children().Where(x =>
                    {
                        // Properties whose value is an integer, float, string or boolean count
                        // here.
                        return JsonParserData.IsTypeOf(x, JTokenType.Property) &&
                               JsonParserData.IsTypeOf(((x as JProperty)?.Value), JTokenType.Integer, JTokenType.Float, JTokenType.String, JTokenType.Boolean);
                    }).Cast<JProperty>().ToList();
            }

            return result;
        }

        /// <summary>
        /// Properties whose value is a nested object.
        /// </summary>
        public static List<JProperty> ObjectProperties(this JObject jObject)
        {
            var result = new List<JProperty>();
            if (jObject != null)
                    result = jObject.Children().Where(x =>
                    {
                        return JsonParserData.IsTypeOf(x, JTokenType.Property) &&
                               JsonParserData.IsTypeOf(((x as JProperty)?.Value), JTokenType.Object);
                    }).Cast<JProperty>().ToList();
            return result;
        }

        /// <summary>
        /// Properties whose value is an array.
        /// </summary>
        public static List<JProperty> ArrayProperties(this JObject jObject)
        {
            var result = new List<JProperty>();
            if (jObject != null)
                    result = jObject.Children().Where(x =>
                    {
                        return JsonParserData.IsTypeOf(x, JTokenType.Property) &&
                               JsonParserData.IsTypeOf(((x as JProperty)?.Value), JTokenType.Array);
                    }).Cast<JProperty>().ToList();
            
            return result;
        }

        /// <summary>
        /// All direct properties whatever their value. ProcessJson iterates these.
        /// </summary>
        public static List<JProperty> AllProperties(this JObject jObject)
        {
            var result = new List<JProperty>();
            if (jObject != null)
                result = jObject.Children().Where(x => JsonParserData.IsTypeOf(x, JTokenType.Property)).Cast<JProperty>().ToList();

            return result;
        }

        public static List<string> ScalarNames(this JObject jObject)
        {
            return ScalarProperties(jObject).Select(x => x.Name).ToList();
        }

        public static List<string> ArrayNames(this JObject jObject)
        {
            return ArrayProperties(jObject).Select(x => x.Name).ToList();
        }

        public static List<string> ObjectNames(this JObject jObject)
        {
            return ObjectProperties(jObject).Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Converts a numeric time value (JSON milliseconds, unix seconds or OLE date) to a UTC time
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static DateTime DoubleToDateTime(double value)
        {
            var dt = DateTime.UtcNow;
            // Thresholds pick the unit by magnitude: above 21474836470 (ten times the largest
            // signed 32-bit value) the number is taken as milliseconds since the Unix epoch, above
            // the largest OLE date (2958465, the end of year 9999) as Unix seconds, and above zero
            // as an OLE date. For example, 1.7e12 is read as milliseconds, 1.7e9 as seconds and
            // 45000.5 as an OLE day count.
            if (value > 21474836470.0)
            {
                dt = DateFromJsonTime(value);
            }
            else if (value > DateTime.MaxValue.ToOADate())
            {
                dt = DateFromUnixTime(value);
            }
            else if (value > 0.0)
            {
                dt = DateFromOADate(value);
            }
            else
                dt = DateFromUnixTime(0.0);

            return dt;
        }

        public static DateTime GetDate(this JToken jObject, string propName)
        {
            // A missing property, or a token that is not a JValue, becomes null and so gives the
            // current UTC time.
            return GetDate(jObject[propName] as JValue);
        }

        /// <summary>
        /// Strings are parsed, numbers go through DoubleToDateTime, and date tokens are used as
        /// they are. Other token kinds such as booleans or nulls, and objects that are neither
        /// dates nor numbers, give the current UTC time.
        /// </summary>
        public static DateTime GetDate(object jsonObject)
        {
            var jValue = jsonObject as JValue;
            var dt = DateTime.UtcNow;

            if (jValue != null)
            {
                switch (jValue.Type)
                {
                    case JTokenType.String:
                        dt = DateFromIsoString((string)jValue);
                        break;
                    case JTokenType.Integer:
                    case JTokenType.Float:
                        dt = DoubleToDateTime((double)jValue);
                        break;
                    case JTokenType.Date:
                        dt = (DateTime)jValue;
                        break;
                }
            }
            else if (jsonObject is DateTime)
                dt = (DateTime)jsonObject;
            else if (Valrotia.Extensions.IsNumeric(jsonObject))
                dt = DoubleToDateTime(Convert.ToDouble(jsonObject));
            return dt;
        }

        /// <summary>
        /// Parse a DateTime object from ISO 8601 string
        /// .NET 4.5 does this automatically
        /// </summary>
        /// <param name="iso"></param>
        /// <returns></returns>
        public static DateTime DateFromIsoString(string iso)
        {
            // DateTime.TryParse uses the current culture. On failure the local current time is
            // returned, not UTC.
            DateTime result = DateTime.Now;
            if (!DateTime.TryParse(iso, out result))
                result = DateTime.Now;
            return result;
        }

        /// <summary>
        /// Parse a DateTime object from a unix time (unix seconds)
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns></returns>
        public static DateTime DateFromUnixTime(double unixTime)
        {
            // Converts through DataPoint.UnixTimeToWindowsTime to an OLE date, then to a DateTime
            // of UTC kind.
            return DateFromOADate(DataPoint.UnixTimeToWindowsTime(unixTime));
        }

        public static DateTime DateFromJsonTime(double jsonTime)
        {
            // Milliseconds are divided by 1000 first, so 1700000000000 becomes 1700000000 seconds.
            return DateFromOADate(DataPoint.UnixTimeToWindowsTime(jsonTime / 1000.0));
        }

        public static DateTime DateFromOADate(double oaDate)
        {
            // Marks the result as UTC without shifting it, so the OLE value must already be in
            // UTC.
            return DateTime.SpecifyKind(DateTime.FromOADate(oaDate), DateTimeKind.Utc);
        }

        public static object ValueOf(this JToken jObject, string path, object defaultValue = null)
        {
            // Uses the token's string indexer. A missing key gives the default, while a key
            // holding JSON null yields a null-typed JValue rather than the default.
            object value = jObject[path];
            if (value == null)
                value = defaultValue;

            return value;
        }

        /// <summary>
        /// A negative startSegment counts from the end, and the count is clipped to the segments
        /// that remain. For example, "a/b/c/d".Delete(1, 2) gives "a/d" and Delete(-1, 1) gives
        /// "a/b/c". A start still out of range, or a count of zero or less, returns the topic
        /// unchanged.
        /// </summary>
        public static string Delete(this string topic, int startSegment, int nSegments)
        {
            var segments = topic.Split('/');

            if (startSegment < 0)
                startSegment = segments.Length + startSegment;

            // won't delete more than the available segments
            if (startSegment + nSegments > segments.Length)
                nSegments = segments.Length - startSegment;

            if (nSegments > 0 && startSegment < segments.Length && startSegment >= 0)
                segments = segments.Take(startSegment).Concat(segments.Skip(startSegment + nSegments)).ToArray();

            return string.Join("/", segments);
        }

        /// <summary>
        /// Keeps the selected run of segments instead of removing it. A start that is negative past
        /// the first segment shortens the count instead: "a/b/c/d".Extract(-2, 2) gives "c/d" and
        /// Extract(-6, 3) gives "a". A count that ends at zero or less gives an empty string.
        /// </summary>
        public static string Extract(this string topic, int startSegment, int nSegments)
        {
            var segments = topic.Split('/');

            if (startSegment < 0)
                startSegment = segments.Length + startSegment;

            if (startSegment < 0)
            {
                nSegments = nSegments + startSegment;
                startSegment = 0;
            }
            // won't extract more than the available segments
            if (startSegment + nSegments > segments.Length)
                nSegments = segments.Length - startSegment;

            if (nSegments > 0)
                segments = segments.Skip(startSegment).Take(nSegments).ToArray();
            else
                segments = new string[] { };

            return string.Join("/", segments);
        }

        /// <summary>
        /// Inserts "/" only when neither side supplies one, so "a".Append("b") and "a/".Append("b")
        /// both give "a/b". An empty or null path returns the topic unchanged.
        /// </summary>
        public static string Append(this string topic, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                topic = topic + (topic.EndsWith("/") || path.StartsWith("/") ? "" : "/") + path;
            }
            return topic;
        }
    }
}
