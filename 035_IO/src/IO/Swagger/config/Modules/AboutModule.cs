/*
 * Serves GET /config/about by passing the current request context to the injected service and
 * returning the configuration it builds.
 */
using IO.Swagger.config.Models;
using Nancy;
using Sharpility.Base;

namespace IO.Swagger.config.Modules
{
    public sealed class AboutModule : NancyModule
    {
        public AboutModule(AboutService service) : base("/config")
        {
            Get["/about"] = parameters => service.GetConfiguration(Context);
        }
    }
}
