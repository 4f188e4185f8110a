/*
 * Besides reading and writing the InfluxConfiguration, it returns InfluxDBStatusInformation; the
 * write is the only call that yields an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface InfluxdbService {

         IO.Swagger.config.Models.InfluxConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.InfluxDBStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.InfluxConfiguration body);
    } 
}
