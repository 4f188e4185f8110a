/*
 * UI configuration holder for the OPC AE feature; it adds no members to its base class.
 */
using System.ComponentModel;

using Valrotia.NancyApi.Model;

using RemoteConfig;

namespace RemoteConfig.OpcAe
{
    public class UiOpcAeConfig : UiFeatureConfig<OpcAeConfiguration>, INotifyPropertyChanged
    {
        public UiOpcAeConfig() : base()
        {
        }
    }
}
