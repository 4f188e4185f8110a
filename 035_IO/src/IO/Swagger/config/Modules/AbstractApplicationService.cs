using System;
using Nancy;
using Nancy.ModelBinding;
using Nancy.Routing;
using Sharpility.Base;
using Sharpility.Util;
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;
using Environment = System.Environment;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// Abstraction of <see cref="ApplicationService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractApplicationService : ApplicationService
    {
        /// <summary>
        /// Endpoint GET: /auth.
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>
        /// Performs authentication as well as serving as  a means for the user on the frontend
        /// to test whether  the 'Application' feature has been enabled on the correct port.
        /// </remarks>
        /// <return><c>bool?</c> - the result object.</return>
        protected abstract System.Nullable<bool> Auth();

        /// <summary>
        /// Public entry point that the module calls with the request context; it ignores the
        /// context and defers to the protected overload, so overriding this is the place to read
        /// request data.
        /// </summary>
        public virtual System.Nullable<bool> Auth(NancyContext context)
        {
            return Auth();
        }

        /// <summary>
        /// Endpoint POST: /firewall/close
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Closes the specified port for DataHub (es)</remarks>
        /// <parameter name="port">port number</parameter>
        /// <parameter name="purpose">Description of the purpose for this open port call (i.e. `Modbus`)</parameter>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse CloseFirewallPort(System.Nullable<int> port,  string purpose);

        /// <summary>
        /// Forwards port and purpose unchanged; the port is nullable, so any range check has to
        /// happen in the protected overload.
        /// </summary>
        public virtual ApiResponse CloseFirewallPort(NancyContext context, System.Nullable<int> port,  string purpose)
        {
            return CloseFirewallPort(port, purpose);
        }

        /// <summary>
        /// Endpoint DELETE: /template/{templateType}/{templateName}
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <parameter name="templateType">Type of the template. Available options: 'influxdb','general-postgres','influxdb-postgres',</parameter>
        /// <parameter name="templateName">The template name</parameter>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse DeleteTemplate(string templateType,  string templateName);

        /// <summary>
        /// Drops the context and passes both route segments through as they are; type and name are
        /// not checked against the listed template types here.
        /// </summary>
        public virtual ApiResponse DeleteTemplate(NancyContext context, string templateType,  string templateName)
        {
            return DeleteTemplate(templateType, templateName);
        }

        /// <summary>
        /// Endpoint GET: /azure/security/rules
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Get the open ports for the azure remote admin rules</remarks>
        /// <return><c>AzureSecurityRules</c> - the result object.</return>
        protected abstract AzureSecurityRules GetAzureSecurityRules();

        /// <summary>
        /// Context-taking wrapper kept so a subclass can override it to use request data; by
        /// default it only calls the parameterless overload.
        /// </summary>
        public virtual AzureSecurityRules GetAzureSecurityRules(NancyContext context)
        {
            return GetAzureSecurityRules();
        }

        /// <summary>
        /// Endpoint GET: /script/processor/{processorId}
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Retrieves documentation and code of a processor script</remarks>
        /// <return><c>ScriptDocItem</c> - the result object.</return>
        protected abstract ScriptDocItem GetDocItems(string processorId);

        /// <summary>
        /// Passes the processor id through unchanged, so an empty or unknown id reaches the
        /// implementation.
        /// </summary>
        public virtual ScriptDocItem GetDocItems(NancyContext context, string processorId)
        {
            return GetDocItems(processorId);
        }

        /// <summary>
        /// Endpoint GET: /opcua/domains
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Get the configured data domains</remarks>
        /// <return><c>DataDomainList</c> - the result object.</return>
        protected abstract DataDomainList GetDomains();

        /// <summary>
        /// Context is discarded; the data domains come entirely from the protected overload.
        /// </summary>
        public virtual DataDomainList GetDomains(NancyContext context)
        {
            return GetDomains();
        }

        /// <summary>
        /// Endpoint GET: /eventlog
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <return><c>EventLogConfiguration</c> - the result object.</return>
        protected abstract EventLogConfiguration GetEventLog();

        /// <summary>
        /// Returns whatever the protected overload returns, including null, with no default
        /// applied.
        /// </summary>
        public virtual EventLogConfiguration GetEventLog(NancyContext context)
        {
            return GetEventLog();
        }

        /// <summary>
        /// Endpoint GET: /features
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Get the enabled/disabled features</remarks>
        /// <return><c>RemoteFeatures</c> - the result object.</return>
        protected abstract RemoteFeatures GetRemoteFeatures();

        /// <summary>
        /// Shares the /features path with the features service, so the two must not be registered
        /// on the same module base path.
        /// </summary>
        public virtual RemoteFeatures GetRemoteFeatures(NancyContext context)
        {
            return GetRemoteFeatures();
        }

        /// <summary>
        /// Endpoint POST: /firewall/open
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Opens the specified port for DataHub (es)</remarks>
        /// <parameter name="port">port number</parameter>
        /// <parameter name="purpose">Description of the purpose for this open port call (i.e. `Modbus`)</parameter>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse OpenFirewallPort(System.Nullable<int> port,  string purpose);

        /// <summary>
        /// Mirrors CloseFirewallPort: a null port is passed on as is, and the purpose text is not
        /// validated.
        /// </summary>
        public virtual ApiResponse OpenFirewallPort(NancyContext context, System.Nullable<int> port,  string purpose)
        {
            return OpenFirewallPort(port, purpose);
        }

        /// <summary>
        /// Endpoint GET: /app/restart
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse RestartDataHub();

        /// <summary>
        /// Restarting can end the process that serves this request, so the response the
        /// implementation returns may never reach the caller.
        /// </summary>
        public virtual ApiResponse RestartDataHub(NancyContext context)
        {
            return RestartDataHub();
        }

        /// <summary>
        /// Endpoint POST: /template
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SaveTemplate(SaveTemplateParameters templateParameters);

        /// <summary>
        /// The parameter object is forwarded without a null check; the caller must bind and
        /// validate it first.
        /// </summary>
        public virtual ApiResponse SaveTemplate(NancyContext context, SaveTemplateParameters templateParameters)
        {
            return SaveTemplate(templateParameters);
        }

        /// <summary>
        /// Endpoint POST: /eventlog
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <return><c>void</c> - the result object.</return>
        protected abstract void SetEventLog(EventLogConfiguration body);

        /// <summary>
        /// Returns nothing, so a failure can only reach the caller as an exception thrown by the
        /// implementation.
        /// </summary>
        public virtual void SetEventLog(NancyContext context, EventLogConfiguration body)
        {
            SetEventLog(body);
        }

        /// <summary>
        /// Endpoint GET: /template/{templateType}
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <return><c>TemplateList</c> - the result object.</return>
        protected abstract TemplateList Templates(string templateType);

        /// <summary>
        /// The template type comes straight from the route and is not checked against the known
        /// types.
        /// </summary>
        public virtual TemplateList Templates(NancyContext context, string templateType)
        {
            return Templates(templateType);
        }

        /// <summary>
        /// Endpoint GET: /updateUsingFileServer
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse UpdateApplicationUsingFileServer();

        /// <summary>
        /// No arguments are taken from the request; the update source is decided entirely by the
        /// implementation.
        /// </summary>
        public virtual ApiResponse UpdateApplicationUsingFileServer(NancyContext context)
        {
            return UpdateApplicationUsingFileServer();
        }

        /// <summary>
        /// Endpoint POST: /azure/security/rules
        /// </summary>
        /// <seealso cref="ApplicationService" />
        /// <remarks>Save the open ports for the azure remote admin rules</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse UpdateAzureSecurityRules(AzureSecurityRules securityRules);

        /// <summary>
        /// The rules object is forwarded without a null check; the caller must validate it first.
        /// </summary>
        public virtual ApiResponse UpdateAzureSecurityRules(NancyContext context, AzureSecurityRules securityRules)
        {
            return UpdateAzureSecurityRules(securityRules);
        }
    }
}
