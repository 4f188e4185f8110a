using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using DataHub;
using Xunit;
using Api = Valrotia.DataHubAPI;

namespace Valrotia.Tests
{
    /// <summary>
    /// 040's client (DataHubConnector, PointRegistrar, DataHubAlarmModel) against the host
    /// stand-in's data port on 127.0.0.1.
    /// </summary>
    public class DataHubApiTests : IDisposable
    {
        const int Port = 41733;

        readonly Host host = new Host { Out = TextWriter.Null, ListenPort = Port };
        readonly Consumer consumer = new Consumer();
        readonly Api.DataHubConnector<Api.DataPoint> connector;

        public DataHubApiTests()
        {
            host.Users["op"] = "secret";
            connector = new Api.DataHubConnector<Api.DataPoint>(consumer);
            connector.setConnectionParms("127.0.0.1", Port, "op", "secret");
        }

        public void Dispose()
        {
            connector.cancelReconnectionTimer();
            connector.shutdown("test over");
            host.Dispose();
        }

        bool Reaches(Api.DataHubConnectionStatus status)
        {
            return Wait.Until(() => consumer.Status == (int)status);
        }

        Api.DataPoint ClientPoint(string name)
        {
            return connector.Model.LookupPoint(name);
        }

        /// <summary>
        /// Registers the pattern and waits until the hub has registered each point it names.
        /// </summary>
        void Register(string pattern, params string[] points)
        {
            new Api.PointRegistrar<Api.DataPoint>(connector).RegisterPoint(pattern);
            foreach (string point in points) {
                Assert.True(Wait.Until(() => consumer.Successes.Contains("report " + point + " 36")));
            }
        }

        [Fact]
        public void ClientLogsInRegistersByPatternAndFollowsTheHostsValues()
        {
            host.Write(null, "Plant:Tank1.Level", 10.5, PointQuality.GOOD, 0);
            host.Write(null, "Plant:Pump1.Speed", 3L, PointQuality.GOOD, 0);
            connector.openConnection();
            Assert.True(Reaches(Api.DataHubConnectionStatus.Connected));
            Register("Plant:Tank.*", "Plant:Tank1.Level");
            Assert.Equal(10.5, ClientPoint("Plant:Tank1.Level").Value);
            host.Write(null, "Plant:Tank1.Level", 11.25, PointQuality.GOOD, 0);
            host.Write(null, "Plant:Pump1.Speed", 4L, PointQuality.GOOD, 0);
            host.Write(null, "Plant:Tank2.Level", 7L, PointQuality.UNCERTAIN, 0);
            Assert.True(Wait.Until(() => ClientPoint("Plant:Tank2.Level")?.Quality == Api.PointQuality.UNCERTAIN));
            Assert.Equal(11.25, ClientPoint("Plant:Tank1.Level").Value);
            Assert.Equal(3L, ClientPoint("Plant:Pump1.Speed").Value);
        }

        [Fact]
        public void PointWrittenByTheClientReachesAPluginThreadAndEchoes()
        {
            ProbeThread.Seen = null;
            host.Load(typeof(ProbePlugin).FullName);
            Assert.True(Wait.Until(() => host.Read("DataHub:Setpoint") != null));
            connector.openConnection();
            Assert.True(Reaches(Api.DataHubConnectionStatus.Connected));
            connector.registerPoint("DataHub:Setpoint", false);
            connector.writePoint(new Api.DataPoint("DataHub:Setpoint") { Value = 42.5 }, false, true);
            Assert.True(Wait.Until(() => Equals(ProbeThread.Seen, 42.5)));
            Assert.True(Wait.Until(() => consumer.Echoes.Contains("DataHub:Setpoint")));
        }

        [Fact]
        public void AlarmRaisedInTheHostReachesTheAlarmModel()
        {
            Api.DataHubAlarmModel alarms = new Api.DataHubAlarmModel("AE");
            consumer.PointChanged = point => alarms.ProcessAlarmModelPoint(point);
            host.Write(null, "AE:EventHistory.LastEvent", "", PointQuality.GOOD, 0);
            connector.openConnection();
            Assert.True(Reaches(Api.DataHubConnectionStatus.Connected));
            Register("AE:.*", "AE:EventHistory.LastEvent");
            host.Write(null, "AE:EventHistory.LastEvent", "(event 1 ((Plant Line1)) Pump1 \"Pressure high\" (0 30000000) Process 700 ())", PointQuality.GOOD, 0);
            host.Write(null, "AE:Status.Pump1.HiAlarm", "(status ((Plant Line1)) Pump1 HiAlarm 4 0 0 Hi \"\" \"\" \"Pressure high\" 700 0 0 192 Enabled|Active 1 7 (0 0) (0 0) (0 0) (0 0) (0 0))", PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => alarms.ViewModel.Events.Count == 1 && alarms.ViewModel.ActiveConditions.Count == 1));
            Assert.Equal("Pump1", alarms.ViewModel.Events[0].Source.Name);
            Api.AEViewCondition condition = alarms.ViewModel.ActiveConditions[0];
            Assert.Equal(700, condition.Severity);
            Assert.True(condition.State.HasFlag(Api.AEStateFlags.NeedAck));
        }

        [Fact]
        public void RefusedLoginIsReportedAndLeavesTheClientDisconnected()
        {
            connector.setUsername("op", "wrong");
            connector.openConnection();
            Assert.True(Reaches(Api.DataHubConnectionStatus.Disconnected));
            Assert.Equal((int)Api.DataHubStatus.SECURITY, consumer.Errors.Single());
            Assert.StartsWith("Login refused", consumer.Failures.Single());
        }

        [Fact]
        public void DroppedConnectionIsRetriedUntilTheHubIsBack()
        {
            connector.setReconnectionDelay(200);
            connector.startReconnectionTimer();
            connector.openConnection();
            Assert.True(Reaches(Api.DataHubConnectionStatus.Connected));
            host.ListenPort = 0;
            Assert.True(Reaches(Api.DataHubConnectionStatus.RetryWait));
            Assert.NotEmpty(consumer.Failures);
            host.ListenPort = Port;
            Assert.True(Reaches(Api.DataHubConnectionStatus.Connected));
        }

        [Fact]
        public void ParenRightAfterATokenOpensANestedListAndTheExpressionStillCloses()
        {
            Api.LispString text = new Api.LispString("(point a(b c) d)(alive)");
            Assert.Equal(new[] { "point", "a", "(b c)", "d" }, text.GetNextExpression());
            Assert.Equal(new[] { "alive" }, text.GetNextExpression());
        }

        [Fact]
        public void LispStringSplitsExpressionsAndUndoesItsEscapes()
        {
            Api.LispString text = new Api.LispString("(point \"a b\\\"c\\n\" (x (y z)) d\\ e) ; note\n(alive)");
            Assert.Equal(new[] { "point", "a b\"c\n", "(x (y z))", "d e" }, text.GetNextExpression());
            Assert.Equal(new[] { "alive" }, text.GetNextExpression());
            Assert.False(text.HaveInput);
            string raw = "tab\tquote\" back\\ (paren)";
            Assert.Equal("\"tab\\tquote\\\" back\\\\ (paren)\"", Api.LispString.EscapedString(raw, true));
            string[] parsed = new Api.LispString("(" + Api.LispString.EscapedString(raw, true) + " " + Api.LispString.EscapedString(raw, false) + ")").GetNextExpression();
            Assert.Equal(new[] { raw, raw }, parsed);
            Assert.Equal("\\1a\\.b", Api.LispString.EscapedSymbol("1a.b"));
        }

        [Fact]
        public void ModelPlacesPointsInTheirTreeAndKeepsOneObjectPerName()
        {
            Api.DataModel<Api.DataPoint> model = new Api.DataModel<Api.DataPoint>();
            Api.DataPoint changed = null;
            model.OnPointChanged += (point, previous, flags) => changed = point;
            Api.DataPoint level = model.LookupOrCreatePoint("Plant:Tank1.Level");
            Assert.Null(model.LookupOrCreatePoint("Tank1.Level"));
            Assert.Same(model.LookupPoint("Plant:Tank1"), level.Parent);
            Assert.Same(level.Parent, model.Domains["Plant"].RootPoints["Plant:Tank1"]);
            Assert.Equal("Level", level.ShortName);
            Assert.Same(level, model.Points.Add(new Api.DataPoint("Plant:Tank1.Level") { Value = 5L }));
            Assert.Equal(5L, level.Value);
            level.RunOnChange(new Api.PointVQT(), 0);
            Assert.Same(level, changed);
        }

        [Fact]
        public void AttributeNamedAgainOnASubAssemblyStaysInItsTemplate()
        {
            Api.DataModel<Api.DataPoint> model = new Api.DataModel<Api.DataPoint>();
            model.ProcessCommand("assembly", "D", "Pump");
            model.ProcessCommand("assembly", "D", "Plant");
            model.ProcessCommand("private_attribute", "D", "Pump", "Flow", "R8", "rw", "0", "100");
            model.ProcessCommand("subassembly", "D", "Plant", "Pump", "P1");
            model.ProcessCommand("private_attribute", "D", "Pump:P1", "Flow", "R8", "rw", "0", "100");
            model.ProcessCommand("instance", "D", "Pump1", "Pump");
            Assert.NotNull(model.LookupPoint("D:Pump1.Flow"));
        }

        [Fact]
        public void VqtMadeFromAValueTellsItsType()
        {
            Assert.Equal(Api.PointType.REAL, new Api.PointVQT("D:x", 1.5, Api.PointQuality.GOOD, 0).ValueType);
        }

        public class Consumer : Api.IDataHubEventConsumer
        {
            public volatile int Status;
            public Action<Api.DataPoint> PointChanged = point => { };
            public readonly ConcurrentQueue<string> Successes = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<string> Echoes = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<int> Errors = new ConcurrentQueue<int>();
            public readonly ConcurrentQueue<string> Failures = new ConcurrentQueue<string>();

            public void onPointChange(object connector, Api.DataPoint point) { PointChanged(point); }
            public void onPointEcho(object connector, Api.DataPoint point) { Echoes.Enqueue(point.Name); }
            public void onAsyncMessage(object connector, string[] arguments) { }
            public void onAlive(object connector) { }
            public void onSuccess(object connector, string cmd, string parms) { Successes.Enqueue(cmd + " " + parms); }
            public void onError(object connector, int status, string message, string cmd, string parms) { Errors.Enqueue(status); }
            public void onConnectionSuccess(object connector, string host, int port) { }
            public void onConnectionFailure(object connector, string host, int port, string reason) { Failures.Enqueue(reason); }
            public void onConnecting(object connector, string host, int port) { }
            public void onStatusChange(object connector, int oldstate, int newstate) { Status = newstate; }
        }

        /// <summary>
        /// A plugin whose thread keeps the last value of DataHub:Setpoint it was given.
        /// </summary>
        public class ProbePlugin : PluginClass
        {
            public override void OnLoadComplete(string commandline)
            {
                InstantiateThread(typeof(ProbeThread), null);
            }
        }

        public class ProbeThread : ThreadClass
        {
            public static volatile object Seen;

            public override void Run()
            {
                RegisterPoint("DataHub:Setpoint");
            }

            public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
            {
                Seen = point.Value;
                return PointChangeStatus.OK;
            }
        }
    }
}
