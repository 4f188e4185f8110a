/*
 * Gets and sets the NotificationConfiguration, runs a script given by ScriptParameters, and asks
 * about a named template.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface NotificationsService {

         IO.Swagger.config.Models.ApiResponse ExecuteScript(NancyContext context, IO.Swagger.config.Models.ScriptParameters scriptParameters);
        
        IO.Swagger.config.Models.NotificationConfiguration GetConfiguration(NancyContext context);
        
        /// <summary>
        /// Nullable bool, so callers must handle null besides true and false.
        /// </summary>
        bool? IsTemplateCreated(NancyContext context, string templateName);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.NotificationConfiguration body);
    } 
}
