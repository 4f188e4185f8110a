/*
 * Button sets a dialog can show, numbered from 0 to 3.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum DialogButtons : int
  {
    OK = 0,
    OKCancel = 1,
    YesNo = 2,
    YesNoCancel = 3,
  }
}
