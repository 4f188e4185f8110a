using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DataHub;
using Plugin_MqttBroker;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The MQTT broker plugin (021) started by the host stand-in on a free port of 127.0.0.1, with
    /// mosquitto_pub as its client. The host holds no licence, so every client's link licence
    /// (MQBL) is refused and what lies behind it is tested by that refusal.
    /// </summary>
    public class MqttBrokerTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly int port = MqttPeer.FreePort();

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "MQTTBroker.xml"); }
        }

        void Start(bool requireAuthentication)
        {
            var config = new MqttBrokerConfig();
            config.Server.PlainTcpPort = port;
            config.Server.UseSslTcp = false;
            config.Server.RequireAuthentication = requireAuthentication;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            using (var writer = new StreamWriter(SettingsFile))
                new XmlSerializer(typeof(MqttBrokerConfig)).Serialize(writer, config);
            host.Load("Plugin_MqttBroker.MqttBrokerMainThread");
            Assert.True(Wait.Until(() => MqttPeer.Accepts(port)));
        }

        bool Logged(string text)
        {
            lock (host.Messages)
                return host.Messages.Any(m => m.Contains(text));
        }

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void BrokerListensButRefusesAClientWithoutItsLinkLicence()
        {
            Start(false);
            string error = MqttPeer.Publish(port, "DataHub/Tank", "42", "", out int exitCode);
            Assert.NotEqual(0, exitCode);
            Assert.Contains("not authorised", error);
            Assert.True(Wait.Until(() => Logged("Cannot accept incoming client connection: No MQBL license")));
            Assert.True(Logged("licence request refused: MQBL"));
            Assert.Null(host.Read("DataHub:Tank"));
        }

        [Fact]
        public void WrongCredentialsAreRefusedBeforeAnyLicenceIsAskedFor()
        {
            Start(true);
            string error = MqttPeer.Publish(port, "DataHub/Tank", "42", "-u nobody -P wrong", out int exitCode);
            Assert.NotEqual(0, exitCode);
            Assert.Contains("bad user name or password", error);
            Assert.True(Logged("[MQTT Broker] Could not authenticate"));
            Assert.False(Logged("licence request refused: MQBL"));
        }

        [Fact]
        public void ACopysMessageParserNamesPointsWithTheCopiedNameProcessing()
        {
            var config = new MqttServerConfig();
            config.NameProcessing.UsePrefixDomain = true;
            config.NameProcessing.PrefixDomain = "Plant";
            MqttServerConfig copy = config.Copy();
            Assert.Equal("Plant:Tank.Level", copy.MessageParser.ParseStringUsingJson("Tank/Level", "{ \"Value\": 1 }").Single().Name);
        }
    }
}
