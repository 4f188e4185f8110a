/*
 * Registers GET and POST /config/mqttbroker, which read and save the broker configuration through
 * the injected MqttbrokerService.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Modules
{
    public sealed class MqttbrokerModule : NancyModule
    {
        public MqttbrokerModule(MqttbrokerService service) : base("/config")
        {
            Get["/mqttbroker"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };
            Post["/mqttbroker"] = parameters =>
            {
                // The POST body is bound to MqttServerConfig and null-checked before it reaches
                // the service.
                var body = this.Bind<IO.Swagger.config.Models.MqttServerConfig>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                return service.SetConfiguration(Context, (IO.Swagger.config.Models.MqttServerConfig) body);
            };
        }
    }
}
