using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using System;
using System.Xml.Serialization;
using System.Threading.Tasks;

namespace RemoteConfig.About
{
    /// <summary>
    /// About API wrapper.
    /// </summary>
    public class AboutApiWrapper : AboutApi, IFeatureApi<AboutConfiguration>
    {
        public AboutApiWrapper()
            : base((Configuration)null)
        {
        }

        /// <summary>
        /// Sets the configuration async.
        /// </summary>
        /// <returns>The configuration async.</returns>
        /// <param name="body">Body.</param>
        public Task<ApiResponse> SetConfigurationAsync(AboutConfiguration body)
        {
            // Throws on every call, so this page never sends its configuration to the server.
            throw new NotImplementedException();
        }
    }
}
