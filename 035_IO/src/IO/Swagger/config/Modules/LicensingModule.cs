/*
 * Routes GET and POST /config/licensing to the licensing service. GET returns the current licence
 * configuration and POST saves one bound from the request body.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (LicensingApi) methods      /// </summary>
    public sealed class LicensingModule : NancyModule {
        /// <summary>
        /// Constructor for the LicensingModule
        /// </summary>
        /// <param name="service"></param>
        public LicensingModule(LicensingService service) : base("/config"){

            Get[@"/licensing"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Post[@"/licensing"] = parameters => {
                // A missing body binds to null and is stopped by the check below, so the service
                // only receives a bound configuration.
                var body = this.Bind<LicensingConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
