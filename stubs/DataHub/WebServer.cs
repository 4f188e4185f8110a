// Stand-in for the hub's own web server: plain HTTP on 127.0.0.1 (no TLS). It keeps the special
// urls that plugins declare (WebAddSpecialUrl, WebRemoveSpecialUrl) and hands each request for one
// of them, with its socket, to the plugin command dotnetasp, as the native server does:
// (dotnetasp socket ssl_ptr httparams queryparams funcname). Any other path answers 404. The
// socket goes over as its handle; the ASP host's Winsock calls that turn a handle into a socket
// and close it (Plugin_AspHost.SocketHelper) are answered here from the handles handed over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using HarmonyLib;
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        WebServer web;
        string webRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "html");

        /// <summary>
        /// The special urls declared to the web server, in order.
        /// </summary>
        public readonly List<string> SpecialUrls = new List<string>();

        /// <summary>
        /// The web server's port on 127.0.0.1, 0 (the default) for none.
        /// </summary>
        public int WebPort
        {
            get { return web == null ? 0 : web.Port; }
            set
            {
                web?.Dispose();
                web = value > 0 ? new WebServer(this, value) : null;
                if (web != null)
                    WebRoot = webRoot;
            }
        }

        /// <summary>
        /// The web server's document root, given to the plugins as the status point Root of the
        /// web server branch, also under the name the project's literals give it
        /// (KnownDataPoints.WebServerRoot), which the content manager registers.
        /// </summary>
        public string WebRoot
        {
            get { return webRoot; }
            set
            {
                webRoot = value;
                Write(null, PluginClass.BRANCH_WEBSERVER + ".Root", value, PointQuality.GOOD, 0);
                Write(null, Valrotia.DataHub.Configuration.Literals.KnownDataPoints.WebServerRoot, value, PointQuality.GOOD, 0);
            }
        }

        public bool HasCommand(string name)
        {
            return commands.ContainsKey(name);
        }

        /// <summary>
        /// The web server's own commands; null for any other.
        /// </summary>
        string WebCommand(string[] argv)
        {
            if (argv.Length != 2 || (argv[0] != "WebAddSpecialUrl" && argv[0] != "WebRemoveSpecialUrl"))
                return null;
            lock (SpecialUrls)
            {
                if (argv[0] == "WebRemoveSpecialUrl")
                    SpecialUrls.RemoveAll(url => argv[1] == "*" || url == argv[1]);
                else if (!SpecialUrls.Contains(argv[1]))
                    SpecialUrls.Add(argv[1]);
            }
            return "(success)";
        }

        /// <summary>
        /// The special url that serves the path: a path or its parent, or "*.ext" for a file
        /// type; null for none.
        /// </summary>
        public string SpecialUrlFor(string path)
        {
            lock (SpecialUrls)
            {
                return SpecialUrls.LastOrDefault(url => url.StartsWith("*") ? path.EndsWith(url.Substring(1), StringComparison.OrdinalIgnoreCase)
                    : path == url || path.StartsWith(url.TrimEnd('/') + "/"));
            }
        }
    }

    /// <summary>
    /// Accepts the web clients and hands their requests over.
    /// </summary>
    public class WebServer : IDisposable
    {
        static readonly Dictionary<long, Socket> HandedOver = new Dictionary<long, Socket>();

        public readonly int Port;
        readonly Host host;
        readonly TcpListener tcp;

        static WebServer()
        {
            Type helper = typeof(Plugin_AspHost.AspHostThread).Assembly.GetType("Plugin_AspHost.SocketHelper");
            Harmony harmony = new Harmony("DataHub.WebServer");
            harmony.Patch(helper.GetMethod("ConvertSocket"), prefix: new HarmonyMethod(typeof(WebServer).GetMethod(nameof(ConvertSocket), BindingFlags.NonPublic | BindingFlags.Static)));
            harmony.Patch(helper.GetMethod("CloseSocket"), prefix: new HarmonyMethod(typeof(WebServer).GetMethod(nameof(CloseSocket), BindingFlags.NonPublic | BindingFlags.Static)));
        }

        static bool ConvertSocket(IntPtr winsockSocket, ref Socket __result)
        {
            lock (HandedOver)
            {
                HandedOver.TryGetValue(winsockSocket.ToInt64(), out __result);
            }
            return false;
        }

        static bool CloseSocket(IntPtr winsockSocket)
        {
            Socket socket;
            lock (HandedOver)
            {
                if (HandedOver.TryGetValue(winsockSocket.ToInt64(), out socket))
                    HandedOver.Remove(winsockSocket.ToInt64());
            }
            socket?.Close();
            return false;
        }

        public WebServer(Host host, int port)
        {
            this.host = host;
            Port = port;
            tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            tcp.Start();
            new Thread(Accept) { IsBackground = true, Name = "web server " + port }.Start();
        }

        void Accept()
        {
            try
            {
                while (true) {
                    Socket client = tcp.AcceptSocket();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "web request" }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // Stopped before the first accept.
            }
        }

        /// <summary>
        /// Reads the request (head, then a body of Content-Length) and hands it over.
        /// </summary>
        void Serve(Socket client)
        {
            try
            {
                byte[] raw = new byte[0];
                int headEnd;
                byte[] buffer = new byte[65536];
                while ((headEnd = IndexOf(raw, "\r\n\r\n")) < 0) {
                    int n = client.Receive(buffer);
                    if (n <= 0)
                        throw new IOException("closed");
                    raw = raw.Concat(buffer.Take(n)).ToArray();
                }
                string[] head = Encoding.UTF8.GetString(raw, 0, headEnd).Split(new[] { "\r\n" }, StringSplitOptions.None);
                List<KeyValuePair<string, string>> headers = head.Skip(1).Where(h => h.Contains(":"))
                    .Select(h => new KeyValuePair<string, string>(h.Substring(0, h.IndexOf(':')).Trim(), h.Substring(h.IndexOf(':') + 1).Trim())).ToList();
                string length = headers.Where(h => h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault();
                while (raw.Length < headEnd + 4 + (length == null ? 0 : int.Parse(length))) {
                    int n = client.Receive(buffer);
                    if (n <= 0)
                        throw new IOException("closed");
                    raw = raw.Concat(buffer.Take(n)).ToArray();
                }
                HandOver(client, head[0].Split(' '), headers, raw, headEnd + 4);
            }
            catch (Exception e)
            {
                host.Print("web request failed: " + e.Message, true);
                client.Close();
            }
        }

        static int IndexOf(byte[] data, string text)
        {
            byte[] pattern = Encoding.ASCII.GetBytes(text);
            for (int i = 0; i + pattern.Length <= data.Length; i++) {
                if (!pattern.Where((b, j) => data[i + j] != b).Any())
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Hands the request to the plugin command dotnetasp: the server's variables and the
        /// headers as "name=value" strings, the query with the body (form fields as they are, a
        /// multipart request whole as __multipart_body, any other body as QUERY_BODY, both in
        /// base64).
        /// </summary>
        void HandOver(Socket client, string[] requestLine, List<KeyValuePair<string, string>> headers, byte[] raw, int bodyStart)
        {
            string target = requestLine.Length > 1 ? requestLine[1] : "/";
            string path = target.Split('?')[0];
            string query = target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : "";
            string special = host.SpecialUrlFor(path);
            if (special == null || !host.HasCommand("dotnetasp")) {
                client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Type: text/plain\r\nContent-Length: 9\r\n\r\nNot found"));
                client.Close();
                return;
            }

            string type = headers.Where(h => h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault() ?? "";
            List<string> fields = new List<string> { query };
            if (raw.Length > bodyStart) {
                if (type.StartsWith("application/x-www-form-urlencoded"))
                    fields.Add(Encoding.UTF8.GetString(raw, bodyStart, raw.Length - bodyStart));
                else if (type.StartsWith("multipart/"))
                    fields.Add("__multipart_body=" + Uri.EscapeDataString(Convert.ToBase64String(raw)));
                else
                    fields.Add("QUERY_BODY=" + Uri.EscapeDataString(Convert.ToBase64String(raw, bodyStart, raw.Length - bodyStart)));
            }

            List<string> variables = new List<string> {
                "REQUEST_METHOD=" + requestLine[0], "REQUEST_URI=" + path, "QUERY_STRING=" + query, "SCHEME=http",
                "REMOTE_ADDR=" + ((IPEndPoint)client.RemoteEndPoint).Address, "SERVER_ROOT=" + host.WebRoot, "DOCUMENT_ROOT=" + host.WebRoot };
            variables.AddRange(headers.Select(h => h.Key + "=" + h.Value));
            string httpParams = "(" + string.Join(" ", variables.Select(v => LispString.EscapedString(v, true))) + ")";

            long handle = client.Handle.ToInt64();
            lock (HandedOver)
            {
                HandedOver[handle] = client;
            }
            host.Command(new[] { "dotnetasp", handle.ToString(), "0", httpParams, string.Join("&", fields.Where(f => f.Length > 0)), special });
        }

        public void Dispose()
        {
            tcp.Stop();
        }
    }
}
