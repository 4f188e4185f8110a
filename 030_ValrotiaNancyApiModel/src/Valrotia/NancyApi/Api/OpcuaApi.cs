using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The OPC UA configuration and status, its certificates and stores, and sessions to browse servers with (config/opcua).
    /// </summary>
    public class OpcuaApi : ConfigurationApi<OpcUaConfiguration>, IOpcuaApi
    {
        public OpcuaApi() : this((Configuration)null)
        {
        }

        public OpcuaApi(string basePath) : base("opcua", basePath)
        {
        }

        public OpcuaApi(Configuration configuration) : base("opcua", configuration)
        {
        }

        public ApiResponse AcceptAllCertificates(OpcUaCertificateStoreType certificateStore)
        {
            return AcceptAllCertificatesWithHttpInfo(certificateStore).Data;
        }

        public ApiResponse<ApiResponse> AcceptAllCertificatesWithHttpInfo(OpcUaCertificateStoreType certificateStore)
        {
            return Call<ApiResponse>("AcceptAllCertificates", Method.POST, "opcua/acceptAllCertificates", certificateStore);
        }

        public async Task<ApiResponse> AcceptAllCertificatesAsync(OpcUaCertificateStoreType certificateStore)
        {
            return (await AcceptAllCertificatesAsyncWithHttpInfo(certificateStore)).Data;
        }

        public Task<ApiResponse<ApiResponse>> AcceptAllCertificatesAsyncWithHttpInfo(OpcUaCertificateStoreType certificateStore)
        {
            return CallAsync<ApiResponse>("AcceptAllCertificates", Method.POST, "opcua/acceptAllCertificates", certificateStore);
        }

        public ApiResponse AcceptCertificate(OpcUaCertificateResponse certificate)
        {
            return AcceptCertificateWithHttpInfo(certificate).Data;
        }

        public ApiResponse<ApiResponse> AcceptCertificateWithHttpInfo(OpcUaCertificateResponse certificate)
        {
            return Call<ApiResponse>("AcceptCertificate", Method.POST, "opcua/acceptCertificate", certificate);
        }

        public async Task<ApiResponse> AcceptCertificateAsync(OpcUaCertificateResponse certificate)
        {
            return (await AcceptCertificateAsyncWithHttpInfo(certificate)).Data;
        }

        public Task<ApiResponse<ApiResponse>> AcceptCertificateAsyncWithHttpInfo(OpcUaCertificateResponse certificate)
        {
            return CallAsync<ApiResponse>("AcceptCertificate", Method.POST, "opcua/acceptCertificate", certificate);
        }

        public OpcUaBrowseResponse BrowseServer(OpcUaBrowseRequest request)
        {
            return BrowseServerWithHttpInfo(request).Data;
        }

        public ApiResponse<OpcUaBrowseResponse> BrowseServerWithHttpInfo(OpcUaBrowseRequest request)
        {
            return Call<OpcUaBrowseResponse>("BrowseServer", Method.POST, "opcua/browseServer", request);
        }

        public async Task<OpcUaBrowseResponse> BrowseServerAsync(OpcUaBrowseRequest request)
        {
            return (await BrowseServerAsyncWithHttpInfo(request)).Data;
        }

        public Task<ApiResponse<OpcUaBrowseResponse>> BrowseServerAsyncWithHttpInfo(OpcUaBrowseRequest request)
        {
            return CallAsync<OpcUaBrowseResponse>("BrowseServer", Method.POST, "opcua/browseServer", request);
        }

        public ApiResponse CreateSession(OpcUaConnection configuration)
        {
            return CreateSessionWithHttpInfo(configuration).Data;
        }

        public ApiResponse<ApiResponse> CreateSessionWithHttpInfo(OpcUaConnection configuration)
        {
            return Call<ApiResponse>("CreateSession", Method.POST, "opcua/createSession", configuration);
        }

        public async Task<ApiResponse> CreateSessionAsync(OpcUaConnection configuration)
        {
            return (await CreateSessionAsyncWithHttpInfo(configuration)).Data;
        }

        public Task<ApiResponse<ApiResponse>> CreateSessionAsyncWithHttpInfo(OpcUaConnection configuration)
        {
            return CallAsync<ApiResponse>("CreateSession", Method.POST, "opcua/createSession", configuration);
        }

        public ApiResponse DeleteCertificate(OpcUaCertificateResponse certificate)
        {
            return DeleteCertificateWithHttpInfo(certificate).Data;
        }

        public ApiResponse<ApiResponse> DeleteCertificateWithHttpInfo(OpcUaCertificateResponse certificate)
        {
            return Call<ApiResponse>("DeleteCertificate", Method.POST, "opcua/deleteCertificate", certificate);
        }

        public async Task<ApiResponse> DeleteCertificateAsync(OpcUaCertificateResponse certificate)
        {
            return (await DeleteCertificateAsyncWithHttpInfo(certificate)).Data;
        }

        public Task<ApiResponse<ApiResponse>> DeleteCertificateAsyncWithHttpInfo(OpcUaCertificateResponse certificate)
        {
            return CallAsync<ApiResponse>("DeleteCertificate", Method.POST, "opcua/deleteCertificate", certificate);
        }

        public OpcUaCertificateResponse GetApplicationCertificate(ApiRequestData request)
        {
            return GetApplicationCertificateWithHttpInfo(request).Data;
        }

        public ApiResponse<OpcUaCertificateResponse> GetApplicationCertificateWithHttpInfo(ApiRequestData request)
        {
            return Call<OpcUaCertificateResponse>("GetApplicationCertificate", Method.POST, "opcua/getApplicationCertificate", request);
        }

        public async Task<OpcUaCertificateResponse> GetApplicationCertificateAsync(ApiRequestData request)
        {
            return (await GetApplicationCertificateAsyncWithHttpInfo(request)).Data;
        }

        public Task<ApiResponse<OpcUaCertificateResponse>> GetApplicationCertificateAsyncWithHttpInfo(ApiRequestData request)
        {
            return CallAsync<OpcUaCertificateResponse>("GetApplicationCertificate", Method.POST, "opcua/getApplicationCertificate", request);
        }

        public OpcUaCertificateStoreResponse GetCertificateStores()
        {
            return GetCertificateStoresWithHttpInfo().Data;
        }

        public ApiResponse<OpcUaCertificateStoreResponse> GetCertificateStoresWithHttpInfo()
        {
            return Call<OpcUaCertificateStoreResponse>("GetCertificateStores", Method.GET, "opcua/getCertificateStores");
        }

        public async Task<OpcUaCertificateStoreResponse> GetCertificateStoresAsync()
        {
            return (await GetCertificateStoresAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<OpcUaCertificateStoreResponse>> GetCertificateStoresAsyncWithHttpInfo()
        {
            return CallAsync<OpcUaCertificateStoreResponse>("GetCertificateStores", Method.GET, "opcua/getCertificateStores");
        }

        public OpcUaServerStatus GetServerStatus()
        {
            return GetServerStatusWithHttpInfo().Data;
        }

        public ApiResponse<OpcUaServerStatus> GetServerStatusWithHttpInfo()
        {
            return Call<OpcUaServerStatus>("GetServerStatus", Method.GET, "opcua/getServerStatus");
        }

        public async Task<OpcUaServerStatus> GetServerStatusAsync()
        {
            return (await GetServerStatusAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<OpcUaServerStatus>> GetServerStatusAsyncWithHttpInfo()
        {
            return CallAsync<OpcUaServerStatus>("GetServerStatus", Method.GET, "opcua/getServerStatus");
        }

        public OpcUaStatusInformation GetStatusInformation()
        {
            return GetStatusInformationWithHttpInfo().Data;
        }

        public ApiResponse<OpcUaStatusInformation> GetStatusInformationWithHttpInfo()
        {
            return Call<OpcUaStatusInformation>("GetStatusInformation", Method.GET, "opcua/getStatusInformation");
        }

        public async Task<OpcUaStatusInformation> GetStatusInformationAsync()
        {
            return (await GetStatusInformationAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<OpcUaStatusInformation>> GetStatusInformationAsyncWithHttpInfo()
        {
            return CallAsync<OpcUaStatusInformation>("GetStatusInformation", Method.GET, "opcua/getStatusInformation");
        }

        public ApiResponse ImportCertificate(OpcUaCertificateResponse request)
        {
            return ImportCertificateWithHttpInfo(request).Data;
        }

        public ApiResponse<ApiResponse> ImportCertificateWithHttpInfo(OpcUaCertificateResponse request)
        {
            return Call<ApiResponse>("ImportCertificate", Method.POST, "opcua/importCertificate", request);
        }

        public async Task<ApiResponse> ImportCertificateAsync(OpcUaCertificateResponse request)
        {
            return (await ImportCertificateAsyncWithHttpInfo(request)).Data;
        }

        public Task<ApiResponse<ApiResponse>> ImportCertificateAsyncWithHttpInfo(OpcUaCertificateResponse request)
        {
            return CallAsync<ApiResponse>("ImportCertificate", Method.POST, "opcua/importCertificate", request);
        }

        public ApiResponse KillSession(ApiRequestData request)
        {
            return KillSessionWithHttpInfo(request).Data;
        }

        public ApiResponse<ApiResponse> KillSessionWithHttpInfo(ApiRequestData request)
        {
            return Call<ApiResponse>("KillSession", Method.POST, "opcua/killSession", request);
        }

        public async Task<ApiResponse> KillSessionAsync(ApiRequestData request)
        {
            return (await KillSessionAsyncWithHttpInfo(request)).Data;
        }

        public Task<ApiResponse<ApiResponse>> KillSessionAsyncWithHttpInfo(ApiRequestData request)
        {
            return CallAsync<ApiResponse>("KillSession", Method.POST, "opcua/killSession", request);
        }

        public StringList ListOpcUaEndpoints(string host)
        {
            return ListOpcUaEndpointsWithHttpInfo(host).Data;
        }

        public ApiResponse<StringList> ListOpcUaEndpointsWithHttpInfo(string host)
        {
            return Call<StringList>("ListOpcUaEndpoints", Method.GET, "opcua/endpoints", null, Query("host", host));
        }

        public async Task<StringList> ListOpcUaEndpointsAsync(string host)
        {
            return (await ListOpcUaEndpointsAsyncWithHttpInfo(host)).Data;
        }

        public Task<ApiResponse<StringList>> ListOpcUaEndpointsAsyncWithHttpInfo(string host)
        {
            return CallAsync<StringList>("ListOpcUaEndpoints", Method.GET, "opcua/endpoints", null, Query("host", host));
        }

        public OpcUaCertificateResponse OpenChannel(ApiRequestData id)
        {
            return OpenChannelWithHttpInfo(id).Data;
        }

        public ApiResponse<OpcUaCertificateResponse> OpenChannelWithHttpInfo(ApiRequestData id)
        {
            return Call<OpcUaCertificateResponse>("OpenChannel", Method.POST, "opcua/openChannel", id);
        }

        public async Task<OpcUaCertificateResponse> OpenChannelAsync(ApiRequestData id)
        {
            return (await OpenChannelAsyncWithHttpInfo(id)).Data;
        }

        public Task<ApiResponse<OpcUaCertificateResponse>> OpenChannelAsyncWithHttpInfo(ApiRequestData id)
        {
            return CallAsync<OpcUaCertificateResponse>("OpenChannel", Method.POST, "opcua/openChannel", id);
        }

        public ApiResponse OpenSession(ApiRequestData id)
        {
            return OpenSessionWithHttpInfo(id).Data;
        }

        public ApiResponse<ApiResponse> OpenSessionWithHttpInfo(ApiRequestData id)
        {
            return Call<ApiResponse>("OpenSession", Method.POST, "opcua/openSession", id);
        }

        public async Task<ApiResponse> OpenSessionAsync(ApiRequestData id)
        {
            return (await OpenSessionAsyncWithHttpInfo(id)).Data;
        }

        public Task<ApiResponse<ApiResponse>> OpenSessionAsyncWithHttpInfo(ApiRequestData id)
        {
            return CallAsync<ApiResponse>("OpenSession", Method.POST, "opcua/openSession", id);
        }

        public OpcUaCertificateResponse RegenerateApplicationCertificate(ApiRequestData request)
        {
            return RegenerateApplicationCertificateWithHttpInfo(request).Data;
        }

        public ApiResponse<OpcUaCertificateResponse> RegenerateApplicationCertificateWithHttpInfo(ApiRequestData request)
        {
            return Call<OpcUaCertificateResponse>("RegenerateApplicationCertificate", Method.POST, "opcua/regenerateApplicationCertificate", request);
        }

        public async Task<OpcUaCertificateResponse> RegenerateApplicationCertificateAsync(ApiRequestData request)
        {
            return (await RegenerateApplicationCertificateAsyncWithHttpInfo(request)).Data;
        }

        public Task<ApiResponse<OpcUaCertificateResponse>> RegenerateApplicationCertificateAsyncWithHttpInfo(ApiRequestData request)
        {
            return CallAsync<OpcUaCertificateResponse>("RegenerateApplicationCertificate", Method.POST, "opcua/regenerateApplicationCertificate", request);
        }

        public ApiResponse RejectCertificate(OpcUaCertificateResponse certificate)
        {
            return RejectCertificateWithHttpInfo(certificate).Data;
        }

        public ApiResponse<ApiResponse> RejectCertificateWithHttpInfo(OpcUaCertificateResponse certificate)
        {
            return Call<ApiResponse>("RejectCertificate", Method.POST, "opcua/rejectCertificate", certificate);
        }

        public async Task<ApiResponse> RejectCertificateAsync(OpcUaCertificateResponse certificate)
        {
            return (await RejectCertificateAsyncWithHttpInfo(certificate)).Data;
        }

        public Task<ApiResponse<ApiResponse>> RejectCertificateAsyncWithHttpInfo(OpcUaCertificateResponse certificate)
        {
            return CallAsync<ApiResponse>("RejectCertificate", Method.POST, "opcua/rejectCertificate", certificate);
        }

        public ApiResponse ReleaseSession(ApiRequestData id)
        {
            return ReleaseSessionWithHttpInfo(id).Data;
        }

        public ApiResponse<ApiResponse> ReleaseSessionWithHttpInfo(ApiRequestData id)
        {
            return Call<ApiResponse>("ReleaseSession", Method.POST, "opcua/releaseSession", id);
        }

        public async Task<ApiResponse> ReleaseSessionAsync(ApiRequestData id)
        {
            return (await ReleaseSessionAsyncWithHttpInfo(id)).Data;
        }

        public Task<ApiResponse<ApiResponse>> ReleaseSessionAsyncWithHttpInfo(ApiRequestData id)
        {
            return CallAsync<ApiResponse>("ReleaseSession", Method.POST, "opcua/releaseSession", id);
        }

        public ApiResponse SetApplicationCertificate(OpcUaCertificateResponse request)
        {
            return SetApplicationCertificateWithHttpInfo(request).Data;
        }

        public ApiResponse<ApiResponse> SetApplicationCertificateWithHttpInfo(OpcUaCertificateResponse request)
        {
            return Call<ApiResponse>("SetApplicationCertificate", Method.POST, "opcua/setApplicationCertificate", request);
        }

        public async Task<ApiResponse> SetApplicationCertificateAsync(OpcUaCertificateResponse request)
        {
            return (await SetApplicationCertificateAsyncWithHttpInfo(request)).Data;
        }

        public Task<ApiResponse<ApiResponse>> SetApplicationCertificateAsyncWithHttpInfo(OpcUaCertificateResponse request)
        {
            return CallAsync<ApiResponse>("SetApplicationCertificate", Method.POST, "opcua/setApplicationCertificate", request);
        }

        public ApiResponse ValidateSession(ApiRequestData id)
        {
            return ValidateSessionWithHttpInfo(id).Data;
        }

        public ApiResponse<ApiResponse> ValidateSessionWithHttpInfo(ApiRequestData id)
        {
            return Call<ApiResponse>("ValidateSession", Method.POST, "opcua/validateSession", id);
        }

        public async Task<ApiResponse> ValidateSessionAsync(ApiRequestData id)
        {
            return (await ValidateSessionAsyncWithHttpInfo(id)).Data;
        }

        public Task<ApiResponse<ApiResponse>> ValidateSessionAsyncWithHttpInfo(ApiRequestData id)
        {
            return CallAsync<ApiResponse>("ValidateSession", Method.POST, "opcua/validateSession", id);
        }
    }
}
