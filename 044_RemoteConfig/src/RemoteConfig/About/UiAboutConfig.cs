using System.ComponentModel;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.About
{
    /// <summary>
    /// Ui about config.
    /// </summary>
    public class UiAboutConfig : UiFeatureConfig<AboutConfiguration>, INotifyPropertyChanged
    {
    }
}
