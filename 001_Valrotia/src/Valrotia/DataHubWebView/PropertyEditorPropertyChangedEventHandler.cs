/*
 * Delegate signature for handlers of a property editor's property-changed event.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public delegate void PropertyEditorPropertyChangedEventHandler(Object sender, PropertyEditorPropertyChangedEventArgs e);
}
