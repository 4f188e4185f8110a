/*
 * Serves the redundancy configuration under /config/redundancy: GET returns the current settings
 * from the service, and POST binds the request body to a RedundancyConfiguration, rejects a null
 * binding and hands it to the service to store.
 */
using Nancy;
using Nancy.Extensions;
using Nancy.ModelBinding;

using Sharpility.Base;
using Sharpility.Extensions;

using IO.Swagger.config.Attributes;
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;

namespace IO.Swagger.config.Modules {
    public sealed class RedundancyModule : NancyModule
    {
        public RedundancyModule(RedundancyService service)
            :base("/config")
    {
      this.Get["/redundancy"] = parameters => 
      {
        return service.GetConfiguration(this.Context);
      };
      // GET and POST share one path, so the verb decides between reading and replacing the
      // configuration.
      this.Post["/redundancy"] = parameters => 
      {
        RedundancyConfiguration body = this.Bind();
        Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
        return service.SetConfiguration(this.Context,body);
      };
    }
  }
}
