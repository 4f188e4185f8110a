using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The OPC DA configuration and status, the hosts and servers, and browsing a server through a connection (config/opcda).
    /// </summary>
    public class OpcdaApi : ConfigurationApi<OpcDaConfiguration>
    {
        public OpcdaApi() : this((Configuration)null)
        {
        }

        public OpcdaApi(string basePath) : base("opcda", basePath)
        {
        }

        public OpcdaApi(Configuration configuration) : base("opcda", configuration)
        {
        }

        public async Task<OpcDaStatusInformation> GetStatusInformationAsync()
        {
            return (await CallAsync<OpcDaStatusInformation>("GetStatusInformation", Method.GET, "opcda/getStatusInformation")).Data;
        }

        public async Task<OpcDaHostList> ListOpcDaHostsAsync()
        {
            return (await CallAsync<OpcDaHostList>("ListOpcDaHosts", Method.GET, "opcda/hosts")).Data;
        }

        public async Task<OpcDaServerList> ListOpcDaServersAsync(string host)
        {
            return (await CallAsync<OpcDaServerList>("ListOpcDaServers", Method.GET, "opcda/servers", null, Query("host", host))).Data;
        }

        /// <summary>
        /// Returns the connection's id, which BrowseOpcDaAsync and DisconnectOpcDaAsync take.
        /// </summary>
        public async Task<string> ConnectOpcDaAsync(string host, string server)
        {
            return (await CallAsync<string>("ConnectOpcDa", Method.GET, "opcda/connect", null, Query("host", host), Query("server", server))).Data;
        }

        public async Task<OpcBrowseResult> BrowseOpcDaAsync(string connectionId, string root)
        {
            return (await CallAsync<OpcBrowseResult>("BrowseOpcDa", Method.GET, "opcda/browse", null, Query("connectionId", connectionId), Query("root", root))).Data;
        }

        public async Task<bool?> DisconnectOpcDaAsync(string connectionId)
        {
            return (await CallAsync<bool?>("DisconnectOpcDa", Method.DELETE, "opcda/connect", null, Query("connectionId", connectionId))).Data;
        }

        public void ReloadServers(string labelPattern, bool? doDisconnect)
        {
            Call<object>("ReloadServers", Method.GET, "opcda/reloadServers", null, Query("labelPattern", labelPattern), Query("doDisconnect", doDisconnect));
        }
    }
}
