/*
 * Registers BuilderPropertyEditor, unchanged, as the editor for the "objecttostring" type, adding
 * no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("objecttostring")]
    public class ObjectToStringPropertyEditor : BuilderPropertyEditor
    {
    }
}
