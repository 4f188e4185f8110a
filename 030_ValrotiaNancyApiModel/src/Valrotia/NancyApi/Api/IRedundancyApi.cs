using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRedundancyApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the redundancy configuration
        /// </summary>
        /// <returns>RedundancyConfiguration</returns>
        RedundancyConfiguration GetConfiguration();

        /// <summary>
        /// Gets the redundancy configuration
        /// </summary>
        /// <returns>ApiResponse of RedundancyConfiguration</returns>
        ApiResponse<RedundancyConfiguration> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Sets the redundancy configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(RedundancyConfiguration body);

        /// <summary>
        /// Sets the redundancy configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(RedundancyConfiguration body);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the redundancy configuration
        /// </summary>
        /// <returns>Task of RedundancyConfiguration</returns>
        System.Threading.Tasks.Task<RedundancyConfiguration> GetConfigurationAsync();

        /// <summary>
        /// Gets the redundancy configuration
        /// </summary>
        /// <returns>Task of ApiResponse (RedundancyConfiguration)</returns>
        System.Threading.Tasks.Task<ApiResponse<RedundancyConfiguration>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Sets the redundancy configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(RedundancyConfiguration body);

        /// <summary>
        /// Sets the redundancy configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(RedundancyConfiguration body);
        #endregion Asynchronous Operations
    }
}
