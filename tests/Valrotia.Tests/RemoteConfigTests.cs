using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using DataHub;
using RemoteConfig;
using RemoteConfig.Extras;
using Xunit;

namespace Valrotia.Tests
{
    using Api = Valrotia.DataHubAPI;
    using ConfigurationSet = RemoteConfig.ConfigurationSet;
    using Model = Valrotia.NancyApi.Model;

    /// <summary>
    /// The remote configuration program (044) beneath its windows: its command line, its saved
    /// connection profiles, its REST calls (login, the panes' configurations) against the REST API
    /// (035) served by the host stand-in, its item file reader, and its live data browser over the
    /// host's data port.
    /// </summary>
    public class RemoteConfigTests
    {
        /// <summary>
        /// The UiConfig the windows share, with a connection profile, without its window-bound
        /// start (a UiConfig made by its constructor starts the pages, which WPF holds).
        /// </summary>
        static UiConfig Program(string host, int httpPort, int dataPort, string user, string password)
        {
            var config = (UiConfig)FormatterServices.GetUninitializedObject(typeof(UiConfig));
            typeof(UiConfig).GetProperty("Current").SetValue(null, config);
            config.CurrentConfiguration = new ConfigurationSet();
            var profile = new ConnectionConfiguration { Name = "Plant", HostName = host, HttpPort = httpPort, DataPort = dataPort, Username = user, Password = password, IsWebSocket = false };
            profile.Frozen = false;
            profile.UpdateBaseUrlRecursive();
            config.ConnectionConfig = profile;
            return config;
        }

        [Fact]
        public void CommandLineBecomesTheStartupArguments()
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            var args = new StartupArguments();
            Assert.False(args.Parse(new[] { "-profile=Demo", "/H", "plant", "--httpport", "8080", "-w", "80a", "-W", "0", "/anycert=true", "-u", "op" }));
            Assert.Equal(new object[] { "Demo", "plant", 8080, false, true, "op", null, null },
                new object[] { args.ProfileName, args.HostName, args.HttpPort, args.IsWebSocket, args.AcceptAnyCert, args.Username, args.Password, args.DataPort });
            Assert.Equal(12, args.Arguments.Count);

            Assert.True(new StartupArguments().Parse(new[] { "-profile" }));
            var help = new StartupArguments();
            Assert.True(help.Parse(new[] { "-H", "plant", "-help" }));
            Console.SetOut(console);
            Assert.Equal("plant", help.HostName);
            Assert.Contains("Argument error (use -help for more information): ", output.ToString());
            Assert.Contains("profile (-P) - the name of the profile to select", output.ToString());
        }

        /// <summary>
        /// The profile tree is written from a copy whose password is encrypted, and read back.
        /// </summary>
        [Fact]
        public void ConnectionProfileIsSavedWithItsPasswordEncryptedAndReadBack()
        {
            var set = new ConfigurationSet();
            var group = new ConfigurationGroup { Name = "Site" };
            group.Add(new ConnectionConfiguration { Name = "Plant", HostName = "plant", Password = "secret", SavePassword = true });
            set.Add(group);

            var encryption = new SimpleEncryption();
            var save = (ConfigurationSet)set.Copy();
            var savedHost = (ConnectionConfiguration)((ConfigurationGroup)save.Children[0]).Children[0];
            savedHost.Password = encryption.Encrypt(savedHost.Password);
            var xml = new StringWriter();
            new XmlSerializer(typeof(ConfigurationSet)).Serialize(xml, save);
            Assert.DoesNotContain("secret", xml.ToString());
            Assert.Equal("secret", ((ConnectionConfiguration)group.Children[0]).Password);

            var read = (ConfigurationSet)new XmlSerializer(typeof(ConfigurationSet)).Deserialize(new StringReader(xml.ToString()));
            var readHost = Assert.IsType<ConnectionConfiguration>(((ConfigurationGroup)Assert.Single(read.Children)).Children.Single());
            Assert.Equal(new object[] { "Plant", "plant", true }, new object[] { readHost.Name, readHost.HostName, readHost.IsHost });
            Assert.Equal("secret", encryption.Decrypt(readHost.Password));
            Assert.ThrowsAny<Exception>(() => encryption.Decrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes("secret"))));
        }

        /// <summary>
        /// The REST calls go where the profile says, with its user: the login, then the panes.
        /// </summary>
        [Fact]
        public async Task LoginAndPanesGoThroughTheProfilesRestApi()
        {
            using (var server = new NancyTests())
            {
                var config = Program("127.0.0.1", server.port, 0, "admin", "secret");
                Assert.True(await config.AppApi.AuthAsync());

                var webServer = new RemoteConfig.WebServer.WebServerApiWrapper { Configuration = config.CreateApiConfiguration() };
                var pane = new RemoteConfig.WebServer.UiWebServerConfig { Config = await webServer.GetConfigurationAsync() };
                pane.Config.Port = 8083;
                Assert.Equal(Model.ErrorCode.None, (await webServer.SetConfigurationAsync(pane.Config)).Code);
                Assert.Equal(8083, (await webServer.GetConfigurationAsync()).Port);

                var about = new RemoteConfig.About.AboutApiWrapper { Configuration = config.CreateApiConfiguration() };
                Assert.NotNull((await about.GetConfigurationAsync()).ConfigDir);
                await Assert.ThrowsAnyAsync<Exception>(() => about.SetConfigurationAsync(new Model.AboutConfiguration()));

                config.ConnectionConfig.Password = "guess";
                var refused = new RemoteConfig.WebServer.WebServerApiWrapper { Configuration = config.CreateApiConfiguration() };
                Assert.Equal(401, (await Assert.ThrowsAsync<Valrotia.NancyApi.Client.ApiException>(() => refused.GetConfigurationAsync())).ErrorCode);
            }
        }

        /// <summary>
        /// WPF opens App.xaml's StartupUri resolved against the assembly's root (App.xaml has no
        /// markup of its own), reads it from RemoteConfig.g.resources under its lower-case path with
        /// .xaml as .baml, and resolves the window's relative Icon beside the window.
        /// </summary>
        [Fact]
        public void StartupUriAndMainWindowIconNameTheBuiltResources()
        {
            var assembly = typeof(UiConfig).Assembly;
            var source = Path.Combine(Path.GetDirectoryName(assembly.Location), "../../../../../044_RemoteConfig/src/RemoteConfig");
            var startup = XDocument.Load(Path.Combine(source, "App.xaml")).Root.Attribute("StartupUri").Value;
            var icon = XDocument.Load(Path.Combine(source, "MainWindow.xaml")).Root.Attribute("Icon").Value;
            var resources = NotificationTests.WpfResources(assembly);
            // http://application/ stands for pack://application:,,,/: both resolve relative URIs alike.
            var window = new Uri(new Uri("http://application/"), startup);
            Func<Uri, string> part = uri => Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/').Replace("RemoteConfig;component/", "").ToLowerInvariant();
            var baml = Path.ChangeExtension(part(window), ".baml");
            Assert.True(resources.ContainsKey(baml), baml);
            Assert.Contains("RemoteConfig.MainWindow", NotificationTests.Baml(resources, baml));
            Assert.True(resources.ContainsKey(part(new Uri(window, icon))), part(new Uri(window, icon)));
        }

        /// <summary>
        /// The remote action dialog's States tab shows a state's script properties (Type
        /// ScriptDefinition, as the plugin names them) through the template the selector finds
        /// under that key among the remote DataTemplates' resources.
        /// </summary>
        [Fact]
        public void StateScriptsFindTheRemoteScriptTemplate()
        {
            string type = Plugin_Notification.Constants.ScriptDefinitionTemplate;
            Assert.Contains((char)type.Length + type, NotificationTests.Baml(NotificationTests.WpfResources(typeof(UiConfig).Assembly), "src/remoteconfig/notifications/datatemplates.baml"));
        }

        [Fact]
        public void ItemFileRowsAreReadTrimmedWithQuotedSeparators()
        {
            var file = new MemoryStream(Encoding.UTF8.GetBytes("Name;Address\n Tank.Level ; 40001\n\n\"Pump;1\";40002\n"));
            var rows = ItemCsvReader.LoadCsvStream(file, new Model.ImportSpecification { Separator = ";" });
            Assert.Equal(new[] { "Name|Address", "Tank.Level|40001", "Pump;1|40002" }, rows.Select(r => string.Join("|", r)));
        }

        [Fact]
        public void ModbusRunOfAddressesEndingBeforeItsStartIsRefused()
        {
            var point = new RemoteConfig.Modbus.ModbusPointOrRangeMapEx { DataType = RemoteConfig.Modbus.ModbusPointOrRangeMapEx.CreateDataType(Model.ModbusIoBlockType.MB_DI, "i2", out _) };
            Assert.True(point.ParseAddress("3-7", 1, false, false, out _));
            Assert.False(point.ParseAddress("7-3", 1, false, false, out _));
            Assert.Equal(5, point.ArrayLength);
        }

        /// <summary>
        /// A sorted collection puts a new item before the greater ones and removes a first item.
        /// </summary>
        [Fact]
        public void SortedCollectionKeepsItsItemsInOrder()
        {
            var list = new RangedObservableCollection<int> { InsertionSort = (existing, item) => item < existing };
            list.AddRange(new[] { 1, 3, 2 });
            Assert.Equal(new[] { 1, 2, 3 }, list);
            list.RemoveRange(new[] { 1 }, (int?)null);
            Assert.Equal(new[] { 2, 3 }, list);
        }

        [Fact]
        public void RangeRemovalLeavesEqualItemsThatAreNotListed()
        {
            var list = new RangedObservableCollection<string>(new[] { "a", "b", "a" });
            list.RemoveRange(new[] { "b" });
            Assert.Equal(new[] { "a", "a" }, list);
        }

        /// <summary>
        /// The data browser's client connects to the host's data port, learns its domains and,
        /// once a domain is opened, shows its points in the browser's tree.
        /// </summary>
        [Fact]
        public void DataBrowserShowsThePointsOfTheRunningHub()
        {
            const int Port = 41744;
            using (var host = new Host { Out = TextWriter.Null, ListenPort = Port })
            {
                host.Users["op"] = "secret";
                host.Write(null, "Plant:Tank1.Level", 10.5, PointQuality.GOOD, 0);
                // The window's thread, whose dispatcher the client's timer runs on. Mono's dispatcher
                // does not implement BeginInvoke(Delegate, object[]), so the connector tells the
                // client on its own threads here, not on the window's.
                SyncObject window = null;
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() => { window = new SyncObject(); ready.Set(); Dispatcher.Run(); }) { IsBackground = true };
                thread.Start();
                ready.Wait();
                var client = new DataHubDataClient(window);
                client.Connector.SetSynchronizationObject(null);
                try
                {
                    var config = Program("127.0.0.1", 0, Port, "op", "secret");
                    var browser = new Api.DataModelViewModel<Api.DataPoint>(client.Model);
                    client.Connect(config);
                    Assert.True(Wait.Until(() => client.Connector.isConnected()));
                    client.Connector.writeCommand("(domains)");
                    Assert.True(Wait.Until(() => browser.GetDomainViewModel("Plant") != null));

                    client.Registrar.InitializeDomain("Plant");
                    // Tank1.Level shows below its branch Tank1, at the top of the domain. The client's
                    // threads fill the tree while it is read here: a read that meets a change tries again.
                    Assert.True(Wait.Until(() => {
                        try { return browser.GetDomainViewModel("Plant").BindableRootPoints
                            .Any(p => p.Name == "Plant:Tank1" && p.BindableChildren.Any(c => c.ShortName == "Level" && Equals(c.Point.Value, 10.5))); }
                        catch (InvalidOperationException) { return false; }
                    }));
                }
                finally
                {
                    client.Disconnect();
                    window.Dispatcher.InvokeShutdown();
                }
            }
        }

        class SyncObject : DispatcherObject
        {
        }
    }
}
