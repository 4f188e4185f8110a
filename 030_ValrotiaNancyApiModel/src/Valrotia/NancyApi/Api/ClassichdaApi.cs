using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The classic OPC HDA configuration, hosts and servers, and browsing a server through a connection (config/classichda, routes named like OPC DA's; the server has no module for them yet).
    /// </summary>
    public class ClassichdaApi : ConfigurationApi<ClassicHdaConfiguration>
    {
        public ClassichdaApi() : this((Configuration)null)
        {
        }

        public ClassichdaApi(string basePath) : base("classichda", basePath)
        {
        }

        public ClassichdaApi(Configuration configuration) : base("classichda", configuration)
        {
        }

        public async Task<ClassicHdaHostList> ListClassicHdaHostsAsync()
        {
            return (await CallAsync<ClassicHdaHostList>("ListClassicHdaHosts", Method.GET, "classichda/hosts")).Data;
        }

        public async Task<ClassicHdaServerList> ListClassicHdaServersAsync(string host)
        {
            return (await CallAsync<ClassicHdaServerList>("ListClassicHdaServers", Method.GET, "classichda/servers", null, Query("host", host))).Data;
        }

        /// <summary>
        /// Returns the connection's id, which BrowseClassicHdaAsync and DisconnectClassicHdaAsync take.
        /// </summary>
        public async Task<string> ConnectClassicHdaAsync(string host, string server)
        {
            return (await CallAsync<string>("ConnectClassicHda", Method.GET, "classichda/connect", null, Query("host", host), Query("server", server))).Data;
        }

        public async Task<ClassicHdaBrowseResult> BrowseClassicHdaAsync(string connectionId, string root)
        {
            return (await CallAsync<ClassicHdaBrowseResult>("BrowseClassicHda", Method.GET, "classichda/browse", null, Query("connectionId", connectionId), Query("root", root))).Data;
        }

        public async Task<bool?> DisconnectClassicHdaAsync(string connectionId)
        {
            return (await CallAsync<bool?>("DisconnectClassicHda", Method.DELETE, "classichda/connect", null, Query("connectionId", connectionId))).Data;
        }
    }
}
