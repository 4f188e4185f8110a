/*
 * Registers BuilderPropertyEditor, unchanged, as the editor for both the "pushpins" and
 * "collectioncount" types.
 */
using System.Windows;
using System.Windows.Controls;

using Valrotia.DataHubWebView.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("pushpins")]
    [PropertyEditorType("collectioncount")]
    public class CollectionCountPropertyEditor : BuilderPropertyEditor
    {
    }
}
