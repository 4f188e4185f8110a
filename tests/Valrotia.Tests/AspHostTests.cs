using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using DataHub;
using ElFinder;
using Plugin_AspHost;
using Valrotia.DataHub.Plugin;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// A page that answers its form field "a" and the number of uploaded files.
    /// </summary>
    public class FormEchoThread : AspHostThread
    {
        protected override void Process(AspHostRequest request)
        {
            DecodeMultipartBody();
            Send("HTTP/1.1 200 OK\r\n\r\n" + request.QueryParams["a"] + ";" + request.Files.Count);
        }
    }

    /// <summary>
    /// The ASP host (031) and the web-app download manager (045) behind the host stand-in's web
    /// server on 127.0.0.1.
    /// </summary>
    public class AspHostTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly string folder = Path.Combine(Path.GetTempPath(), "asphost-" + Guid.NewGuid().ToString("N"));
        readonly string root;
        readonly PluginClass aspHost;

        public AspHostTests()
        {
            root = Path.Combine(folder, "html");
            Directory.CreateDirectory(Path.Combine(root, "webapp", "app1", "img"));
            File.WriteAllText(Path.Combine(root, "page.asp"), "<h1><%= title %></h1>");
            File.WriteAllText(Path.Combine(folder, "outside.asp"), "secret");
            File.WriteAllText(Path.Combine(root, "webapp", "app1", "a.txt"), "hello");
            File.WriteAllBytes(Path.Combine(root, "webapp", "app1", "img", "b.png"), new byte[] { 1, 2, 3 });
            File.Delete(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "AspHost.xml"));

            int port = MqttPeer.FreePort();
            host.WebRoot = root;
            host.WebPort = port;
            aspHost = host.Load("Plugin_AspHost.AspHostMain");
            host.Load("Plugin_WebAppDownloadManager.WebAppDownloadManagerMain");
            host.AllLoaded();
        }

        public void Dispose()
        {
            host.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The whole answer to one request (the handlers close the connection when done).
        /// </summary>
        string Http(string method, string target, string headers = "", byte[] body = null)
        {
            return Http(host, method, target, headers, body);
        }

        internal static string Http(Host host, string method, string target, string headers = "", byte[] body = null)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", host.WebPort))
            {
                NetworkStream stream = client.GetStream();
                byte[] head = Encoding.UTF8.GetBytes(method + " " + target + " HTTP/1.1\r\nHost: 127.0.0.1:" + host.WebPort + "\r\n" + headers
                    + "Content-Length: " + (body == null ? 0 : body.Length) + "\r\n\r\n");
                stream.Write(head, 0, head.Length);
                if (body != null)
                    stream.Write(body, 0, body.Length);
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        static string Body(string response)
        {
            return response.Substring(response.IndexOf("\r\n\r\n") + 4);
        }

        [Fact]
        public void AspPageGoesToTheHubAsGammaWithTheRequestsVariables()
        {
            string response = Http("GET", "/page.asp?a=1%202&a=3&=x&b=c=d", "X-Test: p%20q\r\n");

            Assert.StartsWith("HTTP/1.1 200 OK", response);
            Assert.Contains("Content-Type: text/html", response);
            string gamma = host.Messages.Last(m => m.StartsWith("gamma: "));
            Assert.Contains("writec(_fptr, \"<h1>\");\nwritec(_fptr,  title );\nwritec(_fptr, \"</h1>\");", gamma);
            // Headers stay as sent; query values are decoded, repeated names joined, a nameless one dropped.
            Assert.Contains("local X\\-Test = \"p%20q\";", gamma);
            Assert.Contains("local _vars = [[\"a\", \"1 2,3\"], [\"b\", \"c=d\"]];", gamma);
        }

        [Fact]
        public void WebAppManagerSendsAFileAndAManifestWhoseMd5sMatchTheFiles()
        {
            Assert.Equal("hello", Body(Http("GET", "/webapp/app1/a.txt")));

            XDocument manifest = XDocument.Parse(Body(Http("GET", "/webapp/app1/manifest")));
            var files = manifest.Root.Elements("Files").ToList();
            Assert.Equal(new[] { "a.txt", "img/b.png" }, files.Select(f => f.Element("RelativeUrl").Value).OrderBy(u => u));
            using (MD5 md5 = MD5.Create())
            {
                foreach (XElement file in files) {
                    byte[] content = File.ReadAllBytes(Path.Combine(root, "webapp", "app1", file.Element("RelativeUrl").Value));
                    Assert.Equal(string.Concat(md5.ComputeHash(content).Select(b => b.ToString("x2"))), file.Element("CheckSum").Value);
                    Assert.Equal(content.Length.ToString(), file.Element("ByteLength").Value);
                }
            }
        }

        [Fact]
        public void PathsThatClimbOutOfTheirRootAreRefused()
        {
            string webapp = Http("GET", "/webapp/../page.asp");
            Assert.StartsWith("HTTP/1.1 500 Requested file is not in the webapp path", webapp);
            Assert.StartsWith("HTTP/1.1 404", Http("GET", "/../outside.asp"));
            Assert.DoesNotContain(host.Messages, m => m.Contains("secret"));

            LormelinDriver driver = new LormelinDriver(null);
            driver.AddRoot(new Root(new DirectoryInfo(Path.Combine(root, "webapp")), "/webapp/"));
            Assert.Equal("a.txt", driver.ParsePath("v0_" + ElFinder.Helper.EncodePath("app1/a.txt")).File.Name);
            Assert.Throws<UnauthorizedAccessException>(() => driver.ParsePath("v0_" + ElFinder.Helper.EncodePath("../page.asp")));
        }

        [Fact]
        public void ElfinderNeitherListsNorStoresWithoutTheSecurityManagersSession()
        {
            const string boundary = "b0undary";
            byte[] upload = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"cmd\"\r\n\r\nupload\r\n--" + boundary
                + "\r\nContent-Disposition: form-data; name=\"upload[]\"; filename=\"new.html\"\r\nContent-Type: text/html\r\n\r\n<p>new</p>\r\n--" + boundary + "--\r\n");

            string open = Http("GET", "/filesystem/elfinder?cmd=open&init=1");
            string stored = Http("POST", "/filesystem/elfinder?target=v0_", "Content-Type: multipart/form-data; boundary=" + boundary + "\r\n", upload);

            Assert.DoesNotContain("page.asp", open);
            Assert.DoesNotContain("added", stored);
            Assert.Empty(Directory.GetFiles(folder, "new.html", SearchOption.AllDirectories));
        }

        [Fact]
        public void UrlAddedInTheConfigPanelServesItsCompiledCSharpHandler()
        {
            string source = Path.Combine(folder, "Echo.cs");
            File.WriteAllText(source, "public class EchoFields : Plugin_AspHost.AspHostThread {\n"
                + "  protected override void Process(Plugin_AspHost.AspHostRequest request) {\n"
                + "    DecodeMultipartBody();\n"
                + "    var text = new System.Text.StringBuilder(\"HTTP/1.1 200 OK\\r\\n\\r\\n\");\n"
                + "    foreach (var pair in request.QueryParams) if (pair.Key != \"__multipart_body\") text.Append(pair.Key + \"=\" + pair.Value + \";\");\n"
                + "    Send(text.ToString());\n  }\n}\n");
            Form dialog = host.OpenConfig(aspHost);
            host.OnMain(() => dialog.BeginInvoke((Action)(() => ((Button)dialog.Controls.Find("BAdd", true)[0]).PerformClick())));
            UrlEditor editor = null;
            Assert.True(Wait.Until(() => (editor = host.OnMain(() => Application.OpenForms.OfType<UrlEditor>().FirstOrDefault())) != null));
            host.OnMain(() => {
                editor.Controls.Find("TBUrl", true)[0].Text = "/echo";
                editor.Controls.Find("TBFilename", true)[0].Text = source;
                ((Button)editor.Controls.Find("BOK", true)[0]).PerformClick();
            });
            // The panel lists the new URL once the editor's ShowDialog has returned to BAdd_Click.
            Assert.True(Wait.Until(() => host.OnMain(() => ((ListView)dialog.Controls.Find("LUrls", true)[0]).Items.Cast<ListViewItem>().Any(i => i.Text == "/echo"))));
            host.OnMain(() => ((Button)dialog.Controls.Find("OK", true)[0]).PerformClick());

            const string boundary = "xyz";
            byte[] form = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"a\"\r\n\r\n1\r\n--" + boundary
                + "\r\nContent-Disposition: form-data; name=\"f\"; filename=\"f.bin\"\r\nContent-Type: application/octet-stream\r\n\r\nxx\r\n--" + boundary + "--\r\n");
            // The applied configuration reaches the plugin thread on its own time.
            string body = null;
            Wait.Until(() => (body = Body(Http("POST", "/echo?q=2", "Content-Type: multipart/form-data; boundary=" + boundary + "\r\n", form))) != "Not found");

            // The form's text field joins the query; the file part does not.
            Assert.Equal("q=2;a=1;", body);
        }

        [Fact]
        public void ForwardedForNamesTheClientOnlyWhenTheProxyIsOnThisMachine()
        {
            // A client at 192.0.2.7 comes through its office's proxy, which names the browser
            // behind it; the hub knows nothing of that proxy, so the session address is 192.0.2.7.
            AspHostRequest office = new AspHostRequest();
            office.HttpParams["REMOTE_ADDR"] = "192.0.2.7";
            office.HttpParams["X-Forwarded-For"] = "10.1.1.1";
            // A proxy on this machine names the client it took the request from.
            AspHostRequest local = new AspHostRequest();
            local.HttpParams["REMOTE_ADDR"] = "127.0.0.1";
            local.HttpParams["X-Forwarded-For"] = "192.0.2.7";

            Assert.Equal("192.0.2.7", Valrotia.DataHub.Security.HttpHelper.GetClientIpAddress(office));
            Assert.Equal("192.0.2.7", Valrotia.DataHub.Security.HttpHelper.GetClientIpAddress(local));
        }

        [Fact]
        public void FormWithARepeatedFieldAndFileNameIsDecoded()
        {
            host.Command(new[] { "declareasp", "/formecho", "", typeof(FormEchoThread).FullName, "t", "t" });
            string part = "--b\r\nContent-Disposition: form-data; name=\"{0}\"{1}\r\n\r\n{2}\r\n";
            byte[] form = Encoding.UTF8.GetBytes(string.Format(part, "a", "", "1") + string.Format(part, "a", "", "2")
                + string.Format(part, "f", "; filename=\"x.txt\"", "x") + string.Format(part, "g", "; filename=\"x.txt\"", "y") + "--b--\r\n");

            string response = Http("POST", "/formecho?a=0", "Content-Type: multipart/form-data; boundary=b\r\n", form);

            Assert.EndsWith("\r\n\r\n2;1", response);
        }

        [DllImport("__Internal")]
        static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);
        [DllImport("libssl.so.3")]
        static extern IntPtr TLS_client_method();
        [DllImport("libssl.so.3")]
        static extern IntPtr SSL_CTX_new(IntPtr method);
        [DllImport("libssl.so.3")]
        static extern IntPtr SSL_new(IntPtr ctx);
        [DllImport("libssl.so.3")]
        static extern int SSL_set_fd(IntPtr ssl, int fd);
        [DllImport("libssl.so.3")]
        static extern void SSL_set_connect_state(IntPtr ssl);

        /// <summary>
        /// A TLS session handed over as the web server hands it, whose peer drops the connection.
        /// </summary>
        [Fact]
        public void SslReadAndWriteOnAConnectionThePeerDroppedThrow()
        {
            mono_dllmap_insert(IntPtr.Zero, "libssl-1_1", null, "libssl.so.3", null);
            mono_dllmap_insert(IntPtr.Zero, "libcrypto-1_1", null, "libcrypto.so.3", null);
            // Write's call to WSAGetLastError, whose result it drops, finds no ws2_32 here.
            mono_dllmap_insert(IntPtr.Zero, "ws2_32.dll", "WSAGetLastError", "libc.so.6", "getpid");
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                socket.Connect(listener.LocalEndpoint);
                listener.AcceptSocket().Close();
                listener.Stop();
                IntPtr ssl = SSL_new(SSL_CTX_new(TLS_client_method()));
                SSL_set_fd(ssl, socket.Handle.ToInt32());
                SSL_set_connect_state(ssl);
                using (OpenSslStream stream = new OpenSslStream(socket, ssl))
                {
                    Assert.Throws<IOException>(() => stream.Read(new byte[10], 0, 10));
                    Assert.Throws<IOException>(() => stream.Write(new byte[10], 0, 10));
                }
            }
        }
    }
}
