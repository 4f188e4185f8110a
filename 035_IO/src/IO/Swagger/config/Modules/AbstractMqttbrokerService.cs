/*
 * Implements MqttbrokerService by routing both context-taking calls to protected abstract
 * overloads without the NancyContext. A subclass provides reading and saving of MqttServerConfig,
 * and the ApiResponse from saving reaches the caller unchanged.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;
using IO.Swagger.config.Utils;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{
    public abstract class AbstractMqttbrokerService: MqttbrokerService
    {
        protected abstract MqttServerConfig GetConfiguration();
        protected abstract ApiResponse SetConfiguration(MqttServerConfig body);

        /// <summary>
        /// Returns current MQTT Broker configuration
        /// </summary>
        public virtual MqttServerConfig GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Save MQTT Broker configuration
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, MqttServerConfig body)
        {
            // The context is dropped here; an override of this public method can use it before
            // delegating to the abstract overload.
            return SetConfiguration(body);
        }
    }
}
