/*
 * Holds the choice lists and endpoint selections for the OPC UA settings, with change
 * notification, on top of the feature configuration it derives from. The constructor fills the
 * security policy, user token, read method and write method lists with EnumSelection pairs, whose
 * EnumValue is the stored value and whose DisplayString is the shown text. It starts the endpoint
 * and server lists empty. Every property setter raises a notification only when the new value
 * differs by object.Equals. ProtocolTypeToUrlType turns a protocol type into the scheme text of an
 * endpoint URL.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using log4net;

using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcUa
{
  public class UiOpcUaConfig : UiFeatureConfig<OpcUaConfiguration>, INotifyPropertyChanged
  {
    ObservableCollection<EnumSelection> m_SecurityPolicies;
    /// <summary>
    /// Setting the same collection instance again raises nothing, and changes to the items are
    /// reported by the ObservableCollection itself, not by this setter.
    /// </summary>
    public ObservableCollection<EnumSelection> SecurityPolicies { get { return m_SecurityPolicies; } set { if (object.Equals(m_SecurityPolicies, value)) { return; } m_SecurityPolicies = value; OnPropertyChanged("SecurityPolicies"); } }

    ObservableCollection<EnumSelection> m_UserTokenTypes;
    public ObservableCollection<EnumSelection> UserTokenTypes { get { return m_UserTokenTypes; } set { if (object.Equals(m_UserTokenTypes, value)) { return; } m_UserTokenTypes = value; OnPropertyChanged("UserTokenTypes"); } }

    ObservableCollection<string> m_AvailableEndpoints;
    public ObservableCollection<string> AvailableEndpoints { get { return m_AvailableEndpoints; } set { if (object.Equals(m_AvailableEndpoints, value)) { return; } m_AvailableEndpoints = value; OnPropertyChanged("AvailableEndpoints"); } }

    ObservableCollection<string> m_AvailableServers;
    public ObservableCollection<string> AvailableServers { get { return m_AvailableServers; } set { if (object.Equals(m_AvailableServers, value)) { return; } m_AvailableServers = value; OnPropertyChanged("AvailableServers"); } }

    ObservableCollection<EnumSelection> m_AvailableReadMethods;
    public ObservableCollection<EnumSelection> AvailableReadMethods { get { return m_AvailableReadMethods; } set { if (object.Equals(m_AvailableReadMethods, value)) { return; } m_AvailableReadMethods = value; OnPropertyChanged("AvailableReadMethods"); } }

    ObservableCollection<EnumSelection> m_AvailableWriteMethods;
    public ObservableCollection<EnumSelection> AvailableWriteMethods { get { return m_AvailableWriteMethods; } set { if (object.Equals(m_AvailableWriteMethods, value)) { return; } m_AvailableWriteMethods = value; OnPropertyChanged("AvailableWriteMethods"); } }
    
    OpcUaEndPoint m_SelectedEndpointAdvanced;
    public OpcUaEndPoint SelectedEndpointAdvanced { get { return m_SelectedEndpointAdvanced; } set { if (object.Equals(m_SelectedEndpointAdvanced, value)) { return; } m_SelectedEndpointAdvanced = value; OnPropertyChanged("SelectedEndpointAdvanced"); } }

    OpcUaEndPoint m_SelectedEndpointMain;
    public OpcUaEndPoint SelectedEndpointMain { get { return m_SelectedEndpointMain; } set { if (object.Equals(m_SelectedEndpointMain, value)) { return; } m_SelectedEndpointMain = value; OnPropertyChanged("SelectedEndpointMain"); } }

    public UiOpcUaConfig()
    {
      // A single-argument entry stores and shows the same name, so "Basic256" is shown as
      // "Basic256", while ("UserName", "User Name") stores the first and shows the second.
      SecurityPolicies = new ObservableCollection<EnumSelection>(new List<EnumSelection>
        { new EnumSelection("None")
        , new EnumSelection("Basic128Rsa15")
        , new EnumSelection("Basic256")
        , new EnumSelection("Basic256Sha256")
        });
      UserTokenTypes = new ObservableCollection<EnumSelection>(new List<EnumSelection>
        { new EnumSelection("Anonymous")
        , new EnumSelection("UserName", "User Name")
        , new EnumSelection("Certificate", "My Certificate")
        });
      AvailableReadMethods = new ObservableCollection<EnumSelection>(new List<EnumSelection>
      { new EnumSelection("Subscription")
        , new EnumSelection("SyncRead", "Synchronous Read")
        , new EnumSelection("AsyncRead", "Asynchronous Read")
      });

      AvailableWriteMethods = new ObservableCollection<EnumSelection>(new List<EnumSelection>
      { new EnumSelection("SyncBehavior", "Synchronous Write")
        , new EnumSelection("AsyncBehavior", "Asynchronous Write")
      });
      // Both lists start empty rather than null, so items can be added to them without a null
      // check.
      AvailableEndpoints = new ObservableCollection<string>();
      AvailableServers = new ObservableCollection<string>();
    }

    /// <summary>
    /// Looks the type up in a table built on each call. TCP gives "opc.tcp", HTTP gives "http" and
    /// HTTPS gives "https", and any other value returns "unknown" rather than throwing.
    /// </summary>
    static public string ProtocolTypeToUrlType(OpcUaProtocolType procotolType)
    {
      Dictionary<OpcUaProtocolType, string> ptToUrl = new Dictionary<OpcUaProtocolType, string> { { OpcUaProtocolType.HTTP, "http" }, { OpcUaProtocolType.HTTPS, "https" }, { OpcUaProtocolType.TCP, "opc.tcp" } };
      if (!ptToUrl.ContainsKey(procotolType))
        return "unknown";

      return ptToUrl[procotolType];
    }
  }

}
