

/*
 * Editor registered under the "text" type for general values, inheriting everything.
 */
namespace Valrotia.DataHubWebView
	{
	[PropertyEditorType("text")]
	[PropertyEditorValueType("general")]
	public class ImmediateTextPropertyEditor : TextPropertyEditor
		{
		}
	}
