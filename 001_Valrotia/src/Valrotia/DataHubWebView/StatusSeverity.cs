/*
 * Status severity levels numbered implicitly 0 to 2, Information lowest.
 */
namespace Valrotia.DataHubWebView
{
    public enum StatusSeverity
    {
        Information,
        Warning,
        Error
    }
}
