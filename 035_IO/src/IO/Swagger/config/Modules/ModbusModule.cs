/*
 * Registers the Modbus HTTP routes under the /config prefix, each calling the injected
 * ModbusService with the current request context and returning its result.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Modules
{
    public sealed class ModbusModule : NancyModule
    {
        public ModbusModule(ModbusService service) : base("/config")
        {
            Get["/modbus"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };
            Get["/modbus/getStatusInformation"] = parameters =>
            {
                return service.GetStatusInformation(Context);
            };
            Post["/modbus"] = parameters =>
            {
                // The request is bound to ModbusSettings and null-checked before SetConfiguration
                // runs, so the service only receives a bound settings object.
                var body = this.Bind<IO.Swagger.config.Models.ModbusSettings>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                return service.SetConfiguration(Context, (IO.Swagger.config.Models.ModbusSettings) body);
            };
        }
    }
}
