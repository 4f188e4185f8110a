/*
 * Converts the MQTT broker plugin's configuration to and from the web API's model types.
 * GetConfiguration asks the running broker thread for its configuration and builds an API object
 * with every nested part already created. It then copies matching properties from the plugin's
 * server settings into it, rebuilds the parser definitions and their publish formats one by one,
 * and fills three script documentation trees from the MQTT plugin's helpers. SetConfiguration goes
 * the other way: it builds a new plugin configuration from the request body and hands it to the
 * running broker. Both depend on MqttBrokerMainThread.Current.
 */
using IO.Swagger.config.Models;
using Nancy;

namespace Plugin_Nancy.Modules.MqttBroker
{
    public class ConcreteMqttBrokerService : IO.Swagger.config.Modules.MqttbrokerService
    {
        public ConcreteMqttBrokerService()
        {

        }
        public MqttServerConfig GetConfiguration(NancyContext context)
        {
            // Stays null when no broker thread is running or the broker has no configuration, so
            // the response then carries no body.
            MqttServerConfig swagger = null;
            if (Plugin_MqttBroker.MqttBrokerMainThread.Current != null)
            {
                var config = Plugin_MqttBroker.MqttBrokerMainThread.Current.GetConfiguration();
                if (config != null)
                {
                    // The nested objects, lists and documentation roots are created here because
                    // the copy calls and loops below write into them.
                    swagger = MqttServerConfig.Builder()
                        .NameProcessing(MqttNameProcessing.Builder().Build())
                        .ParserConfiguration(MqttParserConfig.Builder().Build())
                        .AdvancedParser(MqttAdvancedParserConfig.Builder()
                            .InitDocItemRoot(ScriptDocItem.Builder()
                            .Name("")
                            .Children(new System.Collections.Generic.List<ScriptDocItem>())
                            .Build())
                            .ParserDocItemRoot(ScriptDocItem.Builder()
                            .Name("")
                            .Children(new System.Collections.Generic.List<ScriptDocItem>())
                            .Build())
                            .PublishDocItemRoot(ScriptDocItem.Builder()
                            .Name("")
                            .Children(new System.Collections.Generic.List<ScriptDocItem>())
                            .Build())
                            .ParserDefinitions(new System.Collections.Generic.List<MqttAdvancedParser>())
                            .Build()
                        ).Build();
                    // The top-level copy is followed by separate copies into NameProcessing and
                    // ParserConfiguration, whose targets are the objects built above.
                    ConcreteHelper.CopySimilarTypes(swagger, config.Server, copyNullsToNulls: false);
                    ConcreteHelper.CopySimilarTypes(swagger.NameProcessing, config.Server.NameProcessing, copyNullsToNulls: false);
                    ConcreteHelper.CopySimilarTypes(swagger.ParserConfiguration, config.Server.ParserConfiguration, copyNullsToNulls: false);

                    // The plugin's parser and publish format types differ from the API types, so
                    // each one is rebuilt as a new API object rather than copied as a list.
                    foreach (var parser in config.Server.AdvancedParser.ParserDefinitions)
                    {
                        var newParser = MqttAdvancedParser.Builder()
                            .PublishFormats(new System.Collections.Generic.List<MqttPublishFormat>())
                            .Build();
                        ConcreteHelper.CopySimilarTypes(newParser, parser, copyNullsToNulls: false);
                        swagger.AdvancedParser.ParserDefinitions.Add(newParser);
                        foreach (var publishFormat in parser.PublishFormats)
                        {
                            var newPublishFormat = MqttPublishFormat.Builder()
                                .Build();
                            ConcreteHelper.CopySimilarTypes(newPublishFormat, publishFormat, copyNullsToNulls: false);
                            newParser.PublishFormats.Add(newPublishFormat);
                        }
                    }

                    // These three roots are temporary plugin-side trees with an empty name and no
                    // parent. Only their children are carried over into the API roots built above.
                    var initDocItemRoot = new Valrotia.Wpf.ScriptDocItem("", (string)null, (string)null, (Valrotia.Wpf.ScriptDocItem)null);
                    var parserDocItemRoot = new Valrotia.Wpf.ScriptDocItem("", (string)null, (string)null, (Valrotia.Wpf.ScriptDocItem)null);
                    var publishDocItemRoot = new Valrotia.Wpf.ScriptDocItem("", (string)null, (string)null, (Valrotia.Wpf.ScriptDocItem)null);
                    // The isInitializationScript flag picks which items the helper adds: true for
                    // the init tree and false for the parser tree. The publish tree uses its own
                    // helper.
                    Plugin_Mqtt.Helpers.ScriptDocItemHelper.AddDocItems(initDocItemRoot, isInitializationScript: true);
                    Plugin_Mqtt.Helpers.ScriptDocItemHelper.AddDocItems(parserDocItemRoot, isInitializationScript: false);
                    Plugin_Mqtt.Helpers.ScriptDocItemHelper.AddPublishDocItems(publishDocItemRoot);
                    ConcreteHelper.FillDocItems(initDocItemRoot.Children, swagger.AdvancedParser.InitDocItemRoot);
                    ConcreteHelper.FillDocItems(parserDocItemRoot.Children, swagger.AdvancedParser.ParserDocItemRoot);
                    ConcreteHelper.FillDocItems(publishDocItemRoot.Children, swagger.AdvancedParser.PublishDocItemRoot);
                }
            }

            return swagger;
        }

        public ApiResponse SetConfiguration(NancyContext context, MqttServerConfig body)
        {
            // The request body is changed in place here, so the certificate path that gets copied
            // is the result of InsertPlaceholders and not the raw value that was sent.
            body.CertificateFile = Valrotia.PluginClass.InsertPlaceholders(body.CertificateFile);
            Plugin_MqttBroker.MqttBrokerConfig config = new Plugin_MqttBroker.MqttBrokerConfig();
            Plugin_MqttBroker.MqttServerConfig serverConfig = new Plugin_MqttBroker.MqttServerConfig();

            // The NameProcessing and ParserConfiguration targets are taken from the new plugin
            // object itself, not created in this method.
            ConcreteHelper.CopySimilarTypes(serverConfig, body, copyNullsToNulls: false);
            ConcreteHelper.CopySimilarTypes(serverConfig.NameProcessing, body.NameProcessing, copyNullsToNulls: false);
            ConcreteHelper.CopySimilarTypes(serverConfig.ParserConfiguration, body.ParserConfiguration, copyNullsToNulls: false);
            // Each API parser becomes a new plugin parser. Its publish formats are added before
            // the parser is appended, and the order is kept.
            foreach (var parser in body.AdvancedParser.ParserDefinitions)
            {
                var newParser = new Plugin_Mqtt.MqttAdvancedParser();
                ConcreteHelper.CopySimilarTypes(newParser, parser, copyNullsToNulls: false);
                foreach (var publishFormat in parser.PublishFormats)
                {
                    var newPublishFormat = new Plugin_Mqtt.MqttPublishFormat();
                    ConcreteHelper.CopySimilarTypes(newPublishFormat, publishFormat, copyNullsToNulls: false);
                    newParser.PublishFormats.Add(newPublishFormat);
                }

                serverConfig.AdvancedParser.ParserDefinitions.Add(newParser);
            }

            // Only Server is set. Any other members of MqttBrokerConfig keep the values its
            // constructor gave them.
            config.Server = serverConfig;

            // When no broker is running, nothing is applied, and the method still returns
            // ErrorCode.None.
            var broker = Plugin_MqttBroker.MqttBrokerMainThread.Current;
            if (broker != null)
            {
                broker.ApplyConfiguration(config);
            }

            return ApiResponse.Builder()
                .Code(ErrorCode.None)
                .Build();
        }
    }
}
