using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Valrotia.Tests
{
    /// <summary>
    /// Debian's mosquitto broker on 127.0.0.1 and its command-line clients, for the MQTT tests.
    /// </summary>
    sealed class MqttPeer : IDisposable
    {
        public readonly int Port;
        public readonly string LogFile;
        public readonly string dir = Path.Combine(Path.GetTempPath(), "mqtt-" + Guid.NewGuid().ToString("N"));
        Process broker;

        public MqttPeer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            Directory.CreateDirectory(dir);
            LogFile = Path.Combine(dir, "mosquitto.log");
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static bool Accepts(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the broker: anonymous clients, every message logged; listener settings (TLS)
        /// may be added.
        /// </summary>
        public MqttPeer Start(string listenerSettings = "")
        {
            string conf = Path.Combine(dir, "mosquitto.conf");
            File.WriteAllText(conf, $"user root\nlistener {Port} 127.0.0.1\n{listenerSettings}allow_anonymous true\nlog_dest file {LogFile}\nlog_type all\n");
            broker = Process.Start(new ProcessStartInfo("mosquitto", "-c " + conf) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            Wait.Until(() => Accepts(Port), 10);
            return this;
        }

        public string BrokerLog => File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";

        /// <summary>
        /// mosquitto_sub waiting for count messages on the topic, each printed as "topic payload";
        /// its output is complete once it has exited.
        /// </summary>
        public static Process Subscribe(int port, string topic, int count, string options = "")
        {
            var sub = Process.Start(new ProcessStartInfo("mosquitto_sub", $"-h 127.0.0.1 -p {port} -t {topic} -C {count} -W 15 -v {options}") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            Thread.Sleep(500);
            return sub;
        }

        /// <summary>
        /// Runs mosquitto_pub and returns its exit code and what it printed on standard error.
        /// </summary>
        public static string Publish(int port, string topic, string message, string options, out int exitCode)
        {
            var pub = Process.Start(new ProcessStartInfo("mosquitto_pub", $"-h 127.0.0.1 -p {port} -t {topic} -m \"{message}\" {options}") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string error = pub.StandardError.ReadToEnd();
            pub.WaitForExit();
            exitCode = pub.ExitCode;
            return error;
        }

        public void Stop()
        {
            if (broker != null && !broker.HasExited)
            {
                broker.Kill();
                broker.WaitForExit();
            }
            broker = null;
        }

        public void Dispose()
        {
            Stop();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
