/*
 * Binds incoming MQTT topics to the parser definitions whose JSON schema accepts their payloads.
 * It runs each parser's scripts to turn a payload into value records, and turns points back into
 * publish messages through per-point publish-format templates. MqttAdvancedFormatManager owns one
 * MqttAdvancedParserRuntime per parser, a script environment shared by all of them, a lookup from
 * topic to TopicData and a lookup from point name to the topics carrying that point. On receive,
 * ParseStringUsingJson binds a topic to a parser, re-matching whenever validation fails. It then
 * runs the parser's initialization script, the per-topic initialization and finally the receive
 * script, and collects the runtime's Vqts. On send, MqttFormattedString compiles and caches the
 * template for each topic a point is registered on, then lets the runtime's command helper rewrite
 * or drop the request.
 */
using Valrotia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NJsonSchema;
using NJsonSchema.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace Plugin_Mqtt
{
    /// <summary>
    /// One instance is passed by reference to the manager, every runtime and every command helper,
    /// so a change made through one of them, such as DefaultDomain set on the manager, is seen by
    /// all of them.
    /// </summary>
    public class ScriptRuntimeData
    {
        public bool IsTesting;
        public string DefaultDomain;
        public bool UseDefaultDomain;
        public bool IsBroker;
    }

    /// <summary>
    /// Per-topic state: the bound parser, the normalized topic name, an optional pre-rename name,
    /// whether topic initialization has succeeded, and the points this topic carries, keyed by
    /// point name.
    /// </summary>
    public class TopicData
    {
        public MqttAdvancedParser Parser;

        private string _Topic;

        public string Topic
        {
            get => _Topic;
            // Every assignment goes through NormalizeTopicName, so Topic always holds the
            // normalized form, which may differ from the string used as the TopicParserLookup key.
            set { _Topic = MqttScriptCommandHelper.NormalizeTopicName(value); }
        }

        private string _OriginalTopic;
        public string OriginalTopic
        {
            // Falls back to Topic when no original name was set. InitializeTopic sets it on a
            // renamed TopicData so that it records the incoming topic name.
            get => _OriginalTopic ?? Topic;
            set { _OriginalTopic = MqttScriptCommandHelper.NormalizeTopicName(value); }
        }

        /// <summary>
        /// InitializeTopic sets this only after the topic initialization script succeeds. After a
        /// failure it stays false, so the script runs again on the next message for this topic.
        /// </summary>
        public bool IsTopicInitialized;

        /// <summary>
        /// Keyed by point name alone, so a point has at most one path and one publish name per
        /// topic.
        /// </summary>
        public Dictionary<string, TopicPathData> PointLookup = new Dictionary<string, TopicPathData>();

        public TopicPathData GetPointData(string pointName)
        {
           // Returns null for an unknown point name.
           PointLookup.TryGetValue(pointName, out var data);
           return data;
        }

        /// <summary>
        /// A new point gets an entry with the given path and publish name. For an existing point,
        /// the path is kept and the publish name is replaced only when it is explicit or currently
        /// empty. Example: adding "fmtA" non-explicitly and then "fmtB" non-explicitly keeps
        /// "fmtA"; adding "fmtB" explicitly replaces it.
        /// </summary>
        public TopicPathData AddPointData(string path, string pointName, string aspPublishName, bool isPublishNameExplicit)
        {
            if (!PointLookup.TryGetValue(pointName, out var data))
            {
                data = new TopicPathData(this) { JsonPath = path, PointName = pointName, AspPublishName = aspPublishName };
            }
            else if (isPublishNameExplicit || String.IsNullOrEmpty(data.AspPublishName))
            {
                data.AspPublishName = aspPublishName;
            }
            PointLookup[pointName] = data;
            return data;
        }


        /// <summary>
        /// Links one point to a JSON path inside its owning topic. Expression caches the compiled
        /// publish template that MqttFormattedString runs for this point.
        /// </summary>
        public class TopicPathData: IEquatable<TopicPathData>, IEqualityComparer<TopicPathData>
        {
            public string JsonPath;
            public string PointName;
            public TopicData TopicData;
            public ScriptExpression Expression;
            public string AspPublishName;

            public string Topic => TopicData.Topic;
            public string OriginalTopic => TopicData.OriginalTopic;

            public TopicPathData(TopicData topicData)
            {
                TopicData = topicData;
            }

            /// <summary>
            /// Example: Topic "plant/line1" with JsonPath "temp" gives "plant/line1/temp". A null
            /// or empty path gives just "plant/line1".
            /// </summary>
            public string FullTopic => Topic + (String.IsNullOrEmpty(JsonPath) ? "" : "/" + JsonPath);

            /// <summary>
            /// Equality looks only at JsonPath and PointName. The owning TopicData, Expression and
            /// AspPublishName are ignored.
            /// </summary>
            public bool Equals(TopicPathData other) => this.JsonPath == other.JsonPath && this.PointName == other.PointName;
            public bool Equals(TopicPathData x, TopicPathData y)
            {
                return x != null ? x.Equals(y) : x == y;
            }

            public int GetHashCode(TopicPathData obj)
            {
                return JsonPath.GetHashCode() | PointName.GetHashCode();
            }
        }
    }


    /// <summary>
    /// Payload of the PublishRequested event, raised through FirePublishRequest.
    /// </summary>
    public class PublishRequestArgs : EventArgs
    {
        public string Topic { get; set; }
        public string Message { get; set; }
        public bool Retain { get; set; }

        public PublishRequestArgs(string topic, string message, bool retain)
        {
            Topic = topic;
            Message = message;
            Retain = retain;
        }
    }

    /// <summary>
    /// The manager's RegisterPoint overloads fill either AspPublishName or ScriptFunction and leave
    /// the other null. The constructor does not set InitialValue.
    /// </summary>
    public class PointRegisterRequestedArgs : EventArgs
    {
        public string PointName { get; set; }
        public string Topic { get; set; }
        public string Path { get; set; }
        public string AspPublishName { get; set; }
        public object ScriptFunction { get; set; }

        public object InitialValue { get; set; }

        public PointRegisterRequestedArgs(string pointName, string topic, string path, string aspName, object scriptFunction)
        {
            PointName = pointName;
            Topic = topic;
            Path = path;
            AspPublishName = aspName;
            ScriptFunction = scriptFunction;
        }
    }


    /// <summary>
    /// Equals defers to the parser's own Equals. GetHashCode returns the same value for every
    /// parser, so all keys share one bucket and every lookup in ParserRuntimes is decided by
    /// Equals.
    /// </summary>
    class MqttAdvancedParserComparer : IEqualityComparer<MqttAdvancedParser>
    {
        public bool Equals(MqttAdvancedParser x, MqttAdvancedParser y)
        {
            return x != null ? x.Equals(y) : x == y;
        }

        public int GetHashCode(MqttAdvancedParser obj)
        {
            return 0;
        }
    }


    public class MqttAdvancedFormatManager
        : IDisposable
    {
        public event EventHandler<PublishRequestArgs> PublishRequested;
        public event EventHandler<PointRegisterRequestedArgs> PointRegisterRequested; 

        /// <summary>
        /// One runtime per parser definition. Keys are matched through MqttAdvancedParserComparer,
        /// so parsers that compare equal share a single entry.
        /// </summary>
        private Dictionary<MqttAdvancedParser, MqttAdvancedParserRuntime> 
            ParserRuntimes = new Dictionary<MqttAdvancedParser, MqttAdvancedParserRuntime>(new MqttAdvancedParserComparer());
        /// <summary>
        /// Keyed by the topic string passed to AddTopicData. A later call with the same key
        /// replaces the TopicData, along with its points and initialization flag.
        /// </summary>
        private Dictionary<string, TopicData>
            TopicParserLookup = new Dictionary<string, TopicData>();
        /// <summary>
        /// Point name to (normalized topic to TopicData). A point registered on several topics is
        /// published once per topic.
        /// </summary>
        private Dictionary<string, Dictionary<string, TopicData>>
            PointTopicLookup = new Dictionary<string, Dictionary<string, TopicData>>();

        private MqttAdvancedParserConfig Config;
        private ScriptEnvironment ScriptEnv;
        private ThreadClass OwnerThread;

        #region Script Runtime Data
        /// <summary>
        /// Reports false when RuntimeData is null.
        /// </summary>
        private bool IsTesting => RuntimeData?.IsTesting ?? false;

        public string DefaultDomain
        {
            get => RuntimeData.DefaultDomain;
            set => RuntimeData.DefaultDomain = value;
        }

        public ScriptRuntimeData RuntimeData { get; set; }
        #endregion
        
        #region Constructor
        /// <summary>
        /// Every runtime shares ScriptEnv, so the JsonExtensions and JObjectEx types registered
        /// here are visible to the scripts of all parsers.
        /// </summary>
        public MqttAdvancedFormatManager(MqttAdvancedParserConfig config, ThreadClass ownerThread, ScriptRuntimeData runtimeData)
        {
            Config = config;
            OwnerThread = ownerThread;
            ScriptEnv = new ScriptEnvironment(OwnerThread);
            ScriptEnv.RegisterType(typeof(JsonExtensions));
            ScriptEnv.RegisterType(typeof(JObjectEx));

            // A null argument is replaced with a fresh instance, so the DefaultDomain accessors
            // and the runtimes have an object to work with.
            RuntimeData = runtimeData ?? new ScriptRuntimeData();

            foreach (var parser in config.ParserDefinitions)
            {
                var parserRuntime = new MqttAdvancedParserRuntime(ownerThread, this, parser, ScriptEnv, RuntimeData);
                ParserRuntimes.Add(parser, parserRuntime);
            }
        }

        /// <summary>
        /// Recursively converts Json.NET containers into plain collections. Example:
        /// {"a":[1,{"b":2}]} becomes a Dictionary with key "a" mapped to a List holding 1 and a
        /// Dictionary with "b" mapped to 2. Any other value is returned unchanged.
        /// </summary>
        public static object ToCollections(object o) 
        { 
            if (o is JObject jObject)
            {
                // If o is a JObject, convert it to IDictionary<string, object> and recurse:
                return ((JToken)jObject).ToObject<IDictionary<string, object>>()
                    .ToDictionary(k => k.Key, v => ToCollections(v.Value)); }

            if (o is JArray jArray)
            {
                // If o is a JArray, convert it to List<object> and recurse:
                return ((JToken)jArray).ToObject<List<object>>()
                    .Select(ToCollections)
                    .ToList();             
            }

            // Otherwise, do nothing:
            return o;
        }
        #endregion

        #region ParserRuntime methods
        /// <summary>
        /// Dictionary.Add throws ArgumentException if an equal parser is already registered.
        /// </summary>
        public void AddParser(MqttAdvancedParser parser)
        {
            var parserRuntime = new MqttAdvancedParserRuntime(OwnerThread, this, parser, ScriptEnv, RuntimeData);
            ParserRuntimes.Add(parser, parserRuntime);
        }

        public void RemoveParser(MqttAdvancedParser parser)
        {
            // Only the mapping is removed; nothing here calls Dispose on the runtime.
            ParserRuntimes.Remove(parser);
        }

        /// <summary>
        /// Returns null for a null parser or a parser with no runtime.
        /// </summary>
        public MqttAdvancedParserRuntime GetRuntime(MqttAdvancedParser parser)
        {
            MqttAdvancedParserRuntime parserRuntime = null;
            if (parser != null)
            {
                ParserRuntimes.TryGetValue(parser, out parserRuntime);
            }
            return parserRuntime;
        }
        #endregion

        #region Topic and Parser/Schema Methods
        private void Log(LogLevel level, string message)
        {
            message = "[MQTT Advanced Parser] " + message;
            OwnerThread?.DataHubLog(LogFacility.Plugin, level, message);
        }
        /// <summary>
        /// Appends each message in the inner-exception chain. Example: "Exception while handling
        /// topic: t" with outer "X" and inner "Y" logs "Exception while handling topic: t: X: Y".
        /// </summary>
        private void Log(LogLevel level, Exception ex, string message)
        {
            while (ex != null)
            {
                message += ": " + ex.Message;
                ex = ex.InnerException;
            }
            Log(level, message);
        }
        /// <summary>
        /// Returns true when NJsonSchema reports no errors. Otherwise the errors are joined with ":
        /// " and either thrown as JsonReaderException or reported as false.
        /// </summary>
        public bool ValidateSchema(JsonSchema jsonSchema, JToken input, bool throwExceptions)
        {
            bool isValid = true;
            var errors = jsonSchema.Validate(input);
            if (errors != null && errors.Count > 0)
            {
                string errorText = "";
                errorText = String.Join(": ", errors.Select(x => x.ToString()));
                if (throwExceptions)
                    throw new JsonReaderException(errorText);
                isValid = false;
            }
            return isValid;
        }
        public object ValidateSchema(JsonSchema jsonSchema, string input)
        {
            // JSON comments are skipped while loading. Malformed JSON throws from JToken.Load and
            // schema failures throw from the call below; JsonMatchesSchema catches both.
            var jtoken = JToken.Load(new JsonTextReader(new StringReader(input)), new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            this.ValidateSchema(jsonSchema, jtoken, true);
            return jtoken;
        }

        public TopicData LookupTopicData(string topic)
        {
            TopicParserLookup.TryGetValue(topic, out var topicData);
            return topicData;
        }

        /// <summary>
        /// Overwrites any existing entry for the same key, so earlier points and IsTopicInitialized
        /// are lost.
        /// </summary>
        public TopicData AddTopicData(string topic, MqttAdvancedParser parser)
        {
            var data = new TopicData { Parser = parser, Topic = topic };
            TopicParserLookup[topic] = data;
            return data;
        }

        /// <summary>
        /// Both overloads only raise PointRegisterRequested; the host handling the event does the
        /// actual registration. Runtimes deduplicate their calls before reaching these.
        /// </summary>
        public void RegisterPoint(string topic, string path, string pointName, string aspPublishName)
        {
            PointRegisterRequested?.Invoke(this, new PointRegisterRequestedArgs(pointName, topic, path, aspPublishName, null));
        }

        public void RegisterPoint(string topic, string path, string pointName, object handler)
        {
            PointRegisterRequested?.Invoke(this, new PointRegisterRequestedArgs(pointName, topic, path, null, handler));
        }

        /// <summary>
        /// Besides storing the point on the topic, indexes the topic under the point name by its
        /// normalized Topic, so MqttFormattedString can find every topic for the point.
        /// </summary>
        public void AddPointData(TopicData topicData, string path, string pointName, string publishName, bool isExplicit)
        {
            topicData.AddPointData(path, pointName, publishName, isExplicit);
            if (!PointTopicLookup.ContainsKey(pointName))
                PointTopicLookup[pointName] = new Dictionary<string, TopicData>();
            PointTopicLookup[pointName][topicData.Topic] = topicData;
        }

        public Dictionary<string, TopicData> LookupPointTopicData(string pointName)
        {
            PointTopicLookup.TryGetValue(pointName, out var dict);
            return dict;
        }

        /// <summary>
        /// First revalidates the message against the topic's current parser, then falls back to
        /// searching all enabled parsers. jsonObject is the parsed token from whichever schema
        /// accepted the message, or null. A returned TopicData can still have a null Parser when
        /// the topic existed and nothing matched.
        /// </summary>
        private TopicData AssociateTopicWithParser(string topic, string message, bool initializeTopic, out object jsonObject)
        {
            MqttAdvancedParser parser = null;
            TopicData data = null;
            jsonObject = null;

            // If there is an existing  check to make sure the message (json) validates against the schema
            if (TopicParserLookup.TryGetValue(topic, out data) && data.Parser != null)
            {
                parser = data.Parser;
                // if schema non-mismatch, eliminate association
                jsonObject = JsonMatchesSchema(GetSchema(parser), message);
                if (jsonObject == null)
                {
                    // Clearing Parser on the stored TopicData leaves the topic unbound if the
                    // search below also fails.
                    data.Parser = parser = null;
                }
            }

            // search for schema match for json
            if (parser == null)
            {
                parser = MatchInputToSchema(topic, message, out jsonObject);
            }

            // if new parser assignment was found, fix internal data
            if (parser != null)
            {
                // Looked up again because data is null when the topic had no entry before this
                // call.
                data = LookupTopicData(topic);
                if (data == null)
                {
                    data = AddTopicData(topic, parser);
                }
                else
                {
                    data.Parser = parser;
                }
            }

            if (parser != null)
            {
                string errorMessage;
                var parserRuntime = GetRuntime(parser);
                // Each new association gives the runtime a fresh model and empty Vqts, which
                // discards values from the previous binding.
                parserRuntime.Model = new DataModel<DataPoint>(OwnerThread);
                parserRuntime.Vqts.Clear();
                // This is a forced rerun, because the model reset above does not clear
                // IsInitialized.
                parserRuntime.RunInitializationScript(true, out errorMessage);
                if (!String.IsNullOrEmpty(errorMessage))
                    parserRuntime.Log(errorMessage + "\n");
            }
            return data;
        }

        /// <summary>
        /// Applies the parser's topic-name modifier first. When it returns a different name, the
        /// work moves to that name's TopicData, created with this parser if missing, and the
        /// incoming topic becomes its OriginalTopic. The topic initialization script then runs once
        /// per TopicData. An error is logged and handed back to the caller, and the topic stays
        /// uninitialized.
        /// </summary>
        public TopicData InitializeTopic(TopicData data, MqttAdvancedParserRuntime parserRuntime, string message, object jsonObject, out string errorMessage)
        {
            errorMessage = null;
            var topic = parserRuntime.RunTopicNameModifierFunction(data, jsonObject);
            if (topic != null && topic != data.Topic)
            {
                var newData = LookupTopicData(topic);
                if (newData == null)
                {
                    newData = this.AddTopicData(topic, parserRuntime.Parser);
                }
                newData.OriginalTopic = data.Topic;
                data = newData;
            }
            if (!data.IsTopicInitialized)
            {
                parserRuntime.RunTopicInitializationScript(data, message, jsonObject, out errorMessage);
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    parserRuntime.Log(errorMessage + "\n");
                }
                else
                {
                    data.IsTopicInitialized = true;
                    if (parserRuntime?.Model != null)
                    {
                        // scrape previous data from model 
                        foreach (var key in parserRuntime.Model.Domains.Keys)
                        {
                            parserRuntime.Model.Emit(key);
                        }
                    }
                }
            }
            return data;
        }

        #endregion

        #region Primary: Parse Topic/String into values using schema and scripts

        #region Parse via Schema into Vqts(DataPoint)
        private JsonSchema GetSchema(MqttAdvancedParser parser)
        {
            var schema = parser?.Schema;
            if (schema == null)
            {
                Log(LogLevel.Warning, $"JSON schema for advanced parser {parser?.Name} is not valid");
            }
            return schema;
        }
        
        /// <summary>
        /// Returns the Vqts the receive script produced for one message, or an empty array.
        /// Initialization failures throw ApplicationException. Failures inside the receive script
        /// are logged and give an empty result.
        /// </summary>
        public MqttVqt[] ParseStringUsingJson(string inputTopic, string message)
        {
            MqttVqt[] vqts = null;
            object jsonObject = null;
            var topic = inputTopic;

            // Look for topic match first
            if (!TopicParserLookup.TryGetValue(topic, out var topicData) || topicData.Parser == null)
            {
                topicData = AssociateTopicWithParser(topic, message, true, out jsonObject);
            }

            var runtime = GetRuntime(topicData?.Parser);
            if (topicData != null && runtime != null)
            {
                // topic has been locked in to a particular parsing from the jsonObject or new topic match results.

                topic = topicData.Topic;
                string initializeError;
                // The parser initialization script runs once per runtime here.
                // AssociateTopicWithParser force-reruns it on each new binding.
                if (!runtime.IsInitialized)
                {
                    runtime.RunInitializationScript(false, out initializeError);
                    if (initializeError != null)
                        throw new ApplicationException(initializeError);
                }

                // A null jsonObject means the binding came straight from the lookup, so the
                // message has not been validated yet on this call.
                if (jsonObject == null)
                {
                    jsonObject = JsonMatchesSchema(GetSchema(topicData.Parser), message);
                    if (jsonObject == null)
                    {
                        // broken!  message doesn't adhere to schema, try again...
                        topicData = AssociateTopicWithParser(topic, message, true, out jsonObject);
                        // When re-association finds no parser, the previous runtime is kept.
                        // jsonObject stays null and the message ends in the "Schema changed"
                        // branch below.
                        runtime = GetRuntime(topicData?.Parser) ?? runtime;
                    }
                }

                // May return a different TopicData when the topic-name modifier renames the topic,
                // so topic is reread from it.
                topicData = InitializeTopic(topicData, runtime, message, jsonObject, out initializeError);
                topic = topicData.Topic;
                if (!String.IsNullOrEmpty(initializeError))
                {
                    throw new ApplicationException(initializeError);
                }

                if (jsonObject != null)
                {
                    try
                    {
                        // Sets the command helper's ledger to empty before each receive run.
                        runtime.Commands.SetLedger("");
                        runtime.ExecuteParserScript(topicData, jsonObject, true);

                        // The list is copied and then cleared, so the next message starts with no
                        // leftover Vqts.
                        vqts = runtime.Vqts.ToArray();
                        runtime.Vqts.Clear();
                    }
                    catch (Exception e)
                    {
                        Log(LogLevel.Warning, e, "Exception while handling topic: " + topic);
                    }
                }
                else
                {
                    Log(LogLevel.Warning, "Schema changed, and no matching JSON schema for topic: " + topic);
                }
            }
            else
            {
                Log(LogLevel.Warning, "No matching JSON schema for topic: " + topic);
            }
            // Callers always get an array, never null.
            return vqts ?? new MqttVqt[0];
        }
        #endregion

        #region Parse via AspScripting into MQTT publish/json messages from models 
        /// <summary>
        /// Builds publish requests for one point, one per topic the point is registered on that has
        /// a parser and a publish name. queuedCount is always 0.
        /// </summary>
        public List<MqttPublishRequest> MqttFormattedString(MqttVqt point, int maxMessageLength, out int queuedCount)
        {
            List<MqttPublishRequest> requests = new List<MqttPublishRequest>();
            queuedCount = 0;
         
            MqttAdvancedParser parser = null;
            // An unregistered point is attached to the first enabled default-publisher parser. Its
            // topic comes from that runtime's TopicFromPointName, and it uses the parser's default
            // publish format. Without such a parser or topic the point yields no requests.
            if (!PointTopicLookup.TryGetValue(point.Name, out var topicDict))
            {
                // Not in any topic template so add to topic from default publisher if it exists
                parser = Config.ParserDefinitions.FirstOrDefault(x => x.IsEnabled && x.IsDefaultPublisher);
                if (parser != null)
                {
                    var runtime = GetRuntime(parser);
                    var topic = runtime?.Commands?.TopicFromPointName(point.Name);
                    if (!String.IsNullOrEmpty(topic))
                    {
                        var topicData = LookupTopicData(topic) ?? AddTopicData(topic, parser);
                        var publishFormat = parser.PublishFormats.FirstOrDefault(x => x.IsDefaultPublishFormat);
                        // Registered as non-explicit, so a later explicit registration can still
                        // change its publish name.
                        AddPointData(topicData, null, point.Name, publishFormat?.Name, false);
                        topicDict = PointTopicLookup[point.Name];
                    }
                }
            }

            if (topicDict != null)
            {
                foreach (var topicData in topicDict.Values)
                {
                    if (topicData.Parser == null)
                    {
                        Log(LogLevel.Trace, $"No available output format for topic: {topicData.Topic}");
                    }
                    else
                    {
                        var pathData = topicData.GetPointData(point.Name);
                        // Not sure why the point should be homed on a topic that doesn't have an associated publish format,
                        // but we should guard against it
                        if (!String.IsNullOrWhiteSpace(pathData?.AspPublishName))
                        {
                            var name = pathData.AspPublishName;
                            var expr = pathData.Expression;
                            // The compiled template is cached on the path data. A lookup that
                            // returns null leaves Expression null, so compilation is tried again
                            // on the next call.
                            bool exprCreated = expr == null;
                            if (exprCreated)
                            {
                                expr = GetAspPublishFunction(topicData.Parser, name);
                                pathData.Expression = expr;
                                pathData.AspPublishName = name;
                            }
                            if (expr != null)
                            {
                                var resultObj = RunAspPublishExpression(expr, topicData.Parser, point, pathData);
                                if (resultObj != null)
                                {
                                    var cmds = GetRuntime(topicData.Parser).Commands;
                                    var topic = pathData.FullTopic;
                                    var payload = resultObj.ToString();
                                    var request = new MqttPublishRequest
                                    {
                                        Topic = topic,
                                        Payload = payload,
                                    };
                                    // A false return drops the request, so the script helper can
                                    // veto or rewrite any message before it is queued.
                                    if (cmds.RewritePublishMessage(request)) // this will be used primarily for spBv1.0 encoding, but is general enough to use for any custom format.
                                        requests.Add(request);
                                }
                            }
                        }
                    }
                }
            }
            return requests;
        }

        /// <summary>
        /// Finds the publish format by exact name and parses its text into an expression in the
        /// shared environment. Returns null when no format has that name.
        /// </summary>
        private ScriptExpression GetAspPublishFunction(MqttAdvancedParser parser, string aspPublishName)
        {
            string errorMessage;
            ScriptExpression expr = null;
            var publishFormat = parser.PublishFormats.FirstOrDefault(x => x.Name == aspPublishName);
            if (publishFormat != null)
            {
                expr = new SSharpAspProcessor().SSharpAspParse(ScriptEnv, publishFormat.Text, out errorMessage);
            }
            return expr;
        }

        /// <summary>
        /// The template sees three variables: point (the value), pathData (topic and path
        /// information) and app (the parser's command helper).
        /// </summary>
        private object RunAspPublishExpression(ScriptExpression expr, MqttAdvancedParser parser, MqttVqt point, TopicData.TopicPathData pathData)
        {
            var cmds = GetRuntime(parser).Commands;
            List<ScriptVariable> vars = new List<ScriptVariable>
            {
                { new ScriptVariable("point", point) },
                { new ScriptVariable("pathData", pathData) },
                { new ScriptVariable("app", cmds) }
            };

            var result = expr.Execute(vars);

            return result;
        }
        #endregion
        #endregion

        #region Schema Matching Methods

        /// <summary>
        /// Returns the parsed JToken when the text is non-blank and passes the schema. A null
        /// schema, blank text, malformed JSON or a validation failure all give null, because every
        /// exception is swallowed.
        /// </summary>
        public object JsonMatchesSchema(JsonSchema schema, string json)
        {
            object jsonObject = null;
            if (schema != null && !String.IsNullOrWhiteSpace(json))
            {
                try
                {
                    // check to see if the topic's sample message adheres to the parser's schema
                    // If it doesn't, the wrong parser was inherited and we need to look for another
                    jsonObject = ValidateSchema(schema, json);
                }
                catch { }
            }
            return jsonObject;
        }

        /// <summary>
        /// The first enabled parser, in configuration order, whose schema accepts the message wins.
        /// Returns null when none matches.
        /// </summary>
        public MqttAdvancedParser MatchInputToSchema(string topic, string message, out object jsonObject)
        {
            MqttAdvancedParser parser = null;
            jsonObject = null;
            // parsers are added in order of specificity from UI
            foreach (var p in Config.ParserDefinitions.Where(x => x.IsEnabled))
            {
                jsonObject = JsonMatchesSchema(GetSchema(p), message);
                if (jsonObject != null)
                {
                    parser = p;
                    break;
                }
            }
            return parser;
        }
        #endregion

        #region Publish Requests/Callbacks
        /// <summary>
        /// Raises PublishRequested for the host to send; nothing is published directly here.
        /// </summary>
        public void FirePublishRequest(string topic, string message, bool retain)
        {
            PublishRequested?.Invoke(this, new PublishRequestArgs(topic, message, retain));
        }
        #endregion

        #region Object Shutdown Methods
        private bool disposedValue;
        /// <summary>
        /// Runtimes are disposed before the shared ScriptEnv that their contexts and scripts were
        /// created from.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var runtime in ParserRuntimes.Values)
                    {
                        runtime.Dispose();
                    }
                    ParserRuntimes.Clear();
                    ScriptEnv.Dispose();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Per-parser execution state: its own script context, the cached receive script, the DataModel
    /// and the Vqts buffer that receive scripts fill. Commands is the helper exposed to scripts as
    /// "app".
    /// </summary>
    public class MqttAdvancedParserRuntime
        : INotifyPropertyChanged, IDisposable
    {
        private ThreadClass OwnerThread;
        private ScriptEnvironment scriptEnv;
        private ScriptContextEx context;
        private string sampleReceiveOutput;
        private List<MqttVqt> vqts;
        private ScriptRuntimeData RuntimeData;
        private MqttAdvancedParser parser;

        public MqttScriptCommandHelper Commands;
        public MqttAdvancedFormatManager Manager;

        private ScriptExpression script;
        private bool isInitialized;
        #region Properties
        /// <summary>
        /// Each property setter below raises PropertyChanged only when the value actually changes.
        /// </summary>
        public ScriptEnvironment ScriptEnv
        {
            get { return scriptEnv; }
            private set
            {
                if (Equals(scriptEnv, value)) return;
                scriptEnv = value;
                OnPropertyChanged("ScriptEnv");
            }
        }
        public ScriptContextEx Context
        {
            get { return context; }
            private set
            {
                if (Equals(context, value)) return;
                context = value;
                OnPropertyChanged("Context");
            }
        }
        public MqttAdvancedParser Parser
        {
            get { return parser; }
            private set
            {
                if(Equals(parser, value)) return;
                parser = value;
                OnPropertyChanged("Parser");
            }
        }

        public string SampleReceiveOutput
        {
            get { return sampleReceiveOutput; }
            set
            {
                if (string.Equals(sampleReceiveOutput, value)) return;
                sampleReceiveOutput = value;
                OnPropertyChanged("SampleReceiveOutput");
            }
        }

        public DataModel<DataPoint> Model 
        {
            get => model;
            set
            {
                if (Equals(model, value)) return;
                model = value;
                OnPropertyChanged("Model");
            }
        }

        public List<MqttVqt> Vqts
        {
            get { return vqts; }
            set
            {
                if (Equals(vqts, value)) return;
                vqts = value;
                OnPropertyChanged("Vqts");
            }
        }
        public ScriptExpression Script
        {
            get { return script; }
            set
            {
                if (Equals(script, value)) return;
                script = value;
                OnPropertyChanged("Script");
            }
        }
        public bool IsInitialized
        {
            get { return isInitialized; }
            private set
            {
                if (isInitialized == value) return;
                isInitialized = value;
                OnPropertyChanged("IsInitialized");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The context is created from the shared environment, so each parser's scripts keep their
        /// own context while sharing registered types.
        /// </summary>
        public MqttAdvancedParserRuntime(ThreadClass ownerThread, MqttAdvancedFormatManager manager, MqttAdvancedParser parser, ScriptEnvironment scriptEnvironment, ScriptRuntimeData runtimeData)
        {
            OwnerThread = ownerThread;
            ScriptEnv = scriptEnvironment;
            Parser = parser;
            Context = scriptEnvironment.CreateContext();
            RuntimeData = runtimeData;
            Manager = manager;

            Vqts = new List<MqttVqt>();
            Commands = new MqttScriptCommandHelper(OwnerThread, this, RuntimeData);
        }
        #endregion

        #region Log Methods
        public void Log(string message)
        {
            Commands.Log(message);
        }

        public void Debug(string message)
        {
            Commands.Debug(message);
        }

        public StringBuilder GetLedger()
        {
            return Commands.GetLedger();
        }

        #endregion

        #region Initialization Scripts
        /// <summary>
        /// Runs only when not yet initialized, or whenever force is true. IsInitialized is cleared
        /// first, so a failed forced rerun leaves the runtime uninitialized and the next
        /// ParseStringUsingJson call tries again. On failure, the script exception's message is
        /// returned through errorMessage.
        /// </summary>
        public object RunInitializationScript(bool force, out string errorMessage)
        {
            object returnValue = null;
            errorMessage = null;
            if (!IsInitialized || force)
            {
                IsInitialized = false;
                Exception scriptException;
                List<ScriptVariable> variables = new List<ScriptVariable>();
                variables.Add(new ScriptVariable("app", Commands));
                Commands.ResetCallbacks();
                returnValue = Commands.RunScript(Parser.InitializationScript, variables, out scriptException);
                if (scriptException == null)
                {
                    IsInitialized = true;
                }
                else
                {
                    errorMessage = scriptException.Message;
                }
            }
            return returnValue;
        }

        public object RunTopicInitializationScript(TopicData topicData, string message, object jsonObject, out string errorMessage)
        {
            return Commands.RunTopicInitializationScript(topicData, message, jsonObject, out errorMessage);
        }

        public string RunTopicNameModifierFunction(TopicData topicData, object jsonObject)
        {
            string errorMessage;
            return Commands.RunTopicNameModifierFunction(topicData, jsonObject, out errorMessage);
        }
        #endregion

        #region JSON Parser
        /// <summary>
        /// The compiled receive script is cached. It is disposed and recompiled only when the
        /// parser's trimmed ReceiveProcessingScript differs from the cached text.
        /// </summary>
        public ScriptExpression GetScript(ScriptEnvironment scriptEnv, ScriptContextEx context)
        {
            if (this.Script == null || Script.ScriptText.Trim() != Parser.ReceiveProcessingScript.Trim())
            {
                Script?.Dispose();
                Script = scriptEnv.CreateScript(context, (string)null, Parser.ReceiveProcessingScript.Trim(), false);
            }
            return Script;
        }

        // Return value: returns error message if any or dump any diagnostic data.  Script will dump internal troubleshooting data if feature enabled.
        // Data is dumped to this.Commands.Ledger
        public object ExecuteParserScript(TopicData topicData, object jsonObject, bool testing)
        {
            object returnValue = null;
            if (jsonObject != null)
            {
                var scriptEnv = ScriptEnv;
                var context = Context;
                var script = GetScript(scriptEnv, context);
                // Topics excluded by the command helper are skipped, and the result is null.
                if (script != null && Commands.ExcludesPath(topicData.Topic) == false)
                {
                    List<ScriptVariable> variables = new List<ScriptVariable>();
                    // The input wrapper carries the TopicData, and the same object is given to the
                    // command helper before the script runs.
                    var jsonParserData = new JsonParserData(jsonObject);
                    jsonParserData.Data = topicData;
                    variables.Add(new ScriptVariable("input", jsonParserData));
                    variables.Add(new ScriptVariable("topic", topicData.Topic));
                    variables.Add(new ScriptVariable("app", Commands));
                    Commands.SetJsonData(jsonParserData);

                    // primary method call
                    returnValue = script.Execute(variables);

                    // When the script returned nothing and its compilation failed, the compile
                    // error message becomes the return value.
                    if (returnValue == null && script.CompileException != null)
                    {
                        returnValue = script.CompileException.Message;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Deduplicates registrations per runtime. Example: topic "a", path "b", point "p" and
        /// publish name "f" give the key "a::b::p::f", so repeating the call raises no second
        /// event.
        /// </summary>
        HashSet<string> RegisteredPoints = new HashSet<string>();
        public void RegisterPoint(string topic, string path, string pointName, string aspPublishName)
        {
            var key = $"{topic}::{path}::{pointName}::{aspPublishName}";
            if (!RegisteredPoints.Contains(key))
            {
                RegisteredPoints.Add(key);
                Manager.RegisterPoint(topic, path, pointName, aspPublishName);
            }
        }

        public void RegisterPoint(string topic, string path, string pointName, object handler)
        {
            // The handler enters the key through its ToString, so two handlers with the same
            // string form count as one registration.
            var key = $"{topic}::{path}::{pointName}::{handler}";
            if (!RegisteredPoints.Contains(key))
            {
                RegisteredPoints.Add(key);
                Manager.RegisterPoint(topic, path, pointName, handler);
            }
        }

        public void AddPointData(TopicData topicData, string path, string pointName, string publishName, bool isExplicit)
        {
            Manager.AddPointData(topicData, path, pointName, publishName, isExplicit);
        }

        #endregion

        #region Object Using/Shutdown Methods
        private bool disposedValue;
        /// <summary>
        /// The script is disposed only on explicit Dispose. Model is disposed on the first call
        /// whichever way it arrives.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Script?.Dispose();
                    Script = null;
                }
                disposedValue = true;
                Model?.Dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Notification Methods

        private DataModel<DataPoint> model;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate.
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if (!ReferenceEquals(eventHandler, null))
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }








    #region Script Functions
    /// <summary>
    /// Wraps a script callable so that it runs through the owning runtime's context.
    /// </summary>
    class ScriptFunction
    {
        public object Function { get; set; }
        public string ErrorMessage { get; private set; }

        MqttAdvancedParserRuntime ParserRuntime;
        ScriptContextEx Context => ParserRuntime.Context;

        public ScriptFunction(MqttAdvancedParserRuntime parserRuntime)
        {
            ParserRuntime = parserRuntime;
        }

        /// <summary>
        /// Returns null when no function is set or when invocation throws. A throw stores its
        /// message in ErrorMessage and logs it. When no function is set, ErrorMessage keeps its
        /// previous value.
        /// </summary>
        public object RunFunction(params object[] args)
        {
            object returnValue = null;
            if (Function != null)
            {
                ErrorMessage = null;
                {
                    try
                    {
                        returnValue = Context.Invoke(Function, args);
                    }
                    catch (Exception e)
                    {
                        ErrorMessage = e.Message;
                        ParserRuntime?.Log($"Script error: {ErrorMessage}\n");
                    }
                }
            }
            return returnValue;
        }

        public bool HasFunction => Function != null;
    }
    #endregion
}
