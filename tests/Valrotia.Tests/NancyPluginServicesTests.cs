using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DataHub;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The REST configuration API's services of other plugins and of the application (035 with
    /// 023, 039, 021, 064 and 026), served by Plugin_Nancy.NancyMain beside those plugins in the
    /// host stand-in, on 127.0.0.1, with NancyTests' security manager.
    /// </summary>
    public class NancyPluginServicesTests : IDisposable
    {
        static readonly string[] Files = { "Modbus.xml", "MQTTClient.xml", "MQTTBroker.xml", "Camera.xml", "Application.xml" };

        readonly NancyTests api = new NancyTests();

        static string ConfigFile(string name)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", name);
        }

        public void Dispose()
        {
            api.Dispose();
            foreach (string file in Files) {
                File.Delete(ConfigFile(file));
            }
        }

        JObject Get(string module)
        {
            NancyTests.Answer answer = api.Send("GET", "/config/" + module, "admin");
            Assert.Equal(200, answer.Status);
            return JObject.Parse(answer.Body);
        }

        void Post(string module, JToken body)
        {
            Assert.Contains("\"Code\":\"None\"", api.Send("POST", "/config/" + module, "admin", body.ToString()).Body);
        }

        [Fact]
        public void PluginConfigurationsAreReadAndWrittenThroughTheRunningPlugins()
        {
            foreach (string file in Files) {
                File.Delete(ConfigFile(file));
            }
            File.WriteAllText(ConfigFile("Modbus.xml"), "<ModbusSettings><ClientSettings IsEnabled=\"false\"><Client Name=\"S1\" Host=\"127.0.0.1\" Port=\"1502\"><Points>"
                + "<Point PointName=\"hr32\" Block=\"MB_AO\" Type=\"i4.-w\" Address=\"0\" /><Point PointName=\"coil\" Block=\"MB_DO\" Type=\"b1\" Address=\"3\" />"
                + "</Points></Client></ClientSettings></ModbusSettings>");
            File.WriteAllText(ConfigFile("Camera.xml"), "<CameraConfig IsEnabled=\"true\"><Camera Name=\"Snap\" IsEnabled=\"false\" CameraType=\"JPEG\" /></CameraConfig>");
            var broker = new Plugin_MqttBroker.MqttBrokerConfig();
            broker.Server.Enabled = false;
            using (var writer = new StreamWriter(ConfigFile("MQTTBroker.xml")))
                new XmlSerializer(broker.GetType()).Serialize(writer, broker);
            foreach (string plugin in new[] { "Plugin_Modbus.ModbusMain", "Plugin_Mqtt.MqttMainThread", "Plugin_MqttBroker.MqttBrokerMainThread", "Plugin_Camera.CameraMain", "Plugin_AutoUpdate.AutoUpdateMain" }) {
                api.host.Load(plugin);
            }

            // Modbus: the file is read and written as the plugin's types, and the reload command
            // has the plugin read it again.
            JObject modbus = Get("modbus");
            JToken client = modbus["ClientSettings"]["Clients"].Single();
            Assert.Equal("Signed", (string)client["Points"][0]["DataType"]["SignType"]);
            client["Name"] = "S2";
            Post("modbus", modbus);
            string saved = File.ReadAllText(ConfigFile("Modbus.xml"));
            Assert.Contains("Name=\"S2\" ", saved);
            Assert.Contains("Type=\"i4.-w\"", saved);
            Assert.Contains("Type=\"b1.\"", saved);
            Assert.Equal("S2", Plugin_Modbus.ModbusMain.Current.Settings.ClientSettings.Clients.Single().Name);

            // MQTT client and broker: the running plugin takes the configuration and writes its file.
            Post("mqttclient", JObject.Parse("{\"IsEnabled\":true,\"Connections\":[{\"Label\":\"peer\",\"Hostname\":\"127.0.0.1\",\"IsEnabled\":false,\"SelectedPoints\":[\"DataHub:Tank.Level\"],\"SubscribedTopics\":[]}]}"));
            Assert.Contains("<Label>peer</Label>", File.ReadAllText(ConfigFile("MQTTClient.xml")));
            Assert.Equal("DataHub:Tank.Level", (string)Get("mqttclient")["Connections"].Single()["SelectedPoints"].Single());
            JObject server = Get("mqttbroker");
            server["PlainTcpPort"] = 18830;
            Post("mqttbroker", server);
            Assert.Contains("<PlainTcpPort>18830</PlainTcpPort>", File.ReadAllText(ConfigFile("MQTTBroker.xml")));

            Assert.Equal("Snap", (string)Get("camera")["Cameras"].Single()["Name"]);

            // Features: switching a licence code off is written and handed to the hub.
            JObject features = Get("features");
            ((JArray)features["LicenseStates"]).Add(new JObject { ["LicenseCode"] = "MB", ["IsEnabled"] = false });
            Post("features", features);
            Assert.True(File.Exists(ConfigFile("Application.xml")));
            Assert.Contains(api.host.Messages.ToArray(), m => m == "hub command: (enable_license MB 0 1)");

            // 030's client reads what the plugins now hold, and the licences the configuration names.
            var login = NancyApiClientTests.Login(api.port, "secret");
            Assert.Equal("S2", new Valrotia.NancyApi.Api.ModbusApi(login).GetConfiguration().ClientSettings.Clients.Single().Name);
            Assert.Equal("DataHub:Tank.Level", new Valrotia.NancyApi.Api.MqttclientApi(login).GetConfiguration().Connections.Single().SelectedPoints.Single());
            Assert.NotNull(new Valrotia.NancyApi.Api.LicensingApi(login).GetConfiguration().LicenseInfo);
        }

        [Fact]
        public void AuthAnswersTrueToTheGoodPasswordAndAsksAgainForAWrongOne()
        {
            NancyTests.Answer good = api.Send("GET", "/config/application/auth", "admin");
            Assert.Equal(200, good.Status);
            Assert.Equal("true", good.Body);
            Assert.Equal(401, api.Send("GET", "/config/application/auth", "admin", password: "guess").Status);
        }
    }
}
