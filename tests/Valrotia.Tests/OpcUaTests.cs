using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataHub;
using Opc.Ua;
using Opc.Ua.Server;
using Plugin_OPCUA;
using Xunit;
using UaSession = Opc.Ua.Client.Session;

namespace Valrotia.Tests
{
    /// <summary>
    /// The OPC UA plugin started by the host stand-in: its server shows the hub's points to a
    /// session of the stand-in stack, and its client connection (to that same server) makes
    /// points of the server's nodes. Then the rules beneath: the names of manually selected
    /// nodes, the type and quality conversions, and the aggregates of history reads.
    /// </summary>
    public class OpcUaTests : IDisposable
    {
        const string Endpoint = "opc.tcp://localhost:51310/Hub";

        const string Settings = "<OpcUaConfiguration><OpcUaServer><IsEnabled>{0}</IsEnabled><DomainName>localhost</DomainName><ServerName>Hub</ServerName>"
            + "<Endpoints><endpoint><ProtocolType>TCP</ProtocolType><Port>51310</Port><IsEnabled>true</IsEnabled><UserTokenType>Anonymous</UserTokenType></endpoint></Endpoints>"
            + "</OpcUaServer><OpcUaClient><IsEnabled>true</IsEnabled><Connections>{1}</Connections></OpcUaClient></OpcUaConfiguration>";

        const string Connection = "<connection><IsEnabled>{1}</IsEnabled><SecurityPolicy>None</SecurityPolicy><ConnectionName>Loop</ConnectionName>"
            + "<EndpointURI>{0}</EndpointURI><IsSelectAllVariableNodes>true</IsSelectAllVariableNodes><IsManuallySelectNodes>false</IsManuallySelectNodes>"
            + "<DataDomain>UA</DataDomain><MaximumUpdateRate>100</MaximumUpdateRate></connection>";

        readonly Host host = new Host { Out = TextWriter.Null };
        readonly string workingDirectory = Environment.CurrentDirectory;

        /// <summary>
        /// The plugin looks for its settings file (config/OPCUA.xml) from the working directory,
        /// which for the hub is its install directory.
        /// </summary>
        public OpcUaTests()
        {
            Environment.CurrentDirectory = Path.GetDirectoryName(Path.GetDirectoryName(SettingsFile));
        }

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "OPCUA.xml"); }
        }

        MainThread Load(bool server, string endpoint, bool connect = true)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, string.Format(Settings, server ? "true" : "false",
                endpoint == null ? "" : string.Format(Connection, endpoint, connect ? "true" : "false")));
            return (MainThread)host.Load("Plugin_OPCUA.MainThread");
        }

        string Value(string name)
        {
            DataPoint point = host.Read(name);
            return point == null ? null : Convert.ToString(point.Value);
        }

        static UaSession OpenSession()
        {
            try
            {
                var description = new EndpointDescription { EndpointUrl = Endpoint };
                var configuration = new ApplicationConfiguration { ApplicationName = "Test" };
                var session = new UaSession(SessionChannel.Create(configuration, description, null, null, null), configuration,
                    new ConfiguredEndpoint(null, description, null), null, null);
                session.Open("Test", 60000, null, null);
                return session;
            }
            catch (ServiceResultException)
            {
                return null;
            }
        }

        static NodeId Child(UaSession session, NodeId parent, string browseName)
        {
            ReferenceDescription child = session.FetchReferences(parent).FirstOrDefault(r => r.IsForward && r.BrowseName != null && r.BrowseName.Name == browseName);
            return child == null ? null : (NodeId)child.NodeId;
        }

        /// <summary>
        /// The node of the point Sim:Sine, once the server shows it: the point below its domain's
        /// object below Objects.
        /// </summary>
        static NodeId SineNode(ref UaSession session)
        {
            session = session ?? OpenSession();
            NodeId domain = session == null ? null : Child(session, ObjectIds.ObjectsFolder, "Sim");
            return domain == null ? null : Child(session, domain, "Sine");
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(SettingsFile);
            Environment.CurrentDirectory = workingDirectory;
        }

        [Fact]
        public void ServerShowsHubPointsAsNodesAndNodeWritesReachThePoints()
        {
            host.Write(null, "Sim:Sine", 1.5, PointQuality.GOOD, 0);
            Load(true, null);
            UaSession session = null;
            NodeId sine = null;
            Assert.True(Wait.Until(() => (sine = SineNode(ref session)) != null));

            DataValueCollection values;
            DiagnosticInfoCollection diagnostics;
            session.Read(null, 0, TimestampsToReturn.Both, new ReadValueIdCollection { new ReadValueId { NodeId = sine, AttributeId = Attributes.Value } }, out values, out diagnostics);
            Assert.Equal("1.5", Convert.ToString(values[0].Value));

            StatusCodeCollection results;
            session.Write(null, new WriteValueCollection { new WriteValue { NodeId = sine, AttributeId = Attributes.Value, Value = new DataValue(new Variant("4.25")) } },
                out results, out diagnostics);
            Assert.True(StatusCode.IsGood(results[0]));
            Assert.True(Wait.Until(() => Value("Sim:Sine") == "4.25"));
        }

        [Fact]
        public void RawHistoryReadAfterAnotherManagersNodeReadsThePointInItsOwnSlot()
        {
            host.Write(null, "Sim:Sine", 1.5, PointQuality.GOOD, 0);
            MainThread plugin = Load(true, null);
            UaSession session = null;
            NodeId sine = null;
            Assert.True(Wait.Until(() => (sine = SineNode(ref session)) != null));

            // Objects belongs to the stack's own manager, so the point is the hub manager's only node
            // but the second of the request.
            var nodesToRead = new List<HistoryReadValueId> { new HistoryReadValueId { NodeId = ObjectIds.ObjectsFolder }, new HistoryReadValueId { NodeId = sine } };
            var details = new ReadRawModifiedDetails { StartTime = DateTime.UtcNow.AddHours(-1), EndTime = DateTime.UtcNow, NumValuesPerNode = 10 };
            var results = new HistoryReadResult[2];
            var errors = new ServiceResult[2];
            IServerInternal server = plugin.PluginConfiguration.OpcUaServer.MyThread.OpcUaServerInstance.ServerInstance;
            server.NodeManager.HistoryRead(new OperationContext(server.SessionManager.GetSessions().Single(), RequestType.HistoryRead),
                details, TimestampsToReturn.Both, nodesToRead, results, errors);
            Assert.Equal(StatusCodes.BadHistoryOperationUnsupported, errors[0].StatusCode.Code);
            Assert.True(StatusCode.IsGood(errors[1].StatusCode));
            Assert.NotNull(results[1]);
        }

        [Fact]
        public void ClientConnectionMakesPointsOfTheServersNodesAndWritesThemBack()
        {
            host.Write(null, "Sim:Sine", 1.5, PointQuality.GOOD, 0);
            Load(true, Endpoint, false);
            UaSession session = null;
            Assert.True(Wait.Until(() => SineNode(ref session) != null));
            Assert.StartsWith("(success", host.Command(new[] { "UABeginEdit" }));
            Assert.StartsWith("(success", host.Command(new[] { "UAEnable", "Loop", "true" }));
            Assert.StartsWith("(success", host.Command(new[] { "UAApplyEdit" }));

            Assert.True(Wait.Until(() => Value("UA:Sim.Sine") == "1.5"));
            host.Write(null, "Sim:Sine", 2.5, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => Value("UA:Sim.Sine") == "2.5"));
            host.Write(null, "UA:Sim.Sine", 7.0, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => Value("Sim:Sine") == "7"));
        }

        [Fact]
        public void EnableCommandsWithoutTheirFlagReplyTheState()
        {
            Load(false, null);
            Assert.Equal("(UAEnableServer 0)", host.Command(new[] { "UAEnableServer" }));
            Assert.Equal("(UAEnableClient 1)", host.Command(new[] { "UAEnableClient" }));
        }

        [Fact]
        public void ConfigWindowShowsTheConnectionsAndAppliesAnEdit()
        {
            MainThread plugin = Load(true, Endpoint);
            Form dialog = host.OpenConfig(plugin);
            ListView connections = null;
            host.OnMain(() => connections = (ListView)dialog.Controls.Find("ConnectionsLV", true)[0]);
            Assert.True(Wait.Until(() => host.OnMain(() => connections.Items.Count == 1 && connections.Items[0].SubItems[2].Text == "Running")));

            host.OnMain(() => {
                ((CheckBox)dialog.Controls.Find("ClientEnabledCB", true)[0]).Checked = false;
                ((Button)dialog.Controls.Find("OK", true)[0]).PerformClick();
            });
            Assert.False(plugin.PluginConfiguration.OpcUaClient.IsEnabled);
            Assert.True(Wait.Until(() => plugin.PluginConfiguration.OpcUaClient.Connections[0].MyThread == null));
        }

        [Fact]
        public void UnreachableEndpointShowsTheConnectionsStatus()
        {
            MainThread plugin = Load(false, "opc.tcp://localhost:51399/Nowhere");
            Assert.True(Wait.Until(() => {
                OpcUaClientThread thread = plugin.PluginConfiguration.OpcUaClient.Connections[0].MyThread;
                return thread != null && thread.State != null && thread.State.StartsWith("BadNotConnected");
            }));
            // The tracer thread writes the stack's trace to the log on its own turn, after the status.
            Assert.True(Wait.Until(() => host.Messages.ToArray().Any(m => m.Contains("UA Client: Could not connect. Name='Loop'"))));
        }

        [Fact]
        public void ManuallySelectedNodesBecomeOnePointTreeByTheirPaths()
        {
            Func<string, string, OpcUaClientManuallySelectNode> node = (id, path) => {
                var selected = new OpcUaClientManuallySelectNode { Id = id };
                foreach (string name in path.Split('/')) {
                    selected.PathElements.Add(new OpcUaClientManuallySelectNode.PathElement { NamespaceId = 2, Name = name });
                }
                return selected;
            };
            var roots = new List<OpcUaClientManuallySelectNode>();
            var flat = new Dictionary<string, OpcUaClientManuallySelectNode>();
            OpcUaClientManuallySelectNode.BuildManuallySelectNodeTree(
                new[] { node("ns=2;s=Level", "Plant/Tank:1/Level"), node("ns=2;s=Temp", "Plant/Tank:1/Temp") }, roots, flat);

            Assert.Equal(new[] { "Plant", "Plant.Tank_1", "Plant.Tank_1.Level", "Plant.Tank_1.Temp" }, flat.Keys.OrderBy(k => k));
            Assert.Equal("Plant", roots.Single().Name);
            Assert.Equal(new NodeId("Level", 2), flat["Plant.Tank_1.Level"].NodeId);
            Assert.Equal(2, flat["Plant.Tank_1"].Children.Count);
            Assert.Throws<InvalidProgramException>(() => OpcUaClientManuallySelectNode.BuildManuallySelectNodeTree(
                new[] { node("ns=2;s=Other", "Plant/Tank:1/Level") }, roots, flat));
        }

        [Fact]
        public void TypesAndQualitiesConvertBetweenHubAndOpcUa()
        {
            Assert.Equal(BuiltInType.Double, OpcUaUtils.CanonicalTypeToDataType((int)VariantType.VT_R8));
            Assert.Equal((int)VariantType.VT_I4, OpcUaUtils.DataTypeToCanonicalType(new NodeId(DataTypes.Int32)));
            Assert.Equal((short)VariantType.VT_BSTR, OpcUaUtils.BuiltinTypeToCanonicalType(BuiltInType.String));
            foreach (PointQuality quality in new[] { PointQuality.GOOD, PointQuality.LOCAL_OVERRIDE, PointQuality.LAST_USABLE, PointQuality.NOT_CONNECTED, PointQuality.COMM_FAILURE })
            {
                Assert.Equal(quality, OpcUaUtils.StatusCodesToPointQuality(DataAccessServer.DAQualityToUAStatus(quality)));
            }
            Assert.Equal(PointQuality.WaitingForInitialData, OpcUaUtils.StatusCodesToPointQuality(StatusCodes.UncertainInitialValue));
        }

        /// <summary>
        /// A structure from a server's dictionary with two groups of bit fields, each padded to a
        /// byte, the second one last: every bit is read at its own position and the field after
        /// the first group is read from the right bytes.
        /// </summary>
        [Fact]
        public void BitFieldsOfAStructureDecodeInTheirOwnPositions()
        {
            Func<string, string, uint, Opc.Ua.Schema.Binary.FieldType> field = (name, type, length) => new Opc.Ua.Schema.Binary.FieldType
            {
                Name = name, TypeName = new System.Xml.XmlQualifiedName(type, "http://opcfoundation.org/BinarySchema/"), Length = length
            };
            var type = new Opc.Ua.Schema.Binary.StructuredType
            {
                Name = "Valve",
                Field = new[] { field("Count", "Int32", 0), field("Run", "Bit", 0), field("Alarm", "Bit", 0), field("Manual", "Bit", 0),
                    field("Reserved", "Bit", 5), field("Limit", "Int32", 0), field("Ack", "Bit", 0), field("Spare", "Bit", 7) }
            };
            byte[] body = { 7, 0, 0, 0, 0x05, 100, 0, 0, 0, 0x01 };

            Dictionary<string, object> values = ExDecoder.Decode(null, type, body, ExtensionObjectEncoding.Binary).ToDictionary(v => v.Name, v => v.Value);
            Assert.Equal(new object[] { 7, 1, 0, 1, 100, 1 },
                new[] { "Count", "Run", "Alarm", "Manual", "Limit", "Ack" }.Select(name => (object)Convert.ToInt32(values[name])).ToArray());
        }

        [Fact]
        public void AnUnreadableNumberIsEncodedAsZeroSoTheNextFieldKeepsItsPlace()
        {
            Func<string, object, FieldValue> field = (name, value) => new FieldValue { Name = name, Value = value,
                TypeName = new System.Xml.XmlQualifiedName("Int32", "http://opcfoundation.org/BinarySchema/") };
            byte[] body = ExEncoder.Encode(new BinaryEncoder(ServiceMessageContext.GlobalContext), new[] { field("Count", "many"), field("Limit", 100) });
            Assert.Equal(new byte[] { 0, 0, 0, 0, 100, 0, 0, 0 }, body);
        }

        [Fact]
        public void ADataTypeWithAStringIdHasNoCanonicalType()
        {
            Assert.Equal((int)VariantType.VT_EMPTY, OpcUaUtils.DataTypeToCanonicalType(new NodeId("MyStructure", 2)));
        }

        [Fact]
        public void AnEditedStructureIsWrittenIntoTheFieldsOfItsBody()
        {
            var point = new ClientPoint { BuiltInTypeMap = BuiltInType.ExtensionObject, Value = "Low=1,High=5",
                ExtensionObject = new ExtensionObject(new ExtensionObject(new Range(10, 0))) };
            var written = (ExtensionObject)OpcUaUtils.ConvertDataPointToExObject(point);
            Assert.Equal(new Range(5, 1), written.Body);
        }

        [Fact]
        public void AggregatesAskTheHistoriansFunctionSliceBySlice()
        {
            Assert.Equal("First", HistorianAggregators.GetNameForDataHubAggregate(ObjectIds.AggregateFunction_Start));
            Assert.Equal("StDev", HistorianAggregators.GetNameForDataHubAggregate(ObjectIds.AggregateFunction_StandardDeviationPopulation));
            Assert.Null(HistorianAggregators.GetNameForStandardAggregate(ObjectIds.ObjectsFolder));

            DateTime start = DateTime.UtcNow.AddMinutes(-3);
            var average = (HistorianAggregateCalculator)HistorianAggregators.DataHub_Placeholder_Factory(ObjectIds.AggregateFunction_Average,
                start, DateTime.UtcNow, 60000, true, new AggregateConfiguration());
            Assert.Equal("Average", average.FunctionName);
            Assert.Equal(start.AddMinutes(1), average.CurrentSlice.EndTime);
            Assert.True(average.CurrentSlice.Complete);
            Assert.IsType<MinMaxAggregateCalculator>(HistorianAggregators.DataHub_Placeholder_Factory(ObjectIds.AggregateFunction_Minimum2,
                start, DateTime.UtcNow, 60000, true, new AggregateConfiguration()));
        }
    }
}
