using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using DataHub;
using Xunit;
using Api = Valrotia.DataHubAPI;
using Net = Valrotia.DHWebViewNetAPI;

namespace Valrotia.Tests
{
    /// <summary>
    /// 024, the WebView's .NET hub API (DataHubAPI over its DataHubConnector), against the host
    /// stand-in's data port on 127.0.0.1. The connector is one per process, so the tests share it.
    /// </summary>
    public class WebViewNetApiTests : IClassFixture<WebViewNetApiTests.Hub>
    {
        readonly Hub hub;

        public WebViewNetApiTests(Hub hub)
        {
            this.hub = hub;
        }

        /// <summary>
        /// The host and the connected connector; its consumer tells each changed point's bindings,
        /// as the WebView's data connection does.
        /// </summary>
        public class Hub : Api.IDataHubEventConsumer, IDisposable
        {
            const int Port = 41741;
            public readonly Host Host = new Host { Out = TextWriter.Null, ListenPort = Port };
            public readonly Net.DataHubConnector Connector;
            public readonly ConcurrentQueue<int> Errors = new ConcurrentQueue<int>();
            public readonly ConcurrentQueue<string> Echoes = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<string> Successes = new ConcurrentQueue<string>();
            volatile bool connected;

            public Hub()
            {
                Connector = new Net.DataHubConnector(this);
                Connector.setConnectionParms("127.0.0.1", Port);
                Connector.openConnection();
                Assert.True(Wait.Until(() => connected));
            }

            public void Dispose()
            {
                Connector.shutdown("tests over");
                Host.Dispose();
            }

            public void onPointChange(object connector, Api.DataPoint point) { ((Net.DataHubPoint)point).NotifyPointChanged(); }
            public void onPointEcho(object connector, Api.DataPoint point) { Echoes.Enqueue(point.Name); ((Net.DataHubPoint)point).NotifyPointChanged(); }
            public void onAsyncMessage(object connector, string[] arguments) { }
            public void onAlive(object connector) { }
            public void onSuccess(object connector, string cmd, string parms) { Successes.Enqueue(cmd + " " + parms); }
            public void onError(object connector, int status, string message, string cmd, string parms) { Errors.Enqueue(status); }
            public void onConnectionSuccess(object connector, string host, int port) { connected = true; }
            public void onConnectionFailure(object connector, string host, int port, string reason) { }
            public void onConnecting(object connector, string host, int port) { }
            public void onStatusChange(object connector, int oldstate, int newstate) { }
        }

        [Fact]
        public void ConnectsGetsAndSetsAPoint()
        {
            // The client hello names the WebView licence, which the stand-in holds none of.
            Assert.True(Wait.Until(() => hub.Errors.Contains((int)Api.DataHubStatus.NO_LICENSE)));
            hub.Host.Write(null, "Plant:Tank1.Level", 10.5, PointQuality.GOOD, 0);
            Net.DataHubAPI.addBinding("Plant:Tank1.Level", (point, userdata) => { }, null);
            Assert.True(Wait.Until(() => Equals(Net.DataHubAPI.getPoint("Plant:Tank1.Level").Value, 10.5)));
            Assert.Same(Net.DataHubAPI.getPoint("Plant:Tank1.Level"), Net.DataHubAPI.findPoint("Plant:Tank1.Level", true, false));

            Net.DataHubAPI.setPoint("Plant:Tank1.Level", 12.25, Api.PointQuality.GOOD, null, false);
            Assert.True(Wait.Until(() => Equals(hub.Host.Read("Plant:Tank1.Level").Value, 12.25)));
            Assert.True(Wait.Until(() => hub.Echoes.Contains("Plant:Tank1.Level")));
        }

        [Fact]
        public void BindingFollowsThePointsChanges()
        {
            ConcurrentQueue<object> seen = new ConcurrentQueue<object>();
            hub.Host.Write(null, "Plant:Pump1.Speed", 3L, PointQuality.GOOD, 0);
            Net.DataHubAPI.addBinding("Plant:Pump1.Speed", (point, userdata) => seen.Enqueue(point.Value + "/" + userdata), "pump");
            Assert.True(Wait.Until(() => seen.Contains("3/pump")));
            hub.Host.Write(null, "Plant:Pump1.Speed", 4L, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => seen.Contains("4/pump")));
        }

        [Fact]
        public void RegexBindingPicksUpNewPoints()
        {
            ConcurrentQueue<string> seen = new ConcurrentQueue<string>();
            Net.RegexBinding binding = Net.DataHubAPI.addRegexBinding("^Lab:Probe", (point, userdata) => seen.Enqueue(point.Name + "=" + point.Value), null);
            hub.Connector.processDomainListResponse(new[] { "domains", "Lab" });
            Assert.True(Wait.Until(() => hub.Successes.Contains("report_domain Lab 15")));
            hub.Host.Write(null, "Lab:Probe7", 1.5, PointQuality.GOOD, 0);
            hub.Host.Write(null, "Lab:Other", 2.5, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => seen.Contains("Lab:Probe7=1.5")));
            Assert.Equal(new[] { "Lab:Probe7" }, binding.PointBindings.Select(b => b.m_name).ToArray());
        }

        [Fact]
        public void AlarmViewModelFillsFromTheHostsAlarms()
        {
            Api.AlarmViewModel alarms = Net.DataHubAPI.getAlarmViewModel("AE");
            hub.Connector.AddAlarmDomainBinding("AE");
            hub.Connector.processDomainListResponse(new[] { "domains", "AE" });
            Assert.True(Wait.Until(() => hub.Successes.Contains("report_domain AE 15")));
            hub.Host.Write(null, "AE:EventHistory.LastEvent", "(event 1 ((Plant Line1)) Pump1 \"Pressure high\" (0 30000000) Process 700 ())", PointQuality.GOOD, 0);
            hub.Host.Write(null, "AE:Status.Pump1.HiAlarm", "(status ((Plant Line1)) Pump1 HiAlarm 4 0 0 Hi \"\" \"\" \"Pressure high\" 700 0 0 192 Enabled|Active 1 7 (0 0) (0 0) (0 0) (0 0) (0 0))", PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => alarms.Events.Count == 1 && alarms.ActiveConditions.Count == 1));
            Assert.Equal("Pump1", alarms.Events[0].Source.Name);
            Assert.Equal(700, alarms.ActiveConditions[0].Severity);
        }

        [Fact]
        public void PasswordHashIsTheHexMd5TheHubChecks()
        {
            string kept = hub.Connector.Options.Password;
            hub.Connector.Options.Password = "admin";
            try
            {
                Assert.Equal("21232f297a57a5a743894a0e4a801fc3", hub.Connector.PasswordHash);
            }
            finally
            {
                hub.Connector.Options.Password = kept;
            }
        }
    }
}
