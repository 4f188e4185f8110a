/*
 * Contract behind the web-server routes: read and write the configuration, each call receiving the
 * current request context.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface WebserverService {

         IO.Swagger.config.Models.WebServerConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.WebServerConfiguration body);
    } 
}
