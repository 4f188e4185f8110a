/*
 * Three levels, Information 0, Warning 1 and Error 2, in rising order.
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
