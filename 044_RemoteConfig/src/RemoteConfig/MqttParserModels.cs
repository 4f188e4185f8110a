using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Model = Valrotia.NancyApi.Model;

namespace RemoteConfig
{
    /// <summary>
    /// The parser configuration that the parser dialog edits (the REST models) as the MQTT plugin's
    /// parser runtime (Plugin_Mqtt.MqttAdvancedFormatManager) takes it: each parser of the dialog
    /// has one plugin parser, which takes the dialog parser's current values whenever it is handed
    /// to the runtime.
    /// </summary>
    public class MqttParserModels
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        private readonly Dictionary<Model.MqttAdvancedParser, Plugin_Mqtt.MqttAdvancedParser> Parsers =
            new Dictionary<Model.MqttAdvancedParser, Plugin_Mqtt.MqttAdvancedParser>(new ReferenceComparer());

        public Plugin_Mqtt.MqttAdvancedParserConfig Config { get; private set; }

        public MqttParserModels(Model.MqttAdvancedParserConfig config)
        {
            Config = JsonConvert.DeserializeObject<Plugin_Mqtt.MqttAdvancedParserConfig>(JsonConvert.SerializeObject(config));
            for (int i = 0; i < config.ParserDefinitions.Count && i < Config.ParserDefinitions.Count; i++)
            {
                Parsers[config.ParserDefinitions[i]] = Config.ParserDefinitions[i];
            }
        }

        /// <summary>
        /// The plugin parser of a dialog parser (made on first use), holding its current values.
        /// </summary>
        public Plugin_Mqtt.MqttAdvancedParser this[Model.MqttAdvancedParser parser]
        {
            get
            {
                if (parser == null)
                {
                    return null;
                }
                Plugin_Mqtt.MqttAdvancedParser plugin;
                if (!Parsers.TryGetValue(parser, out plugin))
                {
                    plugin = new Plugin_Mqtt.MqttAdvancedParser();
                    Parsers[parser] = plugin;
                }
                JsonConvert.PopulateObject(JsonConvert.SerializeObject(parser), plugin, Settings);
                return plugin;
            }
        }

        private class ReferenceComparer : IEqualityComparer<Model.MqttAdvancedParser>
        {
            public bool Equals(Model.MqttAdvancedParser x, Model.MqttAdvancedParser y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Model.MqttAdvancedParser obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
