/*
 * Converts MQTT payloads into MqttVqt point updates and renders points back into payload text,
 * driven by a template of {placeholder} names held in MqttParserConfig.
 * ExtractMemberMappingFromFormatString reads a JSON template and stores in the config the JSON
 * path where each placeholder sits. UpdatePlaceholderMappings then turns those paths into a
 * path-to-member map plus one accessor per member. ParseStringUsingJson reads each mapped path
 * from incoming text, repeating per array element when a path holds [0], and writes the values
 * through the accessors. MqttFormattedString fills the header, each point's body and the trailer
 * by replacing placeholders with accessor values formatted by Stringify, up to a length limit; the
 * parser rebuilds its maps whenever the config raises its format-change event, and Dispose removes
 * that subscription.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Valrotia;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Plugin_Mqtt
{
    public class MqttMessageParser : IDisposable
    {
        /// <summary>
        /// Set by AddMemberMap when any mapped JSON path contains [0], meaning the template places
        /// point members inside an array.
        /// </summary>
        private bool IsArrayParser = false;
        /// <summary>
        /// Chosen by ExtractMemberMappingFromFormatString: true when the template parsed as a JSON
        /// object or array, false for a bare string literal or an unparseable template. Stringify
        /// escapes string values only while this is true.
        /// </summary>
        private bool IsJsonParser = false; // else is just a string/raw value
        public MqttParserConfig ParserConfig { get; private set; }
        /// <summary>
        /// The ten placeholder names understood in templates, written as {name}. Membership tests
        /// ignore case, and every map below is keyed by these lowercase spellings.
        /// </summary>
        private HashSet<string> PointMembers = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase) 
        { 
            "topic",  
            "point",  
            "value",  
            "quality",  
            "unixtimestamp",  
            "isotimestamp",  
            "jsontimestamp",  
            "qualityname",
            "sender",
            "clientid"
        };

        /// <summary>
        /// Placeholders found in the header, trailer and point formats respectively.
        /// FindPlaceholders recomputes them so ApplyMemberValues only substitutes names that each
        /// section actually uses.
        /// </summary>
        private HashSet<string> HeaderMembers = new HashSet<string>();
        private HashSet<string> FooterMembers = new HashSet<string>();
        private HashSet<string> BodyMembers = new HashSet<string>();

        /// <summary>
        /// JSON path to member name, holding only members whose path is non-empty;
        /// ParseStringUsingJson iterates its keys to read incoming payloads.
        /// </summary>
        private Dictionary<string, string> JsonToPointMap = new Dictionary<string, string>();
        /// <summary>
        /// Member name to JSON path, including empty paths for members the template does not use.
        /// </summary>
        private Dictionary<string, string> PointToJsonMap = new Dictionary<string, string>();
        /// <summary>
        /// Member name to the accessor that reads or writes that member on a point. Every known
        /// member passed through AddMemberMap gets one even without a path, so the value and topic
        /// entries exist once UpdatePlaceholderMappings has run.
        /// </summary>
        private Dictionary<string, IPointMemberAccessor> PointToAccessorMap = new Dictionary<string, IPointMemberAccessor>();

        public MqttNameProcessing NameProcessing { get; private set; }
        public string SenderId { get; private set; }
        public string ClientId { get; private set; }

        /// <summary>
        /// Builds the maps before subscribing to config changes, then scans the three formats for
        /// placeholders. The sender and client ids are handed to their accessors here; ClientId is
        /// only ever set in this constructor.
        /// </summary>
        public MqttMessageParser(MqttParserConfig parserConfig, MqttNameProcessing nameProcessing, string senderId = "", string clientId = "")
        {
            this.ParserConfig = parserConfig;
            this.NameProcessing = nameProcessing;
            this.SenderId = senderId;
            this.ClientId = clientId;

            UpdatePlaceholderMappings();

            ParserConfig.MessageCreationFormatChanged += ParserConfig_MessageCreationFormatChanged;

            FindPlaceholders(HeaderMembers, ParserConfig.MessageHeaderFormat);
            FindPlaceholders(FooterMembers, ParserConfig.MessageTrailerFormat);
            FindPlaceholders(BodyMembers, ParserConfig.MessagePointFormat);
        }

        /// <summary>
        /// While subscribed, the config holds a reference to this parser and calls it on every
        /// format change; unsubscribing ends that.
        /// </summary>
        public void Dispose()
        {
            if (ParserConfig != null)
            {
                ParserConfig.MessageCreationFormatChanged -= ParserConfig_MessageCreationFormatChanged;
            }
        }

        public bool AcceptsMultiplePoints
        {
            get { return this.ParserConfig.AcceptsMultiplePoints; }
        }

        private void ParserConfig_MessageCreationFormatChanged(object sender, EventArgs e)
        {
            // AddMemberMap only adds or overwrites non-empty paths, so without this clear a path
            // dropped from the config would still map to its old member.
            JsonToPointMap.Clear();
            UpdatePlaceholderMappings();
            FindPlaceholders(HeaderMembers, ParserConfig.MessageHeaderFormat);
            FindPlaceholders(FooterMembers, ParserConfig.MessageTrailerFormat);
            FindPlaceholders(BodyMembers, ParserConfig.MessagePointFormat);
        }

        /// <summary>
        /// Example: for the format {"v":{value},"t":{isotimestamp}} the set becomes value and
        /// isotimestamp. Matching ignores case, so {Value} counts as well.
        /// </summary>
        private void FindPlaceholders(HashSet<string> members, string formatString)
        {
            members.Clear();

            foreach (var member in PointMembers)
            {
                if (formatString.IndexOf("{" + member + "}", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    members.Add(member);
                }
            }
        }
        /// <summary>
        /// The sender accessor is built with the sender id as it stands at that moment, so the
        /// mappings are rebuilt to hand it the new one.
        /// </summary>
        public void SetSenderId(string senderId)
        {
            this.SenderId = senderId;
            UpdatePlaceholderMappings();
        }

        /// <summary>
        /// Lets the config refresh its member properties with this parser first, then registers
        /// each of the ten members with the JSON path now held in the matching config property and
        /// a newly built accessor. An empty path still registers the accessor but adds nothing to
        /// JsonToPointMap, so that member is never read from incoming JSON.
        /// </summary>
        public void UpdatePlaceholderMappings()
        {

            ParserConfig.UpdatePlaceholderMappings(this);
            AddMemberMap(ParserConfig.TopicNameMember, "topic", new TopicNameAccessor(NameProcessing));
            AddMemberMap(ParserConfig.PointNameMember, "point", new PointNameAccessor(NameProcessing));
            AddMemberMap(ParserConfig.ValueMember, "value", new PointValueAccessor(NameProcessing));
            AddMemberMap(ParserConfig.QualityMember, "quality", new PointQualityAccessor(NameProcessing));
            AddMemberMap(ParserConfig.QualityNameMember, "qualityname", new PointQualityNameAccessor(NameProcessing));
            AddMemberMap(ParserConfig.UnixTimestampMember, "unixtimestamp", new PointUnixTimestampAccessor(NameProcessing));
            AddMemberMap(ParserConfig.IsoTimestampMember, "isotimestamp", new PointIsoTimestampAccessor(NameProcessing));
            AddMemberMap(ParserConfig.JsonTimestampMember, "jsontimestamp", new PointJsonTimestampAccessor(NameProcessing));
            AddMemberMap(ParserConfig.SenderIdMember, "sender", new PointSenderAccessor(SenderId));
            AddMemberMap(ParserConfig.ClientIdMember, "clientid", new ClientIdAccessor(ClientId));

        }
        
        public MqttVqt[] ParseStringUsingJson(string topic, string input)
        {
            return ParseStringUsingJson(ParserConfig, topic, input);
        }
        /// <summary>
        /// Removes the trimmed header and trailer only where they appear literally, so a header
        /// whose placeholders were filled in when sent is left in place. Trace: " H x T " with
        /// header H and trailer T gives " x ", which is not trimmed again; when neither matches,
        /// the original untrimmed input is returned.
        /// </summary>
        private string StripHeaderAndTrailer(string input)
        {
            var originalInput = input;
            input = input.Trim();
            if (!string.IsNullOrEmpty(ParserConfig.MessageHeaderFormat))
            {
                var header = ParserConfig.MessageHeaderFormat.Trim();
                if(input.StartsWith(header))
                {
                    originalInput = input = input.Substring(header.Length);
                }
            }

            if (!string.IsNullOrEmpty(ParserConfig.MessageTrailerFormat))
            {
                var trailer = ParserConfig.MessageTrailerFormat.Trim();
                if (input.EndsWith(trailer))
                {
                    originalInput = input.Substring(0, input.Length - trailer.Length);
                }
            }
            return originalInput;
        }
        /// <summary>
        /// The Error handler marks the attempt failed and handles the error so DeserializeObject
        /// does not throw; result should not be relied on when false is returned. With no target
        /// type, objects and arrays come back as JToken and bare literals as plain values such as
        /// long or string.
        /// </summary>
        public bool TryParseJson(string input, out object result)
        {
            var success = true;
            var settings = new JsonSerializerSettings
            {
                Error = (sender, args) => {
                    success = false;
                    args.ErrorContext.Handled = true;
                },
                MissingMemberHandling = MissingMemberHandling.Error
            };

            result = JsonConvert.DeserializeObject(input, settings);
            return success;
        }
                
        /// <summary>
        /// Returns zero or more points. Any exception is swallowed and the points collected before
        /// it are still returned, so a failure part way through gives a partial array rather than
        /// an error.
        /// </summary>
        public MqttVqt[] ParseStringUsingJson(MqttParserConfig parserConfig, string topic, string input)
        {
            PointVQT vqt = new MqttVqt()
            {
                Name = null,
                Value = 0,
                Flags = PointVQTFlags.Quality | PointVQTFlags.Value | PointVQTFlags.Timestamp,
                Quality = PointQuality.Bad
            };
            vqt.Timestamp = DateTime.Now.ToUniversalTime().ToOADate();
            var result = new List<MqttVqt>();
            try
            {
                // A point format that is empty or just {value} means raw payloads: the whole
                // message minus header and trailer becomes one point's value, converted from text
                // by setValueFromString.
                var value = ParserConfig.MessagePointFormat.Trim();
                if(string.IsNullOrEmpty(value) || value == "{value}") {
                    var newVqt = new MqttVqt()
                    {
                        Name = null,
                        Value = 0,
                        Flags = PointVQTFlags.Quality | PointVQTFlags.Value | PointVQTFlags.Timestamp,
                        Quality = PointQuality.Good
                    };
                    newVqt.Timestamp = DateTime.Now.ToUniversalTime().ToOADate();
                    var newDp = new DataPoint("invalid_name");
				    newDp.setValueFromString(StripHeaderAndTrailer(input));
                    // These lookups rely on UpdatePlaceholderMappings having registered the value
                    // and topic accessors; the topic accessor receives the topic exactly as it
                    // arrived.
                    PointToAccessorMap["value"].Set(newVqt, newDp.Value);
                    PointToAccessorMap["topic"].Set(newVqt, topic);
                    result.Add(newVqt);
                    return result.ToArray();
                }

                
                object jsonParsed;

                int maxCount = (IsArrayParser ? 100000 : 1);

                JToken root = null;
                // A payload that is not valid JSON is escaped and wrapped as the value of a member
                // named value, then parsed again, so the value path can still find it.
                var parsed = TryParseJson(input, out jsonParsed);
                if (!parsed)
                {
                    parsed = TryParseJson(string.Format("{{ value: {0} }}", LispString.EscapedString(input, true, true)), out jsonParsed);
                }
                // Only objects and arrays give a root. A bare literal such as 42 deserializes to a
                // plain long and drops to the else-if branch below, producing one point.
                if(parsed && jsonParsed is JToken)
                {
                    JObject jobject = jsonParsed as JObject;
                    root = jsonParsed as JToken ?? jobject?.Root;
                }
                if (root != null)
                {
                    bool found = true;
                    int currentPointCount = 0;
                    // The point count comes from the first mapped path containing [0] whose prefix
                    // selects an array. Example: path data[0].v with a payload whose data array
                    // has 3 elements gives 3 points; if no such array is found, one point is
                    // built.
                    foreach(var jsonPath in JsonToPointMap.Keys)
                    {
                        if (jsonPath.Contains("[0]"))
                        {
                            var name = jsonPath.Substring(0, jsonPath.IndexOf("[0]"));
                            var arrayToken = root.SelectToken(name);
                            if (arrayToken != null && arrayToken is JArray)
                            {
                                currentPointCount = (arrayToken as JArray).Count;
                                break;
                            }
                        }
                    }
                    maxCount = currentPointCount > 0 ? currentPointCount : 1;
                    // The loop also stops at the first index where no mapped path produced a
                    // value, and that empty point is not added.
                    for(int count = 0; found && count < maxCount; count++)
                    {    
                        var newVqt = new MqttVqt()
                        {
                            Name = null,
                            Value = 0,
                            Flags = PointVQTFlags.Quality | PointVQTFlags.Value | PointVQTFlags.Timestamp,
                            Quality = PointQuality.Good
                        };
                        newVqt.Timestamp = DateTime.Now.ToUniversalTime().ToOADate();

                        found = false;
                        foreach (var path in JsonToPointMap.Keys)
                        {
                            // Every [0] in the path is replaced, so data[0].v becomes data[2].v
                            // for the third point.
                            var jsonPath = path.Replace("[0]", "[" + count.ToString() + "]");
                            if (!string.IsNullOrEmpty(jsonPath))
                            {
                                var token = root.SelectToken(jsonPath);
                                var pointMemberKey = JsonToPointMap[path];
                                var accessor = PointToAccessorMap[pointMemberKey];
                                object valueToSet = null;
                                if (token != null)
                                {
                                    // Arrays become bracketed text through Stringify, nested
                                    // objects become their JSON text, and scalars reach the
                                    // accessor as plain CLR values.
                                    if (token.Type == JTokenType.Array)
                                    {
                                        valueToSet = Stringify(token);
                                    }
                                    else
                                    {
                                        valueToSet = token.ToObject<object>();
                                        if (valueToSet is JToken)
                                        {
                                            valueToSet = valueToSet.ToString();
                                        }
                                    }
                                }
                                else if (pointMemberKey == "value")
                                {
                                    // just set the value to the whole string.
                                    valueToSet = input;
                                }
                                
                                if (null != valueToSet)
                                {
                                    accessor.Set(newVqt, valueToSet);
                                    found = true;
                                }
                            }
                        }
                        // Points whose name was not set by any mapped member are named from the
                        // topic.
                        if (found)
                        {
                            // there's no topic,  use the point name or the topic
                            if (string.IsNullOrEmpty(newVqt.Name))
                            {
                                if (PointToAccessorMap.ContainsKey("topic"))
                                {
                                    PointToAccessorMap["topic"].Set(newVqt, topic);
                                }
                                else
                                {
                                    newVqt.Name = NameProcessing.TopicToPointName(topic);
                                }
                            }
                            result.Add(newVqt);
                        }
                    }
                }
                else if (parsed)
                {
                    // The deserialized literal is stored as is, with good quality and the current
                    // UTC time.
                    var pointName = NameProcessing.TopicToPointName(topic);
                    result.Add(new MqttVqt(pointName, jsonParsed, PointQuality.Good, DateTime.UtcNow.ToOADate()));
                }
            }
            catch(Exception)
            {
            }
            return result.ToArray();
        }

        /// <summary>
        /// Only the ten known member names are registered; repeated calls for one member overwrite
        /// its path and accessor, but a previous path key for it stays in JsonToPointMap until that
        /// map is cleared.
        /// </summary>
        public void AddMemberMap(string jsonMember, string pointMember, IPointMemberAccessor accessor)
        {
            if (PointMembers.Contains(pointMember))
            {
                if (!string.IsNullOrEmpty(jsonMember))
                {
                    if (JsonToPointMap.ContainsKey(jsonMember))
                    {
                        JsonToPointMap[jsonMember] = pointMember;
                    }
                    else
                    {
                        JsonToPointMap.Add(jsonMember, pointMember);
                    }
                }
                if (PointToJsonMap.ContainsKey(pointMember))
                {
                    PointToJsonMap[pointMember] = jsonMember;
                }
                else
                {
                    PointToJsonMap.Add(pointMember, jsonMember);
                }
                if (PointToAccessorMap.ContainsKey(pointMember))
                {
                    PointToAccessorMap[pointMember] = accessor;
                }
                else
                {
                    PointToAccessorMap.Add(pointMember, accessor);
                }
            }
            // A path with [0] comes from a placeholder inside the first element of a template
            // array, which marks this parser as array-based.
            if(jsonMember.Contains("[0]"))
            {
                IsArrayParser = true;
            }
        }

        /// <summary>
        /// Returns an empty string for a name with no accessor.
        /// </summary>
        public object GetPointProperty(DataPoint point, string propertyName)
        {
            if (PointToAccessorMap.ContainsKey(propertyName))
            {
                return PointToAccessorMap[propertyName].Get(point);
            }
            return "";
        }

        /// <summary>
        /// Same lookup through the accessor's GetMqtt, which ApplyMemberValues uses when filling
        /// outgoing templates.
        /// </summary>
        public object GetPointPropertyAsMqtt(DataPoint point, string propertyName)
        {
            if (PointToAccessorMap.ContainsKey(propertyName))
            {
                return PointToAccessorMap[propertyName].GetMqtt(point);
            }
            return "";
        }

        /// <summary>
        /// Wraps the single point in a fresh deque so it goes through the batching path;
        /// queuedCount is 1 when it fit and 0 when it did not.
        /// </summary>
        public string MqttFormattedString(MqttVqt point, int maxLength, out int queuedCount)
        {
            var points = new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>();
            points.PushRight(point);
            return MqttFormattedString(ParserConfig, points, maxLength, out queuedCount);
        }

        public string MqttFormattedString(Valrotia.DequeNET.ConcurrentDeque<MqttVqt> points, int maxLength, out int queuedCount)
        {
            return MqttFormattedString(ParserConfig, points, maxLength, out queuedCount);
        }

        /// <summary>
        /// Joins header, point format and trailer, then quotes each placeholder so the template can
        /// parse as JSON: {"v":{value}} becomes {"v":"{value}"}, the quoted form
        /// FindObjectWithValue matches. String.Replace is case-sensitive here, so only the
        /// lowercase spellings are quoted.
        /// </summary>
        public string GetValidJson()
        {
            var builder = new StringBuilder();
            if (!string.IsNullOrEmpty(ParserConfig.MessageHeaderFormat))
            {
                builder.Append(ParserConfig.MessageHeaderFormat);
            }
            var bodyFormat = ParserConfig.MessagePointFormat;
            builder.Append(bodyFormat);
            if (!string.IsNullOrEmpty(ParserConfig.MessageTrailerFormat))
            {
                builder.Append(ParserConfig.MessageTrailerFormat);
            }
            var formatString = builder.ToString();

            foreach (var propertyName in PointMembers)
            {
                var identifier = "{" + propertyName + "}";
                formatString = formatString.Replace(identifier, "\"" + identifier + "\"");
            }

            return formatString;
        }

        /// <summary>
        /// Renders a value as template text. Strings are tested before IEnumerable so they are not
        /// split into characters, and JToken before IEnumerable because tokens are enumerable too.
        /// </summary>
        private string Stringify(object value)
        {
            string result;
            if (null == value)
            {
                result = "null";
            }
            else
            {
                var type = value.GetType();
                if (type == typeof(object))
                {
                    // A bare object instance renders as an empty string.
                    result =  "";
                }
                else if (value is string)
                {
                    // Escaping applies only for JSON templates; raw templates receive the text
                    // unchanged.
                    if (IsJsonParser)
                    {
                        result = LispString.EscapedString(value as string, true, true);
                    }
                    else
                    {
                        result = value as string;
                    }
                }
                else if (value is bool)
                {
                    result = ((bool)value) ? "true" : "false";
                }
                else if (type.IsPrimitive || type.IsEnum)
                {
                    if (value is IFormattable)
                    {
                        // Invariant culture keeps the decimal separator a dot whatever the
                        // machine's locale; when IsIndeterminateFloat reports true, the number
                        // text is wrapped in quotes.
                        result = (value as IFormattable).ToString(null, CultureInfo.InvariantCulture);
                        if (value.IsIndeterminateFloat())
                        {
                            result = "\"" + result + "\"";
                        }
                    }
                    else
                    {
                        result = value.ToString();
                    }
                }
                else if (value is JToken)
                {
                    JToken valueToken = value as JToken;
                    // if it's an array of values, we need to deal with them.
                    if (valueToken.Type == JTokenType.Array)
                    {
                        // JSON arrays render with spaces between items, so the token [1,2,3]
                        // becomes [1 2 3], unlike other sequences below, which use commas.
                        var array = valueToken.ToObject<List<object>>().ToArray();
                        var sb = new StringBuilder();
                        sb.Append("[");
                        var innerString = array.Select((x) => Stringify(x)).ToArray();
                        sb.Append(string.Join(" ", innerString));
                        sb.Append("]");
                        result = sb.ToString();
                    }
                    else
                    {
                        // Non-array tokens are converted to CLR values and rendered again; objects
                        // stay tokens and render as their JSON text.
                        value = valueToken.ToObject<object>();
                        if (value is JToken)
                        {
                            result = value.ToString();
                        }
                        else
                        {
                            result = Stringify(value);
                        }
                    }
                }
                else if (value is System.Collections.IEnumerable)
                {
                    var builder = new StringBuilder();
                    builder.Append("[");
                    // Example: a List<int> holding 1 and 2 renders as [1,2].
                    var innerString = (value as System.Collections.IEnumerable).Cast<object>().Select((x) => Stringify(x)).ToArray();
                    builder.Append(string.Join(",", innerString));
                    builder.Append("]");
                    result = builder.ToString();
                }
                else if (value is DateTime)
                {
                    var time = (DateTime)value;
                    time.ToLocalTime();
                    time.ToUniversalTime();
                    // Formatted to millisecond precision with a literal T and a trailing Z, then
                    // escaped as a string.
                    result = LispString.EscapedString(time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture), true, true);
                }
                else
                {
                    // Any other type renders as an escaped "Instance of" followed by the type
                    // name.
                    result = LispString.EscapedString("Instance of " + type.Name, true, true);
                }
            }
            return result;
        }
        /// <summary>
        /// Replaces each listed placeholder, ignoring case, with the point's MQTT-form value. The
        /// replacement goes through an evaluator so characters such as $ in the value are inserted
        /// literally instead of being read as substitution syntax.
        /// </summary>
        private string ApplyMemberValues(DataPoint point, string formattedString, HashSet<string> pointMembers)
        {
            foreach (var propertyName in pointMembers)
            {
                var propertyValue = GetPointPropertyAsMqtt(point, propertyName);
                var valueString = Stringify(propertyValue);
                formattedString = Regex.Replace(formattedString, Regex.Escape("{" + propertyName + "}"), m => valueString, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
            return formattedString;
        }

        /// <summary>
        /// Empty when no header format is set; only the placeholders found in the configured header
        /// are filled.
        /// </summary>
        public string GetMessageHeader(MqttParserConfig parserConfig, DataPoint referencePoint)
        {
            var result = string.Empty;
            if (!string.IsNullOrEmpty(parserConfig.MessageHeaderFormat))
            {
                result = ApplyMemberValues(referencePoint, parserConfig.MessageHeaderFormat, HeaderMembers);
            }
            return result;
        }

        public string GetMessageTrailer(MqttParserConfig parserConfig, DataPoint referencePoint)
        {
            var result = string.Empty;
            if (!string.IsNullOrEmpty(parserConfig.MessageTrailerFormat))
            {
                result = ApplyMemberValues(referencePoint, parserConfig.MessageTrailerFormat, FooterMembers);
            }
            return result;
        }
        /// <summary>
        /// Formatting works on DataPoint, so the VQT's name, quality, timestamp and value are
        /// copied into one with confidence 100 and security and locked set to 0.
        /// </summary>
        private DataPoint PointFromVqt(MqttVqt vqt)
        {
            DataPoint point = new DataPoint(vqt.Name);
            point.Confidence = 100;
            point.Quality = vqt.Quality;
            point.Security = 0;
            point.Locked = 0;
            point.Timestamp = vqt.Timestamp;
            point.Value = vqt.Value;

            return point;
        }
        /// <summary>
        /// The body is rendered before anything is written so its length can be checked. A
        /// maxLength of 0 means unlimited; otherwise separator plus body must keep the builder
        /// strictly below maxLength. Example: builder 60, separator 1, body 39, limit 100 gives
        /// 100, which is not below 100, so nothing is appended and false is returned.
        /// </summary>
        public bool AppendPoint(MqttParserConfig parserConfig, MqttVqt vqt, StringBuilder sb, int maxLength, bool prependSeparator)
        {
            bool result = false;
            if(string.IsNullOrEmpty(parserConfig.MessagePointSeparator))
            {
                // With no separator configured, none is written or counted.
                prependSeparator = false;
            }
            // generate the body first so we know how big it is
            var pointString = ApplyMemberValues(PointFromVqt(vqt), parserConfig.MessagePointFormat, BodyMembers);
            var length = ((prependSeparator ? parserConfig.MessagePointSeparator.Length : 0) + pointString.Length);
            if (maxLength == 0 || sb.Length + length < maxLength)
            {
                if (prependSeparator)
                {
                    sb.Append(parserConfig.MessagePointSeparator);
                }
                sb.Append(pointString);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Drains points from the left of the deque into one message of header, separated bodies
        /// and trailer. A point leaves the deque only once appended, so those that did not fit stay
        /// for the next call, and queuedCount reports how many left. Returns null when the deque is
        /// empty, the limit leaves no room, or not even the first point fits.
        /// </summary>
        public string MqttFormattedString(MqttParserConfig parserConfig, Valrotia.DequeNET.ConcurrentDeque<MqttVqt> points, int maxLength, out int queuedCount)
        {
            string result = null;
            queuedCount = 0;
            if (points.Count > 0)
            {
                // cool.  Add all the points until we have too many, or no more.
                var builder = new StringBuilder();
                var sampleDataSourcePointForHeader = new DataPoint("invalid_name");
                sampleDataSourcePointForHeader.setInfo(100, PointQuality.Good, 0, 0, DateTime.Now.ToUniversalTime().ToOADate(), 0);
                var header = GetMessageHeader(parserConfig, sampleDataSourcePointForHeader);
                var footer = GetMessageTrailer(parserConfig, sampleDataSourcePointForHeader);
                // A maxLength of 0 skips this block and leaves the message unbounded; a negative
                // one passed in produces no message.
                if (maxLength > 0)
                {
                    // The trailer is always written, so its length is reserved up front; the
                    // header is counted once it is in the builder. If they alone reach the limit,
                    // maxLength goes negative and no message is produced.
                    maxLength -= footer.Length;
                    // Example: limit 256 with a 2-character trailer leaves 254, which exceeds a
                    // 10-character header, so points may be appended while the builder, header
                    // included, stays below 254.
                    if (maxLength <= header.Length)
                    {
                        maxLength = -1;
                    }
                }
                if (maxLength >= 0)
                {
                    builder.Append(header);
                    int written = 0;
                    MqttVqt item = default(MqttVqt);
                    // Peeking first and popping only after AppendPoint succeeds keeps a point that
                    // does not fit in the deque.
                    while (points.TryPeekLeft(out item))
                    {
					    string name = item.Name;
						// In server mode the name goes through RemovePrefixFromPointName before
						// the point is rendered.
						if (NameProcessing.IsServer)
						{
							name = NameProcessing.RemovePrefixFromPointName(item.Name);
						}

					    item.Name = name;
				
                        // Passing written > 0 puts separators between points but never before the
                        // first.
                        if(!AppendPoint(parserConfig, item, builder, maxLength, written > 0))
                        {
                            // can't add anymore,  we're done
                            break;
                        }
                        // ok we wrote it. Remove it from the deque.
                        points.TryPopLeft(out item);
                        queuedCount++;
                        written++;
                    }
                    builder.Append(footer);
                    // Header and trailer alone never form a message.
                    if (written > 0)
                    {
                        result = builder.ToString();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the template as JSON and stores, for each of the ten members, the path of its
        /// quoted placeholder in the matching config property, or an empty string when absent. A
        /// JSON string literal maps only value, to the path value, and any other bare literal
        /// leaves no root, so every member is cleared. Returns the template unchanged, or null when
        /// it is not valid JSON, in which case only ValueMember is reset, to value.
        /// </summary>
        public string ExtractMemberMappingFromFormatString(string formatString)
        {
            try
            {
                var json = JsonConvert.DeserializeObject(formatString);
                Dictionary<string, string> jsonMemberMap = new Dictionary<string, string>();
                if (json is string)
                {
                    jsonMemberMap.Add("value", "value");
                    IsJsonParser = false;
                }
                else
                {
                    JObject jobject = json as JObject;
                    JToken root = json as JToken ?? jobject?.Root;
                    IsJsonParser = true;
                    foreach (var pointMember in PointMembers)
                    {
                        var placeholder = "{" + pointMember + "}";
                        var mappedObject = FindObjectWithValue(root, placeholder);
                        if (null != mappedObject)
                        {
                            // The first path found for a member wins.
                            if (!jsonMemberMap.ContainsKey(pointMember))
                            {
                                jsonMemberMap.Add(pointMember, mappedObject);
                            }
                        }
                    }
                }
                // ok,  now set the object/property with the mapping.  if there's no mapping,  clear it.
                foreach (var pointMember in PointMembers)
                {
                    switch (pointMember)
                    {
                        case "topic":
                            ParserConfig.TopicNameMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "point":
                            ParserConfig.PointNameMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "value":
                            ParserConfig.ValueMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "quality":
                            ParserConfig.QualityMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "unixtimestamp":
                            ParserConfig.UnixTimestampMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "isotimestamp":
                            ParserConfig.IsoTimestampMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "jsontimestamp":
                            ParserConfig.JsonTimestampMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "qualityname":
                            ParserConfig.QualityNameMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "sender":
                            ParserConfig.SenderIdMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                        case "clientid":
                            ParserConfig.ClientIdMember = jsonMemberMap.ContainsKey(pointMember) ? jsonMemberMap[pointMember] : "";
                            break;
                    }
                }
            }
            catch(Exception)
            {
                ParserConfig.ValueMember = "value";
                IsJsonParser = false;
                formatString = null;
            }
            return formatString;
        }
        /// <summary>
        /// Returns the JSON path of the first string value exactly equal to value, checking the
        /// token's own children before searching deeper, or null when nothing matches. Example: in
        /// {"data":[{"v":"{value}"}]} the match for {value} has the path data[0].v, and that [0]
        /// later makes the parser read one point per array element.
        /// </summary>
        public string FindObjectWithValue(JToken root /* can be JObject or JProperty*/, string value)
        {
            string name = null;
            if (null != root)
            {
                foreach (var child in root.Children())
                {
                    var actual = child;
                    if (child is JProperty)
                    {
                        // Property children are unwrapped so the property's value, not the
                        // property itself, is compared.
                        actual = (child as JProperty).Value;
                    }
                    if (actual.Type == JTokenType.String)
                    {
                        if ((string)actual == value)
                        {
                            name = actual.Path;
                            break;
                        }
                    }
                }
                if (null == name)
                {
                    foreach (var child in root.Values())
                    {
                        name = FindObjectWithValue(child, value);
                        if(null != name)
                        {
                            break;
                        }
                    }
                }
            }
            return name;
        }
    }
}
