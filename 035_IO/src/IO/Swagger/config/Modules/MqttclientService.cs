/*
 * Covers the MQTT client: its configuration, its status information, and parser templates fetched
 * singly or as a list by templateType.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface MqttclientService {

         IO.Swagger.config.Models.MqttClientConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.MqttClientStatusInformation GetStatusInformation(NancyContext context);
        
        /// <summary>
        /// Looks up one template by both templateType and templateName, where GetTemplates filters
        /// by type alone.
        /// </summary>
        IO.Swagger.config.Models.GetMqttParserResult GetTemplate(NancyContext context, string templateType, string templateName);
        
        IO.Swagger.config.Models.GetMqttParsersResult GetTemplates(NancyContext context, string templateType);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.MqttClientConfiguration body);
    } 
}
