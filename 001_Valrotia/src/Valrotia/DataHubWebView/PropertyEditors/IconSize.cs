/*
 * Three icon sizes whose underlying values are the numbers themselves: 16, 32 and 48.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum IconSize : int
  {
    Small = 16,
    Medium = 32,
    Large = 48,
  }
}
