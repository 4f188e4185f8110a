/*
 * Maps HTTP routes under the /config prefix to the OPC UA service. The constructor registers one
 * handler per operation; each POST handler binds the request body to the operation's model,
 * rejects a null binding with a message naming the parameter and operation, then passes the
 * NancyContext and the bound model to the service. GET handlers take no input and call the service
 * with the context alone. The endpoint listing is the only route that reads a query-string value
 * instead of a body. Whatever the service returns becomes the response for Nancy to negotiate.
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
    /// <summary>
    /// Sealed Nancy module; Nancy discovers it and resolves the OpcuaService constructor argument
    /// from its container when building the module.
    /// </summary>
    public sealed class OpcuaModule : NancyModule
    {
        /// <summary>
        /// The base path makes every route below relative to /config, e.g. "/opcua/browseServer" is
        /// served at /config/opcua/browseServer.
        /// </summary>
        public OpcuaModule(OpcuaService service)
            :base("/config")
    {
      // Handlers are registered on the verb-specific route builders, so the same path fragment
      // could be reused under another verb without clashing.
      this.Post["/opcua/acceptAllCertificates"] = parameters => 
      {
        // Bind infers the target model from the declared variable type and fills it from the
        // request body.
        OpcUaCertificateStoreType certificateStore = this.Bind();
        // The null check runs before the service call, so the service never sees a null payload
        // from this route.
        Preconditions.IsNotNull(certificateStore, "Required parameter: 'certificateStore' is missing at 'AcceptAllCertificates'");
        return service.AcceptAllCertificates(this.Context,certificateStore);
      };
      this.Post["/opcua/acceptCertificate"] = parameters => 
      {
        OpcUaCertificateResponse certificate = this.Bind();
        Preconditions.IsNotNull(certificate, "Required parameter: 'certificate' is missing at 'AcceptCertificate'");
        return service.AcceptCertificate(this.Context,certificate);
      };
      this.Post["/opcua/browseServer"] = parameters => 
      {
        OpcUaBrowseRequest request = this.Bind();
        Preconditions.IsNotNull(request, "Required parameter: 'request' is missing at 'BrowseServer'");
        return service.BrowseServer(this.Context,request);
      };
      this.Post["/opcua/createSession"] = parameters => 
      {
        OpcUaConnection configuration = this.Bind();
        Preconditions.IsNotNull(configuration, "Required parameter: 'configuration' is missing at 'CreateSession'");
        return service.CreateSession(this.Context,configuration);
      };
      this.Post["/opcua/deleteCertificate"] = parameters => 
      {
        OpcUaCertificateResponse certificate = this.Bind();
        Preconditions.IsNotNull(certificate, "Required parameter: 'certificate' is missing at 'DeleteCertificate'");
        return service.DeleteCertificate(this.Context,certificate);
      };
      this.Post["/opcua/getApplicationCertificate"] = parameters => 
      {
        ApiRequestData request = this.Bind();
        Preconditions.IsNotNull(request, "Required parameter: 'request' is missing at 'GetApplicationCertificate'");
        return service.GetApplicationCertificate(this.Context,request);
      };
      // GET routes read nothing from the request, so no binding or null check is needed.
      this.Get["/opcua/getCertificateStores"] = parameters => 
      {
        return service.GetCertificateStores(this.Context);
      };
      // GET /config/opcua reads the configuration; the POST handler on the same path further down
      // replaces it, with the HTTP verb alone telling them apart.
      this.Get["/opcua"] = parameters => 
      {
        return service.GetConfiguration(this.Context);
      };
      this.Get["/opcua/getServerStatus"] = parameters => 
      {
        return service.GetServerStatus(this.Context);
      };
      this.Get["/opcua/getStatusInformation"] = parameters => 
      {
        return service.GetStatusInformation(this.Context);
      };
      this.Post["/opcua/importCertificate"] = parameters => 
      {
        OpcUaCertificateResponse request = this.Bind();
        Preconditions.IsNotNull(request, "Required parameter: 'request' is missing at 'ImportCertificate'");
        return service.ImportCertificate(this.Context,request);
      };
      this.Post["/opcua/killSession"] = parameters => 
      {
        ApiRequestData request = this.Bind();
        Preconditions.IsNotNull(request, "Required parameter: 'request' is missing at 'KillSession'");
        return service.KillSession(this.Context,request);
      };
      this.Get["/opcua/endpoints"] = parameters => 
      {
        // The host comes from the query string, e.g. GET /config/opcua/endpoints?host=example
        // yields "example"; the value is held as dynamic, so the call below is resolved at run
        // time against the string overload.
        dynamic host = Parameters.ValueOf<string>(parameters,Context.Request,"host",ParameterType.Query);
        // A request without the host query parameter is stopped here rather than forwarded as
        // null.
        Preconditions.IsNotNull(host, "Required parameter: 'host' is missing at 'ListOpcUaEndpoints'");
        return service.ListOpcUaEndpoints(this.Context,host);
      };
      this.Post["/opcua/openChannel"] = parameters => 
      {
        // OpenChannel, OpenSession, ReleaseSession and ValidateSession all bind the same
        // ApiRequestData model, here named id.
        ApiRequestData id = this.Bind();
        Preconditions.IsNotNull(id, "Required parameter: 'id' is missing at 'OpenChannel'");
        return service.OpenChannel(this.Context,id);
      };
      this.Post["/opcua/openSession"] = parameters => 
      {
        ApiRequestData id = this.Bind();
        Preconditions.IsNotNull(id, "Required parameter: 'id' is missing at 'OpenSession'");
        return service.OpenSession(this.Context,id);
      };
      this.Post["/opcua/regenerateApplicationCertificate"] = parameters => 
      {
        ApiRequestData request = this.Bind();
        Preconditions.IsNotNull(request, "Required parameter: 'request' is missing at 'RegenerateApplicationCertificate'");
        return service.RegenerateApplicationCertificate(this.Context,request);
      };
      this.Post["/opcua/rejectCertificate"] = parameters => 
      {
        OpcUaCertificateResponse certificate = this.Bind();
        Preconditions.IsNotNull(certificate, "Required parameter: 'certificate' is missing at 'RejectCertificate'");
        return service.RejectCertificate(this.Context,certificate);
      };
      this.Post["/opcua/releaseSession"] = parameters => 
      {
        ApiRequestData id = this.Bind();
        Preconditions.IsNotNull(id, "Required parameter: 'id' is missing at 'ReleaseSession'");
        return service.ReleaseSession(this.Context,id);
      };
      this.Post["/opcua/setApplicationCertificate"] = parameters => 
      {
        OpcUaCertificateResponse request = this.Bind();
        Preconditions.IsNotNull(request, "Required parameter: 'request' is missing at 'SetApplicationCertificate'");
        return service.SetApplicationCertificate(this.Context,request);
      };
      // Same path as the GET handler above; a POST replaces the whole OPC UA configuration with
      // the bound body.
      this.Post["/opcua"] = parameters => 
      {
        OpcUaConfiguration body = this.Bind();
        Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
        return service.SetConfiguration(this.Context,body);
      };
      // Last route registered; registration order does not matter here because every path and verb
      // pair is distinct.
      this.Post["/opcua/validateSession"] = parameters => 
      {
        ApiRequestData id = this.Bind();
        Preconditions.IsNotNull(id, "Required parameter: 'id' is missing at 'ValidateSession'");
        return service.ValidateSession(this.Context,id);
      };
    }
  }
}
