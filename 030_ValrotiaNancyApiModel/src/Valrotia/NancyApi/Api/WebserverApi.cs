using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The web server configuration (config/webserver).
    /// </summary>
    public class WebserverApi : ConfigurationApi<WebServerConfiguration>, IWebserverApi
    {
        public WebserverApi() : this((Configuration)null)
        {
        }

        public WebserverApi(string basePath) : base("webserver", basePath)
        {
        }

        public WebserverApi(Configuration configuration) : base("webserver", configuration)
        {
        }
    }
}
