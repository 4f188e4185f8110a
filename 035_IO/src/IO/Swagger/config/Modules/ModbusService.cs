/*
 * Reads and writes ModbusSettings, the write answering with an ApiResponse, and reports
 * ModbusStatusInformation through a separate call.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface ModbusService {

         IO.Swagger.config.Models.ModbusSettings GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ModbusStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.ModbusSettings body);
    } 
}
