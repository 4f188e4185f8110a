/*
 * Routes GET and POST /config/general to the general configuration service, which reads or saves
 * the whole configuration with the current request context passed along.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (GeneralApi) methods      /// </summary>
    public sealed class GeneralModule : NancyModule {
        /// <summary>
        /// Constructor for the GeneralModule
        /// </summary>
        /// <param name="service"></param>
        public GeneralModule(GeneralService service) : base("/config"){

            Get[@"/general"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Post[@"/general"] = parameters => {
                // The request body is bound and null-checked before saving, so the service does
                // not receive a missing configuration.
                var body = this.Bind<GeneralConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
