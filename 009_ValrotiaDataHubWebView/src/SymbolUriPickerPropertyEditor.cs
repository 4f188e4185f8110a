using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// A <see cref="ItemPickerPropertyEditor"/> that knows how to show a combobox of allowed symbol uri values based on settings
	/// in the containing <see cref="PageProperty"/> and the containing <see cref="WpfDataForm"/> instance.
	/// </summary>
	[PropertyEditorType("symboluri")]
	public class SymbolUriPickerPropertyEditor : ItemPickerPropertyEditor, IPropertyEditorNeedsItemsSource
	{
		/// <summary>
		/// No null entry and no partial matching, so a symbol must match an item exactly.
		/// </summary>
		string IPropertyEditorNeedsItemsSource.GetItemsSourceType()
		{
			return "Symbols";
		}
		bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem { get{ return false; }}
		bool IPropertyEditorNeedsItemsSource.AllowPartialMatch { get{ return false; }}
	}
}
