using System.Collections.Generic;
using System.IO;
using DataHub;
using Plugin_Fieldgate;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// A plugin whose thread registers "DataHub:in" and answers each change of it by writing
    /// "DataHub:out" with the previous value, as the framework hands it over.
    /// </summary>
    public class EchoPlugin : PluginClass
    {
        public EchoPlugin()
        {
            m_PluginName = "Echo";
        }

        public override void OnActivatePlugin()
        {
            InstantiateThread(typeof(EchoThread), "in");
        }
    }

    public class EchoThread : ThreadClass
    {
        public override void Run()
        {
            base.Run();
            RegisterPoint("DataHub:" + Argument);
        }

        public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        {
            WritePoint("out", point.getIntValue() * 10 + (previous.Value == null ? 0 : 1), PointQuality.Good, 0);
            return PointChangeStatus.OK;
        }
    }

    public class FrameworkTests
    {
        [Fact]
        public void RegisteredPointChangesReachTheThreadAndItsWritesReachTheHost()
        {
            using (Host host = new Host { Out = TextWriter.Null })
            {
                host.Load(typeof(EchoPlugin).FullName);
                Assert.True(Wait.Until(() => host.Read("in") != null));
                host.Write(null, "in", 4, PointQuality.GOOD, 0);
                Assert.True(Wait.Until(() => host.Read("out")?.getIntValue() == 40));
                host.Write(null, "in", 5, PointQuality.GOOD, 0);
                Assert.True(Wait.Until(() => host.Read("out")?.getIntValue() == 50));
                Assert.Equal(PointQuality.GOOD, host.Read("DataHub:out").Quality);
            }
        }

        [Fact]
        public void PointCacheKeepsOneObjectPerNameAndRecordsReferences()
        {
            PointCache<DataPoint> cache = new PointCache<DataPoint>();
            Dictionary<string, DataPoint> references = new Dictionary<string, DataPoint>();
            DataPoint point = cache.LookupOrCreate("D:a.b", references);
            Assert.Same(point, cache.LookupOrCreate("D:a.b"));
            Assert.Same(point, references["D:a.b"]);
            Assert.Null(cache.Lookup("D:a.c"));
        }

        [Fact]
        public void PointCacheFindsAPointWhileAnotherThreadAddsNames()
        {
            PointCache<DataPoint> cache = new PointCache<DataPoint>();
            DataPoint point = cache.LookupOrCreate("D:a");
            System.Threading.Thread adder = new System.Threading.Thread(() => { for (int i = 0; i < 200000; i++) cache.LookupOrCreate("D:p" + i); });
            adder.Start();
            bool found = true;
            while (adder.IsAlive) found &= cache.Lookup("D:a") == point;
            Assert.True(found);
        }

        [Fact]
        public void PointNamesValuesAndTimesFollowTheDataHubRules()
        {
            DataPoint point = new DataPoint("Plant:Tank1.Level.Value");
            Assert.Equal(new[] { "Plant", "Tank1.Level.Value", "Value", "Level" },
                new[] { point.DomainName, point.ShortName, point.BaseName, point.ParentName });
            Assert.Equal("Plant:x", DataPointBase.qualifyName("Plant", "x"));
            Assert.Equal("Other:x", DataPointBase.qualifyName("Plant", "Other:x"));

            point.setValueFromString("42");
            Assert.IsType<int>(point.Value);
            point.setValueFromString("4.5");
            Assert.Equal(4.5, point.Value);
            point.setValueFromString("high");
            Assert.Equal("high", point.Value);
            Assert.Equal(0, point.getIntValue());
            Assert.False(point.setValueFromString("high", PointType.REAL));

            Assert.Equal(25570.5, DataPointBase.UnixTimeToWindowsTime(86400 + 43200));
            Assert.Equal(86400 + 43200, DataPointBase.WindowsTimeToUnixTime(25570.5), 6);
            point.Quality = PointQuality.NotConnected;
            Assert.Equal("Not Connected", point.getQualityString());
        }

        [Fact]
        public void SettingsFilesRoundTripAndAnUnreadableOneGivesTheDefaultAndALogLine()
        {
            using (Host host = new Host { Out = TextWriter.Null })
            {
                PluginClass plugin = host.Load(typeof(EchoPlugin).FullName);
                FieldgateSettings settings = new FieldgateSettings { RefreshRate = 7 };
                settings.Servers.Add(new FieldgateServerSpec("http://127.0.0.1/", "D"));
                Assert.True(plugin.WriteConfigFile(settings, "config/Echo.xml"));
                Assert.Equal(0, settings.CompareTo(plugin.ReadConfigFile<FieldgateSettings>("config/Echo.xml")));

                File.WriteAllText(plugin.m_InstallDir + "config/Echo.xml", "<FieldgateSettings RefreshRate=");
                Assert.Null(plugin.ReadConfigFile<FieldgateSettings>("config/Echo.xml"));
                Assert.Contains(host.Messages.ToArray(), m => m.Contains("config/Echo.xml"));
            }
        }
    }
}
