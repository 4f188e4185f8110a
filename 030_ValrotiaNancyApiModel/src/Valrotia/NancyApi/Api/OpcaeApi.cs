using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The OPC A&amp;E configuration and status, the servers of a host and their event hierarchy (config/opcae).
    /// </summary>
    public class OpcaeApi : ConfigurationApi<OpcAeConfiguration>
    {
        public OpcaeApi() : this((Configuration)null)
        {
        }

        public OpcaeApi(string basePath) : base("opcae", basePath)
        {
        }

        public OpcaeApi(Configuration configuration) : base("opcae", configuration)
        {
        }

        public async Task<OpcDaStatusInformation> GetStatusInformationAsync()
        {
            return (await CallAsync<OpcDaStatusInformation>("GetStatusInformation", Method.GET, "opcae/getStatusInformation")).Data;
        }

        public async Task<OpcDaServerList> ListOpcAeServersAsync(string host)
        {
            return (await CallAsync<OpcDaServerList>("ListOpcAeServers", Method.GET, "opcae/servers", null, Query("host", host))).Data;
        }

        public async Task<OpcAeHierarchy> GetHierarchyAsync(string host, string server)
        {
            return (await CallAsync<OpcAeHierarchy>("GetHierarchy", Method.GET, "opcae/hierarchy", null, Query("host", host), Query("server", server))).Data;
        }

        public void ReloadServers(string labelPattern, bool? doDisconnect)
        {
            Call<object>("ReloadServers", Method.GET, "opcae/reloadServers", null, Query("labelPattern", labelPattern), Query("doDisconnect", doDisconnect));
        }
    }
}
