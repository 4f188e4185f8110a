/*
 * Three choices, None, Concise and Verbose, with implicit values 0, 1 and 2.
 */
namespace Valrotia.DataHubWebView
{
    public enum DataBindingSummaryType
    {
        None,
        Concise,
        Verbose
    }
}
