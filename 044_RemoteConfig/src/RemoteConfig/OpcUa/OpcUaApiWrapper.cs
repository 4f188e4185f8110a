using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcUa
{
    /// <summary>
    /// Combines the OpcuaApi client with IFeatureApi, so it can serve as the API type argument of
    /// the OPC UA config control.
    /// </summary>
    public class OpcUaApiWrapper : OpcuaApi, IFeatureApi<OpcUaConfiguration>
    {
    }
}
