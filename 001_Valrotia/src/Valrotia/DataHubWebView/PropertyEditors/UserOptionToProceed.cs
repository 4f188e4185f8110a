/*
 * Three-way choice to proceed: No is 0, Yes is 1 and Prompt is 2.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum UserOptionToProceed : int
  {
    No = 0,
    Yes = 1,
    Prompt = 2,
  }
}
