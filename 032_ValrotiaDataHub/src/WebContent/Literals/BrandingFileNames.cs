/*
 * Fixed file names for the branding data and login page XAML.
 */
namespace Valrotia.DataHub.WebContent.Literals
{
	public static class BrandingFileNames
	{
		public const string BrandingData = "Branding.xml";
		public const string LoginPage = "LoginPage.xaml";
	}
}
