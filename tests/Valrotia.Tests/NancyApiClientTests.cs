using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RestSharp;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// 030's client (Valrotia.NancyApi) against the REST configuration API (035) served by the host
    /// stand-in, started and logged into as in NancyTests.
    /// </summary>
    public class NancyApiClientTests : IDisposable
    {
        readonly NancyTests server = new NancyTests();

        public void Dispose()
        {
            server.Dispose();
        }

        Configuration Login(string password = "secret", int port = 0)
        {
            return Login(port == 0 ? server.port : port, password);
        }

        /// <summary>
        /// The client's configuration for admin on the REST API at the port, as RemoteConfig makes it.
        /// </summary>
        internal static Configuration Login(int port, string password)
        {
            return new Configuration(new ApiClient("http://127.0.0.1:" + port + "/config/"), null, "admin", password, null, null, null, null, null, 100000, "RemoteConfig");
        }

        static string ConfigFile(string name)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", name);
        }

        /// <summary>
        /// Reads the configuration, changes it, writes it back and reads it again.
        /// </summary>
        static async Task<T> RoundTrip<T>(ConfigurationApi<T> api, Action<T> change)
        {
            T read = await api.GetConfigurationAsync();
            change(read);
            Assert.Equal(ErrorCode.None, (await api.SetConfigurationAsync(read)).Code);
            T written = await api.GetConfigurationAsync();
            Assert.NotNull(written);
            return written;
        }

        [Fact]
        public async Task FeatureApisReadAndWriteTheServersConfiguration()
        {
            var login = Login();
            Assert.Equal(Path.GetDirectoryName(ConfigFile("x")) + Path.DirectorySeparatorChar, (await new AboutApi(login).GetConfigurationAsync()).ConfigDir);

            File.WriteAllText(ConfigFile("Plugin_WebServer.cfg"), "(autostart 1)\n(port 8081)\n(doc_root \"/srv/html\")\n");
            var webServer = await new WebserverApi(login).GetConfigurationAsync();
            Assert.Equal(8081, webServer.Port);
            Assert.Equal("/srv/html", webServer.DocumentRoot);
            Assert.Equal(8082, (await RoundTrip(new WebserverApi(login), c => c.Port = 8082)).Port);

            var tunnel = await new TunnelApi(login).GetConfigurationAsync();
            Assert.Equal(4502, tunnel.PlainPort);
            tunnel.PlainPort = 4600;
            await new TunnelApi(login).SetConfigurationAsync(tunnel);
            Assert.Contains("(plain_port 4600)", File.ReadAllText(ConfigFile("__temp_Tunnel")));
            Assert.Empty((await new TunnelApi(login).GetStatusInformationAsync()).ClientStatusList);

            Assert.Equal(7.5, (await RoundTrip(new LoggingApi(login), c => c.WriteCacheMB = 7.5)).WriteCacheMB);
            await RoundTrip(new ScriptingApi(login), c => { });
            foreach (string file in new[] { "plugin_Silverlight.cfg", "Plugin_Historian.cfg", "Plugin_OPCAE.cfg", "Plugin_OPCClient.cfg" }) {
                File.WriteAllText(ConfigFile(file), "");
            }
            await RoundTrip(new WebViewApi(login), c => { });
            await RoundTrip(new HistorianApi(login), c => { });
            await RoundTrip(new OpcaeApi(login), c => { });
            await RoundTrip(new OpcdaApi(login), c => { });
        }

        [Fact]
        public async Task ScriptFragmentIsRunByTheHub()
        {
            string answer = await new ScriptingApi(Login()).RunScriptFragmentAsync(new Script { Body = "x = 1", IsEnabled = false });
            Assert.Equal("", answer);
            Assert.Contains("gamma: __last = progn { try { x = 1;} catch { _last_error_; } };", server.host.Messages.ToArray());
        }

        [Fact]
        public async Task FailedCallsThrowWithTheServersStatusOrTheTransportsError()
        {
            var wrong = await Assert.ThrowsAsync<ApiException>(() => new TunnelApi(Login("guess")).GetConfigurationAsync());
            Assert.Equal(401, wrong.ErrorCode);

            File.Delete(ConfigFile("Plugin_Historian.cfg"));
            var failed = await Assert.ThrowsAsync<ApiException>(() => new HistorianApi(Login()).GetConfigurationAsync());
            Assert.Equal(500, failed.ErrorCode);
            Assert.Contains("Plugin_Historian.cfg", (string)failed.ErrorContent);
            Assert.Equal("Error calling GetConfiguration: " + failed.ErrorContent, failed.Message);

            int closedPort = MqttPeer.FreePort();
            var unreachable = await Assert.ThrowsAsync<ApiException>(() => new AboutApi(Login(port: closedPort)).GetConfigurationAsync());
            Assert.Equal(0, unreachable.ErrorCode);
            Assert.StartsWith("Error calling GetConfiguration: ", unreachable.Message);
            Assert.NotEmpty((string)unreachable.ErrorContent);
        }

        /// <summary>
        /// Server models go out as JSON with enums by name (as Nancy answers); the client's models
        /// read them, and the server reads what the client sends.
        /// </summary>
        [Fact]
        public void SharedModelsMeetOnTheWire()
        {
            var client = new ApiClient();
            var serverIdent = JsonConvert.DeserializeObject<IO.Swagger.config.Models.ODBCIdent>(client.Serialize(new ODBCIdent(Async: true, Dsn: "plant")));
            Assert.True(serverIdent._Async);
            Assert.Equal("plant", serverIdent.Dsn);
            Assert.True(Read<ODBCIdent>(client, JsonConvert.SerializeObject(serverIdent)).Async);

            // The client names these members in lower case ("code", "stores").
            var stores = Read<OpcUaCertificateStoreResponse>(client, "{\"Code\":\"UntrustedCertificate\",\"Stores\":[{\"StoreName\":\"own\",\"Certificates\":[{\"StorePath\":\"/pki\"}]}]}");
            Assert.Equal(ErrorCode.UntrustedCertificate, stores.Code);
            Assert.Equal("/pki", stores.Stores[0].Certificates[0].StorePath);
            var serverStores = JsonConvert.DeserializeObject<IO.Swagger.config.Models.OpcUaCertificateStoreResponse>(client.Serialize(stores));
            Assert.Equal(IO.Swagger.config.Models.ErrorCode.UntrustedCertificate, serverStores.Code);
            Assert.Equal("own", serverStores.Stores[0].StoreName);

            var transform = IO.Swagger.config.Models.ModbusTransform.Builder().PointType(IO.Swagger.config.Models.ModbusPointType.Float).Build();
            Assert.Equal(ModbusPointType.Float, Read<ModbusTransform>(client, JsonConvert.SerializeObject(transform, new StringEnumConverter())).PointType);
            Assert.Contains("\"PointType\":\"UInt16\"", client.Serialize(new ModbusTransform(PointType: ModbusPointType.UInt16)));

            // Text that is not JSON (a string the route returns) is a string as it is; an empty body is no value.
            Assert.Equal("nil", client.Deserialize(new RestResponse { Content = "nil", ContentType = "text/html" }, typeof(string)));
            Assert.Null(client.Deserialize(new RestResponse { Content = "", ContentType = "application/json" }, typeof(bool?)));
        }

        /// <summary>
        /// Trees whose children link back to their parent, as RemoteConfig's OpcAeServerDialog sets
        /// them, copy and write JSON.
        /// </summary>
        [Fact]
        public void TreesWithParentLinksCopyAndWriteJson()
        {
            var leaf = new GenericTreeItem(DisplayName: "Area1");
            var root = new GenericTreeItem(DisplayName: "Areas", Children: new System.Collections.ObjectModel.ObservableCollection<GenericTreeItem> { leaf });
            leaf.Parent = root;
            Assert.Same(root, leaf.Copy().Parent);
            Assert.Equal("Area1", root.Copy().Children[0].DisplayName);
            Assert.Contains("\"Area1\"", new OpcAeHierarchy(root).ToJson());

            var doc = new ScriptDocItem(Name: "Math");
            var docRoot = new ScriptDocItem(Name: "Functions", Children: new System.Collections.ObjectModel.ObservableCollection<ScriptDocItem> { doc });
            doc.Parent = docRoot;
            Assert.Same(docRoot, doc.Copy().Parent);
            Assert.Contains("\"Math\"", docRoot.ToJson());
        }

        [Fact]
        public void LicenseTypeWithExpiryCopies()
        {
            var expiry = new DateTime(2030, 1, 31);
            Assert.Equal(expiry, new UiLicenseType(Name: "RST", Expiry: expiry, FirstExpiry: expiry).Copy().Expiry);
        }

        static T Read<T>(ApiClient client, string json)
        {
            return (T)client.Deserialize(new RestResponse { Content = json, ContentType = "application/json; charset=utf-8" }, typeof(T));
        }
    }
}
