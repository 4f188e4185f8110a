/*
 * Delegate signature for handlers of a visibility-changed event.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void VisibilityChangedEventHandler(Object sender, VisibilityChangedEventArgs e);
}
