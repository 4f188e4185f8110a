/*
 * Adds a status query, GetStatusInformation, to the get and set pair for the
 * GeneralHistorianConfiguration; only the setter returns an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface GeneralhistorianService {

         IO.Swagger.config.Models.GeneralHistorianConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.GeneralHistorianStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.GeneralHistorianConfiguration body);
    } 
}
