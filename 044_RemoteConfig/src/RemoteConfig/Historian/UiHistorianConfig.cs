using Valrotia.NancyApi.Model;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using RemoteConfig.Extras;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace RemoteConfig.Historian
{
    /// <summary>
    /// UiHistorianConfig is a wrapper class for HistorianConfiguration.  It is needed if we are going to bind to it in the UI.
    /// </summary>
    public class UiHistorianConfig : UiFeatureConfig<HistorianConfiguration>, INotifyPropertyChanged
    {
    }
}
