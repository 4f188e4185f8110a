/*
 * Holds the string key that names a hyperlink's page URI parameter.
 */
namespace Valrotia.DataHubWebView.Literals.ControlClasses.Hyperlink {
  public static class Parameters {
    public const string PageUri = @"PageUri";
  }
}
