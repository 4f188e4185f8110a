/*
 * Reads and writes the SecurityConfiguration and offers two parameterless resets, ResetDatabase
 * and ResetDefaults; every call except the getter answers with an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface SecurityService {

         IO.Swagger.config.Models.SecurityConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse ResetDatabase(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse ResetDefaults(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.SecurityConfiguration body);
    } 
}
