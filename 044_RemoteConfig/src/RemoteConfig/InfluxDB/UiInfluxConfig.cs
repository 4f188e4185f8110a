/*
 * Ties the InfluxDB configuration model to the shared UI feature-configuration base, with nothing
 * added.
 */
using System.ComponentModel;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.InfluxDB
{
    public class UiInfluxConfig : UiFeatureConfig<InfluxConfiguration>, INotifyPropertyChanged
    {
    }
}
