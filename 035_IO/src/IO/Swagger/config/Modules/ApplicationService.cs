/*
 * Declares application-wide operations: opening and closing firewall ports, saving, listing and
 * deleting templates, reading and writing event log settings and Azure security rules, querying
 * domains, remote features and script docs, and restarting or updating. Every method takes the
 * current NancyContext first, and most report their outcome as an ApiResponse.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface ApplicationService {

         /// <summary>
         /// Returns a nullable bool, so a caller must handle null as well as true and false.
         /// </summary>
         bool? Auth(NancyContext context);
        
        /// <summary>
        /// Takes the same nullable port and purpose pair as OpenFirewallPort.
        /// </summary>
        IO.Swagger.config.Models.ApiResponse CloseFirewallPort(NancyContext context, int? port, string purpose);
        
        IO.Swagger.config.Models.ApiResponse DeleteTemplate(NancyContext context, string templateType, string templateName);
        
        IO.Swagger.config.Models.AzureSecurityRules GetAzureSecurityRules(NancyContext context);
        
        IO.Swagger.config.Models.ScriptDocItem GetDocItems(NancyContext context, string processorId);
        
        IO.Swagger.config.Models.DataDomainList GetDomains(NancyContext context);
        
        IO.Swagger.config.Models.EventLogConfiguration GetEventLog(NancyContext context);
        
        IO.Swagger.config.Models.RemoteFeatures GetRemoteFeatures(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse OpenFirewallPort(NancyContext context, int? port, string purpose);
        
        IO.Swagger.config.Models.ApiResponse RestartDataHub(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SaveTemplate(NancyContext context, IO.Swagger.config.Models.SaveTemplateParameters templateParameters);
        
        /// <summary>
        /// Unlike the other setters here it returns nothing, so no ApiResponse reaches the caller.
        /// </summary>
        void SetEventLog(NancyContext context, IO.Swagger.config.Models.EventLogConfiguration body);
        
        IO.Swagger.config.Models.TemplateList Templates(NancyContext context, string templateType);
        
        IO.Swagger.config.Models.ApiResponse UpdateApplicationUsingFileServer(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse UpdateAzureSecurityRules(NancyContext context, IO.Swagger.config.Models.AzureSecurityRules securityRules);
    } 
}
