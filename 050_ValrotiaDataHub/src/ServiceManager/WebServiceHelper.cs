using Valrotia.DataHub.ServiceManager;
using System;
using System.ServiceModel;

namespace Valrotia.DataHub.ServiceManager
{
  public class WebServiceHelper
  {
    private const string DefaultServerUrl = "https://webservices.example:8084/WebServices/";


    /// <summary>
    /// Static, so the first resolved address is cached for the process and later setting changes
    /// are ignored until restart.
    /// </summary>
    public static string UsageMetricsServiceHost { get; private set; }


    /*
     * This function should create usage metrics service soap client with proper url and security.
     */
    internal UsageMetricsService.UsageMetricsServiceSoapClient CreateUsageMetricsServiceSoapClient()
    {
      // Create basic http binding with transport security.
      BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);

      // Determine service host name.
      if (string.IsNullOrEmpty(UsageMetricsServiceHost)) {
        string baseUrl = (ManagerAccessor.SecurityManagerHelper.GetSetting("UsageMetricsServerUrl") as string)?.Trim();
        if (!string.IsNullOrEmpty(baseUrl)) {
          // Without the trailing slash the service name would be glued onto the last path segment,
          // for example ".../WebServicesUsageMetricsService.asmx".
          if (!baseUrl.EndsWith("/"))
            baseUrl += "/";
          // This constructor throws UriFormatException on a relative or unparsable setting rather
          // than falling back.
          var usageMetricsServerUri = new Uri(baseUrl + UsageMetricsServiceName);
          if (usageMetricsServerUri.IsWellFormedOriginalString())
            UsageMetricsServiceHost = usageMetricsServerUri.AbsoluteUri;
        }
        if (string.IsNullOrEmpty(UsageMetricsServiceHost)) {
          UsageMetricsServiceHost = new Uri(new Uri(DefaultServerUrl, UriKind.Absolute), UsageMetricsServiceName).AbsoluteUri;
        }
      }

      // Instantiate the soap client.
      EndpointAddress endpoint = new EndpointAddress(UsageMetricsServiceHost);
      return new UsageMetricsService.UsageMetricsServiceSoapClient(binding, endpoint);
    }
    private const string UsageMetricsServiceName = "UsageMetricsService.asmx";


    public static string AzureManagementServiceHost { get; private set; }


    /*
     * This function should create Azure Management service soap client with proper url and security.
     */
    internal AzureManagementService.AzureManagementServiceSoapClient CreateAzureManagementServiceSoapClient()
    {
      // Create basic http binding with transport security.
      BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);

      // Determine service host name.
      if (string.IsNullOrEmpty(AzureManagementServiceHost)) {
        string baseUrl = (ManagerAccessor.SecurityManagerHelper.GetSetting("AzureManagementServerUrl") as string)?.Trim();
        if (!string.IsNullOrEmpty(baseUrl)) {
          if (!baseUrl.EndsWith("/"))
            baseUrl += "/";
          var azureManagementServerUri = new Uri(baseUrl + AzureManagementServiceName);
          if (azureManagementServerUri.IsWellFormedOriginalString())
            AzureManagementServiceHost = azureManagementServerUri.AbsoluteUri;
        }
        if (string.IsNullOrEmpty(AzureManagementServiceHost)) {
          AzureManagementServiceHost = new Uri(new Uri(DefaultServerUrl, UriKind.Absolute), AzureManagementServiceName).AbsoluteUri;
        }
      }

      // Instantiate the soap client.
      EndpointAddress endpoint = new EndpointAddress(AzureManagementServiceHost);
      return new AzureManagementService.AzureManagementServiceSoapClient(binding, endpoint);
    }
    private const string AzureManagementServiceName = "AzureManagementService.asmx";
  } // class WebServiceHelper
} // namespace Valrotia.DataHub.ServiceManager
