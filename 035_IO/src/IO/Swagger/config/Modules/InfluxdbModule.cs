/*
 * Serves the InfluxDB plugin under /config. GET /config/influxdb returns its configuration, GET
 * /config/influxdb/getStatusInformation returns its status, and POST /config/influxdb saves a
 * configuration through the service.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (InfluxdbApi) methods      /// </summary>
    public sealed class InfluxdbModule : NancyModule {
        /// <summary>
        /// Constructor for the InfluxdbModule
        /// </summary>
        /// <param name="service"></param>
        public InfluxdbModule(InfluxdbService service) : base("/config"){

            Get[@"/influxdb"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Get[@"/influxdb/getStatusInformation"] = parameters => {
               // The status read takes no parameters besides the request context.
               return service.GetStatusInformation(Context);
            };

            Post[@"/influxdb"] = parameters => {
                // The request body is bound to InfluxConfiguration and must be non-null before
                // SetConfiguration is called.
                var body = this.Bind<InfluxConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
