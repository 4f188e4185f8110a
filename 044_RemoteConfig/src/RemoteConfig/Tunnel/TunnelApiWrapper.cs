/*
 * Marks TunnelApi as an IFeatureApi for TcpConfiguration without adding members.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace RemoteConfig.Tunnel
{
    public class TunnelApiWrapper : TunnelApi, IFeatureApi<TcpConfiguration>
    {
    }
}
