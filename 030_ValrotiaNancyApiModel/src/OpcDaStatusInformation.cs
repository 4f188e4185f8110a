using System.Collections.Generic;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The connection status of each OPC DA or A&amp;E client connection (035's
    /// OpcDaStatusInformation on the wire).
    /// </summary>
    public class OpcDaStatusInformation
    {
        public OpcDaStatusInformation(List<ClientConnectionStatus> ClientStatusList = null)
        {
            this.ClientStatusList = ClientStatusList;
        }

        public List<ClientConnectionStatus> ClientStatusList { get; set; }
    }
}
