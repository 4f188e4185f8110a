using System.ComponentModel.DataAnnotations;
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// A Nancy module for the resource, <see cref="SecurityService" />.
    /// </summary>
    /// <seealso cref="Nancy.NancyModule" />
    public sealed class SecurityModule : NancyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityModule"/> class with the
        /// specified <paramref name="service"/>.
        /// </summary>
        /// <param name="service">The service to use.</param>
        public SecurityModule(SecurityService service) : base("/config")
        {
            // Routes sit under "/config", so GET /config/security reads the configuration and POST
            // on the same path replaces it.
            Get["/security"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };

            Get["/security/resetdatabase"] = parameters =>
            {
                // Each reset route passes only the context, and whatever the service returns
                // becomes the response.
                return service.ResetDatabase(Context);
            };

            Get["/security/resetdefaults"] = parameters =>
            {
                return service.ResetDefaults(Context);
            };

            Post["/security"] = parameters =>
            {
                var body = this.Bind<SecurityConfiguration>();
                Preconditions.IsNotNull(body,
                    "Required parameter: 'body' is missing at 'SetConfiguration'");

                return service.SetConfiguration(Context, body);
            };
        }
    }
}
