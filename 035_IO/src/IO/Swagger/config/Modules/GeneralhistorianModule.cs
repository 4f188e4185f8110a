/*
 * Exposes the general historian plugin under /config. GET /config/generalhistorian returns its
 * configuration, GET /config/generalhistorian/getStatusInformation returns its status, and POST
 * saves a new configuration, each through the injected service.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (GeneralhistorianApi) methods      /// </summary>
    public sealed class GeneralhistorianModule : NancyModule {
        /// <summary>
        /// Constructor for the GeneralhistorianModule
        /// </summary>
        /// <param name="service"></param>
        public GeneralhistorianModule(GeneralhistorianService service) : base("/config"){

            Get[@"/generalhistorian"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Get[@"/generalhistorian/getStatusInformation"] = parameters => {
               // Status is read separately from the configuration and takes no input beyond the
               // context.
               return service.GetStatusInformation(Context);
            };

            Post[@"/generalhistorian"] = parameters => {
                // The bound body is null-checked before SetConfiguration runs.
                var body = this.Bind<GeneralHistorianConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
