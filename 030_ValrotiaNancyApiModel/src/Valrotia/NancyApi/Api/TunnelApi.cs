using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The TCP tunnel configuration and status (config/tunnel).
    /// </summary>
    public class TunnelApi : ConfigurationApi<TcpConfiguration>, ITunnelApi
    {
        public TunnelApi() : this((Configuration)null)
        {
        }

        public TunnelApi(string basePath) : base("tunnel", basePath)
        {
        }

        public TunnelApi(Configuration configuration) : base("tunnel", configuration)
        {
        }

        public TcpStatusInformation GetStatusInformation()
        {
            return GetStatusInformationWithHttpInfo().Data;
        }

        public ApiResponse<TcpStatusInformation> GetStatusInformationWithHttpInfo()
        {
            return Call<TcpStatusInformation>("GetStatusInformation", Method.GET, "tunnel/getStatusInformation");
        }

        public async Task<TcpStatusInformation> GetStatusInformationAsync()
        {
            return (await GetStatusInformationAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<TcpStatusInformation>> GetStatusInformationAsyncWithHttpInfo()
        {
            return CallAsync<TcpStatusInformation>("GetStatusInformation", Method.GET, "tunnel/getStatusInformation");
        }
    }
}
