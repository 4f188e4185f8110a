/*
 * Tab strip position choices, where None (0) is the enum's default value.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum ExplorerTabStripPlacement : int
  {
    None = 0,
    Top = 1,
    Bottom = 2,
  }
}
