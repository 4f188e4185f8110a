/*
 * Closes the generic UI config base over FeaturesConfiguration without adding members.
 */
using Valrotia.NancyApi.Model;
using System.ComponentModel;

namespace RemoteConfig.Features
{
    public class UiFeaturesConfig : UiFeatureConfig<FeaturesConfiguration>, INotifyPropertyChanged
    {
    }
}
