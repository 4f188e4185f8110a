using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// A <see cref="ItemPickerPropertyEditor"/> that knows how to show a combobox of allowed page uri values based on settings
	/// in the containing <see cref="PageProperty"/>.
	/// </summary>
	[PropertyEditorType("pageuri")]
	public class PageUriPickerPropertyEditor : ItemPickerPropertyEditor, IPropertyEditorNeedsItemsSource
	{
		/// <summary>
		/// Unlike the symbol picker, offers a null first entry and accepts partial matches.
		/// </summary>
		string IPropertyEditorNeedsItemsSource.GetItemsSourceType()
		{
			return "Pages";
		}
		bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem { get{ return true; }}
		bool IPropertyEditorNeedsItemsSource.AllowPartialMatch { get{ return true; }}
	}
}
