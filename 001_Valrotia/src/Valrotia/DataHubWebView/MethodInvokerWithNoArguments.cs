/*
 * Delegate for a void callback that takes no arguments at all.
 */
namespace Valrotia.DataHubWebView
{
    public delegate void MethodInvokerWithNoArguments();
}
