using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DataHub;
using Plugin_Fieldgate;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The Fieldgate plugin started by the host stand-in, polling a stand-in device on 127.0.0.1.
    /// </summary>
    public class FieldgateTests : IDisposable
    {
        const string Status = "<?xml version=\"1.0\"?><fieldgate ser=\"F1234\" tag=\"FG-1\" type=\"FXA520\" devices=\"1\">"
            + "<time>2026-12-13 10:00:00</time><httpport>80</httpport>"
            + "<device id=\"D1\" tag=\"Tank1\" type=\"Level\"><v1_100>{0}</v1_100><desc>Tank one</desc></device></fieldgate>";

        readonly LocalHttpServer device;
        readonly Host host = new Host { Out = TextWriter.Null };
        string level = "42.5";

        public FieldgateTests()
        {
            device = new LocalHttpServer(request => string.Format(Status, level));
            WriteSettings(device.Url, 1);
        }

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "Fieldgate.xml"); }
        }

        static void WriteSettings(string url, double rate)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, "<FieldgateSettings RefreshRate=\"" + rate + "\"><Server Url=\"" + url
                + "status.xml\" Domain=\"FG\" Enabled=\"true\" Branch=\"main\" /></FieldgateSettings>");
        }

        DataPoint Point(string name)
        {
            return host.Read(name);
        }

        public void Dispose()
        {
            host.Dispose();
            device.Dispose();
        }

        [Fact]
        public void PolledValuesAppearAsPointsAndFollowTheDevice()
        {
            host.Load("Plugin_Fieldgate.FieldgateMain");
            Assert.True(Wait.Until(() => Point("FG:main.D1.v1_100") != null));
            Assert.Equal("FG-1", Point("FG:main.Tag").Value);
            Assert.Equal(PointQuality.GOOD, Point("FG:main.D1.tag").Quality);
            level = "17.25";
            Assert.True(Wait.Until(() => Point("FG:main.D1.v1_100").getStringValue() == "17.25"));
        }

        [Fact]
        public void UnreachableDeviceIsLoggedAndMarksItsPointsNotConnected()
        {
            host.Load("Plugin_Fieldgate.FieldgateMain");
            Assert.True(Wait.Until(() => Point("FG:main.Tag") != null));
            device.Dispose();
            Assert.True(Wait.Until(() => Point("FG:main.Tag").Quality == PointQuality.NOT_CONNECTED));
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("Fieldgate poll failed: " + device.Url));
        }

        [Fact]
        public void ConfigDialogAppliesAnEditedRefreshRateAndServer()
        {
            PluginClass plugin = host.Load("Plugin_Fieldgate.FieldgateMain");
            Assert.True(Wait.Until(() => Point("FG:main.Tag") != null));
            Form dialog = host.OpenConfig(plugin);
            host.OnMain(() => {
                dialog.Controls.Find("RefreshRate", true)[0].Text = "3";
                ListView servers = (ListView)dialog.Controls.Find("Servers", true)[0];
                ((FieldgateServerSpec)servers.Items[0].Tag).Domain = "FG2";
                ((Button)dialog.Controls.Find("OK", true)[0]).PerformClick();
            });
            Assert.True(Wait.Until(() => Point("FG2:main.Tag") != null));
            int polls = 0;
            device.Respond = request => { polls++; return string.Format(Status, level); };
            Thread.Sleep(4000);
            Assert.InRange(polls, 1, 2); // every 3 seconds now, not every second
            FieldgateSettings saved = plugin.ReadConfigFile<FieldgateSettings>(plugin.m_ConfigFile);
            Assert.Equal(3, saved.RefreshRate);
            Assert.Equal("FG2", saved.Servers.Single().Domain);
        }
    }
}
