using System.Threading.Tasks;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcUa
{
    /// <summary>
    /// Combines the OpcuaApi client with IFeatureApi, so it can serve as the API type argument of
    /// the OPC UA config control; and opens and closes a test session with a server for the
    /// connection and node dialogs.
    /// </summary>
    public class OpcUaApiWrapper : OpcuaApi, IFeatureApi<OpcUaConfiguration>
    {
        /// <summary>
        /// Asks the hub to open a session with the connection's server. On success the answer's
        /// Message is the session's id (for CloseUaConnection); a failed call answers Error with its
        /// message.
        /// </summary>
        public async Task<ApiResponse> OpenUaConnection(UiConfig config, OpcUaConnection connection)
        {
            return await config.MakeApiCall(() => CreateSessionAsync(connection))
                ?? new ApiResponse(ErrorCode.Error, null, "Could not open the connection");
        }

        /// <summary>
        /// Closes the session that OpenUaConnection opened.
        /// </summary>
        public async Task<ApiResponse> CloseUaConnection(UiConfig config, string sessionId)
        {
            return await config.MakeApiCall(() => KillSessionAsync(new ApiRequestData(ErrorCode.None, sessionId, null)))
                ?? new ApiResponse(ErrorCode.Error, null, "Could not close the connection");
        }
    }
}
