/*
 * Serves the feature enable/disable settings under /config. GET /config/features reads them and
 * POST /config/features replaces them through the service, each call carrying the current
 * NancyContext.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (FeaturesApi) methods      /// </summary>
    public sealed class FeaturesModule : NancyModule {
        /// <summary>
        /// Constructor for the FeaturesModule
        /// </summary>
        /// <param name="service"></param>
        public FeaturesModule(FeaturesService service) : base("/config"){

            Get[@"/features"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Post[@"/features"] = parameters => {
                // The bound FeaturesConfiguration is checked for null first, so a missing body
                // does not reach SetConfiguration.
                var body = this.Bind<FeaturesConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
