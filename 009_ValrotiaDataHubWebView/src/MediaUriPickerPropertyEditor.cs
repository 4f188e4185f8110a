using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// A <see cref="ItemPickerPropertyEditor"/> that knows how to show a combobox of allowed media uri values based on settings
	/// in the containing <see cref="PageProperty"/>.
	/// </summary>
	[PropertyEditorType("mediauri")]
	public class MediaUriPickerPropertyEditor : ItemPickerPropertyEditor, IPropertyEditorNeedsItemsSource
	{
		/// <summary>
		/// Same options as the page picker, but draws its items from the "Media" source.
		/// </summary>
		string IPropertyEditorNeedsItemsSource.GetItemsSourceType()
		{
			return "Media";
		}
		bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem { get{ return true; }}
		bool IPropertyEditorNeedsItemsSource.AllowPartialMatch { get{ return true; }}
	}
}
