using Valrotia.NancyApi.Model;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RemoteConfig.General
{
    /// <summary>
    /// UiGeneralConfig is a wrapper class for GeneralConfiguration.  It is needed if we are going to bind to it in the UI.
    /// </summary>
    public class UiGeneralConfig : UiFeatureConfig<Valrotia.NancyApi.Model.GeneralConfiguration>, INotifyPropertyChanged
    {
    }
}
