/*
 * Routes the bridging configuration under the /config prefix. GET /config/bridging reads it and
 * POST /config/bridging saves it, both through the injected service with the current request
 * context.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (BridgingApi) methods      /// </summary>
    public sealed class BridgingModule : NancyModule {
        /// <summary>
        /// Constructor for the BridgingModule
        /// </summary>
        /// <param name="service"></param>
        public BridgingModule(BridgingService service) : base("/config"){

            Get[@"/bridging"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Post[@"/bridging"] = parameters => {
                // Builds the configuration from the request. If nothing was bound, the null check
                // stops the handler before the service is called.
                var body = this.Bind<BridgingConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
