/*
 * No as 0 is the default, then Yes, then Prompt.
 */
namespace Valrotia.DataHubWebView
{
    public enum UserOptionToProceed
    {
        No,
        Yes,
        Prompt
    }
}
