/*
 * Exposes Modbus configuration handling to HTTP request handlers that pass a NancyContext, while
 * subclasses supply the actual work. Each public virtual method discards the context and forwards
 * to the protected abstract overload of the same name, so an implementation fills in three
 * context-free methods and may override a public one when it needs the request.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;
using IO.Swagger.config.Utils;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{
    public abstract class AbstractModbusService: ModbusService
    {
        protected abstract ModbusSettings GetConfiguration();
        protected abstract ModbusStatusInformation GetStatusInformation();
        protected abstract ApiResponse SetConfiguration(ModbusSettings body);

        /// <summary>
        /// Returns current modbus configuration
        /// </summary>
        public virtual ModbusSettings GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Returns current modbus connection state
        /// </summary>
        public virtual ModbusStatusInformation GetStatusInformation(NancyContext context)
        {
            return GetStatusInformation();
        }

        /// <summary>
        /// Set modbus configuration
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, ModbusSettings body)
        {
            return SetConfiguration(body);
        }
    }
}
