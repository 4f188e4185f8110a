using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DataHub;
using Opc.Ua;
using Plugin_OPCUA;
using Xunit;
using UaSession = Opc.Ua.Client.Session;

namespace Valrotia.Tests
{
    /// <summary>
    /// The OPC UA plugin started by the host stand-in: its server shows the hub's points to a
    /// session of the stand-in stack, and its client connection (to that same server) makes
    /// points of the server's nodes.
    /// </summary>
    public class OpcUaTests : IDisposable
    {
        const string Endpoint = "opc.tcp://localhost:51310/Hub";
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

        const string Settings = "<OpcUaConfiguration><OpcUaServer><IsEnabled>{0}</IsEnabled><DomainName>localhost</DomainName><ServerName>Hub</ServerName>"
            + "<Endpoints><endpoint><ProtocolType>TCP</ProtocolType><Port>51310</Port><IsEnabled>true</IsEnabled><UserTokenType>Anonymous</UserTokenType></endpoint></Endpoints>"
            + "</OpcUaServer><OpcUaClient><IsEnabled>true</IsEnabled><Connections>{1}</Connections></OpcUaClient></OpcUaConfiguration>";

        const string Connection = "<connection><IsEnabled>true</IsEnabled><SecurityPolicy>None</SecurityPolicy><ConnectionName>Loop</ConnectionName>"
            + "<EndpointURI>{0}</EndpointURI><IsSelectAllVariableNodes>true</IsSelectAllVariableNodes><IsManuallySelectNodes>false</IsManuallySelectNodes>"
            + "<DataDomain>UA</DataDomain><MaximumUpdateRate>100</MaximumUpdateRate></connection>";

        static void WriteSettings(bool server, string connections)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, string.Format(Settings, server ? "true" : "false", connections));
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(SettingsFile);
            Environment.CurrentDirectory = workingDirectory;
        }

        [Fact]
        public void Experiment()
        {
            host.Write(null, "Sim:Sine", 1.5, PointQuality.GOOD, 0);
            WriteSettings(true, string.Format(Connection, Endpoint));
            Console.WriteLine(File.Exists(SettingsFile) + " " + SettingsFile);
            var pl = host.Load("Plugin_OPCUA.MainThread");
            Console.WriteLine(pl.m_InstallDir + " | " + pl.m_ConfigFile);
            Console.WriteLine("A " + Wait.Until(() => host.Read("UA:Sim.Sine") != null));
            host.Write(null, "Sim:Sine", 2.5, PointQuality.GOOD, 0);
            Console.WriteLine("B " + Wait.Until(() => Equals(host.Read("UA:Sim.Sine").Value, 2.5)) + " " + host.Read("UA:Sim.Sine").Value + " " + host.Read("UA:Sim.Sine").Value.GetType()+ " " + host.Read("Sim:Sine").Value.GetType());
            host.Write(null, "UA:Sim.Sine", 7.0, PointQuality.GOOD, 0);
            Console.WriteLine("C " + Wait.Until(() => Equals(host.Read("Sim:Sine").Value, 7.0)) + " " + host.Read("Sim:Sine").Value);
            foreach (string m in host.Messages.ToArray()) Console.WriteLine(m);
            foreach (var p in host.List("*")) Console.WriteLine(p.Name + " = " + p.Value);
            Console.WriteLine(File.ReadAllText(SettingsFile));
        }
    }
}
