/*
 * Gets and sets the HistorianConfiguration through a NancyContext, with the setter answering with
 * an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface HistorianService {

         IO.Swagger.config.Models.HistorianConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.HistorianConfiguration body);
    } 
}
