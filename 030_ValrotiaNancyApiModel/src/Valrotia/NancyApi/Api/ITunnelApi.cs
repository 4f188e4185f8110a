using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITunnelApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the TCP tunnel configuration
        /// </summary>
        /// <returns>TcpConfiguration</returns>
        TcpConfiguration GetConfiguration();

        /// <summary>
        /// Gets the TCP tunnel configuration
        /// </summary>
        /// <returns>ApiResponse of TcpConfiguration</returns>
        ApiResponse<TcpConfiguration> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Gets the TCP tunnel status information
        /// </summary>
        /// <returns>TcpStatusInformation</returns>
        TcpStatusInformation GetStatusInformation();

        /// <summary>
        /// Gets the TCP tunnel status information
        /// </summary>
        /// <returns>ApiResponse of TcpStatusInformation</returns>
        ApiResponse<TcpStatusInformation> GetStatusInformationWithHttpInfo();
        /// <summary>
        /// Sets the TCP tunnel configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(TcpConfiguration body);

        /// <summary>
        /// Sets the TCP tunnel configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(TcpConfiguration body);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the TCP tunnel configuration
        /// </summary>
        /// <returns>Task of TcpConfiguration</returns>
        System.Threading.Tasks.Task<TcpConfiguration> GetConfigurationAsync();

        /// <summary>
        /// Gets the TCP tunnel configuration
        /// </summary>
        /// <returns>Task of ApiResponse (TcpConfiguration)</returns>
        System.Threading.Tasks.Task<ApiResponse<TcpConfiguration>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Gets the TCP tunnel status information
        /// </summary>
        /// <returns>Task of TcpStatusInformation</returns>
        System.Threading.Tasks.Task<TcpStatusInformation> GetStatusInformationAsync();

        /// <summary>
        /// Gets the TCP tunnel status information
        /// </summary>
        /// <returns>Task of ApiResponse (TcpStatusInformation)</returns>
        System.Threading.Tasks.Task<ApiResponse<TcpStatusInformation>> GetStatusInformationAsyncWithHttpInfo();
        /// <summary>
        /// Sets the TCP tunnel configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(TcpConfiguration body);

        /// <summary>
        /// Sets the TCP tunnel configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(TcpConfiguration body);
        #endregion Asynchronous Operations
    }
}
