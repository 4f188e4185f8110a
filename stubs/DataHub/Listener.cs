// Stand-in for the hub's data port: the TCP port on 127.0.0.1 on which clients of the DataHub API
// (040's DataHubConnector) log in and read and write the host's in-memory points, speaking the
// line-per-message Lisp protocol described in DataHubConnector's remarks. It has no model,
// metadata, sessions or licences: (client ...) is refused for want of a licence.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Valrotia;
using Api = Valrotia.DataHubAPI;

namespace DataHub
{
    public partial class Host
    {
        Listener listener;

        /// <summary>
        /// Raised after every write of a point, with its new value, quality and time.
        /// </summary>
        public event Action<PointVQT> PointWritten;

        /// <summary>
        /// The user names and passwords the data port accepts when no security manager is loaded;
        /// while there are none, clients need no login.
        /// </summary>
        public readonly Dictionary<string, string> Users = new Dictionary<string, string>();

        /// <summary>
        /// A data port login: a loaded security manager checks the user's password, as its own
        /// logins do; without one the user and password are looked up in Users.
        /// </summary>
        public bool CheckLogin(string user, string password, string address)
        {
            Valrotia.DataHub.Security.ISecurityManagerAuthentication security = Valrotia.DataHub.ManagerAccessor.SecurityManagerAuthentication;
            string known;
            return security != null ? security.CreateDataHubPrincipal(user, password, address)?.Identity?.IsAuthenticated == true
                : Users.TryGetValue(user, out known) && known == password;
        }

        /// <summary>
        /// The data port on 127.0.0.1, 0 (the default) for none. Setting it closes the old port
        /// with its clients and opens the new one.
        /// </summary>
        public int ListenPort
        {
            get { return listener == null ? 0 : listener.Port; }
            set
            {
                listener?.Dispose();
                listener = value > 0 ? new Listener(this, value) : null;
            }
        }
    }

    /// <summary>
    /// Accepts the data port's clients and passes each point write on to them.
    /// </summary>
    public class Listener : IDisposable
    {
        /// <summary>
        /// The client whose write is under way on this thread, so that it gets an echo.
        /// </summary>
        [ThreadStatic]
        internal static ListenerClient Writer;

        public readonly int Port;
        readonly Host host;
        readonly TcpListener tcp;
        readonly List<ListenerClient> clients = new List<ListenerClient>();

        public Listener(Host host, int port)
        {
            this.host = host;
            Port = port;
            tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            tcp.Start();
            host.PointWritten += Written;
            new Thread(Accept) { IsBackground = true, Name = "data port " + port }.Start();
        }

        void Accept()
        {
            try
            {
                while (true) {
                    ListenerClient client = new ListenerClient(host, this, tcp.AcceptTcpClient());
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(client.Run) { IsBackground = true, Name = "data port client" }.Start();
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

        void Written(PointVQT vqt)
        {
            ListenerClient[] all;
            lock (clients)
            {
                all = clients.ToArray();
            }
            foreach (ListenerClient client in all) {
                client.Written(vqt.Name, vqt.Value, vqt.Quality, vqt.Timestamp, client == Writer);
            }
        }

        internal void Remove(ListenerClient client)
        {
            lock (clients)
            {
                clients.Remove(client);
            }
        }

        /// <summary>
        /// Closes the port and drops its clients.
        /// </summary>
        public void Dispose()
        {
            host.PointWritten -= Written;
            tcp.Stop();
            ListenerClient[] all;
            lock (clients)
            {
                all = clients.ToArray();
            }
            foreach (ListenerClient client in all) {
                client.Close();
            }
        }
    }

    /// <summary>
    /// One connected client: its login and the points and domains it registered.
    /// </summary>
    public class ListenerClient
    {
        readonly Host host;
        readonly Listener listener;
        readonly TcpClient socket;
        readonly StreamWriter output;
        readonly HashSet<string> points = new HashSet<string>();
        readonly HashSet<string> futureDomains = new HashSet<string>();
        readonly HashSet<string> known = new HashSet<string>();
        bool loggedIn;

        public ListenerClient(Host host, Listener listener, TcpClient socket)
        {
            this.host = host;
            this.listener = listener;
            this.socket = socket;
            output = new StreamWriter(socket.GetStream(), new UTF8Encoding(false));
        }

        public void Run()
        {
            try
            {
                StreamReader input = new StreamReader(socket.GetStream(), Encoding.UTF8);
                string line;
                while ((line = input.ReadLine()) != null) {
                    Api.LispString text = new Api.LispString(line);
                    string[] args;
                    while (text.HaveInput && (args = text.GetNextExpression()) != null) {
                        if (args.Length > 0) {
                            Answer(args);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            Close();
        }

        public void Close()
        {
            socket.Close();
            listener.Remove(this);
        }

        void Send(string message)
        {
            lock (output)
            {
                try
                {
                    output.Write(message + "\n");
                    output.Flush();
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        static string Escaped(string s)
        {
            return Api.LispString.EscapedString(s, true);
        }

        void Answer(string[] args)
        {
            try
            {
                Serve(args);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Send("(error " + (int)Api.DataHubStatus.CMD_SYNTAX_ERROR + " " + Escaped(e.Message) + " " + Escaped(args[0]) + " " + Escaped(string.Join(" ", args.Skip(1))) + ")");
            }
        }

        void Serve(string[] args)
        {
            string command = args[0];
            string parms = command == "auth" ? args.ElementAtOrDefault(1) : string.Join(" ", args.Skip(1));
            Api.DataHubStatus refused = Api.DataHubStatus.OK;
            string reason = null;
            if (host.Users.Count > 0 && !loggedIn && command != "auth" && command != "heartbeat") {
                refused = Api.DataHubStatus.SECURITY;
                reason = "not logged in";
            }
            else {
                switch (command)
                {
                    case "auth":
                        loggedIn = args.Length == 3 && host.CheckLogin(args[1], args[2], ((IPEndPoint)socket.Client.RemoteEndPoint).Address.ToString());
                        if (!loggedIn) {
                            refused = Api.DataHubStatus.SECURITY;
                            reason = "unknown user or wrong password";
                        }
                        break;
                    case "heartbeat":
                        Send("(alive)");
                        return;
                    case "domains":
                        Send("(domains " + string.Join(" ", host.Domains("*").Select(d => Escaped(d.Name))) + ")");
                        return;
                    case "create":
                        host.Create(args[1]);
                        break;
                    case "report":
                        if (!Report(Host.Qualify(args[1]), (Api.PointRegister)int.Parse(args.ElementAtOrDefault(2) ?? "0"))) {
                            refused = Api.DataHubStatus.NO_POINT;
                            reason = "no such point";
                        }
                        break;
                    case "report_domain":
                        ReportDomain(args[1], (Api.DomainFlags)int.Parse(args.ElementAtOrDefault(2) ?? "0"));
                        break;
                    case "write":
                        Write(args);
                        break;
                    case "client":
                        refused = Api.DataHubStatus.NO_LICENSE;
                        reason = "the host stand-in holds no licences";
                        break;
                    default:
                        refused = Api.DataHubStatus.UNKNOWN;
                        reason = "unknown command";
                        break;
                }
            }
            Send(refused == Api.DataHubStatus.OK
                ? "(success " + Escaped(command) + " " + Escaped(parms) + ")"
                : "(error " + (int)refused + " " + Escaped(reason) + " " + Escaped(command) + " " + Escaped(parms) + ")");
        }

        /// <summary>
        /// Registers the point for its changes (UNREGISTER takes it back) and with SYNC sends its
        /// value now. False when the host has no such point.
        /// </summary>
        bool Report(string name, Api.PointRegister flags)
        {
            DataPoint point = host.Read(name);
            if (point == null) {
                return false;
            }
            lock (points)
            {
                if ((flags & Api.PointRegister.UNREGISTER) != 0) {
                    points.Remove(name);
                    return true;
                }
                points.Add(name);
                known.Add(name);
            }
            if ((flags & Api.PointRegister.SYNC) != 0) {
                Send(PointMessage("point", name, point.Value, point.Quality, point.Timestamp));
            }
            return true;
        }

        /// <summary>
        /// Sends the domain's points as they are now (unless NOEVENT); ALL registers them for
        /// their changes, FUTURE sends each point that appears in the domain later; UNREGISTER
        /// takes both back.
        /// </summary>
        void ReportDomain(string domain, Api.DomainFlags flags)
        {
            DataPoint[] existing = host.List(domain + ":*");
            lock (points)
            {
                if ((flags & Api.DomainFlags.UNREGISTER) != 0) {
                    futureDomains.Remove(domain);
                    points.ExceptWith(existing.Select(p => p.Name));
                    return;
                }
                if ((flags & Api.DomainFlags.FUTURE) != 0) {
                    futureDomains.Add(domain);
                }
                foreach (DataPoint point in existing) {
                    known.Add(point.Name);
                    if ((flags & Api.DomainFlags.ALL) != 0) {
                        points.Add(point.Name);
                    }
                }
            }
            if ((flags & Api.DomainFlags.NOEVENT) == 0) {
                foreach (DataPoint point in existing) {
                    Send(PointMessage("point", point.Name, point.Value, point.Quality, point.Timestamp));
                }
            }
        }

        /// <summary>
        /// (write name type value confidence quality security locked seconds nanoseconds flags):
        /// the host keeps the value, quality and time; seconds and nanoseconds 0 is the time now.
        /// </summary>
        void Write(string[] args)
        {
            object value = args[3];
            switch ((Api.PointType)int.Parse(args[2]))
            {
                case Api.PointType.REAL:
                    value = double.Parse(args[3], CultureInfo.InvariantCulture);
                    break;
                case Api.PointType.INT64:
                    value = long.Parse(args[3], CultureInfo.InvariantCulture);
                    break;
            }
            int seconds = int.Parse(args[8]), nanoseconds = int.Parse(args[9]);
            double timestamp = seconds == 0 && nanoseconds == 0 ? 0 : DataPointBase.UnixTimeToWindowsTime(seconds, nanoseconds);
            Listener.Writer = this;
            try
            {
                host.Write(null, args[1], value, (PointQuality)int.Parse(args[5]), timestamp);
            }
            finally
            {
                Listener.Writer = null;
            }
        }

        /// <summary>
        /// Sends a written point when the client registered it, or when it is new in a domain the
        /// client registered with FUTURE; as an echo to the client that wrote it.
        /// </summary>
        public void Written(string name, object value, PointQuality quality, double timestamp, bool echo)
        {
            string domain = name.Substring(0, name.IndexOf(':'));
            bool send;
            lock (points)
            {
                send = points.Contains(name) || (futureDomains.Contains(domain) && known.Add(name));
            }
            if (send) {
                Send(PointMessage(echo ? "echo" : "point", name, value, quality, timestamp));
            }
        }

        static string PointMessage(string head, string name, object value, PointQuality quality, double timestamp)
        {
            int[] time = new int[2];
            if (timestamp != 0) {
                DataPointBase.WindowsTimeToUnixTime(time, timestamp);
            }
            return "(" + head + " " + Escaped(name) + " " + (int)Api.DataPointBase.GetPointType(value) + " "
                + Escaped(Api.DataPointBase.getStringValue(value)) + " 100 " + (int)quality + " 0 0 " + time[0] + " " + time[1] + " 0)";
        }
    }
}
