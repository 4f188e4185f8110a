using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using DataHub;
using Valrotia.Historian;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// One connection of the connector test plugin: its thread writes Value to Test:Label.
    /// </summary>
    public class TestConnection : IConnectionConfig<TestConnection, DataPoint>
    {
        [XmlAttribute] public Guid Id { get; set; } = Guid.NewGuid();
        [XmlAttribute] public bool IsEnabled { get; set; } = true;
        [XmlAttribute] public string Label { get; set; }
        [XmlAttribute] public string Value { get; set; }
        [XmlIgnore] public ThreadClass Thread { get; set; }
        [XmlIgnore] public string Status { get; set; }
        [XmlIgnore] public Type ThreadType { get { return typeof(TestConnectorThread); } }
        [XmlIgnore] public HistorianConnectionFlags ConnectionFlags { get { return HistorianConnectionFlags.None; } }

        public void CopyFrom(IConnectionConfig<TestConnection, DataPoint> other)
        {
            TestConnection o = (TestConnection)other;
            Id = o.Id; IsEnabled = o.IsEnabled; Label = o.Label; Value = o.Value;
        }

        public bool Equals(TestConnection other)
        {
            return Id == other.Id && IsEnabled == other.IsEnabled && Label == other.Label && Value == other.Value;
        }

        public void AddPoint(string pointName) { }
        public void ClearPoints() { }
        public void SetStatus(string status) { Status = status; }
    }

    /// <summary>
    /// A connection of another type, with the same thread.
    /// </summary>
    public class OtherTestConnection : TestConnection
    {
    }

    public class TestConnectorConfig : ConnectorConfigImpl<TestConnection, DataPoint>
    {
    }

    public class TestConnectorMain : ServiceConnectorMain<TestConnectorConfig, TestConnection, TestConnectorThread, DataPoint>
    {
        public TestConnectorMain()
        {
            m_PluginName = "TestConnector";
        }
    }

    public class TestConnectorThread : ServiceConnectorThread
    {
        string name;

        public override void Run()
        {
            base.Run();
            TestConnection conn = ((ConnectorThreadArgs<TestConnection>)Argument).ConnectionConfig;
            name = "Test:" + conn.Label;
            WritePoint(name, conn.Value, PointQuality.Good, 0);
        }

        public override void OnTerminate()
        {
            WritePoint(name, "stopped", PointQuality.NotConnected, 0);
            base.OnTerminate();
        }
    }

    /// <summary>
    /// A historian whose licence code is TST.
    /// </summary>
    [Historian(Id = "TestHistorian", Name = "Test Historian", LicenseKey = "TST")]
    public class TestHistorian : Historian.Historian, IHistorian
    {
        public static int Created;

        public override void Initialize(HistorianThread owner, HistorianSettings settings)
        {
            base.Initialize(owner, settings);
            Created++;
        }

        public Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod) { return Task.FromResult(true); }

        public Task<bool> Write(IEnumerable<PointVQT> points) { return Task.FromResult(true); }

        public HistoryBuffer Query(string[] args) { return new HistoryBuffer(); }

        public override ForwardingChunk GetForwardingChunk(string uniqueId, string forwardingStrategy)
        {
            return new ForwardingChunk {
                CheckPoint = "2",
                Points = new[] { new HistorianVQT("D:a", 1.5, PointQuality.Good, 45000.25, 1L), new HistorianVQT("D:b", "x y", PointQuality.Bad, 45000.5, 2L) }
            };
        }
    }

    public class TestHistorianConnection : HistorianConnection
    {
        public override Type ThreadType { get { return typeof(HistorianThread); } }
        public override string HistorianType { get { return "TestHistorian"; } }
    }

    public class TestHistorianConfig : ConnectorConfigImpl<HistorianConnection, DataPoint>
    {
    }

    /// <summary>
    /// One historian connection that historizes DataHub:h1 every 100 ms.
    /// </summary>
    public class TestHistorianMain : ServiceConnectorMain<TestHistorianConfig, HistorianConnection, HistorianThread, DataPoint>
    {
        public TestHistorianMain()
        {
            m_PluginName = "TestHistorianPlugin";
        }

        public override void OnActivatePlugin()
        {
            PluginHelperTests.AddHistorianSettingTypes();
            TestHistorianConnection conn = new TestHistorianConnection();
            conn.InitializeSettings();
            conn.Label = "hist";
            conn.Settings.SetPropertyValue("AccumulationMs", 100);
            conn.Settings.Points.Add("DataHub:h1");
            Config = new TestHistorianConfig();
            Config.AddConnection(conn);
            ApplyConfiguration(Config);
        }
    }

    public class PluginHelperTests : IDisposable
    {
        /// <summary>
        /// The setting types of the historian settings, as the general historian registers them.
        /// </summary>
        public static void AddHistorianSettingTypes()
        {
            foreach (string type in new[] { "ForwardingStrategyKey", "ResetControlKey", "HistorianKey" })
                SettingType.Add(type, (prop, value) => value?.ToString());
        }

        readonly Host host = new Host { Out = TextWriter.Null };

        public void Dispose()
        {
            host.Dispose();
        }

        static string ConfigFile(string plugin)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", plugin + ".xml");
        }

        [Fact]
        public void ConnectorStartsOneThreadPerConnectionAndRestartsOrStopsThemOnAConfigurationChange()
        {
            TestConnectorConfig config = new TestConnectorConfig();
            config.Connections.Add(new TestConnection { Label = "a", Value = "1" });
            config.Connections.Add(new TestConnection { Label = "b", Value = "1" });
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile("TestConnector")));
            using (StreamWriter w = new StreamWriter(ConfigFile("TestConnector")))
                new XmlSerializer(typeof(TestConnectorConfig)).Serialize(w, config);

            TestConnectorMain plugin = (TestConnectorMain)host.Load(typeof(TestConnectorMain).FullName);
            Assert.True(Wait.Until(() => host.Read("Test:a")?.Value as string == "1" && host.Read("Test:b")?.Value as string == "1"));

            TestConnectorConfig changed = new TestConnectorConfig();
            TestConnection a = plugin.Config.Connections.Single(c => c.Label == "a");
            changed.Connections.Add(new TestConnection { Id = a.Id, Label = "a", Value = "2" });
            plugin.ApplyAndWriteConfiguration(changed);

            Assert.True(Wait.Until(() => host.Read("Test:a").Value as string == "2" && host.Read("Test:b").Quality == PointQuality.NotConnected));
            Assert.Equal("2", plugin.ReadConfigFile<TestConnectorConfig>(plugin.m_ConfigFile).Connections.Single().Value);
        }

        /// <summary>
        /// Loads the connector test plugin with one connection and waits for its thread.
        /// </summary>
        TestConnectorMain LoadConnector(string label)
        {
            TestConnectorConfig config = new TestConnectorConfig();
            config.Connections.Add(new TestConnection { Label = label, Value = "1" });
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile("TestConnector")));
            using (StreamWriter w = new StreamWriter(ConfigFile("TestConnector")))
                new XmlSerializer(typeof(TestConnectorConfig)).Serialize(w, config);
            TestConnectorMain plugin = (TestConnectorMain)host.Load(typeof(TestConnectorMain).FullName);
            Assert.True(Wait.Until(() => host.Read("Test:" + label)?.Value as string == "1"));
            return plugin;
        }

        [Fact]
        public void AtomicStreamedContentSendsAllOfItsBytesInOneCommand()
        {
            HostTunnel tunnel = host.AddTunnel("peer");
            TestConnectorMain plugin = LoadConnector("s");
            using (Streaming.StreamedContent content = new Streaming.StreamedContent(host.ThreadsOf(plugin).Single(), tunnel.ClientInfo()[0]))
            {
                content.SetContent(new byte[150000]);
                content.Transmit(Streaming.StreamFlags.Atomic, "streamtest", "ack");
            }
            string reply = null;
            Assert.True(Wait.Until(() => (reply = host.Messages.ToArray().FirstOrDefault(m => m.StartsWith("tunnel peer: streamtest"))) != null));
            Assert.Contains("150000", reply);
        }

        [Fact]
        public void ConnectorStopsTheThreadOfAConnectionWhoseTypeChanges()
        {
            TestConnectorMain plugin = LoadConnector("t");
            TestConnectorConfig changed = new TestConnectorConfig();
            changed.Connections.Add(new OtherTestConnection { Id = plugin.Config.Connections.Single().Id, Label = "u", Value = "2" });
            plugin.RunInMainlineSync(() => plugin.ApplyConfiguration(changed));

            Assert.True(Wait.Until(() => host.Read("Test:u")?.Value as string == "2" && host.Read("Test:t").Quality == PointQuality.NotConnected));
        }

        [Fact]
        public void RegistrarRegistersAPointOfANewDomainThatARegisteredPatternMatches()
        {
            ThreadClass thread = LoadConnector("r").Config.Connections.Single().Thread;
            bool registered = false;
            thread.RunInThread(() => {
                PointRegistrar registrar = new PointRegistrar(thread, "test");
                registrar.RegisterPattern("^Tanks:.*$");
                registered = registrar.RegisterPoint("Tanks:Level") != null && registrar.HasPoint("Tanks:Level");
            });
            Assert.True(registered);
        }

        [Fact]
        public void WithoutALicenceForItsHistorianTypeTheHistorianThreadStopsBeforeConnecting()
        {
            int created = TestHistorian.Created;
            host.Load(typeof(TestHistorianMain).FullName);
            Assert.True(Wait.Until(() => host.Messages.ToArray().Any(m => m.Contains("No available license of type TST"))));
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("licence request refused: TST"));
            Assert.Equal(created, TestHistorian.Created);
            Assert.DoesNotContain(host.Messages.ToArray(), m => m.Contains("Thread started"));
        }

        [Fact]
        public void LicenceCodesFollowTheirFlagsAndTheHubsTable()
        {
            host.Load(typeof(EchoPlugin).FullName);
            LicenseCodeDetails codes = LicenseCodeInfo.GetLicenseCodeInfo(false, false, true);
            Assert.Contains("CORE", codes.GetLicenseTypeFromExtensionName("generalhistorian"));
            LicenseCodeInfo his = codes.Single(c => c.LicenseCode == "HIS");
            Assert.True(his.IsEnabled && his.IsAvailable && !his.IsSkkyHubBillable());
            LicenseCodeInfo kin = codes.Single(c => c.LicenseCode == "KIN");
            Assert.True(kin.IsSkkyHubBillable() && kin.IsAzureBillable() && !kin.IsLocalBillable());
            Assert.False(codes.Single(c => c.Plugins.Any(p => p.ModuleName == "scripting")).IsEnabled);

            Assert.Contains(Historian.Historian.GetHistorianTypes(true), t => t.Id == "TestHistorian" && t.LicenseKey == "TST");
            host.DisabledLicenseCodes.Add("tst");
            Assert.DoesNotContain(Historian.Historian.GetHistorianTypes(true), t => t.Id == "TestHistorian");

            LicenseInfo info = new LicenseInfo { Suffix = "v9" };
            LicenseType type = new LicenseType { name = "DHTSTv9" };
            type.fragments.Add(new LicenseFragment { count = 1, policy = 'n', is_expired = true });
            info.Types.Add(type);
            Assert.False(info.HaveNodeLicense("TST"));
            type.expiring[LicenseType.CL_TYPE_NODE] = 1;
            Assert.True(info.HaveNodeLicense("TST"));
            Assert.Equal("TST", type.GetLicenseCode("DH"));
        }

        class Provider : IForwardingProvider
        {
            public ForwardingStrategy Strategy = new ForwardingStrategy();
            public ForwardingStrategy GetForwardingStrategy(string label) { return Strategy.Label == label ? Strategy : null; }
            public IEnumerable<string> GetForwardingStrategies() { return new[] { Strategy.Label }; }
        }

        [Fact]
        public void ForwardingStrategiesAndCheckpointsAndTheChunkFormatFollowTheForwardingRules()
        {
            host.Load(typeof(EchoPlugin).FullName);
            AddHistorianSettingTypes();
            Provider provider = new Provider();
            provider.Strategy.InitializeSettings();
            provider.Strategy.Settings.Set("Label", "fw");
            provider.Strategy.Settings.Set("HistoryLabel", "local");
            ForwardingManager.RegisterForwardingProvider("p", provider);
            Assert.Equal("local", ForwardingManager.GetForwardingStrategy("fw").HistoryLabel);
            Assert.Equal(1000, ForwardingManager.GetForwardingStrategy("fw").ChunkSize);
            Assert.Null(ForwardingManager.GetForwardingStrategy("other"));
            ForwardingManager.UnregisterForwardingProvider("p", provider);
            Assert.Null(ForwardingManager.GetForwardingStrategy("fw"));

            Assert.Equal(8L, HistorianThread.IncrementCheckpoint(IndexType.Unknown, "7"));
            DateTime time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            Assert.Equal(time.AddTicks(10), HistorianThread.IncrementCheckpoint(IndexType.Unknown, time));
            Assert.Equal("2026-01-02T03:04:05.0000000Z", HistorianThread.IndexToString(IndexType.DateTime, time));
            Assert.Null(HistorianThread.IndexToString(IndexType.DateTime, 5L));

            HistorianThread source = new HistorianThread { HistorianClient = new TestHistorian() };
            string reply = source.OnCommand(new[] { "GetForwardingChunk", "fw", "client" });
            object checkpoint;
            HistorianVQT[] points = source.ParseForwardedData<HistorianVQT>(new LispString(reply).GetNextExpression(), out checkpoint).ToArray();
            Assert.Equal("2", checkpoint);
            Assert.Equal(new[] { "D:a", "D:b" }, points.Select(p => p.Name));
            Assert.Equal(new object[] { 1.5, "x y" }, points.Select(p => p.Value));
            Assert.Equal(new object[] { 1L, 2L }, points.Select(p => p.Index));
            Assert.Equal(PointQuality.Bad, points[1].Quality);
            Assert.Equal(45000.5, points[1].Timestamp);
        }

        static PointVQT At(int second, double value, PointQuality quality = PointQuality.Good)
        {
            return new PointVQT("D:x", value, quality, new DateTime(2026, 1, 1, 0, 0, second, DateTimeKind.Utc).ToOADatePrecise());
        }

        [Fact]
        public void DataConditionerReducesEachIntervalAsItsTypeSays()
        {
            DataConditioner minmax = new DataConditioner(AccumulationTypes.MinMax, TimeSpan.FromSeconds(10), true, true, true, false);
            Assert.False(minmax.Add(new[] { At(0, 5), At(3, 9), At(5, 1), At(6, 100, PointQuality.Bad) }));
            Assert.True(minmax.Add(At(12, 7)));
            Assert.Equal(new[] { 9.0, 1.0 }.OrderBy(v => v), minmax.GetReadyValues().Select(p => p.DblVal).OrderBy(v => v));
            Assert.Empty(minmax.GetReadyValues());
            Assert.Equal(new[] { 7.0 }, minmax.GetReadyValues(true).Select(p => p.DblVal));

            DataConditioner mean = new DataConditioner(AccumulationTypes.Mean, TimeSpan.FromSeconds(10), true, true, false, false);
            mean.Add(new[] { At(0, 2), At(4, 4, PointQuality.Bad), At(25, 0) });
            PointVQT average = mean.GetReadyValues("D:x").Single();
            Assert.Equal(3.0, average.DblVal);
            Assert.Equal(PointQuality.Bad, average.Quality);

            DataConditioner none = new DataConditioner(AccumulationTypes.None, TimeSpan.Zero, true, true, false, false);
            Assert.True(none.Add(At(1, 1)));
            Assert.Single(none.GetReadyValues());
        }

        [Fact]
        public void ADriftlessTimerTickThatTheThreadPoolRunsAfterStopEndsQuietly()
        {
            int calls = 0;
            DriftlessTimer timer = new DriftlessTimer(60000, 60000, state => calls++);
            timer.Start();
            timer.Stop();
            // A tick already handed to the thread pool when Stop ran.
            typeof(DriftlessTimer).GetMethod("InternalTickHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(timer, new object[] { null });
            Assert.Equal(0, calls);
        }

        [Fact]
        public void PemDataWithACertificateAndItsKeyGivesACertificateWithThatKey()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Valrotia.Tests.pem"), key = Path.Combine(folder, "key.pem"), cert = Path.Combine(folder, "cert.pem");
            Directory.CreateDirectory(folder);
            Command.Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=Valrotia.Tests -keyout " + key + " -out " + cert);
            var certificate = new DataHubPlugin.CertificateHelper().PemDataToCertificate(File.ReadAllText(cert) + File.ReadAllText(key), "");
            Assert.True(certificate.HasPrivateKey);
        }

        public class TextNode { public TextNode Parent { get; set; } public TextNode Child { get; set; } public string Count { get; set; } }
        public class NumberNode { public NumberNode Parent { get; set; } public NumberNode Child { get; set; } public int Count { get; set; } }

        [Fact]
        public void CopyHelperCopiesAChildThatPointsBackToItsParentAndParsesTextIntoNumbers()
        {
            TextNode parent = new TextNode { Count = "2" };
            parent.Child = new TextNode { Parent = parent, Count = "3" };
            NumberNode copy = new NumberNode();
            DataHubPlugin.Helpers.CopyHelper.CopySimilarTypes(copy, parent);
            Assert.Equal(2, copy.Count);
            Assert.Equal(3, copy.Child.Count);
        }
    }
}
