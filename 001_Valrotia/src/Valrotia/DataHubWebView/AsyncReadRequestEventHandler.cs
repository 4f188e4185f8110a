/*
 * Delegate signature for handlers of an asynchronous read request event.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void AsyncReadRequestEventHandler(Object sender, AsyncReadRequestEventArgs e);
}
