using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The notification configuration; template checks and script trials (config/notifications).
    /// </summary>
    public class NotificationsApi : ConfigurationApi<NotificationConfiguration>
    {
        public NotificationsApi() : this((Configuration)null)
        {
        }

        public NotificationsApi(string basePath) : base("notifications", basePath)
        {
        }

        public NotificationsApi(Configuration configuration) : base("notifications", configuration)
        {
        }

        public async Task<bool?> IsTemplateCreatedAsync(string templateName)
        {
            return (await CallAsync<bool?>("IsTemplateCreated", Method.GET, "notifications/isTemplateCreated", null, Query("templateName", templateName))).Data;
        }

        public async Task<ApiResponse> ExecuteScriptAsync(ScriptParameters scriptParameters)
        {
            return (await CallAsync<ApiResponse>("ExecuteScript", Method.POST, "notifications/executeScript", scriptParameters)).Data;
        }
    }
}
