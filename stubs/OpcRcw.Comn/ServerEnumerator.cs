// Stand-in for the OPC classic server browser (OpcRcw.Comn): it lists the OPC servers registered on
// a host through the host's OPC server list, a COM service. There is no COM here, so connecting to
// a host's server list fails.
using System;

namespace OpcRcw
{
    /// <summary>
    /// A server registered on the host: its ProgId, class id and description.
    /// </summary>
    public class ServerEntry
    {
        public string ProgId { get; set; }

        public Guid Clsid { get; set; }

        public string Description { get; set; }
    }

    public class ServerEnumerator
    {
        public void Connect(string host)
        {
            throw new Opc.ConnectFailedException("Cannot read the OPC server list of " + (string.IsNullOrEmpty(host) ? "localhost" : host) + ": it is a COM service, which this platform does not have.");
        }

        /// <summary>
        /// The servers of the given categories; only after a connect, which cannot succeed here.
        /// </summary>
        public ServerEntry[] GetAvailableServers(Guid[] categories)
        {
            throw new Opc.NotConnectedException();
        }

        public void Disconnect()
        {
        }
    }
}
