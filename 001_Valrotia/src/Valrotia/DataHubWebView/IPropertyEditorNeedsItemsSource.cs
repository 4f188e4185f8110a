/*
 * Contract for property editors whose value is chosen from items held in a Selector.
 */
using System;
using System.Windows.Controls.Primitives;

namespace Valrotia.DataHubWebView
{
    public interface IPropertyEditorNeedsItemsSource
    {
        Selector GetItemsControl();
        String GetItemsSourceType();
        Boolean IncludeNullAsFirstItem { get; }
        Boolean AllowPartialMatch { get; }
    }
}
