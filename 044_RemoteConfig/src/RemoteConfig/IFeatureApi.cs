/*
 * Typed async get and set of a feature's configuration through the API.
 */
using Valrotia.NancyApi.Model;
using System.Threading.Tasks;

namespace RemoteConfig
{
    public interface IFeatureApi<XmlConfigType>
    {
        Task<ApiResponse> SetConfigurationAsync(XmlConfigType body);

        Task<XmlConfigType> GetConfigurationAsync();
    }
}
