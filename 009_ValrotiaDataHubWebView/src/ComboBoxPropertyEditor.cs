using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// A <see cref="ItemPickerPropertyEditor"/> that knows how to show a set of hard-coded values.
	/// </summary>
	[PropertyEditorType("combobox")]
	public class ComboBoxPropertyEditor : ItemPickerPropertyEditor, IPropertyEditorNeedsItemsSource
	{
		public override void OnApplyTemplate ()
		{			
			base.OnApplyTemplate ();
			// Clearing the path set by the base makes SelectedValue the item itself, not its
			// "Key", so plain hard-coded values can be chosen.
			ValueControl.SelectedValuePath = null;
		}

		bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem { get{ return false; }}
		bool IPropertyEditorNeedsItemsSource.AllowPartialMatch { get{ return false; }}
	}
}
