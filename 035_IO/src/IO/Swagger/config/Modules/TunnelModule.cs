/*
 * Exposes tunnel settings over HTTP under the /config prefix. GET /config/tunnel and GET
 * /config/tunnel/getStatusInformation read through the injected TunnelService, and POST
 * /config/tunnel binds the request into a TcpConfiguration and passes it on. AbstractTunnelService
 * lets implementers ignore the NancyContext by forwarding each public overload to a protected
 * context-free method.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;

namespace IO.Swagger.config.Modules
{
    public sealed class TunnelModule : NancyModule
    {
        public TunnelModule(TunnelService service) : base("/config")
        {
            Get["/tunnel"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };

            Get["/tunnel/getStatusInformation"] = parameters =>
            {
                return service.GetStatusInformation(Context);
            };

            Post["/tunnel"] = parameters =>
            {
                // Model binding fills the configuration from the incoming request, and the null
                // check below keeps a null body from ever reaching the service.
                var body = this.Bind<Models.TcpConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                return service.SetConfiguration(Context, body);
            };
        }
    }

    public abstract class AbstractTunnelService : TunnelService
    {
        protected abstract Models.TcpConfiguration GetConfiguration();
        public virtual Models.TcpConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
        protected abstract Models.TcpStatusInformation GetStatusInformation();
        public virtual Models.TcpStatusInformation GetStatusInformation(NancyContext context) { return GetStatusInformation(); }
        protected abstract Models.ApiResponse SetConfiguration(Models.TcpConfiguration body);
        public virtual Models.ApiResponse SetConfiguration(NancyContext context, Models.TcpConfiguration body) { return SetConfiguration(body); }
    }
}
