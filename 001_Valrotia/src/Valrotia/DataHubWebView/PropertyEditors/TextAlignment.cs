/*
 * Horizontal text alignment, with Center at 0, so Center is the default.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum TextAlignment : int
  {
    Center = 0,
    Left = 1,
    Right = 2,
  }
}
