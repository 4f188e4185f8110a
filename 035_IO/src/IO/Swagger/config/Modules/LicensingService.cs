/*
 * Gets the LicensingConfiguration and sets a new one from the body, the setter returning an
 * ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface LicensingService {

         IO.Swagger.config.Models.LicensingConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.LicensingConfiguration body);
    } 
}
