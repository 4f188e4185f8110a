/*
 * Serves the web-server configuration at /config/webserver: GET returns the injected
 * WebserverService's configuration, and POST binds a WebServerConfiguration from the request and
 * forwards it.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;

namespace IO.Swagger.config.Modules
{
    public sealed class WebserverModule : NancyModule
    {
        public WebserverModule(WebserverService service) : base("/config")
        {
            Get["/webserver"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };

            Post["/webserver"] = parameters =>
            {
                var body = this.Bind<Models.WebServerConfiguration>();
                // A null bound body is stopped here, so SetConfiguration implementations never
                // receive null.
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                return service.SetConfiguration(Context, body);
            };
        }
    }

    public abstract class AbstractWebserverService : WebserverService
    {
        protected abstract Models.WebServerConfiguration GetConfiguration();
        /// <summary>
        /// Ignores the context; override this virtual overload only when the request itself
        /// matters.
        /// </summary>
        public virtual Models.WebServerConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
        protected abstract Models.ApiResponse SetConfiguration(Models.WebServerConfiguration body);
        public virtual Models.ApiResponse SetConfiguration(NancyContext context, Models.WebServerConfiguration body) { return SetConfiguration(body); }
    }
}
