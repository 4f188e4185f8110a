

/*
 * Editor registered under the "multilinegeneral" type for general values, inheriting everything.
 */
namespace Valrotia.DataHubWebView
	{
	[PropertyEditorType("multilinegeneral")]
	[PropertyEditorValueType("general")]
	public class MultilineTextPropertyEditor : TextPropertyEditor
		{
		}
	}
