/*
 * Gets the RedundancyConfiguration and sets one from the body, the setter answering with an
 * ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface RedundancyService {

         IO.Swagger.config.Models.RedundancyConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.RedundancyConfiguration body);
    } 
}
