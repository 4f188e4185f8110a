/*
 * Serves the email configuration under /config. GET /config/email returns it from the service and
 * POST /config/email stores a new one, passing the request context through.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (EmailApi) methods      /// </summary>
    public sealed class EmailModule : NancyModule {
        /// <summary>
        /// Constructor for the EmailModule
        /// </summary>
        /// <param name="service"></param>
        public EmailModule(EmailService service) : base("/config"){

            Get[@"/email"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Post[@"/email"] = parameters => {
                // A body that binds to null is rejected by the check below, so SetConfiguration
                // only sees a bound object.
                var body = this.Bind<EmailConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
