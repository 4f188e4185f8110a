/*
 * Holds the string key that names an image control's URI parameter.
 */
namespace Valrotia.DataHubWebView.Literals.ControlClasses.Image {
  public static class Parameters {
    public const string ImageURI = @"ImageURI";
  }
}
