/*
 * Maps HTTP routes under /config/opcae onto the injected service. Each handler reads its query
 * parameters or binds the request body, checks the required values with Preconditions, then calls
 * the service method with the current Nancy context and returns its result.
 */
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;

namespace IO.Swagger.config.Modules 
{
  public sealed class OpcaeModule : NancyModule
  {
    public OpcaeModule(OpcaeService service) : base("/config")
    {
      Get["/opcae"] = parameters => {
        var response = service.GetConfiguration(Context);

        return response;
      };
      Get["/opcae/hierarchy"] = parameters => {
        var host = Parameters.ValueOf<string>(parameters, Context.Request, "host", ParameterType.Query);
        var server = Parameters.ValueOf<string>(parameters, Context.Request, "server", ParameterType.Query);
        // Both query values are checked before the service call, so the service is not reached
        // when either is missing.
        Preconditions.IsNotNull(host, "Required parameter: 'host' is missing at 'GetHierarchy'");
        Preconditions.IsNotNull(server, "Required parameter: 'server' is missing at 'GetHierarchy'");
        var response = service.GetHierarchy(Context, host, server);

        return response;
      };
      Get["/opcae/getStatusInformation"] = parameters => {
        var response = service.GetStatusInformation(Context);

        return response;
      };
      Get["/opcae/servers"] = parameters => {
        var host = Parameters.ValueOf<string>(parameters, Context.Request, "host", ParameterType.Query);
        Preconditions.IsNotNull(host, "Required parameter: 'host' is missing at 'ListOpcAeServers'");
        var response = service.ListOpcAeServers(Context, host);

        return response;
      };
      Get["/opcae/reloadServers"] = parameters => {
        var labelPattern = Parameters.ValueOf<string>(parameters, Context.Request, "labelPattern", ParameterType.Query);
        // doDisconnect is read as a nullable bool, so an absent value reaches the check below as
        // null rather than false.
        var doDisconnect = Parameters.ValueOf<bool?>(parameters, Context.Request, "doDisconnect", ParameterType.Query);
        Preconditions.IsNotNull(labelPattern, "Required parameter: 'labelPattern' is missing at 'ReloadServers'");
        Preconditions.IsNotNull(doDisconnect, "Required parameter: 'doDisconnect' is missing at 'ReloadServers'");
        service.ReloadServers(Context, labelPattern, doDisconnect);

        // ReloadServers returns nothing, so an empty response with an XML content type is sent.
        return new Response() {
        ContentType = "application/xml"
        };
      };
      Post["/opcae"] = parameters => {
        // Nancy model binding builds the OpcAeConfiguration from the request body before the null
        // check.
        var body = this.Bind<OpcAeConfiguration>();
        Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
        var response = service.SetConfiguration(Context, body);

        return response;
      };
    }
  }
}
