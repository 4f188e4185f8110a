namespace Valrotia.DataHub {
    public interface IWebServerControlPlatformSupport {
        /// <summary>
        /// NumberOfSupportedPlatforms reports how many platform names SupportsPlatform accepts.
        /// </summary>
        bool SupportsPlatform( string platform );
        int NumberOfSupportedPlatforms { get; }

        // path for control xaml using the specifed client login platform
        string GetControlXamlPath(string platform);
    }
}
