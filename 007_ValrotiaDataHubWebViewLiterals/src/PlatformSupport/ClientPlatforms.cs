/*
 * Names the three client platform strings; Default is an alias for the Silverlight value, so both
 * give the same string.
 */
namespace Valrotia.DataHubWebView.Literals.PlatformSupport
{
    /// <summary>
    /// Literals corresponding to AllClientPlatforms.RemToClientPlatform.
    /// </summary>
    public static class ClientPlatforms
    {
        public const string HTML5 = "HTML5";
        public const string Silverlight = "Silverlight";
        public const string WPF = "WPF";
        public const string Default = Silverlight;
    }
}
