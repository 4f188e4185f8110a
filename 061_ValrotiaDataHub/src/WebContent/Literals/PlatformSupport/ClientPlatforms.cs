/*
 * Names of the four client platforms: HTML5, Silverlight, WPF and UWP.
 */
namespace Valrotia.DataHub.WebContent.Literals.PlatformSupport {
	public static class ClientPlatforms {
		public const string HTML5 = "HTML5";

		public const string Silverlight = "Silverlight";

		public const string WPF = "WPF";

        public const string UWP = "UWP";
	}
}
