/*
 * Gets and sets the MqttServerConfig for a request; the setter returns an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface MqttbrokerService {

         IO.Swagger.config.Models.MqttServerConfig GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.MqttServerConfig body);
    } 
}
