/*
 * Contract behind the web-view routes: read and write the configuration, each call receiving the
 * current request context.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface WebViewService {

         IO.Swagger.config.Models.WebViewConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.WebViewConfiguration body);
    } 
}
