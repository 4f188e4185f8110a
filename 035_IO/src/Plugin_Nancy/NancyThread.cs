using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using IO.Swagger.config.Models;
using Nancy.Hosting.Self;
using Valrotia;

namespace Plugin_Nancy
{
    /// <summary>
    /// The thread that serves the configuration API on 127.0.0.1 at the port of Nancy.config, and
    /// the context the services read the hub through.
    /// </summary>
    public class NancyThread : ThreadClass
    {
        NancyHost host;

        public static NancyThread Current { get; private set; }

        public override void Run()
        {
            Current = this;
            NancyBootstrapper bootstrapper = new NancyBootstrapper();
            host = new NancyHost(bootstrapper, new Uri("http://127.0.0.1:" + NancyMain.Current.Config.Port + "/"));
            host.Start();
            foreach (string skipped in bootstrapper.SkippedModules) {
                DataHubLog(LogFacility.Plugin, LogLevel.Warning, "Nancy: module not served: " + skipped);
            }
            DataHubLog(LogFacility.Plugin, LogLevel.Info, "Nancy: serving /config on port " + NancyMain.Current.Config.Port);
            base.Run();
        }

        public override void OnTerminate()
        {
            host?.Stop();
            host = null;
        }

        public bool IsCloudConfiguration
        {
            get { return PluginClassInstance.IsCloudConfiguration; }
        }

        public bool IsService
        {
            get { return PluginClassInstance.m_IsService; }
        }

        public string Version
        {
            get { return PluginClassInstance.GetType().Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Azure when the hub runs as an Azure managed application, SkkyHub in any other cloud
        /// configuration, else the DataHub's own (local) host.
        /// </summary>
        public HostType HostType
        {
            get { return AzureDetector.IsAzureManagedApp ? HostType.Azure : IsCloudConfiguration ? HostType.SkkyHub : NancyHostType.DataHub; }
        }

        /// <summary>
        /// True for "localhost", a loopback address, and this machine's own name or addresses.
        /// </summary>
        public static bool IsLocalHost(string hostName)
        {
            if (string.IsNullOrEmpty(hostName)) {
                return false;
            }
            if (hostName.Equals("localhost", StringComparison.OrdinalIgnoreCase) || hostName.Equals(Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
            IPAddress address;
            if (!IPAddress.TryParse(hostName.Trim('[', ']'), out address)) {
                return false;
            }
            if (IPAddress.IsLoopback(address)) {
                return true;
            }
            try
            {
                return Array.IndexOf(Dns.GetHostAddresses(Dns.GetHostName()), address) >= 0;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Decimal, or hexadecimal after "0x"; anything else gives 0.
        /// </summary>
        public static int ParseInt32(string text)
        {
            int value;
            text = text?.Trim() ?? "";
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) {
                return int.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
