using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using DataHub;
using DataHubUpdater;
using Plugin_AutoUpdate;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The AutoUpdate plugin ("Application") started by the host stand-in, against an update-server
    /// stand-in on 127.0.0.1 that answers in the plugin's RSA/PKCS1 key exchange and a licence-server
    /// stand-in that refuses every request.
    /// </summary>
    public class AutoUpdateTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly RSA serverKey = RSA.Create();
        readonly LocalHttpServer updateServer;
        readonly List<HttpListenerRequest> messages = new List<HttpListenerRequest>();
        readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
        readonly Manifest manifest = new Manifest();

        static string ConfigDir
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config"); }
        }

        static string KeyFile
        {
            get { return Path.Combine(ConfigDir, "Secrets", "UpdateServer.public.xml"); }
        }

        /// <summary>
        /// Where the plugin stages updates and keeps backups: beside the running program.
        /// </summary>
        static string ProgramDir(string folder)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
        }

        public AutoUpdateTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(KeyFile));
            File.WriteAllText(KeyFile, serverKey.ToXmlString(false));
            updateServer = new LocalHttpServer(UpdateServer);
        }

        public void Dispose()
        {
            host.Dispose();
            updateServer.Dispose();
            File.Delete(KeyFile);
            File.Delete(Path.Combine(ConfigDir, "Application.xml"));
            foreach (string folder in new[] { "updates", "backup" }) {
                if (Directory.Exists(ProgramDir(folder)))
                    Directory.Delete(ProgramDir(folder), true);
            }
        }

        /// <summary>
        /// The update server: it takes the session key from X-Encryption-Key with its private key
        /// and answers the manifest and files encrypted with it; messages are kept.
        /// </summary>
        string UpdateServer(HttpListenerRequest request)
        {
            if (request.Url.AbsolutePath == "/message") {
                lock (messages)
                    messages.Add(request);
                return "";
            }
            byte[] combined = Convert.FromBase64String(request.Headers["X-Encryption-Key"]);
            SymmetricAlgorithm session = SymmetricAlgorithm.Create();
            int keyLength = serverKey.KeySize / 8;
            session.Key = new RSAPKCS1KeyExchangeDeformatter(serverKey).DecryptKeyExchange(combined.Take(keyLength).ToArray());
            session.IV = combined.Skip(keyLength).Take(session.IV.Length).ToArray();
            byte[] body;
            if (request.Url.AbsolutePath == "/manifest") {
                StringWriter xml = new StringWriter();
                new XmlSerializer(typeof(Manifest)).Serialize(xml, manifest);
                body = Encoding.UTF8.GetBytes(xml.ToString());
            }
            else {
                body = served[request.QueryString["file"]];
            }
            return Convert.ToBase64String(session.CreateEncryptor().TransformFinalBlock(body, 0, body.Length));
        }

        /// <summary>
        /// Serves the content under the name, listed in the manifest with the checksum of what the
        /// manifest expects.
        /// </summary>
        void Serve(string name, string expected, string content)
        {
            manifest.ManifestEntries.Add(Entry(name, expected));
            served[name] = Encoding.UTF8.GetBytes(content);
        }

        static ManifestEntry Entry(string name, string content)
        {
            byte[] data = Encoding.UTF8.GetBytes(content);
            return new ManifestEntry { Name = name, Length = data.Length, Checksum = Convert.ToBase64String(MD5.Create().ComputeHash(data)) };
        }

        string[] Messages(string type)
        {
            lock (messages)
                return messages.Where(m => m.QueryString["type"] == type).Select(m => m.QueryString["message"]).ToArray();
        }

        string[] Logged()
        {
            lock (host.Messages)
                return host.Messages.ToArray();
        }

        AutoUpdateMain Load()
        {
            return (AutoUpdateMain)host.Load("Plugin_AutoUpdate.AutoUpdateMain");
        }

        /// <summary>
        /// The update server's command to the plugin: "(command baseUrl clientUID)".
        /// </summary>
        string Command(string command)
        {
            return host.Command(new[] { command, updateServer.Url.TrimEnd('/'), "client-7" });
        }

        [Fact]
        public void UpdateProgramStagesTheManifestsFiles()
        {
            Load();
            Serve("autoupdate/new.txt", "new program file", "new program file");
            Assert.StartsWith("0\"0\"", Command("UpdateProgram"));
            Assert.True(Wait.Until(() => Messages("status").Length > 0));
            Assert.Equal("new program file", File.ReadAllText(Path.Combine(ProgramDir("updates"), "autoupdate", "new.txt")));
        }

        [Fact]
        public void UpdateProgramRefusesAFileWhoseChecksumDiffers()
        {
            Load();
            Serve("autoupdate/good.txt", "good", "good");
            Serve("autoupdate/bad.txt", "expected", "tampered");
            Command("UpdateProgram");
            Assert.True(Wait.Until(() => Messages("status").Length > 0));
            Assert.Equal("Error during copy: Checksum differs from the manifest: autoupdate/bad.txt", Messages("status").Single());
            Assert.False(Directory.Exists(ProgramDir("updates")));
        }

        [Fact]
        public void GetLicensesReportsTheHostsLicences()
        {
            Load();
            Command("GetLicenses");
            Assert.True(Wait.Until(() => Messages("license").Length > 0));
            LicenseData report = (LicenseData)new XmlSerializer(typeof(LicenseData)).Deserialize(new StringReader(Messages("license").Single()));
            Assert.Empty(report.Licenses);
        }

        [Fact]
        public void ALicenceFetchIsRefusedByTheLicenceServer()
        {
            List<string> requests = new List<string>();
            using (LocalHttpServer licenceServer = new LocalHttpServer(request => {
                lock (requests)
                    requests.Add(request.Url.AbsolutePath + " " + request.QueryString["licensetype"]);
                return "{\"success\":false,\"message\":\"refused\"}";
            }))
            {
                AutoUpdateMain plugin = Load();
                AutoUpdateConfig config = plugin.Config.Copy();
                config.LicenseServerUrl = licenceServer.Url.TrimEnd('/');
                config.AccountName = "plant";
                config.LicenseRequests.Add(new LicenseRequest { LicenseType = "MQC", Policy = "node", Count = 1 });
                plugin.ApplyConfiguration(config);
                host.OnMain(() => plugin.AcquireNewLicenses());
                Assert.True(Wait.Until(() => Logged().Any(m => m.EndsWith("Failed to acquire new licenses. Total=1, GenerateFailed=1"))));
                Assert.Contains(Logged(), m => m.EndsWith("License update: Error while acquiring license: MQC: refused"));
                Assert.Equal(new[] { "/api/generate MQC" }, requests);
                Assert.Empty(host.Licenses.Keys);
            }
        }

        [Fact]
        public void TheConfigPanelsSettingsAreSavedAndReadBack()
        {
            AutoUpdateMain plugin = Load();
            AutoUpdateConfig config = plugin.Config.Copy();
            config.ServerUrl = "http://127.0.0.1:9/update";
            config.LicenseServerUrl = "http://127.0.0.1:9/licence";
            config.AccountName = "plant";
            config.InstallBranch = "Beta";
            config.EnableRemoteUpdates = false;
            config.LicensePublicKeyFile = Path.Combine(plugin.m_ConfigDir, "Secrets", "other.xml");
            config.LicenseRequests.Add(new LicenseRequest { LicenseType = "MQC", Policy = "node", Count = 2 });
            LicenseState mqtt = config.LicenseStates.First(state => state.LicenseCode == "MQC");
            mqtt.IsEnabled = !mqtt.IsEnabled;
            plugin.ApplyConfiguration(config);
            AutoUpdateConfig saved = plugin.ReadConfigFile<AutoUpdateConfig>(plugin.m_ConfigFile);
            Assert.Equal("{config}" + Path.Combine("Secrets", "other.xml"), saved.LicensePublicKeyFile);
            Assert.Equal(new object[] { config.ServerUrl, config.LicenseServerUrl, "plant", "Beta", false },
                new object[] { saved.ServerUrl, saved.LicenseServerUrl, saved.AccountName, saved.InstallBranch, saved.EnableRemoteUpdates });
            Assert.Equal(config.LicenseStates.Select(state => state.LicenseCode + "=" + state.IsEnabled), saved.LicenseStates.Select(state => state.LicenseCode + "=" + state.IsEnabled));
            Assert.Equal(config.LicenseRequests, saved.LicenseRequests);
        }

        [Fact]
        public void AManifestEntryNeedsUpdateUnlessItsFileHasItsChecksum()
        {
            string dir = Path.Combine(Path.GetTempPath(), "manifest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "abc");
            string message;
            Assert.False(Entry("a.txt", "abc").CheckForChange(dir, out message));
            Assert.True(Entry("a.txt", "abd").CheckForChange(dir, out message));
            Assert.True(Entry("missing.txt", "abc").CheckForChange(dir, out message));
            Assert.False(Entry("../a.txt", "abc").CheckForChange(dir, out message));
            Assert.StartsWith("file compare: ../a.txt is not inside", message);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ALicenceStringIsParsedIntoItsFields()
        {
            string attributes = Convert.ToBase64String(Encoding.UTF8.GetBytes("((azure 1) (seats 5))"));
            DataHubLicense license = new DataHubLicense { LicenseKey = "DH:MQC:17:node:2:31-12-2030:" + attributes + ":x:SIGNATURE\n" };
            Assert.True(license.IsValid);
            Assert.Equal(new object[] { "MQC", 17, "node", 2, new DateTime(2030, 12, 31, 0, 0, 0, DateTimeKind.Utc), "azure", "5" },
                new object[] { license.Product, license.LicenseNumber, license.Policy, license.Count, license.ExpiryDate, license.Platform, license.GetAttribute("SEATS") });
            DataHubLicense noExpiry = new DataHubLicense { LicenseKey = "DH:MQC:17:node:2:0-0-0::x:SIGNATURE" };
            Assert.True(noExpiry.IsValid);
            Assert.Null(noExpiry.ExpiryDate);
            Assert.False(new DataHubLicense { LicenseKey = "DH:MQC:17:node:2:31-12-2030:x:SIGNATURE" }.IsValid);
            Assert.False(new DataHubLicense { LicenseKey = "DH:MQC:seventeen:node:2:31-12-2030::x:SIGNATURE" }.IsValid);
        }
    }
}
