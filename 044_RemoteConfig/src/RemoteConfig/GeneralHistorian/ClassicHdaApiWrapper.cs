namespace RemoteConfig.GeneralHistorian
{
    using Valrotia.NancyApi.Api;
    using Valrotia.NancyApi.Client;
    using Valrotia.NancyApi.Model;

    /// <summary>
    /// Application/UI independent API wrapper, this must be Application/UI independent because
    /// the installer configurator will need to access the API and it should not reference the API UI project.
    /// </summary>
    public class ClassicHdaApiWrapper : ClassichdaApi, IFeatureApi<ClassicHdaConfiguration>
    {
        /// <summary>
        /// The base API is built with a null configuration; callers assign Configuration
        /// afterwards, as SetupHdaConfig does.
        /// </summary>
        public ClassicHdaApiWrapper()
            : base((Configuration)null)
        {
        }
    }
}
