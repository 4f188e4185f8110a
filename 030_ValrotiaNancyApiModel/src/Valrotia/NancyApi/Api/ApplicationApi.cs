using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The hub as a whole (config/application): the login check, domains, event log, remote
    /// features, templates and script documentation, restart and update, and the Azure security
    /// rules.
    /// </summary>
    public class ApplicationApi : ApiAccessor
    {
        public ApplicationApi() : this((Configuration)null)
        {
        }

        public ApplicationApi(string basePath) : base(basePath)
        {
        }

        public ApplicationApi(Configuration configuration) : base(configuration)
        {
        }

        public async Task<bool?> AuthAsync()
        {
            return (await CallAsync<bool?>("Auth", Method.GET, "application/auth")).Data;
        }

        public async Task<DataDomainList> GetDomainsAsync()
        {
            return (await CallAsync<DataDomainList>("GetDomains", Method.GET, "application/domains")).Data;
        }

        public async Task<ScriptDocItem> GetDocItemsAsync(string processorId)
        {
            return (await CallAsync<ScriptDocItem>("GetDocItems", Method.GET, "application/getDocItems", null, Query("processorId", processorId))).Data;
        }

        public ApiResponse DeleteTemplate(string templateType, string templateName)
        {
            return Call<ApiResponse>("DeleteTemplate", Method.GET, "application/deleteTemplate", null, Query("templateType", templateType), Query("templateName", templateName)).Data;
        }

        public async Task<ApiResponse> DeleteTemplateAsync(string templateType, string templateName)
        {
            return (await CallAsync<ApiResponse>("DeleteTemplate", Method.GET, "application/deleteTemplate", null, Query("templateType", templateType), Query("templateName", templateName))).Data;
        }

        public ApiResponse SaveTemplate(SaveTemplateParameters templateParameters)
        {
            return Call<ApiResponse>("SaveTemplate", Method.POST, "application/saveTemplate", templateParameters).Data;
        }

        public async Task<ApiResponse> SaveTemplateAsync(SaveTemplateParameters templateParameters)
        {
            return (await CallAsync<ApiResponse>("SaveTemplate", Method.POST, "application/saveTemplate", templateParameters)).Data;
        }

        public async Task<EventLogConfiguration> GetEventLogAsync()
        {
            return (await CallAsync<EventLogConfiguration>("GetEventLog", Method.GET, "application/eventlog")).Data;
        }

        public Task SetEventLogAsync(EventLogConfiguration body)
        {
            return CallAsync<object>("SetEventLog", Method.POST, "application/eventlog", body);
        }

        public async Task<RemoteFeatures> GetRemoteFeaturesAsync()
        {
            return (await CallAsync<RemoteFeatures>("GetRemoteFeatures", Method.GET, "application/remotefeatures")).Data;
        }

        public async Task<ApiResponse> RestartDataHubAsync()
        {
            return (await CallAsync<ApiResponse>("RestartDataHub", Method.GET, "application/restartDataHub")).Data;
        }

        /// <summary>
        /// Its errors name the operation UpdateDataHub, the name under which RemoteConfig leaves a
        /// "Service not ready" answer unlogged while the hub updates.
        /// </summary>
        public async Task<ApiResponse> UpdateApplicationUsingFileServerAsync()
        {
            return (await CallAsync<ApiResponse>("UpdateDataHub", Method.GET, "application/fileServerVersionUpdate")).Data;
        }

        public async Task<AzureSecurityRules> GetAzureSecurityRulesAsync()
        {
            return (await CallAsync<AzureSecurityRules>("GetAzureSecurityRules", Method.GET, "application/getAzureSecurityRules")).Data;
        }

        public async Task<ApiResponse> UpdateAzureSecurityRulesAsync(AzureSecurityRules securityRules)
        {
            return (await CallAsync<ApiResponse>("UpdateAzureSecurityRules", Method.POST, "application/updateAzureSecurityRules", securityRules)).Data;
        }
    }
}
