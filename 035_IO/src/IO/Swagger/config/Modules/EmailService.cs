/*
 * Gets the EmailConfiguration for a request and sets it from a body, answering with an
 * ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface EmailService {

         IO.Swagger.config.Models.EmailConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.EmailConfiguration body);
    } 
}
