/*
 * Exposes a get and set pair for the GeneralConfiguration, with the setter reporting its outcome
 * as an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface GeneralService {

         IO.Swagger.config.Models.GeneralConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.GeneralConfiguration body);
    } 
}
