using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Plugin_OPCUA;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The REST configuration API's OPC UA service (035 with 057): Plugin_Nancy.NancyMain beside
    /// the OPC UA plugin in the host stand-in, on 127.0.0.1, with NancyTests' security manager.
    /// </summary>
    public class NancyOpcUaTests : IDisposable
    {
        readonly NancyTests api = new NancyTests();
        readonly string workingDirectory = Environment.CurrentDirectory;

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "OPCUA.xml"); }
        }

        public void Dispose()
        {
            api.Dispose();
            File.Delete(SettingsFile);
            Environment.CurrentDirectory = workingDirectory;
        }

        [Fact]
        public void OpcUaConfigurationIsReadFromThePluginAndAppliedToIt()
        {
            // The plugin reads config/OPCUA.xml from the working directory, the hub's install folder.
            Environment.CurrentDirectory = Path.GetDirectoryName(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, "<OpcUaConfiguration><OpcUaServer><IsEnabled>false</IsEnabled><ServerName>Hub</ServerName>"
                + "<Endpoints><endpoint><ProtocolType>HTTPS</ProtocolType><Port>51312</Port><IsEnabled>true</IsEnabled><UserTokenType>Anonymous</UserTokenType></endpoint></Endpoints>"
                + "</OpcUaServer><OpcUaClient><IsEnabled>true</IsEnabled><Connections><connection><IsEnabled>false</IsEnabled><ConnectionName>Loop</ConnectionName>"
                + "<EndpointURI>opc.tcp://127.0.0.1:51399/Nowhere</EndpointURI></connection></Connections></OpcUaClient></OpcUaConfiguration>");
            api.host.Load("Plugin_OPCUA.MainThread");

            NancyTests.Answer answer = api.Send("GET", "/config/opcua", "admin");
            Assert.Equal(200, answer.Status);
            JObject config = JObject.Parse(answer.Body);
            JToken endpoint = config["OpcUaServer"]["Endpoints"].Single();
            Assert.Equal("None", (string)endpoint["SecurityPolicies"].Single()["Name"]);
            Assert.Equal(new[] { "Anonymous" }, endpoint["UserTokenPolicies"].Where(p => (bool)p["IsEnabled"]).Select(p => (string)p["Name"]));
            JToken connection = config["OpcUaClient"]["Connections"].Single();
            Assert.Equal("Loop", (string)connection["ConnectionName"]);

            config["OpcUaServer"]["ServerName"] = "Plant";
            connection["AcceptExpiredServerCert"] = true;
            Assert.Contains("\"Code\":\"None\"", api.Send("POST", "/config/opcua", "admin", config.ToString()).Body);
            OpcUaConfiguration applied = MainThread.Current.PluginConfiguration;
            Assert.Equal("Plant", applied.OpcUaServer.ServerName);
            Assert.Equal(SecurityModes.None, applied.OpcUaServer.Endpoints.Single().SecurityPolicy);
            Assert.Equal(1, applied.OpcUaClient.Connections.Single().ValidationOptions & 0x1);
            Assert.Contains("<ServerName>Plant</ServerName>", File.ReadAllText(SettingsFile));
        }
    }
}
