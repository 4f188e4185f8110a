/*
 * Delegate for a void callback taking a content item type and filter string.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void MethodInvokerWithContentItemTypeAndFilterArguments( ContentItemType contentType, String filter );
}
