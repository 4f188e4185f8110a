/*
 * Yes/no choice; casting to int gives 1 for Yes and 0 for No.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum YesNoEnum : int
  {
    Yes = 1,
    No = 0,
  }
}
