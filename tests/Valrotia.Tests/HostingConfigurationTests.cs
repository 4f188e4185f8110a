using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hosting.Common;
using Hosting.Common.Model;
using zalriNo;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The launcher configuration files: 062's JSON startup list and 047's hcap XML list.
    /// </summary>
    public class HostingConfigurationTests : IDisposable
    {
        readonly bool hadConfigFolder = Directory.Exists(ConfigurationHelper.DirectoryOfConfig);

        public HostingConfigurationTests()
        {
            Assert.False(File.Exists(ConfigurationHelper.PathOfConfigFile), "a startup configuration exists already");
            File.Delete(CAppManager.GetStartupConfigFilePath());
        }

        [Fact]
        public void StartupConfigIsWrittenReadAndMerged()
        {
            Assert.Null(ConfigurationHelper.ApplicationConfig);
            var pump = new ApplicationConfig { Path = @"C:\Apps\Pump.exe", Arguments = "-a", PipeName = "pump" };
            ConfigurationHelper.MergeConfiguration(pump);
            // Same path and arguments, ignoring case: the entry is updated in place and keeps its pipe and instance.
            ConfigurationHelper.MergeConfiguration(new ApplicationConfig { Path = @"c:\apps\PUMP.EXE", Arguments = "-A", PipeName = "other", InstanceId = 3 });
            var valve = new ApplicationConfig { Path = @"C:\Apps\Valve.exe" };
            ConfigurationHelper.MergeConfiguration(valve);

            Assert.Equal(new StartupConfig(new[] { pump, valve }), ConfigurationHelper.ApplicationConfig);
        }

        [Fact]
        public void StartupConfigsHoldingTheSameApplicationsInAnotherOrderAreEqual()
        {
            // The pipe names sort these two one way, the arguments the other way.
            var a = new ApplicationConfig { PipeName = "a", Arguments = "b" };
            var b = new ApplicationConfig { PipeName = "b", Arguments = "a" };
            Assert.Equal(new StartupConfig(new[] { a, b }), new StartupConfig(new[] { b, a }));
        }

        [Fact]
        public void AStartupConfigReadBackIsFoundInAHashSetOfTheOneWritten()
        {
            var written = new StartupConfig(new[] { new ApplicationConfig { Path = @"C:\Apps\Pump.exe", PipeName = "pump" } });
            ConfigurationHelper.WriteConfiguration(written);
            Assert.Contains(ConfigurationHelper.ApplicationConfig, new HashSet<StartupConfig> { written });
        }

        [Fact]
        public void HcapApplicationsAreWrittenReadMergedAndRemoved()
        {
            CAppManager.WriteNodeConfigToXml(new AppNode { PipeName = "Pump", Path = "pump.exe", KeepAliveTimeout = 30 });
            CAppManager.WriteNodeConfigToXml(new AppNode { PipeName = "Valve", Path = "valve.exe" });
            // The pipe name matches ignoring case, so this replaces the first entry.
            CAppManager.WriteNodeConfigToXml(new AppNode { PipeName = "PUMP", Path = "pump2.exe", Argument = "-x", KeepAliveMethod = 2, Enable = false });
            CAppManager.RemoveNodeConfigFromXml("Valve");

            List<AppNode> nodes = null;
            CAppManager.LoadNodeConfigFromXml(CAppManager.GetStartupConfigFilePath(), ref nodes);

            AppNode node = Assert.Single(nodes);
            Assert.Equal(new object[] { "PUMP", "pump2.exe", "-x", 0u, 2u, false },
                new object[] { node.PipeName, node.Path, node.Argument, node.KeepAliveTimeout, node.KeepAliveMethod, node.Enable });
        }

        [Fact]
        public void HcapFileStaysFreeAfterAWriteThatFailsOnABadNumber()
        {
            string path = CAppManager.GetStartupConfigFilePath();
            File.WriteAllText(path, "<hcapConfiguration><application pipeName=\"Pump\"><keepAliveTimeout>soon</keepAliveTimeout></application></hcapConfiguration>");
            Assert.Throws<FormatException>(() => CAppManager.WriteNodeConfigToXml(new AppNode { PipeName = "Valve" }));

            File.WriteAllText(path, "<hcapConfiguration />");
            Assert.True(CAppManager.WriteNodeConfigToXml(new AppNode { PipeName = "Valve" }));
        }

        public void Dispose()
        {
            File.Delete(ConfigurationHelper.PathOfConfigFile);
            if (!hadConfigFolder && Directory.Exists(ConfigurationHelper.DirectoryOfConfig))
                Directory.Delete(ConfigurationHelper.DirectoryOfConfig);
            File.Delete(CAppManager.GetStartupConfigFilePath());
        }
    }
}
