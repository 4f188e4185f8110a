/*
 * Delegate for a void callback taking one PageConfig argument.
 */
namespace Valrotia.DataHubWebView
{
    public delegate void MethodInvokerWithPageConfigArgument(PageConfig pc);
}
