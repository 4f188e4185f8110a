using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Valrotia.DataHub.Azure
{
  public abstract class LormelinAbstractServiceClient
  {
    protected const string DefaultServerUrl = "https://webservices.example:8084/WebServices/";


    /// <summary>
    /// Per instance, unlike the static hosts in WebServiceHelper, so each client object resolves
    /// its address once on first use.
    /// </summary>
    protected string ServiceHost { get; private set; }

    protected LogHelper LogHelper;

    protected abstract string ServerUrlSettingName { get; }

    protected abstract string ServiceName { get; }

    protected IHttpStatusDataHubLogger Logger { get; set; }

    private readonly Dictionary<Type, ChannelFactory> channelFactories = new Dictionary<Type, ChannelFactory>();


    /*
     * This function should create a service soap client with proper url and security.
     */
    internal TChannel CreateServiceSoapClient<TChannel>()
    {
      // The setting name and service name come from the subclass, so both must be valid before the
      // first call.
      if (string.IsNullOrEmpty(ServiceHost)) {
        string baseUrl = (ManagerAccessor.SecurityManagerHelper.GetSetting(ServerUrlSettingName) as string)?.Trim();
        if (!string.IsNullOrEmpty(baseUrl)) {
          if (!baseUrl.EndsWith("/")) {
            baseUrl += "/";
          }
          // A setting that is not an absolute URI throws here instead of falling back to the
          // default.
          var azureManagementServerUri = new Uri(baseUrl + ServiceName);
          if (azureManagementServerUri.IsWellFormedOriginalString()) {
            ServiceHost = azureManagementServerUri.AbsoluteUri;
          }
        }
        if (string.IsNullOrEmpty(ServiceHost)) {
          ServiceHost = new Uri(new Uri(DefaultServerUrl, UriKind.Absolute), ServiceName).AbsoluteUri;
        }
      }

      // Create basic http binding with transport security.
      BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);

      // Instantiate the soap client.
      EndpointAddress endpoint = new EndpointAddress(ServiceHost);
      // One factory per channel type is kept for this client object; the channel is closed by the caller.
      ChannelFactory<TChannel> factory;
      lock (channelFactories) {
        ChannelFactory cached;
        if (!channelFactories.TryGetValue(typeof(TChannel), out cached) || cached.State == CommunicationState.Faulted || cached.State == CommunicationState.Closed) {
          cached?.Abort();
          cached = new ChannelFactory<TChannel>(binding, endpoint);
          channelFactories[typeof(TChannel)] = cached;
        }
        factory = (ChannelFactory<TChannel>)cached;
      }
      return factory.CreateChannel();
    }
  } // class LormelinAbstractServiceClient
} // namespace Valrotia.DataHub.Azure
