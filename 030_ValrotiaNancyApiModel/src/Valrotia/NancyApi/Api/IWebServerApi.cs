using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IWebViewApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the WebView configuration
        /// </summary>
        /// <returns>WebViewConfiguration</returns>
        WebViewConfiguration GetConfiguration();

        /// <summary>
        /// Gets the WebView configuration
        /// </summary>
        /// <returns>ApiResponse of WebViewConfiguration</returns>
        ApiResponse<WebViewConfiguration> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Sets the WebView configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(WebViewConfiguration body);

        /// <summary>
        /// Sets the WebView configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(WebViewConfiguration body);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the WebView configuration
        /// </summary>
        /// <returns>Task of WebViewConfiguration</returns>
        System.Threading.Tasks.Task<WebViewConfiguration> GetConfigurationAsync();

        /// <summary>
        /// Gets the WebView configuration
        /// </summary>
        /// <returns>Task of ApiResponse (WebViewConfiguration)</returns>
        System.Threading.Tasks.Task<ApiResponse<WebViewConfiguration>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Sets the WebView configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(WebViewConfiguration body);

        /// <summary>
        /// Sets the WebView configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(WebViewConfiguration body);
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IWebserverApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the WebServer configuration
        /// </summary>
        /// <returns>WebServerConfiguration</returns>
        WebServerConfiguration GetConfiguration();

        /// <summary>
        /// Gets the WebServer configuration
        /// </summary>
        /// <returns>ApiResponse of WebServerConfiguration</returns>
        ApiResponse<WebServerConfiguration> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Sets the WebServer configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(WebServerConfiguration body);

        /// <summary>
        /// Sets the WebServer configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(WebServerConfiguration body);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the WebServer configuration
        /// </summary>
        /// <returns>Task of WebServerConfiguration</returns>
        System.Threading.Tasks.Task<WebServerConfiguration> GetConfigurationAsync();

        /// <summary>
        /// Gets the WebServer configuration
        /// </summary>
        /// <returns>Task of ApiResponse (WebServerConfiguration)</returns>
        System.Threading.Tasks.Task<ApiResponse<WebServerConfiguration>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Sets the WebServer configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(WebServerConfiguration body);

        /// <summary>
        /// Sets the WebServer configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(WebServerConfiguration body);
        #endregion Asynchronous Operations
    }
}
