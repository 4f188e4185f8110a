/*
 * Delegate for a void callback taking one content item type.
 */
namespace Valrotia.DataHubWebView
{
    public delegate void MethodInvokerWithContentItemTypeArgument( ContentItemType contentType );
}
