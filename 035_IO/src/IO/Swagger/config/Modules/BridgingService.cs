/*
 * Pairs a getter returning the BridgingConfiguration with a setter that takes one and answers with
 * an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface BridgingService {

         IO.Swagger.config.Models.BridgingConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.BridgingConfiguration body);
    } 
}
