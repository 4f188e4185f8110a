using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The security configuration (users and groups), and the reset of the security database or of its defaults (config/security).
    /// </summary>
    public class SecurityApi : ConfigurationApi<SecurityConfiguration>, ISecurityApi
    {
        public SecurityApi() : this((Configuration)null)
        {
        }

        public SecurityApi(string basePath) : base("security", basePath)
        {
        }

        public SecurityApi(Configuration configuration) : base("security", configuration)
        {
        }

        public ApiResponse ResetDatabase()
        {
            return ResetDatabaseWithHttpInfo().Data;
        }

        public ApiResponse<ApiResponse> ResetDatabaseWithHttpInfo()
        {
            return Call<ApiResponse>("ResetDatabase", Method.GET, "security/resetdatabase");
        }

        public async Task<ApiResponse> ResetDatabaseAsync()
        {
            return (await ResetDatabaseAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<ApiResponse>> ResetDatabaseAsyncWithHttpInfo()
        {
            return CallAsync<ApiResponse>("ResetDatabase", Method.GET, "security/resetdatabase");
        }

        public ApiResponse ResetDefaults()
        {
            return ResetDefaultsWithHttpInfo().Data;
        }

        public ApiResponse<ApiResponse> ResetDefaultsWithHttpInfo()
        {
            return Call<ApiResponse>("ResetDefaults", Method.GET, "security/resetdefaults");
        }

        public async Task<ApiResponse> ResetDefaultsAsync()
        {
            return (await ResetDefaultsAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<ApiResponse>> ResetDefaultsAsyncWithHttpInfo()
        {
            return CallAsync<ApiResponse>("ResetDefaults", Method.GET, "security/resetdefaults");
        }
    }
}
