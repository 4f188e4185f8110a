
/*
 * Registers a read-only text editor under the "script" editor type key.
 */
namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("script")]
    public class ScriptPropertyEditor : ReadOnlyTextPropertyEditor
    {
    }
}
