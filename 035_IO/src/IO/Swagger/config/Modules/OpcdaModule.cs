/*
 * Serves OPC DA configuration operations as HTTP routes under "/config" by registering Nancy
 * handlers in the constructor. Each handler reads its query parameters or binds the request body,
 * checks the required values with Preconditions.IsNotNull, and then passes them, together with the
 * request Context, to the matching OpcdaService method. Every closure captures the one injected
 * service, so all routes of a module instance share it. Most handlers return the service's result
 * as the response.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using IO.Swagger.config.Utils;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{ 
    /// <summary>
    /// Defines the new nancymodule
    /// </summary>
    public sealed class OpcdaModule : NancyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcdaModule" /> class.
        /// </summary>
        /// <param name="service">Service to use.</param>
        public OpcdaModule(OpcdaService service) : base("/config") {

            // Browsing needs both an open connection's id and a root to start from, and both are
            // checked before the service is reached.
            Get["/opcda/browse"] = parameters => {
  string connectionId = Parameters.ValueOf<string> (parameters, Context.Request, "connectionId", ParameterType.Query);
  string root = Parameters.ValueOf<string> (parameters, Context.Request, "root", ParameterType.Query);

  Preconditions.IsNotNull ((connectionId), "Required parameter: 'connectionId' is missing at 'BrowseOpcDa'");
  Preconditions.IsNotNull ((root), "Required parameter: 'root' is missing at 'BrowseOpcDa'");
  
                return service.BrowseOpcDa(Context, connectionId, root);
            
            };

            // GET and DELETE share this path and differ only by verb: GET opens a connection from
            // host and server, and DELETE closes the one named by connectionId.
            Get["/opcda/connect"] = parameters => {
  string host = Parameters.ValueOf<string> (parameters, Context.Request, "host", ParameterType.Query);
  string server = Parameters.ValueOf<string> (parameters, Context.Request, "server", ParameterType.Query);

  Preconditions.IsNotNull ((host), "Required parameter: 'host' is missing at 'ConnectOpcDa'");
  Preconditions.IsNotNull ((server), "Required parameter: 'server' is missing at 'ConnectOpcDa'");
  
                return service.ConnectOpcDa(Context, host, server);
            
            };
            

            Delete["/opcda/connect"] = parameters => {
  string connectionId = Parameters.ValueOf<string> (parameters, Context.Request, "connectionId", ParameterType.Query);

  Preconditions.IsNotNull ((connectionId), "Required parameter: 'connectionId' is missing at 'DisconnectOpcDa'");
  
                return service.DisconnectOpcDa(Context, connectionId);
            
            };
            

            // Takes no parameters; POST on this same path, below, sets the configuration that this
            // GET returns.
            Get["/opcda"] = parameters => {
  
  
                return service.GetConfiguration(Context);
            
            };
            

            Get["/opcda/getStatusInformation"] = parameters => {
  
  
                return service.GetStatusInformation(Context);
            
            };
            

            Post["/opcda/importItems"] = parameters => {
                ImportSpecification body = this.Bind();
  Preconditions.IsNotNull ((body), "Required parameter: 'body' is missing at 'ImportItems'");
  
                return service.ImportItems(Context, body);
            
            };
            

            Get["/opcda/hosts"] = parameters => {
  
  
                return service.ListOpcDaHosts(Context);
            
            };
            

            // Server listing is scoped to a single host, so host is required.
            Get["/opcda/servers"] = parameters => {
  string host = Parameters.ValueOf<string> (parameters, Context.Request, "host", ParameterType.Query);

  Preconditions.IsNotNull ((host), "Required parameter: 'host' is missing at 'ListOpcDaServers'");
  
                return service.ListOpcDaServers(Context, host);
            
            };
            

            Get["/opcda/reloadServers"] = parameters => {
  string labelPattern = Parameters.ValueOf<string> (parameters, Context.Request, "labelPattern", ParameterType.Query);
  // Read as a nullable bool so that an absent value comes through as null and the check below can
  // see it.
  bool? doDisconnect = Parameters.ValueOf<bool?> (parameters, Context.Request, "doDisconnect", ParameterType.Query);

  Preconditions.IsNotNull ((labelPattern), "Required parameter: 'labelPattern' is missing at 'ReloadServers'");
  Preconditions.IsNotNull ((doDisconnect), "Required parameter: 'doDisconnect' is missing at 'ReloadServers'");
  
                // The service's result is not used here; the handler replies with an empty
                // Response whose content type is application/xml.
                service.ReloadServers(Context, labelPattern, doDisconnect);
            return new Response { ContentType = "application/xml" };
            };
            

            Post["/opcda"] = parameters => {
                // Bind fills the model from the request body, and the null check guards against a
                // body that bound to nothing.
                OpcDaConfiguration body = this.Bind();
  Preconditions.IsNotNull ((body), "Required parameter: 'body' is missing at 'SetConfiguration'");
  
                return service.SetConfiguration(Context, body);
            
            };
            
        }
    }
}
