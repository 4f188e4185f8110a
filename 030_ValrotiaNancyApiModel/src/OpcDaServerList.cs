using System.Collections.Generic;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The OPC DA or A&amp;E servers of a host (035's OpcDaServerList on the wire).
    /// </summary>
    public class OpcDaServerList
    {
        public OpcDaServerList(List<OpcDaServer> Servers = null)
        {
            this.Servers = Servers;
        }

        public List<OpcDaServer> Servers { get; set; }
    }
}
