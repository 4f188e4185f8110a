/*
 * Registers the MQTT client routes under /config: reading and saving configuration, reading
 * connection status, and fetching one or all parser templates. Each route forwards to the injected
 * MqttclientService with the current NancyContext and returns the service's result. The template
 * routes take their inputs from named query parameters rather than the route path, and every
 * required input is null-checked before the service call.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Modules
{
    public sealed class MqttclientModule : NancyModule
    {
        public MqttclientModule(MqttclientService service) : base("/config")
        {
            Get["/mqttclient"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };
            Get["/mqttclient/getStatusInformation"] = parameters =>
            {
                return service.GetStatusInformation(Context);
            };
            Get["/mqttclient/getTemplate"] = parameters =>
            {
                // Both templateType and templateName are read before either is checked, so a
                // request missing both reports templateType first.
                var templateType = Utils.Parameters.ValueOf<string>(parameters, Context.Request, "templateType", IO.Swagger.config.Utils.ParameterType.Query);
                var templateName = Utils.Parameters.ValueOf<string>(parameters, Context.Request, "templateName", IO.Swagger.config.Utils.ParameterType.Query);
                Preconditions.IsNotNull(templateType, "Required parameter: 'templateType' is missing at 'GetTemplate'");
                Preconditions.IsNotNull(templateName, "Required parameter: 'templateName' is missing at 'GetTemplate'");
                return service.GetTemplate(Context, templateType, templateName);
            };
            Get["/mqttclient/getTemplates"] = parameters =>
            {
                // Only templateType is needed here; all templates of that type are requested.
                var templateType = Utils.Parameters.ValueOf<string>(parameters, Context.Request, "templateType", IO.Swagger.config.Utils.ParameterType.Query);
                Preconditions.IsNotNull(templateType, "Required parameter: 'templateType' is missing at 'GetTemplates'");
                return service.GetTemplates(Context, templateType);
            };
            Post["/mqttclient"] = parameters =>
            {
                // Bound from the request and null-checked the same way as the other POST routes.
                var body = this.Bind<IO.Swagger.config.Models.MqttClientConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                return service.SetConfiguration(Context, (IO.Swagger.config.Models.MqttClientConfiguration) body);
            };
        }
    }
}
