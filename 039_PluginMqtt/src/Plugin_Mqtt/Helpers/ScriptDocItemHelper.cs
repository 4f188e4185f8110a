/*
 * Fills a script help tree with entries that describe what scripts can call or assign. Each group
 * is a ScriptDocItem built with rootItem as its last constructor argument, and each Add call
 * supplies a label, the code text the entry stands for, and a description. AddPublishDocItems and
 * AddDocItems each build their own Application group, and both then call AddCommonDocItems, which
 * appends the JSON helpers and the standard point, log, quality and math groups. AddDocItems
 * changes its content with isInitializationScript, adding the callback, publish-request and
 * registration entries only when that flag is true. Nothing here runs script code; it only builds
 * the descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valrotia.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valrotia;

namespace Plugin_Mqtt.Helpers
{
    /// <summary>
    /// Holds only static methods and no fields, so any method can fill any root item without setup
    /// or call order.
    /// </summary>
    public class ScriptDocItemHelper
    {
        /// <summary>
        /// Builds a smaller Application group than AddDocItems: name conversion, logging and point
        /// reads, with no Debug, NormalizeTopic, WritePoint or RegisterPoint entries. It then
        /// appends the shared groups.
        /// </summary>
        public static void AddPublishDocItems (Valrotia.Wpf.ScriptDocItem rootItem)
        {
            var appItem = new ScriptDocItem ("Application", null, null, rootItem);
            appItem.Add ("DefaultDomain", "app.DefaultDomain", "The domain name specified in the configuration dialog.  Read-only.");
            appItem.Add ("Log", "app.Log (string)", "Write a message to the event log.");
            appItem.Add ("PointNameFromTopic", "app.PointNameFromTopic (topic)", "Create a point name from a topic name.");
            appItem.Add ("TopicFromPointName", "app.TopicFromPointName (pointName)", "Create a topic name from a point name.");
            appItem.Add ("ReadPoint", "app.ReadPoint(pointName)", "Read the current value of a point, returning a DataPoint instance");
            appItem.Add ("ReadPoints", "app.ReadPoint(pointNames)", "Read the current values of an IEnumerable<DataPoint>, returning an array of DataPoint instances");
            AddCommonDocItems (rootItem);
        }

        /// <summary>
        /// With isInitializationScript false (the default), the Application group gets ProcessJson
        /// plus the entries outside the flag checks. With true, the Callbacks and PublishRequest
        /// groups are created first, and the Application group swaps ProcessJson for ExcludePaths
        /// and gains four RegisterPoint forms. Entries outside both checks, such as every
        /// WritePoint form, appear in both cases.
        /// </summary>
        public static void AddDocItems (Valrotia.Wpf.ScriptDocItem rootItem, bool isInitializationScript = false)
        {
            ScriptDocItem appItem;

            if (isInitializationScript) {
                // Each callback entry's code text is a multi-line template that assigns a function
                // to an app property. The embedded \n characters put the braces and the closing
                // semicolon on their own lines.
                var callbackItem = new ScriptDocItem ("Callbacks", null, null, rootItem);
                callbackItem.Add ("TopicNameModifier", "app.TopicNameModifier = function (topic, json)\n{\n};\n", "Modify the originating topic name for all subsequent processing.  Return a topic name.");
                callbackItem.Add ("PointNameModifier", "app.PointNameModifier = function (topic, jsonPath)\n{\n};\n", "Modify point names constructed from JSON hierarchy.  Return a point name.");
                callbackItem.Add ("ArrayValueNamer", "app.ArrayValueNamer = function (name, index)\n{\n};\n", "Create a point name for an array element. Return a point name segment as a string.");
                callbackItem.Add ("ValueProcessor", "app.ValueProcessor = function (topic, jsonPath, obj)\n{\n};\n", "Process a scalar value within a JSON object.  Return value is ignored.");
                callbackItem.Add ("ObjectProcessor", "app.ObjectProcessor = function (topic, jsonPath, obj)\n{\n};\n", "Process a JSON object. Return false to halt descent.");
                callbackItem.Add ("ArrayProcessor", "app.ArrayProcessor = function (topic, jsonPath, obj)\n{\n};\n", "Process a JSON array. Return false to halt descent.");
                callbackItem.Add ("PropertyProcessor", "app.PropertyProcessor = function (topic, jsonPath, obj)\n{\n};\n", "Process a JSON property. Return false to halt descent.");
                callbackItem.Add ("TopicInitialization", "app.TopicInitialization = function (topic, message, json)\n{\n};\n", "Additional initialization when a topic is first encountered.");
                callbackItem.Add ("PrePublishMessage", "app.PrePublishMessage = function (publishRequest)\n{\n};\n", "Modify a message prior to publishing it. Return false to stop the message from being published.");

                // These entries use publishRequest, the parameter name in the PrePublishMessage
                // template above, so they are offered only together with that callback in
                // initialization scripts.
                var requestItem = new ScriptDocItem ("PublishRequest", null, null, rootItem);
                requestItem.Add ("Topic", "publishRequest.Topic", "The topic to publish.");
                requestItem.Add ("Payload", "publishRequest.Payload", "The payload of a publish request.");
                requestItem.Add ("Retain", "publishRequest.Retain", "Set to true, false or null. If null, use the default for this connection.");
            }

            // Created after the optional groups, so in initialization scripts it follows Callbacks
            // and PublishRequest under rootItem.
            appItem = new ScriptDocItem ("Application", null, null, rootItem);
            if (isInitializationScript) {
                appItem.Add ("ExcludePaths", "app.ExcludePaths = [];", "An array of strings containing the JSON paths to be excluded from processing.");
            } else {
                appItem.Add ("ProcessJson", "app.ProcessJson ()", "Recursively process the JSON message.");
            }
            appItem.Add ("DefaultDomain", "app.DefaultDomain", "The domain name specified in the configuration dialog.  Read-only.");
            appItem.Add ("Log", "app.Log (string)", "Write a message to the event log.");
            appItem.Add ("Debug", "app.Debug (string)", "Write a message to the test output, but not to the event log.");
            appItem.Add ("NormalizeTopic", "app.NormalizeTopic (topic)", "Remove ../ path elements from a topic");
            // Where several entries share one method name, a suffix in parentheses keeps each
            // label distinct: (T) takes only a topic and (TP) takes a topic and a path.
            appItem.Add ("PointNameFromTopic (T)", "app.PointNameFromTopic (topic)", "Create a point name from a topic name.");
            appItem.Add ("PointNameFromTopic (TP)", "app.PointNameFromTopic (topic, path)", "Create a point name from a topic and path.");
            appItem.Add ("TopicFromPointName", "app.TopicFromPointName (pointName)", "Create a topic name from a point name.");
            if (isInitializationScript) {
                // The suffix letters mark the extra arguments of each form. For example, (PVQT)
                // adds pointName, initialValue, initialQuality and initialTimestamp to the base
                // topic, jsonPath and publishFormatName.
                appItem.Add ("RegisterPoint", "app.RegisterPoint (topic, jsonPath, publishFormatName)", "Register a point and associate change events with a publish format.");
                appItem.Add ("RegisterPoint (V)", "app.RegisterPoint (topic, jsonPath, publishFormatName, initialValue)", "Register a point and associate change events with a publish format.");
                appItem.Add ("RegisterPoint (PV)", "app.RegisterPoint (topic, jsonPath, pointName, publishFormatName, initialValue)", "Register a point and associate change events with a publish format.");
                appItem.Add ("RegisterPoint (PVQT)", "app.RegisterPoint (topic, jsonPath, pointName, publishFormatName, initialValue, initialQuality, initialTimestamp)", "Register a point and associate change events with a publish format.");
            }
            appItem.Add ("ReadPoint", "app.ReadPoint(pointName)", "Read the current value of a point, returning a DataPoint instance");
            appItem.Add ("ReadPoints", "app.ReadPoint(pointNames)", "Read the current values of an IEnumerable<DataPoint>, returning an array of DataPoint instances");
            // The WritePoint forms fall into two families: those starting with topic and jsonPath
            // (VQT, V, P) and those starting with a point name (the N suffixes).
            appItem.Add("WritePoint (VQT)", "app.WritePoint (topic, jsonPath, value, quality, timestamp)", "Write a topic, value, quality and timestamp to the data engine.");
            appItem.Add("WritePoint (V)", "app.WritePoint (topic, jsonPath, value)", "Write a point value to the data engine.");
            appItem.Add("WritePoint (P)", "app.WritePoint (topic, jsonPath, property)", "Write a JSON property to the data engine.");
            appItem.Add("WritePoint (NPQT)", "app.WritePoint (basePointName, property, quality, timestamp)", "Write a point from a JSON property with quality and timestamp.");
            appItem.Add("WritePoint (NVQT)", "app.WritePoint (pointName, value, quality, timestamp)", "Write a point with value, quality and timestamp to the data engine.");
            appItem.Add("WritePoint (NV)", "app.WritePoint (pointName, value)", "Write a point value to the data engine.");

            // The shared groups are appended last, after the Application group.
            AddCommonDocItems(rootItem);
        }
        /// <summary>
        /// Adds the groups that every script kind shares. It is called at the end of both
        /// AddPublishDocItems and AddDocItems.
        /// </summary>
        public static void AddCommonDocItems(Valrotia.Wpf.ScriptDocItem rootItem)
        {
            // Unlike the other groups, this one passes a description as its third constructor
            // argument. The two-argument Add calls use the code text itself as the entry. The
            // later three-argument calls give a short label such as GetDate, separate from the
            // JsonExtensions call text.
            var jsonItem = new ScriptDocItem("JSON", null, "JSON serialization", rootItem);
            jsonItem.Add("input.Json", "The root of the input value JSON document, as a JToken");
            jsonItem.Add("input.Level", "The current processing depth within the JSON document when a callback is executed");
            jsonItem.Add("Json.Serialize(value)", "Serialize an object to a JSON string");
            jsonItem.Add("Json.Deserialize(string)", "Deserialize a JSON string to a dictionary-based structure");
            jsonItem.Add("JObject.GetDate(propertyName)", "Convert the value of a property of a JSON object into a DateTime");
            jsonItem.Add("JObject.ScalarProperties()", "Retrieve a List<JProperty> of all properties with scalar values in a JObject");
            jsonItem.Add("JObject.ArrayProperties()", "Retrieve a List<JProperty> of all properties with array values in a JObject");
            jsonItem.Add("JObject.ObjectProperties()", "Retrieve a List<JProperty> of all properties with object values in a JObject");
            jsonItem.Add("JObject.AllProperties()", "Retrieve a List<JProperty> of all properties in a JObject");
            jsonItem.Add("JObject.ScalarNames()", "Retrieve a List<string> of the names of all properties with scalar values in a JObject");
            jsonItem.Add("JObject.ArrayNames()", "Retrieve a List<string> of the names of all properties with array values in a JObject");
            jsonItem.Add("JObject.ObjectNames()", "Retrieve a List<string> of the names of all properties with object values in a JObject");
            jsonItem.Add("GetDate", "JsonExtensions.GetDate(value)", "Convert a JValue, string or number into a DateTime");
            jsonItem.Add("DateFromIsoString", "JsonExtensions.DateFromIsoString(isoString)", "Convert a string in ISO format into a DateTime");
            jsonItem.Add("DateFromUnixTime", "JsonExtensions.DateFromUnixTime(unixTime)", "Convert a UNIX time (seconds since 1970) into a DateTime");
            jsonItem.Add("DateFromJsonTime", "JsonExtensions.DateFromJsonTime(jsonTime)", "Convert a JSON time (milliseconds since 1970) into a DateTime");
            jsonItem.Add("DateFromOADate", "JsonExtensions.DateFromOADate(oaDate)", "Convert an OADate (days since 1900) into a DateTime");

            // The four standard groups follow the JSON group, in the order points, log, quality,
            // math.
            rootItem.AddStandardPointItems();

            rootItem.AddStandardLogItems();

            rootItem.AddStandardQualityItems();

            rootItem.AddStandardMathItems();
        }
    }
}
