/*
 * Names the three branding files: a XAML login page, XML branding data and a XAML theme resource
 * dictionary.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  public static class Branding {
    public const string LoginPage = @"LoginPage.xaml";
    public const string BrandingData = @"Branding.xml";
    public const string ThemeResourceDictionary = @"Theme.xaml";
  }
}
