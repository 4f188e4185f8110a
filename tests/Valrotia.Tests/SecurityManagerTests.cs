using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using DataHub;
using Xunit;
using SecurityMain = Valrotia.DataHub.Security.SecurityMain;

namespace Valrotia.Tests
{
    /// <summary>
    /// The security manager plugin (041) with the ASP host (031) behind the host stand-in's web
    /// server on 127.0.0.1, on a fresh security database (config/Security.db) and a web root with
    /// a page and a control; its content manager (032) runs over that web root.
    /// </summary>
    public class SecurityManagerTests : IDisposable
    {
        readonly Host host = new Host { Out = Console.Out };
        readonly string root = Path.Combine(Path.GetTempPath(), "security-" + Guid.NewGuid().ToString("N"));
        readonly SecurityMain security;

        public SecurityManagerTests()
        {
            string config = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config");
            File.Delete(Path.Combine(config, "Security.db"));
            File.Delete(Path.Combine(config, "AspHost.xml"));
            Directory.CreateDirectory(Path.Combine(root, "Content", "Common", "Pages"));
            Directory.CreateDirectory(Path.Combine(root, "Content", "Common", "Controls"));
            File.WriteAllText(Path.Combine(root, "Content", "Common", "Pages", "Main.xml"), Page("Main"));
            File.WriteAllText(Path.Combine(root, "Content", "Common", "Controls", "Gauge.xml"),
                "<c:EditableObjectConfig xmlns:c=\"urn:c\" ControlID=\"Gauge1\" ControlName=\"Gauge\" Category=\"Meters\" ControlFileName=\"Gauge.xaml\">"
                + "<c:EditableObjectConfig.PlatformSupport><c:EditableObjectConfigPlatform Platform=\"HTML5\" IsSupported=\"True\" /></c:EditableObjectConfig.PlatformSupport></c:EditableObjectConfig>");

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            host.Settings["IsAspHostRunning"] = true;
            host.WebRoot = root;
            host.WebPort = port;
            host.Load("Plugin_AspHost.AspHostMain");
            security = (SecurityMain)host.Load("Valrotia.DataHub.Security.SecurityMain");
            host.AllLoaded();
            // The database worker has built the tables, users and groups, and the content
            // manager has cached the web root.
            Assert.True(Wait.Until(() => security.ConfigThread == null && host.Command(new[] { "IsContentManagerReady" }) == "(IsContentManagerReady 1)", 30));
        }

        public void Dispose()
        {
            host.Dispose();
            Directory.Delete(root, true);
        }

        static string Page(string name)
        {
            return "<c:InterfaceLayout xmlns:c=\"urn:c\" PageName=\"" + name + "\" Owner=\"admin\" />";
        }

        string Http(string target, string headers = "")
        {
            using (TcpClient client = new TcpClient("127.0.0.1", host.WebPort))
            {
                NetworkStream stream = client.GetStream();
                byte[] head = Encoding.UTF8.GetBytes("GET " + target + " HTTP/1.1\r\nHost: 127.0.0.1\r\n" + headers + "Content-Length: 0\r\n\r\n");
                stream.Write(head, 0, head.Length);
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        /// <summary>
        /// Logs in over /Session (the request comes as over TLS, X-SSL) and gives the answer.
        /// </summary>
        string Login(string user, string password)
        {
            return Http("/Session/createsessionusingcredentials.dhreq?user=" + user + "&password=" + password, "X-SSL: 1\r\n");
        }

        static string SessionId(string response)
        {
            return Regex.Match(response, "<SessionId>([^<]+)</SessionId>").Groups[1].Value;
        }

        [Fact]
        public void UserLogsInOverSessionAndAWrongPasswordIsRefused()
        {
            string login = Login("admin", "admin");
            Assert.True(login.StartsWith("HTTP/1.1 200"), login + string.Join(",", host.SpecialUrls));
            string sid = SessionId(login);
            Assert.True(sid.Length > 0, login);
            Assert.Equal("(AuthGetPermission \"" + sid + "\" \"\" Connect 1)", host.Command(new[] { "AuthGetPermission", sid, "", "Connect" }));

            string refused = Login("admin", "wrong");
            Assert.DoesNotContain("<SessionId>", refused);
            Assert.Contains("Invalid credentials.", refused);
        }
    }
}
namespace Valrotia.Tests
{
    public class TmpProbe
    {
        [Xunit.Fact]
        public void Probe()
        {
            var t = System.Type.GetType("Valrotia.DataHub.Security.SessionRequestThread, Valrotia");
            System.Console.WriteLine(t);
            try { System.Activator.CreateInstance(t); } catch (System.Exception e) { System.Console.WriteLine(e); }
        }
    }
}
