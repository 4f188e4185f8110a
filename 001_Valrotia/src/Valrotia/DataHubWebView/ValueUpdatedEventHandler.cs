/*
 * Delegate signature for handlers of a value-updated event.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void ValueUpdatedEventHandler(Object sender, ValueUpdatedEventArgs e);
}
