using System.IO;
using System.Xml.Serialization;
using WebApplicationManager;
using Xunit;

namespace Valrotia.Tests
{
    using ConfigurationSet = WebApplicationManager.ConfigurationSet;

    /// <summary>
    /// 042's host and group configuration saved and read back as XML.
    /// </summary>
    public class WebApplicationManagerTests
    {
        [Fact]
        public void ConfigurationSetSavesAndReadsBackAsXml()
        {
            var host = new ConnectionConfiguration().SetDefaults();
            host.SourceUrl = "https://plant:8443/webapp/webview";
            host.SecureProcessor = new SecureFileValidation.SecureFileProcessor();
            host.SecureProcessor.AddAuthorizedThumbprint("^AB12$", "^Controls\\.dll$", ".+");
            var group = new ConfigurationGroup { Name = "Site A", TargetFolder = "sites" };
            group.Add(host);
            var set = new ConfigurationSet();
            set.Add(group);
            set.Add(new ConnectionConfiguration("Copy", host));

            var serializer = new XmlSerializer(typeof(ConfigurationSet));
            var xml = new StringWriter();
            serializer.Serialize(xml, set);
            var read = (ConfigurationSet)serializer.Deserialize(new StringReader(xml.ToString()));

            var readGroup = Assert.IsType<ConfigurationGroup>(read.Children[0]);
            var readHost = Assert.IsType<ConnectionConfiguration>(Assert.Single(readGroup.Children));
            Assert.Equal(new object[] { "Site A", "sites", false }, new object[] { readGroup.Name, readGroup.TargetFolder, readGroup.IsHost });
            Assert.Equal(new object[] { "New Host", "plant:8443", "DataHubWebView.exe", true },
                new object[] { readHost.Name, readHost.HostName, readHost.TargetExecutable, readHost.IsHost });
            Assert.True(readHost.SecureProcessor.HaveAuthorizedThumbprint("AB12", "Controls.dll", "FF00"));
            Assert.False(readHost.SecureProcessor.HaveAuthorizedThumbprint("AB12", "Other.dll", "FF00"));
            var copy = Assert.IsType<ConnectionConfiguration>(read.Children[1]);
            Assert.Equal(new object[] { "Copy", host.SourceUrl }, new object[] { copy.Name, copy.SourceUrl });
        }
    }
}
