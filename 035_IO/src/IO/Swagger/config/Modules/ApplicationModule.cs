/*
 * Exposes the application configuration operations over HTTP by mapping each route to a matching
 * ApplicationService call. Every handler follows one pattern: read its inputs from the query
 * string or bind them from the request body, check that each required value is not null, then pass
 * the request context and those values to the service. Routes without inputs forward the context
 * straight to the service. The service's return value becomes the response, except for the event
 * log update, which answers with its own empty response.
 */
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;

using Nancy;
using Nancy.ModelBinding;
using Nancy.Security;

using Sharpility.Base;


namespace IO.Swagger.config.Modules
{ 
    /// <summary>
    /// Every route registered in the constructor is relative to the "/config" base path, so the
    /// auth handler, for example, answers GET /config/application/auth.
    /// </summary>
    public sealed class ApplicationModule : NancyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationModule"/> class.
        /// </summary>
        /// <param name="service">Service is an instance of <see cref="ApplicationService" />.
        /// </param>
        public ApplicationModule(ApplicationService service) : base("/config")
        {
            // GET /application/auth
            Get["/application/auth"] = parameters => service.Auth(this.Context);
                
            // POST /application/closeFirewallPort
            Post["/application/closeFirewallPort"] = parameters => {
            // Reading the port as int? lets an absent value come back as null, which the following
            // null check can catch; a plain int could not be null and so could never fail that
            // check.
            var port = Parameters.ValueOf<int?>(parameters, this.Context.Request, "port", ParameterType.Query);
            var purpose = Parameters.ValueOf<string>(parameters, this.Context.Request, "purpose", ParameterType.Query);
            
            // Both checks run only after both reads, and the port is checked first, so a request
            // missing both values is reported for the port.
            Preconditions.IsNotNull(port, "Required parameter: 'port' is missing at 'CloseFirewallPort'");
            Preconditions.IsNotNull(purpose, "Required parameter: 'purpose' is missing at 'CloseFirewallPort'");
            
            // The port is still passed as int? here, so the service's signature takes the nullable
            // type even though null has been checked for.
            return service.CloseFirewallPort(this.Context, port, purpose);
            };
            
            // GET /application/deleteTemplate
            Get["/application/deleteTemplate"] = parameters => {
            // The template type and name both come from the query string, even though this route
            // deletes a template.
            var templateType = Parameters.ValueOf<string>(parameters, this.Context.Request, "templateType", ParameterType.Query);
            var templateName = Parameters.ValueOf<string>(parameters, this.Context.Request, "templateName", ParameterType.Query);
            
            // This route cannot reach the service unless both names pass these checks.
            Preconditions.IsNotNull(templateType, "Required parameter: 'templateType' is missing at 'DeleteTemplate'");
            Preconditions.IsNotNull(templateName, "Required parameter: 'templateName' is missing at 'DeleteTemplate'");
            
            return service.DeleteTemplate(this.Context, templateType, templateName);
            };

            // GET /application/getAzureSecurityRules
            Get["/application/getAzureSecurityRules"] = parameters => service.GetAzureSecurityRules(this.Context);
                
            // GET /application/getDocItems
            Get["/application/getDocItems"] = parameters => {
            // The processor id is the only input and comes from the query string.
            var processorId = Parameters.ValueOf<string>(parameters, this.Context.Request, "processorId", ParameterType.Query);
            
            Preconditions.IsNotNull(processorId, "Required parameter: 'processorId' is missing at 'GetDocItems'");
            
            return service.GetDocItems(this.Context, processorId);
            };
                
            // GET /application/domains
            Get["/application/domains"] = parameters => service.GetDomains(this.Context);
                
            // GET /application/eventlog
            Get["/application/eventlog"] = parameters => service.GetEventLog(this.Context);
                
            // GET /application/remotefeatures
            Get["/application/remotefeatures"] = parameters => service.GetRemoteFeatures(this.Context);
                
            // POST /application/openFirewallPort
            Post["/application/openFirewallPort"] = parameters => {
            // Mirrors the close-port handler: the same two query values, checked in the same order
            // before the service call.
            var port = Parameters.ValueOf<int?>(parameters, this.Context.Request, "port", ParameterType.Query);
            var purpose = Parameters.ValueOf<string>(parameters, this.Context.Request, "purpose", ParameterType.Query);
            
            Preconditions.IsNotNull(port, "Required parameter: 'port' is missing at 'OpenFirewallPort'");
            Preconditions.IsNotNull(purpose, "Required parameter: 'purpose' is missing at 'OpenFirewallPort'");
            
            return service.OpenFirewallPort(this.Context, port, purpose);
            };
            
            // GET /application/restartDataHub
            Get["/application/restartDataHub"] = parameters => service.RestartDataHub(this.Context);
                
            // POST /application/saveTemplate
            Post["/application/saveTemplate"] = parameters => {
            // Nancy model binding builds the parameters object from the incoming request rather
            // than from individual query values.
            var templateParameters = this.Bind<SaveTemplateParameters>();
            Preconditions.IsNotNull(templateParameters, "Required parameter: 'templateParameters' is missing at 'SaveTemplate'");
            
            return service.SaveTemplate(this.Context, templateParameters);
            };
            
            // POST /application/eventlog
            Post["/application/eventlog"] = parameters => {
            // The event log configuration is bound from the request in the same way as the
            // template parameters.
            var body = this.Bind<EventLogConfiguration>();
            Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetEventLog'");
            
            service.SetEventLog(this.Context, body);
            // SetEventLog's result is not used; the caller gets a new Response with no body,
            // Nancy's default 200 status, and an XML content type.
            return new Response() { ContentType = "application/xml" };
            };
            
            // GET /application/templates
            Get["/application/templates"] = parameters => {
            // Only the template type is needed to list templates, and it must be present.
            var templateType = Parameters.ValueOf<string>(parameters, this.Context.Request, "templateType", ParameterType.Query);
            
            Preconditions.IsNotNull(templateType, "Required parameter: 'templateType' is missing at 'Templates'");
            
            return service.Templates(this.Context, templateType);
            };
            
            // GET /application/fileServerVersionUpdate
            Get["/application/fileServerVersionUpdate"] = parameters => service.UpdateApplicationUsingFileServer(this.Context);
                
            // POST /application/updateAzureSecurityRules
            Post["/application/updateAzureSecurityRules"] = parameters => {
            // The security rules arrive bound from the request and must be non-null before the
            // service updates them.
            var securityRules = this.Bind<AzureSecurityRules>();
            Preconditions.IsNotNull(securityRules, "Required parameter: 'securityRules' is missing at 'UpdateAzureSecurityRules'");
            
            return service.UpdateAzureSecurityRules(this.Context, securityRules);
            };
        }
    }
}
