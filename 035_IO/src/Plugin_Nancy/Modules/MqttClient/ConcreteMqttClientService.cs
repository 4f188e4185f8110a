/*
 * Converts the MQTT client plugin's configuration, connection status and parser templates to and
 * from the web API model types. The two CopyParser overloads convert one advanced parser and its
 * publish formats in each direction. They are shared by the configuration read, the configuration
 * write and template loading. GetConfiguration and SetConfiguration walk the connection list, copy
 * matching properties into new objects, and then rebuild the parser definitions and string lists
 * as new collections. Templates are files with the "tpl" extension found through ConcreteHelper.
 * When MqttMainThread.Current is null, GetConfiguration returns null and the status list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Valrotia;
using IO.Swagger.config.Models;
using Nancy;

namespace Plugin_Nancy.Modules.MqttClient
{
    public class ConcreteMqttClientService : IO.Swagger.config.Modules.MqttclientService
    {
        public ConcreteMqttClientService()
        {

        }

        /// <summary>
        /// Converts from plugin to API. The new parser gets an empty PublishFormats list first,
        /// because the loop appends to it. The remaining properties are copied, then each plugin
        /// format becomes a new API format and the order is kept.
        /// </summary>
        MqttAdvancedParser CopyParser(Plugin_Mqtt.MqttAdvancedParser pluginParser)
        {
            var parser = IO.Swagger.config.Models.MqttAdvancedParser.Builder()
                .PublishFormats(new List<IO.Swagger.config.Models.MqttPublishFormat>())
                .Build();
            ConcreteHelper.CopySimilarTypes(parser, pluginParser, copyNullsToNulls: false);
            foreach (var pluginPublishFormat in pluginParser.PublishFormats)
            {
                var publishFormat = IO.Swagger.config.Models.MqttPublishFormat.Builder()
                    .Build();
                ConcreteHelper.CopySimilarTypes(publishFormat, pluginPublishFormat, copyNullsToNulls: false);
                parser.PublishFormats.Add(publishFormat);
            }
            return parser;
        }
        /// <summary>
        /// Converts from API to plugin. This direction appends to the PublishFormats list that the
        /// plugin parser's constructor provides, one new plugin format per API format, in the same
        /// order.
        /// </summary>
        Plugin_Mqtt.MqttAdvancedParser CopyParser(IO.Swagger.config.Models.MqttAdvancedParser parser)
        {
            var pluginParser = new Plugin_Mqtt.MqttAdvancedParser();
            ConcreteHelper.CopySimilarTypes(pluginParser, parser, copyNullsToNulls: false);
            foreach (var publishFormat in parser.PublishFormats)
            {
                var pluginPublishFormat = new Plugin_Mqtt.MqttPublishFormat();
                ConcreteHelper.CopySimilarTypes(pluginPublishFormat, publishFormat, copyNullsToNulls: false);
                pluginParser.PublishFormats.Add(pluginPublishFormat);
            }
            return pluginParser;
        }

        public MqttClientConfiguration GetConfiguration(NancyContext context)
        {
            // Stays null when no client thread is running or it returns no configuration, so the
            // response then has no body.
            MqttClientConfiguration active = null;
            if (Plugin_Mqtt.MqttMainThread.Current != null)
            {
                var currentConfig = Plugin_Mqtt.MqttMainThread.Current.GetConfiguration();
                if (currentConfig != null)
                {

                    // The Connections list is created empty here. Each converted connection is
                    // appended to it below instead of being copied across directly.
                    active = MqttClientConfiguration.Builder()
                        .Connections(new List<MqttConnectionConfig>())
                        .Build();
                    ConcreteHelper.CopySimilarTypes(active, currentConfig, copyNullsToNulls: false);

                    foreach (var connection in currentConfig.Connections)
                    {
                        // Every nested part of the connection, including the Azure
                        // DeviceboundParser, is created empty. The copy calls and the
                        // documentation-root fills that follow need existing objects to write
                        // into.
                        var conn = MqttConnectionConfig.Builder()
                            .AzureConfig(MqttAzureConfig.Builder()
                                .DeviceboundParser(MqttParserConfig.Builder().Build())
                                .Build())
                            .GoogleConfig(MqttGoogleConfig.Builder().Build())
                            .AmazonConfig(MqttAmazonConfig.Builder().Build())
                            .SparkplugConfig(MqttSparkplugConfig.Builder().Build())
                            .ParserConfiguration(MqttParserConfig.Builder().Build())
                            .ReaderNameProcessing(MqttNameProcessing.Builder().Build())
                            .WriterNameProcessing(MqttNameProcessing.Builder().Build())
                            .BrokerLimits(MqttBrokerLimits.Builder().Build())
                            .AdvancedParser(MqttAdvancedParserConfig.Builder()
                                .ParserDefinitions(new List<MqttAdvancedParser>())
                                .InitDocItemRoot(ScriptDocItem.Builder()
                                    .Name("")
                                    .Children(new List<ScriptDocItem>())
                                    .Build()
                                )
                                .ParserDocItemRoot(ScriptDocItem.Builder()
                                    .Name("")
                                    .Children(new List<ScriptDocItem>())
                                    .Build()
                                )
                                .PublishDocItemRoot(ScriptDocItem.Builder()
                                    .Name("")
                                    .Children(new List<ScriptDocItem>())
                                    .Build()
                                )
                                .Build())
                            .Build();
                        ConcreteHelper.CopySimilarTypes(conn, connection, copyNullsToNulls: false);
                        // AdvancedParser gets its own copy call, separate from the
                        // connection-level copy on the line before it.
                        ConcreteHelper.CopySimilarTypes(conn.AdvancedParser, connection.AdvancedParser, copyNullsToNulls: false);

                        // The documentation trees are rebuilt for each connection from the same
                        // plugin helpers, so every connection in the response carries the same
                        // script documentation. Only the children of these temporary roots reach
                        // the API object.
                        var initDocItemRoot = new Valrotia.Wpf.ScriptDocItem("", (string)null, (string)null, (Valrotia.Wpf.ScriptDocItem)null);
                        var parserDocItemRoot = new Valrotia.Wpf.ScriptDocItem("", (string)null, (string)null, (Valrotia.Wpf.ScriptDocItem)null);
                        var publishDocItemRoot = new Valrotia.Wpf.ScriptDocItem("", (string)null, (string)null, (Valrotia.Wpf.ScriptDocItem)null);
                        Plugin_Mqtt.Helpers.ScriptDocItemHelper.AddDocItems(initDocItemRoot, isInitializationScript: true);
                        Plugin_Mqtt.Helpers.ScriptDocItemHelper.AddDocItems(parserDocItemRoot, isInitializationScript: false);
                        Plugin_Mqtt.Helpers.ScriptDocItemHelper.AddPublishDocItems(publishDocItemRoot);
                        ConcreteHelper.FillDocItems(initDocItemRoot.Children, conn.AdvancedParser.InitDocItemRoot);
                        ConcreteHelper.FillDocItems(parserDocItemRoot.Children, conn.AdvancedParser.ParserDocItemRoot);
                        ConcreteHelper.FillDocItems(publishDocItemRoot.Children, conn.AdvancedParser.PublishDocItemRoot);


                        // Parser definitions are converted with the plugin-to-API CopyParser and
                        // appended to the empty list created in the connection builder.
                        foreach (var parser in connection.AdvancedParser.ParserDefinitions)
                        {
                            var copiedParser = CopyParser(parser);
                            conn.AdvancedParser.ParserDefinitions.Add(copiedParser);
                        }
                        // Both string lists are copied into new List instances, so the response
                        // object does not hold the plugin's own collections.
                        conn.SelectedPoints = new List<string>(connection.SelectedPoints);
                        conn.SubscribedTopics = new List<string>(connection.SubscribedTopics);
                        active.Connections.Add(conn);
                    }
                }
            }

            return active;
        }



        /// <summary>
        /// Reads each connection's label and status inside RunInMainlineSync, so the list is built
        /// on the plugin's main thread. The list is empty when Current is null.
        /// </summary>
        public MqttClientStatusInformation GetStatusInformation(NancyContext context)
        {
            // statusList is already placed in statusInfo and is also captured by the lambda below.
            // Entries added inside the lambda therefore show up in the object that is returned.
            List<ClientConnectionStatus> statusList = new List<ClientConnectionStatus>();
            MqttClientStatusInformation statusInfo = MqttClientStatusInformation.Builder()
                .ClientStatusList(statusList)
                .Build();

            var mainThread = Plugin_Mqtt.MqttMainThread.Current;
            if (mainThread == null)
            {
                return statusInfo;
            }
            // statusInfo is returned right after this call, so the list is complete only if the
            // call waits for the action to finish.
            mainThread.RunInMainlineSync(() =>
            {
                foreach (var item in Plugin_Mqtt.MqttMainThread.Current.Config.Connections)
                {
                    statusList.Add(ClientConnectionStatus.Builder()
                        .ConnectionName(item.Label)
                        .Status(item.Status)
                        .Build());
                }
            });

            return statusInfo;
        }

        /// <summary>
        /// The template file's body is deserialized as XML and converted. The parser is converted
        /// first, then the remaining properties are copied.
        /// </summary>
        MqttAdvancedFormatTemplate CopyTemplate(ConcreteHelper concreteHelper, ConcreteHelper.TemplateFile file)
        {
            var pluginTemplate = concreteHelper.DeserializeTemplateXml<Plugin_Mqtt.MqttAdvancedFormatTemplate>(file.Body);

            var template = MqttAdvancedFormatTemplate.Builder()
                .Parser(CopyParser(pluginTemplate.Parser))
                .Build();

            // The parser was set through the builder above, and the remaining template properties
            // are copied on top of it here.
            ConcreteHelper.CopySimilarTypes(template, pluginTemplate, copyNullsToNulls: false);

            return template;
        }

        /// <summary>
        /// The template of the type with the name (without case); null when there is none.
        /// </summary>
        public GetMqttParserResult GetTemplate(NancyContext context, string templateType, string templateName)
        {
            // A single helper instance is used both to list the template files and to deserialize
            // each chosen file.
            var concreteHelper = new ConcreteHelper();
            // The name is matched without regard to case. For example, a request for "DEFAULT"
            // matches a file whose FileName is "default", and the response then carries "default".
            // When several files match, the first one the helper returns wins.
            var file = concreteHelper.GetTemplates(context, templateType, "tpl")
                .FirstOrDefault(x => string.Equals(x.FileName, templateName, System.StringComparison.OrdinalIgnoreCase));
            if (file == null)
            {
                return null;
            }
            return GetMqttParserResult.Builder()
                .TemplateType(templateType)
                .TemplateName(file.FileName)
                .Body(CopyTemplate(concreteHelper, file))
                .Build();
        }

        /// <summary>
        /// Each template file found with the "tpl" extension, converted.
        /// </summary>
        public GetMqttParsersResult GetTemplates(NancyContext context, string templateType)
        {
            var concreteHelper = new ConcreteHelper();
            // ToList converts every template file before the response is built. The result holds
            // only the converted bodies, not the file names.
            var templates = concreteHelper.GetTemplates(context, templateType, "tpl").Select(x => CopyTemplate(concreteHelper, x)).ToList();


            return GetMqttParsersResult.Builder()
                .Templates(templates)
                .Build();

        }

        public ApiResponse SetConfiguration(NancyContext context, MqttClientConfiguration body)
        {
            // The top-level settings are copied first. The connections are then rebuilt one by one
            // into the Connections list that the plugin config supplies.
            Plugin_Mqtt.MqttConfig config = new Plugin_Mqtt.MqttConfig();
            ConcreteHelper.CopySimilarTypes(config, body, copyNullsToNulls: false);

            foreach (var connection in body.Connections)
            {

                Plugin_Mqtt.MqttConnectionConfig conn = new Plugin_Mqtt.MqttConnectionConfig();
                ConcreteHelper.CopySimilarTypes(conn, connection, copyNullsToNulls: false);
                // When the request has no AdvancedParser, the plugin connection gets a new empty
                // parser configuration instead. Later reads of conn.AdvancedParser then find an
                // object.
                if (connection.AdvancedParser != null)
                {
                    ConcreteHelper.CopySimilarTypes(conn.AdvancedParser, connection.AdvancedParser, copyNullsToNulls: false);
                }
                else
                {
                    conn.AdvancedParser = new Plugin_Mqtt.MqttAdvancedParserConfig();
                }
                // With the null-conditional operator, defs is null when AdvancedParser is absent,
                // so no parser definitions are added in that case.
                var defs = connection.AdvancedParser?.ParserDefinitions;

                if (defs != null)
                {
                    foreach (var parser in defs)
                    {

                        var pluginParser = CopyParser(parser);
                        conn.AdvancedParser.ParserDefinitions.Add(pluginParser);
                    }
                }
                // The request's string lists are copied into new ObservableCollection instances,
                // the collection type the plugin's connection holds.
                conn.SelectedPoints = new System.Collections.ObjectModel.ObservableCollection<string>(connection.SelectedPoints);
                conn.SubscribedTopics = new System.Collections.ObjectModel.ObservableCollection<string>(connection.SubscribedTopics);

                config.Connections.Add(conn);
            }

            // The configuration is applied only when a client thread is running. Otherwise it is
            // not used, and ErrorCode.None is still returned.
            Plugin_Mqtt.MqttMainThread.Current?.ApplyConfiguration(config);

            return ApiResponse.Builder()
                .Code(ErrorCode.None)
                .Build();
        }
    }
}
