using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using Sharpility.Extensions;
using IO.Swagger.config.Utils;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// Base for MQTT client services: each public method discards the Nancy context and forwards to
    /// the protected abstract method of the same name.
    /// </summary>
    public abstract class AbstractMqttclientService: MqttclientService
    {
        protected abstract MqttClientConfiguration GetConfiguration();
        protected abstract MqttClientStatusInformation GetStatusInformation();
        /// <summary>
        /// Receives templateType and templateName already checked for null by MqttclientModule, but
        /// possibly empty.
        /// </summary>
        protected abstract GetMqttParserResult GetTemplate(string templateType, string templateName);
        /// <summary>
        /// Gets only the type; there is no name filter in this lookup.
        /// </summary>
        protected abstract GetMqttParsersResult GetTemplates(string templateType);
        protected abstract ApiResponse SetConfiguration(MqttClientConfiguration body);

        /// <summary>
        /// Returns current MQTT Client configuration
        /// </summary>
        public virtual MqttClientConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Returns current MQTT Client connection state
        /// </summary>
        public virtual MqttClientStatusInformation GetStatusInformation(NancyContext context)
        {
            return GetStatusInformation();
        }

        /// <summary>
        /// Returns template based on templateType and templateName
        /// </summary>
        public virtual GetMqttParserResult GetTemplate(NancyContext context, string templateType, string templateName)
        {
            return GetTemplate(templateType, templateName);
        }

        /// <summary>
        /// Get all templates based on templateType
        /// </summary>
        public virtual GetMqttParsersResult GetTemplates(NancyContext context, string templateType)
        {
            return GetTemplates(templateType);
        }

        /// <summary>
        /// Save MQTT Client configuration
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, MqttClientConfiguration body)
        {
            // No null check here; callers other than MqttclientModule must ensure body is set.
            return SetConfiguration(body);
        }
    }
}
