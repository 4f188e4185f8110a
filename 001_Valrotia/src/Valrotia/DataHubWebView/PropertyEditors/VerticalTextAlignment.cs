/*
 * Vertical text alignment, with Top at 0, so Top is the default.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum VerticalTextAlignment : int
  {
    Top = 0,
    Center = 1,
    Bottom = 2,
  }
}
