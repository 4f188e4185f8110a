/*
 * Matches incoming MQTT messages to a parser definition by validating each JSON payload against
 * that parser's schema, then runs the parser's scripts to turn the payload into point values.
 * MqttAdvancedFormatManager keeps one runtime per parser definition, a topic-to-TopicData cache, a
 * point-to-topics index and a cache of compiled schemas keyed by parser name. ParseStringUsingJson
 * is the entry point: it looks up or associates the topic, lets the topic initialization step
 * possibly rename it, runs the parser script, then drains the values the script produced.
 * Publishing and point registration leave the class only through events for a host to handle.
 */
using Valrotia;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NJsonSchema;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Flags shared by the manager and every parser runtime it creates; the manager makes a default
    /// instance when none is passed in.
    /// </summary>
    public class ScriptRuntimeData
    {
        public bool IsTesting;
        public string DefaultDomain;
        public bool UseDefaultDomain;
        public bool IsBroker;
    }

    /// <summary>
    /// Per-topic state: the parser currently assigned, the normalized and original names, and a map
    /// from point name to its JSON path data.
    /// </summary>
    public class TopicData
    {
        public MqttAdvancedParser Parser;
        string _Topic;
        string _OriginalTopic;
        public string Topic
        {
            get => _Topic;
            // Both setters normalize through the helper, so lookups by Topic or OriginalTopic
            // compare normalized names.
            set => _Topic = MqttScriptCommandHelper.NormalizeTopicName(value);
        }
        public string OriginalTopic
        {
            // Falls back to Topic when nothing was set, which holds for every topic that
            // InitializeTopic never renamed.
            get => _OriginalTopic ?? Topic;
            set => _OriginalTopic = MqttScriptCommandHelper.NormalizeTopicName(value);
        }
        /// <summary>
        /// Set only after the topic initialization script succeeds, so a failing script is retried
        /// on the next message for this topic.
        /// </summary>
        public bool IsTopicInitialized;
        public Dictionary<string, TopicPathData> PointLookup = new Dictionary<string, TopicPathData>();

        public TopicPathData GetPointData(string pointName)
        {
            // Returns null for an unknown point name, since TryGetValue leaves the default in
            // place.
            PointLookup.TryGetValue(pointName, out var result);
            return result;
        }
        /// <summary>
        /// A new point gets its path and publish name; an existing one keeps its JsonPath and only
        /// takes the new publish name when the call is explicit or the stored one is empty.
        /// Example: implicit "fmtA" then implicit "fmtB" keeps "fmtA"; an explicit "fmtB" replaces
        /// it.
        /// </summary>
        public TopicPathData AddPointData(string path, string pointName, string aspPublishName, bool isPublishNameExplicit)
        {
            if (!PointLookup.TryGetValue(pointName, out var pathData))
            {
                pathData = new TopicPathData(this)
                {
                    JsonPath = path, PointName = pointName, AspPublishName = aspPublishName
                };
            }
            else
            {
                if (isPublishNameExplicit || string.IsNullOrEmpty(pathData.AspPublishName)) pathData.AspPublishName = aspPublishName;
            }
            // Stores the entry back even when it already existed and returns it, so callers always
            // get the live instance.
            return PointLookup[pointName] = pathData;
        }
        /// <summary>
        /// Equality looks only at JsonPath and PointName; the owning TopicData, the expression and
        /// the publish name are ignored.
        /// </summary>
        public class TopicPathData : IEquatable<TopicPathData>, IEqualityComparer<TopicPathData>
        {
            public string Topic => TopicData.Topic;
            public string OriginalTopic => TopicData.OriginalTopic;
            public string JsonPath;
            public string PointName;
            public TopicData TopicData;
            public TopicPathData(TopicData topicData)
            {
                TopicData = topicData;
            }
            public string FullTopic
            {
                get
                {
                    // Example: Topic "plant/line1" with JsonPath "temp.value" gives
                    // "plant/line1/temp.value"; an empty or null path gives just the topic.
                    return Topic + (string.IsNullOrEmpty(JsonPath) ? "" : "/" + JsonPath);
                }
            }
            public ScriptExpression Expression;
            public string AspPublishName;
            public bool Equals(TopicPathData other)
            {
                return JsonPath == other.JsonPath && PointName == other.PointName;
            }
            public bool Equals(TopicPathData x, TopicPathData y)
            {
                // When x is null the result is true only if y is also null; the object casts
                // compare references without any operator overload.
                if (x == null) return (object)x == (object)y;
                return x.Equals(y);
            }
            public int GetHashCode(TopicPathData obj)
            {
                return JsonPath.GetHashCode() | PointName.GetHashCode();
            }
        }
    }

    /// <summary>
    /// Payload of PublishRequested, raised through FirePublishRequest.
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
    /// The two RegisterPoint overloads each fill either AspPublishName or ScriptFunction and leave
    /// the other null; the constructor never sets InitialValue.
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
    /// The hash code is always 0, so every parser lands in the same bucket and dictionary keys are
    /// told apart solely by MqttAdvancedParser.Equals.
    /// </summary>
    class MqttAdvancedParserComparer : IEqualityComparer<MqttAdvancedParser>
    {
        public bool Equals(MqttAdvancedParser x, MqttAdvancedParser y)
        {
            if (x is null)
                return y is null;

            return x.Equals(y);
        }
        public int GetHashCode(MqttAdvancedParser obj)
        {
            return 0;
        }
    }

    public class MqttAdvancedFormatManager : IDisposable
    {
        public event EventHandler<PublishRequestArgs> PublishRequested;
        public event EventHandler<PointRegisterRequestedArgs> PointRegisterRequested;
        MqttAdvancedParserConfig Config;
        ScriptEnvironment ScriptEnv;
        ThreadClass OwnerThread;
        /// <summary>
        /// Keyed by parser definition through the comparer above; Add throws when an equal parser
        /// is already present.
        /// </summary>
        Dictionary<MqttAdvancedParser, MqttAdvancedParserRuntime> ParserRuntimes = new Dictionary<MqttAdvancedParser, MqttAdvancedParserRuntime>(new MqttAdvancedParserComparer());
        /// <summary>
        /// Topic string to TopicData, filled by AddTopicData for both incoming and renamed topics.
        /// </summary>
        Dictionary<string, TopicData> TopicParserLookup = new Dictionary<string, TopicData>();
        /// <summary>
        /// Point name to a map of normalized topic name to TopicData, so one point can be traced
        /// across every topic that carries it.
        /// </summary>
        Dictionary<string, Dictionary<string, TopicData>> PointTopicLookup = new Dictionary<string, Dictionary<string, TopicData>>();
        /// <summary>
        /// Keyed by parser Name, so parsers sharing a name share the first schema compiled, and new
        /// JsonSchema text under an existing name is not recompiled.
        /// </summary>
        Dictionary<string, JsonSchema> ParserSchemas = new Dictionary<string, JsonSchema>();
        bool IsTesting => RuntimeData?.IsTesting ?? false;
        /// <summary>
        /// Forwards to the shared runtime data, so every parser runtime sees a change.
        /// </summary>
        public string DefaultDomain { get => RuntimeData.DefaultDomain; set => RuntimeData.DefaultDomain = value; }
        public ScriptRuntimeData RuntimeData { get; set; }
        public MqttAdvancedFormatManager(MqttAdvancedParserConfig config, ThreadClass ownerThread, ScriptRuntimeData runtimeData)
        {
            Config = config;
            OwnerThread = ownerThread;
            // One script environment is shared by all parser runtimes; the two extension types are
            // registered with it before any runtime is built.
            ScriptEnv = new ScriptEnvironment(OwnerThread);
            ScriptEnv.RegisterType(typeof(JsonExtensions));
            ScriptEnv.RegisterType(typeof(JObjectEx));
            RuntimeData = runtimeData ?? new ScriptRuntimeData();
            // A runtime is created for every configured definition, enabled or not; only
            // MatchInputToSchema filters on IsEnabled.
            foreach (var parser in config.ParserDefinitions)
            {
                ParserRuntimes.Add(parser, new MqttAdvancedParserRuntime(ownerThread, this, parser, ScriptEnv, RuntimeData));
            }
        }

        /// <summary>
        /// Recursively turns JObject into Dictionary&lt;string, object&gt; and JArray into
        /// List&lt;object&gt;, returning anything else unchanged. Example: {"a":[1,{"b":2}]}
        /// becomes a dictionary whose "a" holds a list of 1 and a dictionary with "b" mapped to 2.
        /// </summary>
        public static object ToCollections(object o)
        {
            if (o is JObject jObject)
            {
                return jObject.ToObject<IDictionary<string, object>>()
                    .ToDictionary(k => k.Key, v => ToCollections(v.Value));
            }

            if (o is JArray jArray)
            {
                return jArray.ToObject<List<object>>()
                    .Select(ToCollections).ToList();
            }
            return o;
        }

        /// <summary>
        /// Throws through Dictionary.Add when an equal parser is already registered.
        /// </summary>
        public void AddParser(MqttAdvancedParser parser)
        {
            ParserRuntimes.Add(parser, new MqttAdvancedParserRuntime(OwnerThread, this, parser, ScriptEnv, RuntimeData));
        }

        public void RemoveParser(MqttAdvancedParser parser)
        {
            // TopicData entries still pointing at this parser stay cached; GetRuntime then returns
            // null for them and ParseStringUsingJson logs no matching schema.
            ParserRuntimes.Remove(parser);
        }
        /// <summary>
        /// Returns null for a null or unregistered parser, which lets callers pass data?.Parser
        /// directly.
        /// </summary>
        public MqttAdvancedParserRuntime GetRuntime(MqttAdvancedParser parser)
        {
            MqttAdvancedParserRuntime result = null;
            if (parser != null)
                ParserRuntimes.TryGetValue(parser, out result);
            return result;
        }

        private void Log(LogLevel level, string message)
        {
            message = "[MQTT Advanced Parser] " + message;
            // With no owner thread the message is silently dropped.
            OwnerThread?.DataHubLog(LogFacility.DHF_GENERAL, level, message);
        }
        private void Log(LogLevel level, Exception ex, string message)
        {
            // Appends each nested exception message in turn. Example: "Exception while handling
            // topic: t: outer message: inner message".
            while (ex != null)
            {
                message += ": " + ex.Message;
                ex = ex.InnerException;
            }
            Log(level, message);
        }
        /// <summary>
        /// Returns false on schema errors, or throws JsonReaderException with all errors joined by
        /// ": " when throwExceptions is set.
        /// </summary>
        public bool ValidateSchema(JsonSchema jsonSchema, JToken input, bool throwExceptions)
        {
            var result = true;
            var errors = jsonSchema.Validate(input);
            if (errors != null && errors.Count > 0)
            {
                string errorMessage = "";
                errorMessage = string.Join(": ", errors.Select(x => x.ToString()));

                if (throwExceptions)
                    throw new JsonReaderException(errorMessage);
                result = false;
            }
            return result;
        }

        public object ValidateSchema(JsonSchema jsonSchema, string input)
        {
            // Comments in the payload are skipped while loading; text that is not valid JSON
            // throws here before any schema check.
            var jsonObject = JToken.Load(new JsonTextReader(new StringReader(input)), new JsonLoadSettings()
            {
                CommentHandling = CommentHandling.Ignore
            });

            // Throws on schema errors, so a returned token always passed validation.
            ValidateSchema(jsonSchema, jsonObject, true);
            return jsonObject;
        }




        public TopicData LookupTopicData(string topic)
        {
            TopicData result = null;
            TopicParserLookup.TryGetValue(topic, out result);
            return result;
        }
        /// <summary>
        /// Replaces any existing entry for the topic, dropping its point map and initialization
        /// flag; the key is the string as given while Topic holds its normalized form.
        /// </summary>
        public TopicData AddTopicData(string topic, MqttAdvancedParser parser)
        {
            var topicData = new TopicData
            {
                Parser = parser,
                Topic = topic
            };
            TopicParserLookup[topic] = topicData;
            return topicData;
        }

        public void RegisterPoint(string topic, string path, string pointName, string aspPublishName)
        {
            // Publish-name variant: the handler field of the event args stays null.
            PointRegisterRequested?.Invoke(this, new PointRegisterRequestedArgs(pointName, topic, path, aspPublishName, null));
        }
        public void RegisterPoint(string topic, string path, string pointName, object handler)
        {
            // Script-handler variant: the publish name field of the event args stays null.
            PointRegisterRequested?.Invoke(this, new PointRegisterRequestedArgs(pointName, topic, path, null, handler));
        }

        public void AddPointData(TopicData topicData, string path, string pointName, string publishName, bool isExplicit)
        {
            // Records the point on the topic and in the cross index under the topic's normalized
            // name, replacing any earlier TopicData for that pair.
            topicData.AddPointData(path, pointName, publishName, isExplicit);
            if (!PointTopicLookup.ContainsKey(pointName))
            {
                PointTopicLookup[pointName] = new Dictionary<string, TopicData>();
            }
            PointTopicLookup[pointName][topicData.Topic] = topicData;
        }

        public Dictionary<string, TopicData> LookupPointTopicData(string pointName)
        {
            PointTopicLookup.TryGetValue(pointName, out var result);
            return result;
        }

        
        

        /// <summary>
        /// Finds the parser for a topic: a cached parser is revalidated first, otherwise all
        /// enabled parsers are tried. It returns null when nothing matched and no entry existed, or
        /// the cached entry with its Parser cleared.
        /// </summary>
        TopicData AssociateTopicWithParser(string topic, string message, bool initializeTopic, out object jsonObject)
        {
            MqttAdvancedParser parser = null;
            TopicData result = null;
            jsonObject = null;
            //fast path lookup
            if (TopicParserLookup.TryGetValue(topic, out result) && result.Parser != null)
            {
                parser = result.Parser;
                //Validate
                jsonObject = JsonMatchesSchema(GetSchema(parser), message);
                if (jsonObject == null)
                {
                    //JSON is not valid, must search for new parser
                    result.Parser = parser = null;
                }
            }

            if (parser == null)
            {
                // Scans enabled parsers in configuration order; the first whose schema accepts the
                // payload wins.
                parser = MatchInputToSchema(topic, message, out jsonObject);
            }
            if (parser != null)
            {
                // Reuses an existing TopicData so its point mappings survive a parser change.
                result = LookupTopicData(topic);
                if (result == null)
                    result = AddTopicData(topic, parser);
                else
                    result.Parser = parser;
            }


            if (parser != null)
            {
                var runtime = GetRuntime(parser);
                // Each association resets the runtime's model and pending values and reruns its
                // initialization script, which affects every topic sharing this parser; script
                // errors are logged, not thrown.
                runtime.Model = new DataModel<DataPoint>();
                runtime.Vqts.Clear();
                runtime.RunInitializationScript(true, out var error);
                if (!string.IsNullOrEmpty(error))
                {
                    runtime.Log(error + "\n");
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the parser's topic rename, then runs the per-topic initialization script once,
        /// returning the TopicData that should handle the message.
        /// </summary>
        public TopicData InitializeTopic(TopicData data, MqttAdvancedParserRuntime parserRuntime, string message, object jsonObject, out string errorMessage)
        {
            
            errorMessage = null;
            //Handle topic re-name
            var newTopicName = parserRuntime.RunTopicNameModifierFunction(data, jsonObject);
            if (newTopicName != null && newTopicName != data.Topic)
            {
                var renamedTopicData = LookupTopicData(newTopicName);
                if (renamedTopicData == null)
                {
                    // A renamed topic gets its own TopicData bound to the same parser, created on
                    // first sight.
                    renamedTopicData = AddTopicData(newTopicName, parserRuntime.Parser);
                }
                // The renamed entry remembers the incoming topic so scripts can still reach it
                // through OriginalTopic.
                renamedTopicData.OriginalTopic = data.Topic;
                data = renamedTopicData;
            }
            //Run custom topic logic
            if (!data.IsTopicInitialized)
            {
                parserRuntime.RunTopicInitializationScript(data, message, jsonObject, out errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    parserRuntime.Log(errorMessage + "\n");
                }
                else
                {
                    data.IsTopicInitialized = true;
                }
            }
            return data;
        }

        /// <summary>
        /// Compiles and caches a parser's schema after stripping comments from its text. The
        /// alternation also matches double-quoted and @-quoted strings so comment markers inside
        /// them are consumed as strings and returned unchanged; line comments become a newline,
        /// block comments vanish, and Singleline lets a block comment span lines.
        /// </summary>
        private JsonSchema GetSchema(MqttAdvancedParser parser)
        {
            if (!ParserSchemas.TryGetValue(parser.Name, out var schema))
            {
                string multiLine = @"/\*(.*?)\*/";
                string singleLineOrEnd = @"//(.*?)\r?\n";
                string dblQuoteString = "\"((\\\\[^\\n]|[^\"\\n])*)\"";
                string atDblQuoteString = "@(\"[^\"]*\")+";
                string cmts1 = multiLine + "|" + singleLineOrEnd + "|" + dblQuoteString + "|" + atDblQuoteString;
                schema = JsonSchema.FromJsonAsync(Regex.Replace(parser.JsonSchema, cmts1,me =>
                {
                    if (me.Value.StartsWith("/*") || me.Value.StartsWith("//"))
                        return me.Value.StartsWith("//") ? Environment.NewLine : "";
                    // Keep the literal strings
                    return me.Value;
                }, RegexOptions.Singleline)).Result;
                ParserSchemas[parser.Name] = schema;
            }
            return schema;
        }

        /// <summary>
        /// Turns one MQTT message into point values: resolve the topic's parser, ensure the runtime
        /// is initialized, validate the JSON, run topic initialization and the parser script, then
        /// drain the produced values.
        /// </summary>
        public PointVQT[] ParseStringUsingJson(string inputTopic, string message)
        {
            var result = default(PointVQT[]);
            object jsonObject = null;
            var rootTopic = inputTopic;

            //First lookup topic
            if (!TopicParserLookup.TryGetValue(rootTopic, out var data) || data.Parser == null)
            {
                //not found... try to associate a topic and parser
                data = AssociateTopicWithParser(rootTopic, message, true, out jsonObject);
            }

            var parserRuntime = GetRuntime(data?.Parser);
            if (data != null && parserRuntime != null)
            {
                // From here rootTopic is the normalized name used in log messages.
                rootTopic = data.Topic;

                //Init?
                if (!parserRuntime.IsInitialized)
                {
                    // The first use of a runtime runs its initialization script with false, unlike
                    // association, and any error aborts the message by throwing.
                    parserRuntime.RunInitializationScript(false, out var initError);
                    if (initError != null)
                        throw new ApplicationException(initError);
                }

                //Got a topic, Get JSON?
                if (jsonObject == null)
                {
                    //JSON may not match, parse to make sure
                    jsonObject = JsonMatchesSchema(GetSchema(data.Parser), message);
                    if (jsonObject == null)
                    {
                        //JSON is not valid, association is bad; re-associate
                        data = AssociateTopicWithParser(rootTopic, message, true, out jsonObject);
                        // If reassociation finds no runtime, the previous runtime is kept.
                        parserRuntime = GetRuntime(data?.Parser) ?? parserRuntime;
                    }
                }

                // May swap data for a renamed topic's entry; an initialization error aborts the
                // message after the swap.
                data = InitializeTopic(data, parserRuntime, message, jsonObject, out var error);
                rootTopic = data.Topic;
                if (!string.IsNullOrEmpty(error))
                {
                    throw new ApplicationException(error);
                }

                if (jsonObject != null)
                {
                    try
                    {

                        // The ledger is reset before each script run; values the script produces
                        // collect in Vqts, which is copied and then cleared so the next message
                        // starts empty.
                        parserRuntime.Commands.SetLedger("");
                        parserRuntime.ExecuteParserScript(data, jsonObject, true);
                        result = parserRuntime.Vqts.ToArray();
                        parserRuntime.Vqts.Clear();

                    }
                    catch (Exception ex)
                    {
                        // Script failures are logged and the method falls through to return an
                        // empty array.
                        Log(LogLevel.DHTL_ERROR, ex, "Exception while handling topic: " + rootTopic);
                    }
                }
                else
                {
                    Log(LogLevel.DHTL_ERROR, "Schema changed, and no matching JSON schema for topic: " + rootTopic);
                }
            }
            else
            {
                Log(LogLevel.DHTL_ERROR, "No matching JSON schema for topic: " + rootTopic);
            }
            // Never returns null: every failure path yields an empty array.
            return result ?? new PointVQT[0];
        }
        /// <summary>
        /// Looks up a parser's publish format by name and compiles its text; returns null when no
        /// format has that name, and the parse error text is not used.
        /// </summary>
        ScriptExpression GetAspPublishFunction(MqttAdvancedParser parser, string aspPublishName)
        {
            ScriptExpression result = null;
            var pub = parser.PublishFormats.FirstOrDefault(x => x.Name == aspPublishName);
            if (pub != null)
            {
                var aspParser = new SSharpAspProcessor();
                result = aspParser.SSharpAspParse(ScriptEnv, pub.Text, out var error);
            }
            return result;
        }
        private object RunAspPublishExpression(ScriptExpression expr, MqttAdvancedParser parser, PointVQT point, TopicData.TopicPathData pathData)
        {
            // The expression sees the point, its path data and the parser runtime's command helper
            // as "point", "pathData" and "app".
            MqttScriptCommandHelper helper = GetRuntime(parser).Commands;
            var vars = new List<ScriptVariable>()
                {
                    new ScriptVariable("point", point),
                    new ScriptVariable("pathData", pathData),
                    new ScriptVariable("app", helper)
                };
            var result = expr.Execute(vars);
            return result;
        }
        /// <summary>
        /// Used as a match test: returns the parsed token, or null for a null schema, blank text,
        /// invalid JSON or a schema failure, since every exception is swallowed.
        /// </summary>
        public object JsonMatchesSchema(JsonSchema schema, string json)
        {
            object result = null;
            if (schema != null && !string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    result = ValidateSchema(schema, json);
                }
                catch
                {

                }
            }
            return result;
        }
        /// <summary>
        /// Leaves jsonObject null when no enabled parser accepts the message.
        /// </summary>
        public MqttAdvancedParser MatchInputToSchema(string topic, string message, out object jsonObject)
        {
            MqttAdvancedParser result = null;
            jsonObject = null;
            
            foreach (var parser in Config.ParserDefinitions.Where(x => x.IsEnabled == true))
            {
                jsonObject = JsonMatchesSchema(GetSchema(parser), message);
                if (jsonObject != null)
                {
                    result = parser;
                    break;
                }
            }
            return result;
        }
        
        public void FirePublishRequest(string topic, string message, bool retain)
        {
            // Does nothing when no handler is subscribed.
            PublishRequested?.Invoke(this, new PublishRequestArgs(topic, message, retain));
        }
        #region IDisposable Support
        bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // Runtimes and the shared script environment are released only when disposing
            // explicitly; the flag makes repeated calls no-ops.
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var d in ParserRuntimes.Values)
                    {
                        d.Dispose();
                    }
                    ParserRuntimes.Clear();
                    ScriptEnv.Dispose();
                }
                disposedValue = true;
            }
        }

        
        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
