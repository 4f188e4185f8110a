using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;

using Newtonsoft.Json.Linq;

// ReSharper disable RedundantStringFormatCall
// ReSharper disable CompareOfFloatsByEqualityOperator

namespace Plugin_Mqtt
{
    public class MqttScriptCommandHelper
    {
        Valrotia.ThreadClass OwnerThread;
        ScriptRuntimeData RuntimeData;
        JsonParserData JsonData;
        MqttAdvancedParserRuntime ParserRuntime;

        private Valrotia.ScriptContextEx Context
        {
            get { return ParserRuntime.Context; }
        }

        private Valrotia.ScriptEnvironment ScriptEnv
        {
            get { return ParserRuntime.ScriptEnv; }
        }


        // Script variables
        /// <summary>
        /// Path (topic plus path) string as input - output is point name
        /// </summary>
        public object PointNameModifier
        {
            get {
                return PointNameModifierFunction;
            }
            set {
                PointNameModifierFunction.Function = value;
            }
        }
        ScriptFunction PointNameModifierFunction;


        /// <summary>
        /// Path (topic plus path) input string as  input - output is modified Topic name to publish to OPC UA
        /// </summary>
        public object TopicNameModifier
        {
            get {
                return TopicNameModifierFunction;
            }
            set {
                TopicNameModifierFunction.Function = value;
            }
        }
        ScriptFunction TopicNameModifierFunction;


        /// <summary>
        /// Originating topic string input
        /// </summary>
        public object PrePublishMessage
        {
            get {
                return PrePublishMessageFunction;
            }
            set {
                PrePublishMessageFunction.Function = value;
            }
        }
        ScriptFunction PrePublishMessageFunction;


        /// <summary>
        /// Allow to process the root element and all child elements manually
        /// </summary>
        public object ObjectProcessor
        {
            get {
                return ObjectProcessorFunction;
            }
            set {
                ObjectProcessorFunction.Function = value;
            }
        }
        ScriptFunction ObjectProcessorFunction;


        /// <summary>
        /// Allow to process array elements manually
        /// </summary>
        public object ArrayProcessor
        {
            get {
                return ArrayProcessorFunction;
            }
            set {
                ArrayProcessorFunction.Function = value;
            }
        }
        ScriptFunction ArrayProcessorFunction;


        /// <summary>
        /// Allow to process a single property
        /// </summary>
        public object PropertyProcessor
        {
            get {
                return PropertyProcessorFunction;
            }
            set {
                PropertyProcessorFunction.Function = value;
            }
        }
        ScriptFunction PropertyProcessorFunction;


        /// <summary>
        /// Allow to process a single value process
        /// </summary>
        public object ValueProcessor
        {
            get {
                return ValueProcessorFunction;
            }
            set {
                ValueProcessorFunction.Function = value;
            }
        }
        ScriptFunction ValueProcessorFunction;


        /// <summary>
        /// Allows to rename array values.
        /// </summary>
        public object ArrayValueNamer
        {
            get {
                return ArrayValueNamerFunction;
            }
            set {
                ArrayValueNamerFunction.Function = value;
            }
        }
        ScriptFunction ArrayValueNamerFunction;


        /// <summary>
        /// The Topic Initialization callback allows you to do further post processing or canceling of a message.
        ///
        /// Parameters:
        /// - Local Topic Name
        /// - Original Topic
        /// - Message Body
        /// - JSON object containing the parsed JSON
        /// </summary>
        public object TopicInitialization
        {
            get {
                return TopicInitializationFunction;
            }
            set {
                TopicInitializationFunction.Function = value;
            }
        }
        ScriptFunction TopicInitializationFunction;

        /// <summary>
        /// A list of paths to exclude from processing. Paths have to
        /// match exactly.
        /// </summary>
        public object ExcludePaths
        {
            get {
                return _ExcludePaths;
            }
            set {
                _ExcludePaths = value;
                // Clears the cached set so the next ExcludesPath call rebuilds it from the new
                // value.
                ExcludePathLookup = null;
            }
        }
        public object _ExcludePaths;
        HashSet<string> ExcludePathLookup;

        public string DefaultDomain
        {
            get
            {
                return RuntimeData?.DefaultDomain;
            }
        }

        string PathSeparator = "/";


        public MqttScriptCommandHelper(Valrotia.ThreadClass ownerThread, MqttAdvancedParserRuntime parserRuntime, ScriptRuntimeData runtimeData) {
            OwnerThread = ownerThread;
            ParserRuntime = parserRuntime;
            RuntimeData = runtimeData;
            Ledger = new StringBuilder();

            PointNameModifierFunction = new ScriptFunction(parserRuntime);           
            TopicNameModifierFunction = new ScriptFunction(parserRuntime);            
            ObjectProcessorFunction = new ScriptFunction(parserRuntime);
            ArrayProcessorFunction = new ScriptFunction(parserRuntime);
            PropertyProcessorFunction = new ScriptFunction(parserRuntime);
            ValueProcessorFunction = new ScriptFunction(parserRuntime);
            ArrayValueNamerFunction = new ScriptFunction(parserRuntime);
            TopicInitializationFunction = new ScriptFunction(parserRuntime);
            PrePublishMessageFunction = new ScriptFunction(parserRuntime);

            // This exposes the helper to scripts as "app", replacing any existing variable of that
            // name.
            Context.SetVariable("app", this, forceCreate: true);
        }


        public void SetJsonData(JsonParserData jsonData)
        {
            JsonData = jsonData;
        }

        public void ResetCallbacks()
        {
            // Setting null clears each callback, and clearing ExcludePaths also drops the cached
            // lookup.
            PointNameModifier = null;
            TopicNameModifier = null;
            ObjectProcessor = null;
            ArrayProcessor = null;
            PropertyProcessor = null;
            ValueProcessor = null;
            ArrayValueNamer = null;
            TopicInitialization = null;
            PrePublishMessage = null;
            ExcludePaths = null;
        }


        public string NormalizeTopic(string topic)
        {
            return NormalizeTopicName(topic);
        }

        public static string NormalizeTopicName(string topic)
        {
            // Empty segments are dropped, so leading, trailing and doubled slashes disappear. A
            // ".." with nothing before it is ignored. Example: "/a/./b/../c//" gives "a/c".
            var parts = topic.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            var newParts = new List<string>();

            for (int i = 0; i < parts.Length; i++)
            {
                var part = parts[i];
                if (part == ".")
                {
                    // remove current directory . requests				
                    continue;
                }
                if (part == "..")
                {
                    // client request to resolve upper directory (..)
                    if (newParts.Count > 0)
                        newParts.RemoveAt(newParts.Count - 1);
                }
                else
                    newParts.Add(parts[i]);
            }

            return String.Join("/", newParts);
        }


        /// <summary>
        /// Registers an OPC UA tag by name in a subscription but 
        /// does not write a value to that tag.
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="jsonPath"></param>
        /// <param name="aspPublishName"></param>
        public void RegisterPoint(string topic, string jsonPath, string aspPublishName)
        {
            RegisterPoint(topic, jsonPath, aspPublishName, null);
        }

        /// <summary>
        /// Registers an OPC UA tag by name in a subscription
        /// and optionally writes a value to that point
        /// </summary>
        public void RegisterPoint(string topic, string jsonPath, string aspPublishName, object initialValue)
        {
            double timestamp = DateTime.UtcNow.ToOADate();

            // The timestamp is the current UTC time as an OLE Automation date.
            RegisterPoint(topic, jsonPath, null, aspPublishName, new Valrotia.DataHubAPI.PointVQT(null, initialValue, Valrotia.DataHubAPI.PointQuality.Good, timestamp));
        }


        /// <summary>
        /// Registers an OPC UA tag by name in a subscription
        /// and optionally writes a value to that point
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="jsonPath"></param>
        /// <param name="pointName"></param>
        /// <param name="aspPublishName"></param>
        /// <param name="initialValue"></param>
        public void RegisterPoint(string topic, string jsonPath, string pointName, string aspPublishName, object initialValue)
        {
            double timestamp = DateTime.UtcNow.ToOADate();
            RegisterPoint(topic, jsonPath, pointName, aspPublishName, new Valrotia.DataHubAPI.PointVQT(null, initialValue, Valrotia.DataHubAPI.PointQuality.Good, timestamp));
        }

        public void RegisterPoint(string topic, string jsonPath, string pointName, string aspPublishName, object initialValue,
            Valrotia.DataHubAPI.PointQuality initialQuality, DateTime initialTimestamp)
        {
            // The given time is converted to UTC before becoming an OLE date, so local and UTC
            // DateTimes produce the same stored time.
            double timestamp = initialTimestamp.ToUniversalTime().ToOADate();

            RegisterPoint(topic, jsonPath, pointName, aspPublishName, new Valrotia.DataHubAPI.PointVQT(null, initialValue, initialQuality, timestamp));
        }

        /// <summary>
        /// Registers an OPC UA tag by name in a subscription, 
        /// and optionally writes a VQT value to that tag
        /// </summary> 
        /// <param name="topic"></param>
        /// <param name="jsonPath"></param>
        /// <param name="pointName"></param>
        /// <param name="aspPublishName"></param>
        /// <param name="initialValue"></param>
        public void RegisterPoint(string topic, string jsonPath, string pointName, string aspPublishName,
            Valrotia.DataHubAPI.PointVQT initialValue)
        {
            if (String.IsNullOrWhiteSpace(pointName))
            {
                if (PointNameModifierFunction.HasFunction)
                {
                    // A result that is not a string becomes null, and then nothing is registered
                    // or written below.
                    pointName = PointNameModifierFunction.RunFunction(topic, jsonPath) as string;
                }
                else
                {
                    // topic + "/" + (object path (in Sparkplug this is the alternative tag name))
                    var path = topic + (String.IsNullOrEmpty(jsonPath) ? "" : "/" + jsonPath);
                    // figure base tag name automatically with domain prefix path
                    pointName = PointNameFromTopic(path);
                }
            }
            if (pointName != null)
            {
                string mqttTopic = topic;

                // Topic data is created on first use, so registering a point for a new topic
                // always leaves an entry in the manager.
                var td = ParserRuntime.Manager.LookupTopicData(mqttTopic);
                if (td == null)
                    td = ParserRuntime.Manager.AddTopicData(mqttTopic, ParserRuntime.Parser);

                // A null value, as the four-argument overload passes, registers the point without
                // writing to it. The write comes before registration, and in test mode it goes to
                // the ledger.
                if (initialValue?.Value != null)
                    WritePoint(topic, jsonPath, pointName, initialValue.Value, initialValue.Quality, initialValue.DateTime);

                if (!(RuntimeData.IsTesting))
                {
                    ParserRuntime.RegisterPoint(mqttTopic, jsonPath, pointName, aspPublishName);
                    ParserRuntime.AddPointData(td, jsonPath, pointName, aspPublishName, true);
                }
                else
                {
                    Debug($"Register: {pointName} for topic {topic}{(String.IsNullOrEmpty(jsonPath) ? "" : "/" + jsonPath)}\n");
                }
            }
        }


        /// <summary>
        /// Writes a value to a point in the DataHub.
        /// 
        /// The point name is taken from the point name modifier callback when
        /// one is set and a topic is given, otherwise from the provided point
        /// name, or else from the topic and json path.
        /// </summary>
        public void WritePoint(string topic, string jsonPath, string pointName, object value, Valrotia.DataHubAPI.PointQuality quality, DateTime timestamp)
        {
            var outputPointName = pointName;
           
            // When a topic is given, the modifier callback wins even over an explicit pointName.
            // An empty or non-string result falls back to pointName.
            if (PointNameModifierFunction.HasFunction && !String.IsNullOrWhiteSpace(topic))
            {
                outputPointName = PointNameModifierFunction.RunFunction(topic, jsonPath) as string;

                if (String.IsNullOrEmpty(outputPointName))
                    outputPointName = pointName;
            }
            else if (String.IsNullOrWhiteSpace(pointName))
            {
                // no provided point name and no script callback (OK)
                outputPointName = PointNameFromTopic(topic + (String.IsNullOrWhiteSpace(jsonPath) ? "" : "/" + jsonPath));
            }

            // Add default domain to point name unless the point name starts with a domain name already
            var name = Valrotia.DataHubAPI.DataPointBase.unqualifyName(outputPointName, out var currentDomain);
            // A name without a domain gets DefaultDomain in front, so "x.y" is written as
            // "<DefaultDomain>:x.y".
            if (String.IsNullOrWhiteSpace (currentDomain))
            {
                outputPointName = DefaultDomain + ":" + name;
            }

            // In test mode the write is only recorded in the ledger. No VQT is queued and no point
            // data is recorded.
            if (RuntimeData.IsTesting)
            {
                AddLedger($"Write: {outputPointName} = {value} ({quality}, {timestamp})\n");
                return;
            }

            
            var newVqt = new Valrotia.DataHubAPI.PointVQT()
            {
                Name = outputPointName,
                Quality = quality,
                Timestamp = timestamp.ToUniversalTime().ToOADate(),
                Value = value
            };
            // The value is only queued here. Sending the queued VQTs happens elsewhere.
            ParserRuntime.Vqts.Add(newVqt);

            // Also collect the Registration Point List item so we can check whether all points
            // defined to this topic have come across at least once.
            if (!String.IsNullOrWhiteSpace(topic))
            {
                // The default publish format name may be null when no format is marked as default.
                var defaultPublish = ParserRuntime.Parser.PublishFormats.FirstOrDefault(x => x.IsDefaultPublishFormat == true);
                var td = ParserRuntime.Manager.LookupTopicData(topic);
                if (td == null)
                    td = ParserRuntime.Manager.AddTopicData(topic, ParserRuntime.Parser);
                // This records the path under the topic so the points of a topic can be checked
                // off as they arrive.
                ParserRuntime.Manager.AddPointData(td, jsonPath, outputPointName, defaultPublish?.Name, false);
            }            
        }

        /// <summary>
        /// A simple helper routine that accepts a basepoint name and JProperty
        /// and writes the property value to the base point name plus property name.
        /// </summary>
        /// <param name="basePointName"></param>
        /// <param name="property"></param>
        public void WritePoint(string basePointName, JProperty property, Valrotia.DataHubAPI.PointQuality quality, DateTime timestamp)
        {
            // The topic is null, so the point name modifier is skipped and this dotted name is
            // used as given.
            string name = basePointName + "." + property.Name;
            WritePoint(null, null, name, property.Value, quality, timestamp);
        }


        /// <summary>
        /// Writes a point in the DataHub.
        /// 
        /// This method takes a topic and json path and automatically figures
        /// out the DataHub point name based on the topic structure plus
        /// path in Opc Tags notation. 
        /// </summary>
        public void WritePoint(string topic, string jsonPath, object value)
        {
            WritePoint(topic, jsonPath, null, value, Valrotia.DataHubAPI.PointQuality.Good, DateTime.Now);
        }

        /// <summary>
        /// Writes a point in the DataHub.
        /// 
        /// This method accepts a topic and json path and attempts to figure
        /// out the Datahub point name from those two pieces.
        /// </summary>
        public void WritePoint(string topic, string jsonPath, object value,
                               Valrotia.DataHubAPI.PointQuality quality, DateTime timestamp)
        {
            WritePoint(topic, jsonPath, null, value, quality, timestamp);
        }

        /// <summary>
        /// Writes a point based on the provided topicName and JProperty object
        /// This call allows you to write simple object properties of a complex topic 
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="jsonPath"></param>
        /// <param name="property"></param>
        public void WritePoint(string topic, string jsonPath, JProperty property)
        {
            WritePoint(topic, jsonPath + "/" + property.Name, null, property.Value, 
                Valrotia.DataHubAPI.PointQuality.Good, DateTime.Now);
        }

        // <summary>
        // Writes a point in the DataHub.
        // 
        // This method allows you to specify a full point name
        // and is used by parsers that allow full name mapping.
        // </summary>
        public void WritePoint(string pointName, object value,
            Valrotia.DataHubAPI.PointQuality quality, DateTime timestamp)
        {
            WritePoint(null, null, pointName, value, quality, timestamp);
        }
        public void WritePoint(string pointName, object value)
        {
            WritePoint(null, null, pointName, value, Valrotia.DataHubAPI.PointQuality.Good, DateTime.Now);
        }

        public Valrotia.DataHubAPI.DataPoint ReadPoint(string pointName)
        {
            return ReadPoints(new string[] { pointName })[0];
        }

        public Valrotia.DataHubAPI.DataPoint[] ReadPoints(IEnumerable<string> pointNames)
        {
			Random rand = new Random();
            return pointNames.Select(x => new Valrotia.DataHubAPI.DataPoint(x) { Value = rand.NextDouble() * 100, Quality = Valrotia.DataHubAPI.PointQuality.Good, Timestamp = DateTime.UtcNow.ToOADate() }
            ).ToArray();
        }


        #region Logging
        public void SetLedger(string value)
        {
            Ledger = new StringBuilder(value);
        }

        public void AddLedger(string message)
        {
            // Every ledger entry ends with a newline so entries stay one per line.
            if (!message.EndsWith("\n"))
                message += "\n";

            if (Ledger == null)
                SetLedger(message);
            else
                Ledger.Append(message);
        }

        public StringBuilder GetLedger()
        {
            return Ledger;
        }
        StringBuilder Ledger;


        /// <summary>
        /// Logs an informational message to the error log
        /// </summary>
        /// <param name="message"></param>
        public void Log(string message)
        {
            // redirect the log to the Free Format ledger for testing
            if (RuntimeData.IsTesting || OwnerThread == null)
            {
                AddLedger(message);
                return;
            }
            OwnerThread.DataHubLog(Valrotia.LogFacility.DHF_GENERAL, Valrotia.LogLevel.DHTL_INFO, "[MQTT Advanced Parser] " + message);
        }

        public void Debug(string message)
        {
            // redirect the log to the Free Format ledger for testing
            if (RuntimeData.IsTesting || OwnerThread == null)
            {
                AddLedger(message);
                return;
            }
        }
        #endregion

        #region Topics and Point Name Conversion

        /// <summary>
        /// Character to replace topic : (colon) with. While colons are valid literally
        /// replacing them allows for // separation in OPC UA
        /// </summary>
        const string colonReplacement = "#";

        /// <summary>
        /// Crazy string that is highly unlikely to show up in a topic or point
        ///
        /// Used in '//' <-> '.' replacement
        /// </summary>
        const string safeTempChar = ">+<";


        /// <summary>
        /// Convert an MQTT topic to proper OPC UA MX Point name. Topics usually
        /// are forward slash separated and don't include the domain or an initial
        /// domain separator (:). 
        /// </summary>
        /// <returns></returns>
        string TopicToPointNameCharacterConversion(Valrotia.NancyApi.Model.MqttNameProcessing np, string topicSegment)
        {
            string newTag = topicSegment;

            if (np.ConvertSlashToDot == true)
                newTag = newTag.Replace(".", safeTempChar).Replace("/", ".").Replace(safeTempChar, "/");


            newTag = newTag.Replace(":", colonReplacement);

            return newTag;
        }


        /// <summary>
        /// Convert the OPC UA tag notation to an MQTT topic
        /// </summary>
        /// <returns></returns>
        public string PointNameToTopicCharacterConversion(Valrotia.NancyApi.Model.MqttNameProcessing np, string pointSegment)
        {
            char seperator = np.ConvertSlashToDot == true ? '/' : '.';

            // This reverses TopicToPointNameCharacterConversion. "a.b/c" with ConvertSlashToDot
            // gives "a/b.c", and '#' is turned back into ':'. Real colons in the point name become
            // '/' before that happens.
            return pointSegment
                .Replace("/", safeTempChar)
                .Replace(':', '/')   // colon replacement
                .Replace('.', seperator)
                .Replace(safeTempChar, ".")
                .Replace(colonReplacement, ":");
        }

        /// <summary>
        /// If there's a suffix appended to the end of the topic, this function removes it. Currently only used
        /// for Azure IoT Hub, where a '/messages/devicebound/...' can cause a lot of issues while mapping the topic.
        /// These additional text are irrelevant because we are mainly interested in the content from the "device". In
        /// addition, the JSON parsing could fail because they are sending a string "debug:true" from the device.
        /// 
        /// The string 'messages/devicebound' is supposed to be unique enough to not collide with other communication
        /// channels like the Sparkplug/B stuff.
        /// </summary>
        /// <param name="topic">A topic</param>
        /// <returns>The same topic or if necessary a new topic</returns>
        string CleanUpTopic(string topic)
        {
            string suffix = "messages/devicebound"; // Azure IoT Hub suffix
            if (topic.Contains(suffix)) {
                // Everything after the suffix is cut off, and the suffix itself stays. Example:
                // "dev1/messages/devicebound/x/y" becomes "dev1/messages/devicebound".
                topic = topic.Substring(0, topic.IndexOf(suffix) + suffix.Length);
            }
            return topic;
        }


        string[] SubArray(string[] parts, int startindex)
        {
            string[] newArray = new string[parts.Length - startindex];
            Array.Copy(parts, startindex, newArray, 0, parts.Length - startindex);
            return newArray;
        }
                          

        /// <summary>
        /// Convert a topic to a proper point tag name
        /// configurations for creating point names.
        /// 
        /// This function handles both client and server scenarios.
        /// </summary>
        public string TopicToPointName (Valrotia.NancyApi.Model.MqttNameProcessing np, string topic)
        {
            topic = CleanUpTopic(topic);

            string tagName = TopicToPointNameCharacterConversion(np, topic);

            // Without ConvertSlashToDot the slashes stay and nothing splits on them, so a
            // slash-separated topic ends up as a single part.
            var topicParts = tagName.Split(new char[] { '.', ':' }, StringSplitOptions.RemoveEmptyEntries);

            if (topicParts.Length == 0)
                return "";

            string tag1 = topicParts[0];

            string sep = (np.ConvertSlashToDot == true) ? "." : "/";

            // Broker side. The first topic part becomes the domain, unless UsePrefixDomain is set;
            // then the prefix domain is put in front of every part. Example: "plant/line1/temp"
            // converts to "plant.line1.temp" and becomes "plant:line1.temp", or
            // "<PrefixDomain>:plant.line1.temp" with the prefix.
            if (np.IsServer == true)
            {
                string[] newParts = new string[topicParts.Length - 1];
                Array.Copy(topicParts, 1, newParts, 0, topicParts.Length - 1);

                // don't apply a domain if already specified
                if (np.UsePrefixDomain != true) // 'start to ignore domain project index 0/1 topic part for point name'
                    tagName = tag1 + ":" + String.Join(sep, newParts);
                else
                    tagName = np.PrefixDomain + ":" + String.Join(sep, topicParts);
            }
            else
            {
                // Client
                if (np.UsePrefixDomain != true)
                {
                    // the first topic part becomes the domain
                    tag1 = topicParts[0];
                    topicParts = SubArray(topicParts, 1);
                }
                else
                {
                    // When the topic already starts with the prefix domain, that part is dropped
                    // and the next part becomes the domain.
                    if (tag1 == np.PrefixDomain && topicParts.Length > 1) // 'ignore domain project index 0 domain name for point name'
                    {
                        tag1 = topicParts[1];
                        topicParts = SubArray(topicParts, 2);
                    }
                    else
                    {
                        // When the topic does not start with the prefix domain, the prefix domain
                        // is put in front and all parts are kept.
                        tag1 = np.PrefixDomain;
                        topicParts = topicParts;
                    }
                }
                tagName = tag1 + ":" + String.Join(sep, topicParts);
            }
            return tagName;
        }

        /// <summary>
        /// Convert OPC UA Tag to a topic
        /// </summary>
        public string PointNameToTopic (Valrotia.NancyApi.Model.MqttNameProcessing np, string pointName)
        {
            string topic = pointName;

            // Without UsePrefixDomain only the characters are converted. With it, the broker
            // strips a matching prefix domain and the client adds the prefix domain when it is
            // missing.
            if (np.UsePrefixDomain == true)
            {
                string domain;
                string tag = Valrotia.DataHubAPI.DataPointBase.unqualifyName(pointName, out domain);

                if (np.IsServer == true)
                {
                    topic = tag;
                    if (domain != np.PrefixDomain)
                        topic = pointName;
                }
                else
                {
                    if (domain == np.PrefixDomain)
                        topic = pointName;
                    else
                        topic = TopicToPointNameCharacterConversion(np, np.PrefixDomain)
                                + "." + pointName;
                }            
            }
            
            topic = PointNameToTopicCharacterConversion(np, topic);

            return topic;
        }


        public string PointNameFromTopic(string topic)
        {
            // The topic is normalized first, so "." and ".." segments and doubled slashes never
            // reach the name conversion.
            topic = NormalizeTopic(topic);

            var np = new Valrotia.NancyApi.Model.MqttNameProcessing()
            {
                ConvertSlashToDot = true,
                IsServer = RuntimeData.IsBroker,
                PrefixDomain = RuntimeData.DefaultDomain,
                UsePrefixDomain = RuntimeData.UseDefaultDomain
            };

            return TopicToPointName(np, topic);
        }

        public string PointNameFromTopic(string topic, string path)
        {
            // An empty path leaves a trailing slash, which normalization then removes.
            return PointNameFromTopic(topic + "/" + path);
        }

        public string TopicFromPointName (string pointName)
        {
            var np = new Valrotia.NancyApi.Model.MqttNameProcessing()
            {
                ConvertSlashToDot = true,
                IsServer = RuntimeData.IsBroker,
                PrefixDomain = RuntimeData.DefaultDomain,
                UsePrefixDomain = RuntimeData.UseDefaultDomain
            };

            return PointNameToTopic(np, pointName);
        }
        #endregion

        #region Script API
        public object RunTopicInitializationScript(TopicData topicData, string message, object jsonObject, out string errorMessage)
        {
            // The error message is taken from the callback after it runs and is passed out
            // unchanged.
            var returnObject = TopicInitializationFunction.RunFunction(topicData.Topic, topicData.OriginalTopic, message, jsonObject);
            errorMessage = TopicInitializationFunction.ErrorMessage;

            return returnObject;
        }

        /// <summary>
        /// Runs the topic name modifier function if provided and
        /// gets a replacement topic string for writing points
        /// </summary>
        /// <param name="topicData"></param>
        /// <param name="jsonObject"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string RunTopicNameModifierFunction(TopicData topicData, object jsonObject, out string errorMessage) {
            string topic = topicData.Topic;

            errorMessage = null;

            if (TopicNameModifierFunction.HasFunction)
            {
                var retValue = TopicNameModifierFunction.RunFunction(topicData.Topic, jsonObject);

                // A null result keeps the original topic. Any other result is turned into a string
                // and normalized like a topic.
                if (retValue != null)
                    topic = NormalizeTopicName(retValue.ToString());

                errorMessage = TopicNameModifierFunction.ErrorMessage;
            }
            return topic;
        }


        public class ScriptStringExpression
        {
            public Valrotia.ScriptExpression Expression;
            public string Code;

            public ScriptStringExpression(string code)
            {
                Code = code;
                Expression = new Valrotia.ScriptExpression();
            }

            // Implicit conversion from a string to a 
            // ScriptStringExpression class so that
            // property that accepts this type can be
            // assigned a string.
            public static implicit operator ScriptStringExpression(string code)
            {
                return new ScriptStringExpression(code);
            }
        }
        
        public object RunScript(string script, List<Valrotia.ScriptVariable> locals, out Exception scriptException)
        {
            object result = null;
            scriptException = null;

            if (!String.IsNullOrEmpty(script))
            {
                // The script is compiled on every call and disposed afterwards. Execute runs
                // before CompileException is checked, so the result is returned even when an
                // exception is reported.
                var expression = ScriptEnv.CreateScript(Context, null, script, false);


                result = expression.Execute(locals);
                if (expression.CompileException != null)
                {
                    scriptException = expression.CompileException;
                    Log("Exception in script: " + expression.CompileException.Message);
                }

                expression.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Determines whether the path should be ignored based on the ExcludePaths
        /// setting. 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool ExcludesPath(string path)
        {
            // The lookup is built once, on first use, and the ExcludePaths setter clears it so a
            // new list is picked up. Items that are not strings are skipped, and a value that is
            // not an enumerable gives an empty set that excludes nothing.
            if (ExcludePathLookup == null)
            {
                ExcludePathLookup = new HashSet<string>();

                if (ExcludePaths is IEnumerable<object>)
                {
                    foreach (var item in (ExcludePaths as IEnumerable<object>).Where(x => x is string))
                    {
                        ExcludePathLookup.Add(item as string);
                    }
                }
            }
            return ExcludePathLookup.Contains(path);            
        }
        #endregion

        #region JSON Processing
        /// <summary>
        /// Processes a JSON value and its children recursively
        /// </summary>
        public void ProcessJson(JsonParserData parserData, string topic, string path,
            object parentObject, object jsonObject, int level)
        {
            parserData.Level = level;

            object result;            
            // Exclusion needs an exact path match and skips the node together with all of its
            // children.
            if (ExcludesPath(path))
            {
                result = null;
            }
            else if (jsonObject is JObject)
            {
                result = ObjectProcessorFunction.RunFunction(topic, path, jsonObject);

                // Children are walked unless the callback set an error message or returned the
                // bool false. Any other result, null included, walks the children.
                if (String.IsNullOrEmpty(ObjectProcessorFunction.ErrorMessage) &&
                    ((result is bool && (bool)result) || !(result is bool)))
                {
                    foreach (var jp in (jsonObject as JObject).AllProperties())
                    {
                        string newPath = (String.IsNullOrEmpty(path) ? "" : path + PathSeparator) + jp.Name;
                        ProcessJson(parserData, topic, newPath, jsonObject, jp.Value, level + 1);
                    }
                }
            }
            else if (jsonObject is JArray)
            {
                result = ArrayProcessorFunction.RunFunction(topic, path, jsonObject);

                if (String.IsNullOrEmpty(ArrayProcessorFunction.ErrorMessage) &&
                    ((result is bool && (bool)result) || !(result is bool)))
                {
                    int idx = 0;
                    foreach (var child in (jsonObject as JArray).Children())
                    {
                        object arrayIndex = null;

                        if (ArrayValueNamerFunction.HasFunction)
                            arrayIndex = ArrayValueNamerFunction.RunFunction(path, idx);

                        string newPath;

                        // A name returned by the namer replaces the whole child path instead of
                        // being appended to the parent path.
                        if (arrayIndex != null)
                        {
                            newPath = arrayIndex.ToString();
                        }
                        else
                        {
                            // Array indexes are appended without a separator. Example: path
                            // "items" with index 2 gives "items[2]".
                            newPath = ((String.IsNullOrEmpty(path) ? "" : path)
                                + string.Format("[{0}]", idx));
                        }

                        ProcessJson(parserData, topic, newPath, jsonObject, child, level + 1);
                        idx++;
                    }
                }
            }
            else if (jsonObject is JProperty)
            {
                result = PropertyProcessorFunction.RunFunction(topic, path, jsonObject);

                // Unlike objects and arrays, a property only stops on a false result. The
                // callback's error message is not checked here.
                if ((result is bool && (bool)result) || !(result is bool))
                {
                    var jp = jsonObject as JProperty;
                    string newPath = (String.IsNullOrEmpty(path) ? "" : path + PathSeparator) + jp.Name;
                    ProcessJson(parserData, topic, newPath, jsonObject, jp.Value, level + 1);
                }
            }
            else
            {
                // When a value callback is set, it fully replaces the default write, and the value
                // is never written here.
                if (ValueProcessorFunction.HasFunction)
                {
                    ValueProcessorFunction.RunFunction(topic, path, jsonObject);
                    // Assume that callback handles the value
                }
                else
                {
                    WritePoint(topic, path, jsonObject);
                }
            }

            // Child calls overwrite Level with deeper values, so it is set back once the children
            // are done.
            parserData.Level = level; // back to original level
        }

        public void ProcessJson()
        {
            // Both values come from script variables. Without an "input" variable of type
            // JsonParserData nothing is processed.
            JsonParserData input = Context.GetVariable("input", false) as JsonParserData;
            string topic = Context.GetVariable("topic", false) as string;

            if (input != null)
                ProcessJson(input, topic, "", null, input.Json, 0);
        }

        #endregion
    }

}
