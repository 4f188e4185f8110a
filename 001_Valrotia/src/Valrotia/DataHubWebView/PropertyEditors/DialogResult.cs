/*
 * Dialog outcomes; the numbering skips 3 to 5, so Yes is 6 and No is 7.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum DialogResult : int
  {
    None = 0,
    OK = 1,
    Cancel = 2,
    Yes = 6,
    No = 7,
  }
}
