/*
 * Compile-time default branding text, vendor and help links, and icon resource paths.
 */
namespace Valrotia.DataHubWebView.Literals.Configuration
{
	public static class DefaultBrandingData
	{
		public const string ApplicationName = "DataHub™ WebView™";

		public const string CompanyName = "Example Software Ltd";

		public const string CompanyUrl = "http://vendor.example/";

		/// <summary>
		/// Image sources use the assembly-relative resource form: assembly name, then ";component",
		/// then the path inside it.
		/// </summary>
		public const string CompanyImageSource = "/DataHubWebView;component/Icons/16/AboutTalmeNix.png";

		public const string ProductName = "DataHub™ WebView™";

		public const string ProductImageSource = "/DataHubWebView;component/Icons/16/AboutDataHubWebView.png";

		public const string ServiceName = "";

		public const string OnlineHelpUrl = "https://vendor.example/docs-v9/";
	}
}
