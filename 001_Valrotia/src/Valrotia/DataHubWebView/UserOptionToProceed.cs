/*
 * Whether to proceed: No is the zero default, Yes, or Prompt.
 */
namespace Valrotia.DataHubWebView
{
    public enum UserOptionToProceed
    {
        No = 0,
        Yes = 1,
        Prompt = 2
    }
}
