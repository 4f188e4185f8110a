using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataHub;
using Plugin_Modbus;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The Modbus plugin started by the host stand-in, polling a Modbus TCP slave on 127.0.0.1.
    /// </summary>
    public class ModbusTests : IDisposable
    {
        const string Points = "<Point PointName=\"hr32\" Block=\"MB_AO\" Type=\"i4.-w\" Address=\"0\" AllowWrite=\"true\" />"
            + "<Point PointName=\"real\" Block=\"MB_AO\" Type=\"r4.wb\" Address=\"2\" AllowWrite=\"true\" />"
            + "<Point PointName=\"bits\" Block=\"MB_AO\" Type=\"i2\" Address=\"4\" BitStart=\"4\" BitEnd=\"7\" AllowWrite=\"true\" />"
            + "<Point PointName=\"scaled\" Block=\"MB_AI\" Type=\"i2.-\" Address=\"0\"><Transform Mode=\"Linear\" Multiply=\"0.5\" Add=\"10\" /></Point>"
            + "<Point PointName=\"coil\" Block=\"MB_DO\" Type=\"b1\" Address=\"3\" AllowWrite=\"true\" />"
            + "<Point PointName=\"coils\" Block=\"MB_DO\" Type=\"b1\" Address=\"10\" ArrayLength=\"3\" AllowWrite=\"true\" />"
            + "<Point PointName=\"input\" Block=\"MB_DI\" Type=\"b1\" Address=\"5\" />";

        readonly ModbusSlave slave = new ModbusSlave();
        readonly Host host = new Host { Out = TextWriter.Null };

        public ModbusTests()
        {
            WriteSettings(slave.Port);
        }

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "Modbus.xml"); }
        }

        /// <summary>
        /// Two slave configurations on the same slave: S1 with every kind of point, S2 with one
        /// register that it may only write with function 6.
        /// </summary>
        static void WriteSettings(int port)
        {
            string client = "<Client Name=\"{0}\" Host=\"127.0.0.1\" Port=\"" + port + "\" DataDomain=\"{1}\" PollingRateMs=\"100\" "
                + "ConnectionRetryMs=\"200\" ResponseTimeoutMs=\"500\" {2}><Points>{3}</Points></Client>";
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, "<ModbusSettings><ClientSettings IsEnabled=\"true\">"
                + string.Format(client, "S1", "MB", "", Points)
                + string.Format(client, "S2", "MB2", "CanWriteMultipleRegisters=\"false\"",
                    "<Point PointName=\"single\" Block=\"MB_AO\" Type=\"i2\" Address=\"6\" AllowWrite=\"true\" />")
                + "</ClientSettings></ModbusSettings>");
        }

        object Value(string name)
        {
            DataPoint point = host.Read(name);
            return point == null ? null : point.Value;
        }

        static void Enter(Control window, string name, string text)
        {
            window.Controls.Find(name, true)[0].Text = text;
        }

        static void Click(Control window, string name)
        {
            ((Button)window.Controls.Find(name, true)[0]).PerformClick();
        }

        string Command(params string[] argv)
        {
            return host.Command(argv);
        }

        public void Dispose()
        {
            host.Dispose();
            slave.Dispose();
        }

        [Fact]
        public void PollsRegistersCoilsAndInputsIntoTypedSwappedScaledPoints()
        {
            slave.Holding[0] = 0x0002;
            slave.Holding[1] = 0x0001;
            slave.Holding[2] = 0x4148;
            slave.Holding[4] = 0x00F0;
            slave.InputRegisters[0] = 0xFFFE;
            slave.Coils[3] = true;
            slave.Coils[11] = true;
            slave.Inputs[5] = true;
            host.Load("Plugin_Modbus.ModbusMain");
            Assert.True(Wait.Until(() => new[] { "hr32", "scaled", "coil", "coils", "input" }.All(n => Value("MB:" + n) != null)));
            Assert.Equal(65538, Value("MB:hr32"));
            Assert.Equal(12.5f, Value("MB:real"));
            Assert.Equal(15UL, Value("MB:bits"));
            Assert.Equal(9.0, Value("MB:scaled"));
            Assert.Equal(1, Value("MB:coil"));
            Assert.Equal(new[] { 0, 1, 0 }, Value("MB:coils"));
            Assert.Equal(PointQuality.GOOD, host.Read("MB:input").Quality);
        }

        [Fact]
        public void WritesPointsBackAsSingleAndMultipleRegistersAndCoils()
        {
            slave.Holding[4] = 0x000F;
            host.Load("Plugin_Modbus.ModbusMain");
            Assert.True(Wait.Until(() => Value("MB:hr32") != null && Value("MB2:single") != null));
            host.Write(null, "MB:hr32", -70000, PointQuality.GOOD, 0);
            host.Write(null, "MB:bits", 5, PointQuality.GOOD, 0);
            host.Write(null, "MB:coil", 1, PointQuality.GOOD, 0);
            host.Write(null, "MB:coils", new[] { 1, 0, 1 }, PointQuality.GOOD, 0);
            host.Write(null, "MB2:single", 4321, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => slave.Holding[6] == 4321 && slave.Coils[12]));
            Assert.Equal(new ushort[] { 0xEE90, 0xFFFE }, slave.Holding.Take(2));
            Assert.Equal(0x005F, slave.Holding[4]);
            Assert.Equal(new[] { true, false, true }, slave.Coils.Skip(10).Take(3));
            Assert.True(slave.Coils[3]);
            Assert.True(Wait.Until(() => (int)Value("MB:hr32") == -70000));
        }

        [Fact]
        public void CommandsCreateAndQuerySlavesAndSwitchTheMasterOff()
        {
            PluginClass plugin = host.Load("Plugin_Modbus.ModbusMain");
            Assert.Equal("(ModbusQuerySlaves (S1 S2))", Command("ModbusQuerySlaves"));
            Assert.StartsWith("0", Command("ModbusCreateSlave", "S3", "(tcp 127.0.0.1 " + slave.Port + ")", "MB3", "100", "200", "256", "1", "(*)", "()"));
            Assert.StartsWith("0", Command("ModbusSlaveAddPoint", "S3", "level", "MB_AO", "i2", "7", "0", "linear", "(2 1)", "()"));
            Assert.StartsWith("0", Command("ModbusEnableSlave", "S3", "1"));
            Assert.StartsWith("0", Command("ModbusApplySettings"));
            slave.Holding[7] = 20;
            Assert.True(Wait.Until(() => Equals(41.0, Value("MB3:level"))));
            Assert.Contains("(Status \"Running\")", Command("ModbusQuerySlave", "S3"));
            Assert.Equal("t", Command("ModbusQueryMasterStatus", "x"));
            Assert.StartsWith("0", Command("ModbusEnableMaster", "0"));
            Assert.StartsWith("0", Command("ModbusApplySettings"));
            Assert.Equal("nil", Command("ModbusQueryMasterStatus", "x"));
            Assert.True(Wait.Until(() => host.Read("MB3:level").Quality == PointQuality.COMM_FAILURE));
            ModbusSettings saved = plugin.ReadConfigFile<ModbusSettings>(plugin.m_ConfigFile);
            Assert.False(saved.ClientSettings.IsEnabled);
            Assert.Equal("level", saved.ClientSettings.Clients.Single(c => c.Name == "S3").Points.Single().PointName);
        }

        [Fact]
        public void ASlavePatternWithAnEmptyCharacterClassDeletesNoSlave()
        {
            host.Load("Plugin_Modbus.ModbusMain");
            Assert.False(Command("ModbusDeleteSlave", "[]").StartsWith("0"));
            Assert.Equal("(ModbusQuerySlaves (S1 S2))", Command("ModbusQuerySlaves"));
        }

        [Fact]
        public void ExceptionRepliesAndADownSlaveShowAsBadQualityAndInTheStatus()
        {
            host.Load("Plugin_Modbus.ModbusMain");
            Assert.True(Wait.Until(() => Value("MB:hr32") != null));
            slave.Failing = true;
            Assert.True(Wait.Until(() => host.Read("MB:hr32").Quality == PointQuality.COMM_FAILURE));
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("failed with exception code IllegalDataAddress"));
            slave.Dispose();
            Assert.True(Wait.Until(() => Command("ModbusQuerySlave", "S1").Contains("(Status \"Connect Fail\")")));
        }

        /// <summary>
        /// The slave and point windows are opened here as the config control's add buttons open
        /// them: those go through 054's ShowDialogSemiModal, whose user32 calls fail under Mono.
        /// </summary>
        [Fact]
        public void ConfigDialogAppliesAnAddedSlaveAndPoint()
        {
            ModbusMain plugin = (ModbusMain)host.Load("Plugin_Modbus.ModbusMain");
            Form dialog = host.OpenConfig(plugin);
            slave.InputRegisters[9] = 77;
            host.OnMain(() => {
                ModbusConfigControl config = (ModbusConfigControl)dialog.Controls[0];
                ModbusClientSpec spec = new ModbusClientSpec { Name = config.Settings.GenerateUniqueName() };
                ClientConfigWindow slaveWindow = new ClientConfigWindow(config.Settings) { ClientSpec = spec, Plugin = plugin };
                slaveWindow.Show();
                Enter(slaveWindow, "TBHost", "127.0.0.1");
                Enter(slaveWindow, "TBPort", slave.Port.ToString());
                Enter(slaveWindow, "TBDataDomain", "MB3");
                Enter(slaveWindow, "TBPollingRateMs", "100");
                DataPointMapWindow pointWindow = new DataPointMapWindow(new ModbusPointMap(), null, spec.Points);
                pointWindow.Show();
                ((ComboBox)pointWindow.Controls.Find("CBIoType", true)[0]).SelectedIndex = 1;
                Enter(pointWindow, "TBPointName", "level");
                Enter(pointWindow, "TBAddress", "9");
                Click(pointWindow, "BOk");
                Assert.Equal(DialogResult.OK, pointWindow.DialogResult);
                spec.Points.Add(pointWindow.Point);
                Click(slaveWindow, "BOk");
                Assert.Equal(DialogResult.OK, slaveWindow.DialogResult);
                config.Settings.ClientSettings.Clients.Add(spec);
                Click(dialog, "OK");
            });
            Assert.True(Wait.Until(() => Equals((ushort)77, Value("MB3:level"))));
            ModbusSettings saved = plugin.ReadConfigFile<ModbusSettings>(plugin.m_ConfigFile);
            Assert.Equal("MB_AI", saved.ClientSettings.Clients.Single(c => c.Name == "MB000").Points.Single().Block);
        }
    }
}
