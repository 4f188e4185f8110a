using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISecurityApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the security configuration and authorized users
        /// </summary>
        /// <returns>SecurityConfiguration</returns>
        SecurityConfiguration GetConfiguration();

        /// <summary>
        /// Gets the security configuration and authorized users
        /// </summary>
        /// <returns>ApiResponse of SecurityConfiguration</returns>
        ApiResponse<SecurityConfiguration> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Resets the security database (all users and credentials)
        /// </summary>
        /// <returns></returns>
        ApiResponse ResetDatabase();

        /// <summary>
        /// Resets the security database (all users and credentials)
        /// </summary>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> ResetDatabaseWithHttpInfo();
        /// <summary>
        /// Resets the database to its default values
        /// </summary>
        /// <returns></returns>
        ApiResponse ResetDefaults();

        /// <summary>
        /// Resets the database to its default values
        /// </summary>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> ResetDefaultsWithHttpInfo();
        /// <summary>
        /// Sets the security configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(SecurityConfiguration body);

        /// <summary>
        /// Sets the security configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(SecurityConfiguration body);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the security configuration and authorized users
        /// </summary>
        /// <returns>Task of SecurityConfiguration</returns>
        System.Threading.Tasks.Task<SecurityConfiguration> GetConfigurationAsync();

        /// <summary>
        /// Gets the security configuration and authorized users
        /// </summary>
        /// <returns>Task of ApiResponse (SecurityConfiguration)</returns>
        System.Threading.Tasks.Task<ApiResponse<SecurityConfiguration>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Resets the security database (all users and credentials)
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> ResetDatabaseAsync();

        /// <summary>
        /// Resets the security database (all users and credentials)
        /// </summary>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> ResetDatabaseAsyncWithHttpInfo();
        /// <summary>
        /// Resets the database to its default values
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> ResetDefaultsAsync();

        /// <summary>
        /// Resets the database to its default values
        /// </summary>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> ResetDefaultsAsyncWithHttpInfo();
        /// <summary>
        /// Sets the security configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(SecurityConfiguration body);

        /// <summary>
        /// Sets the security configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(SecurityConfiguration body);
        #endregion Asynchronous Operations
    }
}
