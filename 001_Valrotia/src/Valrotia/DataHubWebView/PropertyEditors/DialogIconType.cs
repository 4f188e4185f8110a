/*
 * Icon kinds a dialog can show, numbered from 0 to 4.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum DialogIconType : int
  {
    Information = 0,
    ToolTip = 1,
    Question = 2,
    Warning = 3,
    Error = 4,
  }
}
