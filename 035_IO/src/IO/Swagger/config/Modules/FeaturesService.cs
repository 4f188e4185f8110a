/*
 * Reads the FeaturesConfiguration and writes one back, the write returning an ApiResponse; both
 * take the NancyContext.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface FeaturesService {

         IO.Swagger.config.Models.FeaturesConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.FeaturesConfiguration body);
    } 
}
