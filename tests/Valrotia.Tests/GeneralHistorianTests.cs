using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Amazon.Kinesis;
using Amazon.Kinesis.Model;
using DataHub;
using Plugin_GeneralHistorian;
using Plugin_Kinesis;
using Plugin_Kinesis.Historian;
using Plugin_Rest;
using Plugin_Rest.Historian;
using Plugin_TunnelHistorian;
using Plugin_TunnelHistorian.Historian;
using Valrotia.Historian;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// A historian that keeps what it is given to write.
    /// </summary>
    public class RecordingHistorian : TestHistorian, IHistorian
    {
        public readonly List<PointVQT> Written = new List<PointVQT>();

        public new Task<bool> Write(IEnumerable<PointVQT> points)
        {
            lock (Written)
                Written.AddRange(points);
            return Task.FromResult(true);
        }
    }

    public class GeneralHistorianTests : IDisposable
    {
        internal readonly Host host = new Host { Out = TextWriter.Null };

        public void Dispose()
        {
            host.Dispose();
            ForwardingManager.UnregisterForwardingProvider("GeneralHistorian", null);
        }

        static string ConfigFile(string plugin)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", plugin + ".xml");
        }

        /// <summary>
        /// Loads the general historian and the plugins of the connections' types, with the
        /// connections in its settings file (made by the setup action once a plugin is loaded,
        /// since settings translate through it).
        /// </summary>
        internal GeneralHistorianMain Start(Func<HistorianConnection[]> connections, params Type[] plugins)
        {
            GeneralHistorianMain main = (GeneralHistorianMain)host.Load(typeof(GeneralHistorianMain).FullName);
            foreach (Type plugin in plugins)
                host.Load(plugin.FullName);
            PluginHelperTests.AddHistorianSettingTypes();
            GeneralHistorianConfig config = new GeneralHistorianConfig { IsEnabled = true };
            XmlAttributes names = new XmlAttributes();
            foreach (HistorianConnection conn in connections())
            {
                config.Connections.Add(conn);
                if (!names.XmlArrayItems.Cast<XmlArrayItemAttribute>().Any(a => a.Type == conn.GetType()))
                    names.XmlArrayItems.Add(new XmlArrayItemAttribute(conn.GetType().Name, conn.GetType()));
            }
            ForwardingStrategy strategy = new ForwardingStrategy();
            strategy.InitializeSettings();
            strategy.Settings.Set("Label", "Fw");
            strategy.Settings.Set("ChunkSize", "250");
            config.ForwardingStrategies.Add(strategy);
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(ConnectorConfigImpl<HistorianConnection, DataPoint>), "Connections", names);
            using (StreamWriter w = new StreamWriter(ConfigFile("GeneralHistorian")))
                new XmlSerializer(typeof(GeneralHistorianConfig), overrides).Serialize(w, config);
            host.AllLoaded();
            return main;
        }

        internal static T Connection<T>(string label, params string[] settings) where T : HistorianConnection, new()
        {
            T conn = new T();
            conn.InitializeSettings();
            conn.Label = label;
            for (int i = 0; i < settings.Length; i += 2)
                conn.Settings.SetPropertyValue(settings[i], settings[i + 1]);
            return conn;
        }

        /// <summary>
        /// The connection's thread once it has stopped at the licence gate (its refusal logged).
        /// </summary>
        internal HistorianThread Refused(string label, string licence)
        {
            Assert.True(Wait.Until(() => host.Messages.ToArray().Any(m => m.Contains("No available license of type " + licence))));
            HistorianThread thread = HistorianThread.GetThreadByLabel(label);
            Assert.Null(thread.HistorianClient);
            return thread;
        }

        /// <summary>
        /// Mono has no WPF PresentationCore: the first S# environment of the process cannot offer
        /// scripts the WPF animation types and fails; the ones after it start without them.
        /// </summary>
        static void ScriptEnvironmentWithoutWpf()
        {
            try
            {
                new ScriptEnvironment(null).Dispose();
            }
            catch (FileNotFoundException)
            {
            }
        }

        static PointVQT[] Values(int count)
        {
            return Enumerable.Range(1, count).Select(i => new PointVQT("DataHub:p" + i, i * 1.5, PointQuality.Good, DateTime.UtcNow.ToOADatePrecise())).ToArray();
        }

        [Fact]
        public void RestConnectionStopsWithoutItsLicenceAndItsHistorianPostsTheValuesInBatches()
        {
            List<string> requests = new List<string>();
            using (LocalHttpServer server = new LocalHttpServer(r => {
                lock (requests)
                    requests.Add(r.HttpMethod + " " + r.Url.AbsolutePath + " " + r.ContentType + " " + new StreamReader(r.InputStream).ReadToEnd());
                return "ok";
            }))
            {
                Start(() => new[] { Connection<RestConnectionConfig>("rest", "Address", server.Url + "in", "MaxPointsPerMessage", "2") }, typeof(RestMainThread));
                HistorianThread thread = Refused("rest", "RST");
                Assert.Empty(requests);

                ScriptEnvironmentWithoutWpf();
                RestHistorian rest = (RestHistorian)Historian.Historian.Create(thread, typeof(RestHistorian), thread.HistorianConnection.Settings);
                Assert.True(rest.Write(Values(5)).Result);
                // (Mono's WebClient sends its Content-Type with the first request only.)
                Assert.Equal("POST /in application/raw ", requests[0]);
                Assert.Equal(3, requests.Count(r => r.StartsWith("POST /in ")));
                rest.Settings.SetPropertyValue("MultiplePoints", false);
                Assert.True(rest.Write(Values(2)).Result);
                Assert.Equal(5, requests.Count);

                rest.Settings.SetPropertyValue("AspPage", "{\"level\": <%= point.Value %>}");
                Assert.True(rest.Write(Values(1)).Result);
                Assert.Equal("POST /in application/raw {\"level\": 1.5}", requests[5]);

                rest.Settings.SetPropertyValue("AspPage", "<%= point.Valeu %>");
                Assert.False(rest.Write(Values(1)).Result);
                Assert.Equal(6, requests.Count);
                Assert.Contains(host.Messages.ToArray(), m => m.Contains("Could not send REST message: No property or field 'Valeu' exists in type 'PointVQT'"));
            }
        }

        [Fact]
        public void BatchesSplitAtTheGivenLengthAndZeroMeansOneBatch()
        {
            Assert.Equal(new[] { 2, 2, 1 }, Enumerable.Range(0, 5).Split(2).Select(b => b.ToArray().Length));
            Assert.Equal(new[] { 5 }, Enumerable.Range(0, 5).Split(0).Select(b => b.ToArray().Length));
            Assert.Empty(new int[0].Split(3));
        }

        [Fact]
        public void ForwardingStrategiesComeFromTheGeneralHistorianAndItAnswersItsCommands()
        {
            GeneralHistorianMain main = Start(() => new HistorianConnection[0]);
            Assert.Equal(250, ForwardingManager.GetForwardingStrategy("fw").ChunkSize);
            Assert.Equal("GeneralHistorian", main.GetForwardingStrategy("FW").ProviderPluginName);
            Assert.Contains("Fw", ForwardingManager.GetForwardingStrategies());
            Assert.Equal("(GetDefaultHistorian )", host.Command(new[] { "GetDefaultHistorian" }));
            Assert.Equal("(error \"-1: Other: Command not supported\")", main.ProcessDataHubCommand(new[] { "Other" }));
        }

        static Process StartKinesalite(int port)
        {
            Process npm = Process.Start(new ProcessStartInfo("npm", "root -g") { UseShellExecute = false, RedirectStandardOutput = true });
            string modules = npm.StandardOutput.ReadToEnd().Trim();
            npm.WaitForExit();
            ProcessStartInfo node = new ProcessStartInfo("node", "-e \"require('kinesalite')({createStreamMs: 0}).listen(" + port + ", '127.0.0.1')\"") { UseShellExecute = false };
            node.EnvironmentVariables["NODE_PATH"] = modules;
            return Process.Start(node);
        }

        [Fact]
        public void KinesisConnectionStopsWithoutItsLicenceAndItsHistorianPutsARecordPerValue()
        {
            int port = MqttPeer.FreePort();
            using (Process kinesalite = StartKinesalite(port))
            {
                try
                {
                    string url = "http://127.0.0.1:" + port;
                    Start(() => new[] { Connection<KinesisConnectionConfig>("kin", "Username", "key", "Password", "secret", "Address", "us-east-1", "Database", "history", "Endpoint", url) }, typeof(KinesisMain));
                    HistorianThread thread = Refused("kin", "KIN");

                    ScriptEnvironmentWithoutWpf();
                    Assert.True(Wait.Until(() => {
                        try { new System.Net.Sockets.TcpClient("127.0.0.1", port).Close(); return true; } catch (System.Net.Sockets.SocketException) { return false; }
                    }));
                    KinesisHistorian kinesis = (KinesisHistorian)Historian.Historian.Create(thread, typeof(KinesisHistorian), thread.HistorianConnection.Settings);
                    Assert.True(kinesis.Write(Values(3)).Result);

                    AmazonKinesisClient client = new AmazonKinesisClient("key", "secret", new AmazonKinesisConfig { ServiceURL = url, AuthenticationRegion = "us-east-1" });
                    string shard = client.DescribeStream(new DescribeStreamRequest { StreamName = "history" }).StreamDescription.Shards[0].ShardId;
                    string iterator = client.GetShardIterator(new GetShardIteratorRequest { StreamName = "history", ShardId = shard, ShardIteratorType = ShardIteratorType.TRIM_HORIZON }).ShardIterator;
                    List<Amazon.Kinesis.Model.Record> records = client.GetRecords(new GetRecordsRequest { ShardIterator = iterator }).Records;
                    Assert.Equal(new[] { "DataHub:p1", "DataHub:p2", "DataHub:p3" }, records.Select(r => r.PartitionKey));
                    string json = Encoding.UTF8.GetString(records[1].Data.ToArray());
                    Assert.Contains("\"PointValue\":3.0", json);
                    Assert.DoesNotContain("Flags", json);
                }
                finally
                {
                    kinesalite.Kill();
                }
            }
        }

        /// <summary>
        /// The connections, over the hub's tunnel "peer" (which loops back to this hub), once
        /// their threads have stopped at the licence gate.
        /// </summary>
        HistorianThread[] StartTunnel(params Func<HistorianConnection>[] connections)
        {
            Start(() => connections.Select(c => c()).ToArray(), typeof(TunnelHistorianMain));
            Assert.True(Wait.Until(() => host.Messages.ToArray().Count(m => m.Contains("No available license of type MIR")) == connections.Length));
            return connections.Select(c => HistorianThread.GetThreadByLabel(GeneralHistorianMain.Current.Config.Connections[Array.IndexOf(connections, c)].Label)).ToArray();
        }

        [Fact]
        public void TunnelPushDeliversHistoryThatThePeerWritesAndFailsWhileTheTunnelIsDownOrTheSessionIsRefused()
        {
            HostTunnel tunnel = host.AddTunnel("peer");
            HistorianThread[] threads = StartTunnel(
                () => Connection<TunnelHistorianConnectionConfig>("push", "TunnelLabel", "peer", "RemoteHistorian", "recv"),
                () => Connection<TunnelHistorianConnectionConfig>("recv"));
            RecordingHistorian peer = new RecordingHistorian();
            threads[1].HistorianClient = peer;
            TunnelHistorian push = (TunnelHistorian)Historian.Historian.Create(threads[0], typeof(TunnelHistorian), threads[0].HistorianConnection.Settings);

            Assert.True(push.Write(Values(3)).Result);
            Assert.Equal(new[] { "DataHub:p1", "DataHub:p2", "DataHub:p3" }, peer.Written.Select(p => p.Name));
            Assert.Equal(3.0, peer.Written[1].Value);

            tunnel.IsRunning = false;
            Assert.False(push.Write(Values(1)).Result);
            tunnel.IsRunning = true;
            Assert.True(push.Write(Values(1)).Result);
            Assert.Equal(4, peer.Written.Count);

            tunnel.SessionId = "not-a-session";
            Assert.False(push.Write(Values(2)).Result);
            Assert.Equal(4, peer.Written.Count);
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("Historian write failed: permission denied"));
        }

        [Fact]
        public void TunnelPullAsksThePeerOnceWithItsCheckpointAndThePeerStartsAResponderThreadForIt()
        {
            host.AddTunnel("peer");
            HistorianThread pull = StartTunnel(() => Connection<TunnelPullHistorianConnectionConfig>("pull", "TunnelLabel", "peer", "RemoteHistorian", "recv", "ForwardingStrategy", "Fw", "ForwardingId", "client1", "ResetToId", "42"))[0];
            TunnelPullHistorian historian = (TunnelPullHistorian)Historian.Historian.Create(pull, typeof(TunnelPullHistorian), pull.HistorianConnection.Settings);

            HistorianThread responder = null;
            Assert.True(Wait.Until(() => (responder = HistorianThread.GetThreadByLabel("Pull-pull-Fw")) != null));
            Assert.True(Wait.Until(() => host.Messages.ToArray().Count(m => m.Contains("No available license of type MIR")) == 2));
            Assert.Equal("client1", responder.HistorianConnection.Settings.GetString("ForwardingId"));
            Assert.Equal("42", responder.HistorianConnection.Settings.GetString("ResetToId"));
            Assert.Equal("", historian.Settings.GetString("ResetToId"));
        }
    }
}
