using System.Runtime.CompilerServices;
using Valrotia.NancyApi.Model;
using Valrotia.Wpf;

namespace RemoteConfig.GeneralHistorian
{
    /// <summary>
    /// The UI model for the GeneralHistorianConfiguration
    /// </summary>
    public class UiGeneralHistorianConfig : UiFeatureConfig<GeneralHistorianConfiguration>
    {
    }
}
