/*
 * Routes GET and POST /config/historian to the historian service. GET returns the current
 * configuration and POST stores one bound from the request body.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (HistorianApi) methods      /// </summary>
    public sealed class HistorianModule : NancyModule {
        /// <summary>
        /// Constructor for the HistorianModule
        /// </summary>
        /// <param name="service"></param>
        public HistorianModule(HistorianService service) : base("/config"){

            Get[@"/historian"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Post[@"/historian"] = parameters => {
                // Binding can yield null when the body is absent. The precondition below stops the
                // request there rather than passing null to the service.
                var body = this.Bind<HistorianConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
