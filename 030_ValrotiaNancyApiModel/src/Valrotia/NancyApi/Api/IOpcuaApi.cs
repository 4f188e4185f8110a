using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOpcuaApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Accept all OPC UA certificates
        /// </summary>
        /// <param name="certificateStore">Certificate store</param>
        /// <returns></returns>
        ApiResponse AcceptAllCertificates(OpcUaCertificateStoreType certificateStore);

        /// <summary>
        /// Accept all OPC UA certificates
        /// </summary>
        /// <param name="certificateStore">Certificate store</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> AcceptAllCertificatesWithHttpInfo(OpcUaCertificateStoreType certificateStore);
        /// <summary>
        /// Accept the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns></returns>
        ApiResponse AcceptCertificate(OpcUaCertificateResponse certificate);

        /// <summary>
        /// Accept the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> AcceptCertificateWithHttpInfo(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Browses an OPC UA server
        /// </summary>
        /// <param name="request">The OPC UA browse parameters</param>
        /// <returns>OpcUaBrowseResponse</returns>
        OpcUaBrowseResponse BrowseServer(OpcUaBrowseRequest request);

        /// <summary>
        /// Browses an OPC UA server
        /// </summary>
        /// <param name="request">The OPC UA browse parameters</param>
        /// <returns>ApiResponse of OpcUaBrowseResponse</returns>
        ApiResponse<OpcUaBrowseResponse> BrowseServerWithHttpInfo(OpcUaBrowseRequest request);
        /// <summary>
        /// Creates a session with a OPC UA server
        /// </summary>
        /// <param name="configuration">The OPC UA connection</param>
        /// <returns></returns>
        ApiResponse CreateSession(OpcUaConnection configuration);

        /// <summary>
        /// Creates a session with a OPC UA server
        /// </summary>
        /// <param name="configuration">The OPC UA connection</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> CreateSessionWithHttpInfo(OpcUaConnection configuration);
        /// <summary>
        /// Deletes an OPC UA certificate
        /// </summary>
        /// <param name="certificate">The OPC UA certificate</param>
        /// <returns></returns>
        ApiResponse DeleteCertificate(OpcUaCertificateResponse certificate);

        /// <summary>
        /// Deletes an OPC UA certificate
        /// </summary>
        /// <param name="certificate">The OPC UA certificate</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> DeleteCertificateWithHttpInfo(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Gets the application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>OpcUaCertificateResponse</returns>
        OpcUaCertificateResponse GetApplicationCertificate(ApiRequestData request);

        /// <summary>
        /// Gets the application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>ApiResponse of OpcUaCertificateResponse</returns>
        ApiResponse<OpcUaCertificateResponse> GetApplicationCertificateWithHttpInfo(ApiRequestData request);
        /// <summary>
        /// Gets the OPC UA certificate stores
        /// </summary>
        /// <returns>OpcUaCertificateStoreResponse</returns>
        OpcUaCertificateStoreResponse GetCertificateStores();

        /// <summary>
        /// Gets the OPC UA certificate stores
        /// </summary>
        /// <returns>ApiResponse of OpcUaCertificateStoreResponse</returns>
        ApiResponse<OpcUaCertificateStoreResponse> GetCertificateStoresWithHttpInfo();
        /// <summary>
        /// Gets the OPC UA configuration
        /// </summary>
        /// <returns>OpcUaConfiguration</returns>
        OpcUaConfiguration GetConfiguration();

        /// <summary>
        /// Gets the OPC UA configuration
        /// </summary>
        /// <returns>ApiResponse of OpcUaConfiguration</returns>
        ApiResponse<OpcUaConfiguration> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Gets OPC UA server status
        /// </summary>
        /// <returns>OpcUaServerStatus</returns>
        OpcUaServerStatus GetServerStatus();

        /// <summary>
        /// Gets OPC UA server status
        /// </summary>
        /// <returns>ApiResponse of OpcUaServerStatus</returns>
        ApiResponse<OpcUaServerStatus> GetServerStatusWithHttpInfo();
        /// <summary>
        /// Gets the OPC UA status information
        /// </summary>
        /// <returns>OpcUaStatusInformation</returns>
        OpcUaStatusInformation GetStatusInformation();

        /// <summary>
        /// Gets the OPC UA status information
        /// </summary>
        /// <returns>ApiResponse of OpcUaStatusInformation</returns>
        ApiResponse<OpcUaStatusInformation> GetStatusInformationWithHttpInfo();
        /// <summary>
        /// Imports an OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns></returns>
        ApiResponse ImportCertificate(OpcUaCertificateResponse request);

        /// <summary>
        /// Imports an OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> ImportCertificateWithHttpInfo(OpcUaCertificateResponse request);
        /// <summary>
        /// Kills an OPC UA session
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns></returns>
        ApiResponse KillSession(ApiRequestData request);

        /// <summary>
        /// Kills an OPC UA session
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> KillSessionWithHttpInfo(ApiRequestData request);
        /// <summary>
        /// Lists the endpoints of a OPC UA server
        /// </summary>
        /// <param name="host">The host</param>
        /// <returns>StringList</returns>
        StringList ListOpcUaEndpoints(string host);

        /// <summary>
        /// Lists the endpoints of a OPC UA server
        /// </summary>
        /// <param name="host">The host</param>
        /// <returns>ApiResponse of StringList</returns>
        ApiResponse<StringList> ListOpcUaEndpointsWithHttpInfo(string host);
        /// <summary>
        /// Tests an OPC UA channel
        /// </summary>
        /// <param name="id">The OPC UA session variables</param>
        /// <returns>OpcUaCertificateResponse</returns>
        OpcUaCertificateResponse OpenChannel(ApiRequestData id);

        /// <summary>
        /// Tests an OPC UA channel
        /// </summary>
        /// <param name="id">The OPC UA session variables</param>
        /// <returns>ApiResponse of OpcUaCertificateResponse</returns>
        ApiResponse<OpcUaCertificateResponse> OpenChannelWithHttpInfo(ApiRequestData id);
        /// <summary>
        /// Opens an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns></returns>
        ApiResponse OpenSession(ApiRequestData id);

        /// <summary>
        /// Opens an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> OpenSessionWithHttpInfo(ApiRequestData id);
        /// <summary>
        /// Regenerate the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>OpcUaCertificateResponse</returns>
        OpcUaCertificateResponse RegenerateApplicationCertificate(ApiRequestData request);

        /// <summary>
        /// Regenerate the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>ApiResponse of OpcUaCertificateResponse</returns>
        ApiResponse<OpcUaCertificateResponse> RegenerateApplicationCertificateWithHttpInfo(ApiRequestData request);
        /// <summary>
        /// Rejects the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns></returns>
        ApiResponse RejectCertificate(OpcUaCertificateResponse certificate);

        /// <summary>
        /// Rejects the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> RejectCertificateWithHttpInfo(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Releases an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns></returns>
        ApiResponse ReleaseSession(ApiRequestData id);

        /// <summary>
        /// Releases an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> ReleaseSessionWithHttpInfo(ApiRequestData id);
        /// <summary>
        /// Sets the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns></returns>
        ApiResponse SetApplicationCertificate(OpcUaCertificateResponse request);

        /// <summary>
        /// Sets the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetApplicationCertificateWithHttpInfo(OpcUaCertificateResponse request);
        /// <summary>
        /// Sets the OPC UA configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(OpcUaConfiguration body);

        /// <summary>
        /// Sets the OPC UA configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(OpcUaConfiguration body);
        /// <summary>
        /// Validates an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns></returns>
        ApiResponse ValidateSession(ApiRequestData id);

        /// <summary>
        /// Validates an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> ValidateSessionWithHttpInfo(ApiRequestData id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Accept all OPC UA certificates
        /// </summary>
        /// <param name="certificateStore">Certificate store</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> AcceptAllCertificatesAsync(OpcUaCertificateStoreType certificateStore);

        /// <summary>
        /// Accept all OPC UA certificates
        /// </summary>
        /// <param name="certificateStore">Certificate store</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> AcceptAllCertificatesAsyncWithHttpInfo(OpcUaCertificateStoreType certificateStore);
        /// <summary>
        /// Accept the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> AcceptCertificateAsync(OpcUaCertificateResponse certificate);

        /// <summary>
        /// Accept the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> AcceptCertificateAsyncWithHttpInfo(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Browses an OPC UA server
        /// </summary>
        /// <param name="request">The OPC UA browse parameters</param>
        /// <returns>Task of OpcUaBrowseResponse</returns>
        System.Threading.Tasks.Task<OpcUaBrowseResponse> BrowseServerAsync(OpcUaBrowseRequest request);

        /// <summary>
        /// Browses an OPC UA server
        /// </summary>
        /// <param name="request">The OPC UA browse parameters</param>
        /// <returns>Task of ApiResponse (OpcUaBrowseResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaBrowseResponse>> BrowseServerAsyncWithHttpInfo(OpcUaBrowseRequest request);
        /// <summary>
        /// Creates a session with a OPC UA server
        /// </summary>
        /// <param name="configuration">The OPC UA connection</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> CreateSessionAsync(OpcUaConnection configuration);

        /// <summary>
        /// Creates a session with a OPC UA server
        /// </summary>
        /// <param name="configuration">The OPC UA connection</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> CreateSessionAsyncWithHttpInfo(OpcUaConnection configuration);
        /// <summary>
        /// Deletes an OPC UA certificate
        /// </summary>
        /// <param name="certificate">The OPC UA certificate</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> DeleteCertificateAsync(OpcUaCertificateResponse certificate);

        /// <summary>
        /// Deletes an OPC UA certificate
        /// </summary>
        /// <param name="certificate">The OPC UA certificate</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> DeleteCertificateAsyncWithHttpInfo(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Gets the application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>Task of OpcUaCertificateResponse</returns>
        System.Threading.Tasks.Task<OpcUaCertificateResponse> GetApplicationCertificateAsync(ApiRequestData request);

        /// <summary>
        /// Gets the application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>Task of ApiResponse (OpcUaCertificateResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaCertificateResponse>> GetApplicationCertificateAsyncWithHttpInfo(ApiRequestData request);
        /// <summary>
        /// Gets the OPC UA certificate stores
        /// </summary>
        /// <returns>Task of OpcUaCertificateStoreResponse</returns>
        System.Threading.Tasks.Task<OpcUaCertificateStoreResponse> GetCertificateStoresAsync();

        /// <summary>
        /// Gets the OPC UA certificate stores
        /// </summary>
        /// <returns>Task of ApiResponse (OpcUaCertificateStoreResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaCertificateStoreResponse>> GetCertificateStoresAsyncWithHttpInfo();
        /// <summary>
        /// Gets the OPC UA configuration
        /// </summary>
        /// <returns>Task of OpcUaConfiguration</returns>
        System.Threading.Tasks.Task<OpcUaConfiguration> GetConfigurationAsync();

        /// <summary>
        /// Gets the OPC UA configuration
        /// </summary>
        /// <returns>Task of ApiResponse (OpcUaConfiguration)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaConfiguration>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Gets OPC UA server status
        /// </summary>
        /// <returns>Task of OpcUaServerStatus</returns>
        System.Threading.Tasks.Task<OpcUaServerStatus> GetServerStatusAsync();

        /// <summary>
        /// Gets OPC UA server status
        /// </summary>
        /// <returns>Task of ApiResponse (OpcUaServerStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaServerStatus>> GetServerStatusAsyncWithHttpInfo();
        /// <summary>
        /// Gets the OPC UA status information
        /// </summary>
        /// <returns>Task of OpcUaStatusInformation</returns>
        System.Threading.Tasks.Task<OpcUaStatusInformation> GetStatusInformationAsync();

        /// <summary>
        /// Gets the OPC UA status information
        /// </summary>
        /// <returns>Task of ApiResponse (OpcUaStatusInformation)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaStatusInformation>> GetStatusInformationAsyncWithHttpInfo();
        /// <summary>
        /// Imports an OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> ImportCertificateAsync(OpcUaCertificateResponse request);

        /// <summary>
        /// Imports an OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> ImportCertificateAsyncWithHttpInfo(OpcUaCertificateResponse request);
        /// <summary>
        /// Kills an OPC UA session
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> KillSessionAsync(ApiRequestData request);

        /// <summary>
        /// Kills an OPC UA session
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> KillSessionAsyncWithHttpInfo(ApiRequestData request);
        /// <summary>
        /// Lists the endpoints of a OPC UA server
        /// </summary>
        /// <param name="host">The host</param>
        /// <returns>Task of StringList</returns>
        System.Threading.Tasks.Task<StringList> ListOpcUaEndpointsAsync(string host);

        /// <summary>
        /// Lists the endpoints of a OPC UA server
        /// </summary>
        /// <param name="host">The host</param>
        /// <returns>Task of ApiResponse (StringList)</returns>
        System.Threading.Tasks.Task<ApiResponse<StringList>> ListOpcUaEndpointsAsyncWithHttpInfo(string host);
        /// <summary>
        /// Tests an OPC UA channel
        /// </summary>
        /// <param name="id">The OPC UA session variables</param>
        /// <returns>Task of OpcUaCertificateResponse</returns>
        System.Threading.Tasks.Task<OpcUaCertificateResponse> OpenChannelAsync(ApiRequestData id);

        /// <summary>
        /// Tests an OPC UA channel
        /// </summary>
        /// <param name="id">The OPC UA session variables</param>
        /// <returns>Task of ApiResponse (OpcUaCertificateResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaCertificateResponse>> OpenChannelAsyncWithHttpInfo(ApiRequestData id);
        /// <summary>
        /// Opens an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> OpenSessionAsync(ApiRequestData id);

        /// <summary>
        /// Opens an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> OpenSessionAsyncWithHttpInfo(ApiRequestData id);
        /// <summary>
        /// Regenerate the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>Task of OpcUaCertificateResponse</returns>
        System.Threading.Tasks.Task<OpcUaCertificateResponse> RegenerateApplicationCertificateAsync(ApiRequestData request);

        /// <summary>
        /// Regenerate the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA session variables</param>
        /// <returns>Task of ApiResponse (OpcUaCertificateResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OpcUaCertificateResponse>> RegenerateApplicationCertificateAsyncWithHttpInfo(ApiRequestData request);
        /// <summary>
        /// Rejects the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> RejectCertificateAsync(OpcUaCertificateResponse certificate);

        /// <summary>
        /// Rejects the new OPC UA certificate
        /// </summary>
        /// <param name="certificate">The certificate</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> RejectCertificateAsyncWithHttpInfo(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Releases an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> ReleaseSessionAsync(ApiRequestData id);

        /// <summary>
        /// Releases an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> ReleaseSessionAsyncWithHttpInfo(ApiRequestData id);
        /// <summary>
        /// Sets the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetApplicationCertificateAsync(OpcUaCertificateResponse request);

        /// <summary>
        /// Sets the OPC UA application certificate
        /// </summary>
        /// <param name="request">The OPC UA certificate</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetApplicationCertificateAsyncWithHttpInfo(OpcUaCertificateResponse request);
        /// <summary>
        /// Sets the OPC UA configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(OpcUaConfiguration body);

        /// <summary>
        /// Sets the OPC UA configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(OpcUaConfiguration body);
        /// <summary>
        /// Validates an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> ValidateSessionAsync(ApiRequestData id);

        /// <summary>
        /// Validates an OPC UA session
        /// </summary>
        /// <param name="id">The OPC UA session id</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> ValidateSessionAsyncWithHttpInfo(ApiRequestData id);
        #endregion Asynchronous Operations
    }
}
