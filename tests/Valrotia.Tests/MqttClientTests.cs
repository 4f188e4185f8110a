using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DataHub;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using Newtonsoft.Json.Linq;
using Plugin_Mqtt;
using Plugin_Mqtt.Sparkplug;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The MQTT client plugin (039) started by the host stand-in against Debian's mosquitto on
    /// 127.0.0.1. The host holds no licence, so each connection thread is refused its MQL licence
    /// before it connects; the client, formats and name rules beneath that gate are tested
    /// directly.
    /// </summary>
    public class MqttClientTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly MqttPeer peer = new MqttPeer();
        MqttConnectionConfig connection;

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "MQTTClient.xml"); }
        }

        /// <summary>
        /// Loads the plugin with one connection to the peer and returns the connection's thread.
        /// </summary>
        MqttThread LoadClient(Action<MqttConnectionConfig> settings = null)
        {
            connection = new MqttConnectionConfig { Label = "peer", Hostname = "127.0.0.1", Port = peer.Port, IsEnabled = true, PushDataPoints = true, ClientId = "valrotia-client", RetryMs = 500 };
            connection.SelectedPoints.Add("DataHub:Tank.Level");
            settings?.Invoke(connection);
            var config = new MqttConfig { IsEnabled = true };
            config.Connections.Add(connection);
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            using (var writer = new StreamWriter(SettingsFile))
                new XmlSerializer(typeof(MqttConfig)).Serialize(writer, config);
            var plugin = (MqttMainThread)host.Load("Plugin_Mqtt.MqttMainThread");
            connection = plugin.Config.Connections.Single();
            // The connector starts the connection's thread on its own thread, soon after the load.
            Wait.Until(() => connection.Thread != null);
            return connection.Thread as MqttThread;
        }

        bool Logged(string text)
        {
            lock (host.Messages)
                return host.Messages.Any(m => m.Contains(text));
        }

        public void Dispose()
        {
            host.Dispose();
            peer.Dispose();
        }

        [Fact]
        public void ConnectionThreadIsRefusedItsLicenceAndNeverReachesTheBroker()
        {
            peer.Start();
            LoadClient();
            Assert.True(Wait.Until(() => Logged("Could not acquire license: MQL")));
            Assert.True(Logged("licence request refused: MQL"));
            host.Write(null, "Tank.Level", 5.0, PointQuality.GOOD, 0);
            System.Threading.Thread.Sleep(1000);
            Assert.DoesNotContain("valrotia-client", peer.BrokerLog);
        }

        [Fact]
        public void ClientBeneathTheGateConnectsOnceTheBrokerIsUpThenPublishesAndReceives()
        {
            MqttThread owner = LoadClient();
            Assert.NotNull(owner);
            Assert.True(Wait.Until(() => Logged("Could not acquire license: MQL")));
            var options = new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", peer.Port).WithClientId(connection.ClientId).WithKeepAlivePeriod(TimeSpan.FromSeconds(10)).Build();
            var received = new List<MqttApplicationMessage>();
            using (var client = new MqttSparkplugClient(owner, connection))
            {
                client.ApplicationMessageReceived += (s, e) => received.Add(e.ApplicationMessage);
                client.Connect(options);
                Assert.False(client.IsConnected);
                Assert.True(Logged("Client connection failed: Connection refused"));

                peer.Start();
                client.Connect(options);
                Assert.True(client.IsConnected);
                client.Subscribe(new[] { new TopicFilter("in/#", MqttQualityOfServiceLevel.AtLeastOnce) });
                Assert.True(Wait.Until(() => client.ProcessMessages(10, 10) == 0 && peer.BrokerLog.Contains("valrotia-client 1 in/#")));

                var sub = MqttPeer.Subscribe(peer.Port, "out/#", 1);
                client.Publish(new MqttApplicationMessageBuilder().WithTopic("out/Tank").WithPayload("42").WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce).Build());
                Assert.True(Wait.Until(() => client.ProcessMessages(10, 10) == 0 && sub.HasExited));
                Assert.Equal("out/Tank 42", sub.StandardOutput.ReadToEnd().Trim());

                MqttPeer.Publish(peer.Port, "in/Tank", "17", "", out int exitCode);
                Assert.Equal(0, exitCode);
                Assert.True(Wait.Until(() => client.ProcessMessages(10, 10) == 0 && received.Count > 0));
                Assert.Equal("in/Tank", received[0].Topic);
                Assert.Equal("17", Encoding.UTF8.GetString(received[0].Payload));
            }
        }

        [Fact]
        public void ClientBeneathTheGateConnectsOverTlsCheckingTheBrokersCertificate()
        {
            string cert = Path.Combine(peer.dir, "cert.pem"), key = Path.Combine(peer.dir, "key.pem");
            Command.Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 -keyout {key} -out {cert}");
            peer.Start($"certfile {cert}\nkeyfile {key}\n");
            MqttThread owner = LoadClient();
            Assert.True(Wait.Until(() => Logged("Could not acquire license: MQL")));
            connection.UseSsl = true;
            connection.CACertificateFile = cert;
            var options = new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", peer.Port).WithClientId(connection.ClientId).WithTls().Build();
            using (var client = new MqttSparkplugClient(owner, connection))
            {
                client.Connect(options);
                Assert.True(client.IsConnected);
                Assert.True(Wait.Until(() => client.ProcessMessages(10, 10) == 0 && peer.BrokerLog.Contains("New client connected from 127.0.0.1:")));
                Assert.True(client.IsConnected);
            }
            string other = Path.Combine(peer.dir, "other.pem");
            Command.Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 -keyout {other}.key -out {other}");
            connection.CACertificateFile = other;
            using (var client = new MqttSparkplugClient(owner, connection))
            {
                client.Connect(options);
                Assert.True(Wait.Until(() => client.ProcessMessages(10, 10) != 0 || !client.IsConnected, 10));
            }
            Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(peer.BrokerLog, "New client connected").Count);
        }

        [Fact]
        public void EdgeNodeBeneathTheGatePublishesAHubChangeAsDeviceDataOfItsMetric()
        {
            peer.Start();
            MqttThread owner = LoadClient(c => { c.IsSparkplugEnabled = true; c.SparkplugConfig.IsEonDevice = true; c.SparkplugConfig.EonGroupName = "Plant"; c.SparkplugConfig.EonNodeName = "Hub"; });
            Assert.True(Wait.Until(() => Logged("Could not acquire license: MQL")));
            // The edge node as the link sets it up: its metrics from the model of its registered
            // points, its messages published through the client.
            using (var client = new MqttSparkplugClient(owner, connection))
            using (var edge = new SparkplugEonProcessor(owner) { NameProcessing = connection.ReaderNameProcessing, EonGroupName = connection.SparkplugConfig.EonGroupName, EonNodeName = connection.SparkplugConfig.EonNodeName, IsEonDevice = true })
            {
                client.Connect(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", peer.Port).WithClientId(connection.ClientId).Build());
                edge.OnEventPublish += (s, message) => client.Publish(message);
                var registrar = new PointRegistrar(owner, "Mqtt Client");
                registrar.AddRegisteredPoint("DataHub:Tank.Level");
                var model = new DataModel<DataPoint>(owner);
                model.AddToDataModel("DataHub:Tank.Level", '.', PointFlags.Automatic | PointFlags.NoDelete);
                edge.GetNodesFromModel(model, registrar);
                var sub = MqttPeer.Subscribe(peer.Port, "spBv1.0/Plant/DDATA/Hub/#", 1, "-F \"%t %x\"");

                // A hub change, queued and sent as the link's OnPointChange does.
                host.Write(null, "Tank.Level", 7.5, PointQuality.GOOD, 0);
                var queued = new DataPoint();
                queued.copy(host.Read("DataHub:Tank.Level"));
                edge.AddPendingDataChange(queued);
                edge.SendMqttMessages(edge.BuildDataChangeMessages(edge.MySparkplugNode));
                Assert.True(Wait.Until(() => client.ProcessMessages(10, 10) == 0 && sub.HasExited));
                string[] received = sub.StandardOutput.ReadToEnd().Trim().Split(' ');
                Assert.Equal("spBv1.0/Plant/DDATA/Hub/Tank", received[0]);
                byte[] payload = Enumerable.Range(0, received[1].Length / 2).Select(i => Convert.ToByte(received[1].Substring(2 * i, 2), 16)).ToArray();
                Assert.Equal(7.5, Org.Eclipse.Tahu.Protobuf.Payload.Parser.ParseFrom(payload).Metrics.Single().DoubleValue);
                Assert.True(client.IsConnected);
            }
        }

        [Fact]
        public void SparkplugMetricsKeepTheirTypeCodesAndValuesThroughEncoding()
        {
            Assert.Equal((int)Org.Eclipse.Tahu.Protobuf.DataType.Double, (int)Valrotia.Sparkplug.SparkplugType.Double);
            Assert.Equal(Valrotia.Sparkplug.SparkplugType.Double, Valrotia.Sparkplug.SparkplugItem.VariantTypeToSparkplugType(VariantType.Decimal));
            Assert.Equal(Valrotia.Sparkplug.SparkplugType.Int32, Valrotia.Sparkplug.SparkplugItem.VariantTypeToSparkplugType((VariantType)(short)3));
            Assert.Equal(VariantType.SByte, Valrotia.Sparkplug.SparkplugItem.SparkplugTypeToVariantType(Valrotia.Sparkplug.SparkplugType.Int8));

            var payload = new Org.Eclipse.Tahu.Protobuf.Payload { Timestamp = 1765620000000, Seq = 3 };
            payload.Metrics.Add(new Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric { Name = "Tank/Level", Datatype = (uint)Valrotia.Sparkplug.SparkplugType.Double, DoubleValue = 42.5 });
            payload.Metrics.Add(new Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric { Name = "Pump/On", Datatype = (uint)Valrotia.Sparkplug.SparkplugType.Boolean, BooleanValue = true });
            payload.Metrics.Add(new Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric { Name = "Speed", Datatype = (uint)Valrotia.Sparkplug.SparkplugType.Float, FloatValue = 2.0f });
            var decoded = Org.Eclipse.Tahu.Protobuf.Payload.Parser.ParseFrom(Google.Protobuf.MessageExtensions.ToByteArray(payload));
            Assert.Equal(3UL, decoded.Seq);
            Assert.Equal(42.5, decoded.Metrics[0].GetMetricValueAsBaseType());
            Assert.Equal(1L, decoded.Metrics[1].GetMetricValueAsBaseType());
            Assert.Equal(2.0, decoded.Metrics[2].GetMetricValueAsBaseType());
            Assert.True(decoded.Metrics[2].IsValueEqual(new Org.Eclipse.Tahu.Protobuf.Payload.Types.Metric { IntValue = 2 }));
            Assert.False(decoded.Metrics[0].IsValueEqual(decoded.Metrics[2]));
        }

        static MqttVqt Vqt(string name, object value)
        {
            return new MqttVqt(name, value, PointQuality.GOOD, new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc).ToOADate());
        }

        [Fact]
        public void PayloadsArePlainJsonOrBinaryAndParseBackToPointWrites()
        {
            var names = new MqttNameProcessing();
            var json = new MqttMessageParser(new MqttParserConfig(), names, "me", "valrotia-client");
            JObject message = JObject.Parse(json.MqttFormattedString(Vqt("DataHub:Tank.Level", 42.5), 0, out int count));
            Assert.Equal(1, count);
            Assert.Equal(42.5, (double)message["Value"]);
            Assert.Equal((int)PointQuality.GOOD, (int)message["Quality"]);
            Assert.Equal("me", (string)message["SenderId"]);
            MqttVqt written = json.ParseStringUsingJson("DataHub/Tank/Level", "{ \"Value\": 17, \"Quality\": 192, \"SenderId\": \"other\" }").Single();
            Assert.Equal("DataHub:Tank.Level", written.Name);
            Assert.Equal(17L, Convert.ToInt64(written.Value));
            Assert.Equal("other", written.SenderId);

            var plain = new MqttMessageParser(new MqttParserConfig { MessagePointFormat = "{value}" }, names);
            Assert.Equal("42.5", plain.MqttFormattedString(Vqt("DataHub:Tank.Level", 42.5), 0, out count));
            Assert.Equal(7L, Convert.ToInt64(plain.ParseStringUsingJson("DataHub/Tank/Level", "7").Single().Value));

            var several = new MqttParserConfig { MessageHeaderFormat = "[", MessagePointFormat = "{value}", MessagePointSeparator = ",", MessageTrailerFormat = "]" };
            var points = new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>(new[] { Vqt("DataHub:a", 1), Vqt("DataHub:b", 2), Vqt("DataHub:c", 3) });
            Assert.Equal("[1,2]", new MqttMessageParser(several, names).MqttFormattedString(points, 7, out count));
            Assert.Equal(2, count);
            Assert.Equal(1, points.Count);

            var binary = new MqttBinaryValueProcessing();
            Assert.Equal(new byte[] { 0, 1, 2 }, binary.CreateMqttMessage("AAEC"));
            Assert.Equal("AAEC", binary.DecodeMqttMessage(new byte[] { 0, 1, 2 }));
        }

        [Fact]
        public void LengthLimitCountsTheHeaderOnceAndAnExactFitIsNoMessage()
        {
            var several = new MqttParserConfig { MessageHeaderFormat = "[", MessagePointFormat = "{value}", MessagePointSeparator = ",", MessageTrailerFormat = "]" };
            var parser = new MqttMessageParser(several, new MqttNameProcessing());
            var points = new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>(new[] { Vqt("DataHub:a", 1), Vqt("DataHub:b", 2), Vqt("DataHub:c", 3) });
            Assert.Null(parser.MqttFormattedString(points, 2, out int count));
            Assert.Equal("[1,2,3]", parser.MqttFormattedString(points, 8, out count));
        }

        [Fact]
        public void AListenerToTheSchemaReadsTheSchemaParsedFromTheEditedText()
        {
            var parser = new MqttAdvancedParser { JsonSchema = "{\"title\":\"old\"}" };
            Assert.Equal("old", parser.Schema.Title);
            string seen = null;
            parser.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(MqttAdvancedParser.Schema)) seen = parser.Schema?.Title; };
            parser.JsonSchema = "{\"title\":\"new\"}";
            Assert.Equal("new", seen);
        }

        [Fact]
        public void APresentDayOleDateIsReadAsThatDate()
        {
            Assert.Equal(new DateTime(2023, 3, 15, 12, 0, 0), JsonExtensions.GetDate(new JValue(45000.5)));
        }

        [Fact]
        public void AnUnregisteredPointJoinsTheDefaultPublishersExistingTopic()
        {
            var parser = new MqttAdvancedParser { IsDefaultPublisher = true };
            var config = new MqttAdvancedParserConfig();
            config.ParserDefinitions.Add(parser);
            var manager = new MqttAdvancedFormatManager(config, null, null);
            string topic = manager.GetRuntime(parser).Commands.TopicFromPointName("DataHub:Tank.Level");
            TopicData existing = manager.AddTopicData(topic, parser);
            manager.AddPointData(existing, null, "DataHub:Tank.Flow", null, false);
            manager.MqttFormattedString(Vqt("DataHub:Tank.Level", 1), 0, out int count);
            Assert.Same(existing, manager.LookupTopicData(topic));
            Assert.NotNull(existing.GetPointData("DataHub:Tank.Level"));
        }

        [Fact]
        public void PointNamesMapToTopicsAndBackWithAndWithoutAPrefixDomain()
        {
            var client = new MqttNameProcessing();
            Assert.Equal("Plant/Line1/Temp", client.PointNameToTopic("Plant:Line1.Temp"));
            Assert.Equal("Plant:Line1.Temp", client.TopicToPointName("Plant/Line1/Temp"));
            Assert.Equal("Dom/a/b.c", client.PointNameToTopic("Dom:a.b/c"));

            var prefixed = new MqttNameProcessing { UsePrefixDomain = true, PrefixDomain = "cloud" };
            Assert.Equal("cloud/Plant/a/b", prefixed.PointNameToTopic("Plant:a.b"));
            Assert.Equal("Plant:a.b", prefixed.TopicToPointName("cloud/Plant/a/b"));
            Assert.Equal("cloud:other.a", prefixed.TopicToPointName("other/a"));

            var server = new MqttNameProcessing { UsePrefixDomain = true, PrefixDomain = "cloud", IsServer = true };
            Assert.Equal("cloud:plant.a.b", server.TopicToPointName("plant/a/b"));
            Assert.Equal("a/b", server.PointNameToTopic("cloud:a.b"));
            Assert.Equal("", server.TopicToPointName("//"));
        }
    }
}
