using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Reads (GET) and writes (POST) one feature's configuration at its path below the base path;
    /// the server answers a write with an ApiResponse.
    /// </summary>
    public abstract class ConfigurationApi<TConfiguration> : ApiAccessor
    {
        readonly string path;

        protected ConfigurationApi(string path, Configuration configuration) : base(configuration)
        {
            this.path = path;
        }

        protected ConfigurationApi(string path, string basePath) : base(basePath)
        {
            this.path = path;
        }

        public TConfiguration GetConfiguration()
        {
            return GetConfigurationWithHttpInfo().Data;
        }

        public ApiResponse<TConfiguration> GetConfigurationWithHttpInfo()
        {
            return Call<TConfiguration>("GetConfiguration", Method.GET, path);
        }

        public async Task<TConfiguration> GetConfigurationAsync()
        {
            return (await GetConfigurationAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<TConfiguration>> GetConfigurationAsyncWithHttpInfo()
        {
            return CallAsync<TConfiguration>("GetConfiguration", Method.GET, path);
        }

        public ApiResponse SetConfiguration(TConfiguration body)
        {
            return SetConfigurationWithHttpInfo(body).Data;
        }

        public ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(TConfiguration body)
        {
            return Call<ApiResponse>("SetConfiguration", Method.POST, path, body);
        }

        public async Task<ApiResponse> SetConfigurationAsync(TConfiguration body)
        {
            return (await SetConfigurationAsyncWithHttpInfo(body)).Data;
        }

        public Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(TConfiguration body)
        {
            return CallAsync<ApiResponse>("SetConfiguration", Method.POST, path, body);
        }
    }
}
