/*
 * Picks a tree-node template by leaf status and maps a boolean to a font weight for WPF bindings;
 * the selector hands leaves CheckedTemplate and all other nodes UncheckedTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcAe
{
	public class LeafWithCheckboxSelector : DataTemplateSelector
	{

		public HierarchicalDataTemplate CheckedTemplate { get; set; }


		public HierarchicalDataTemplate UncheckedTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// A leaf (IsLeaf equal to true) gets CheckedTemplate; any other IsLeaf value falls
			// through to UncheckedTemplate.
			if ((item as GenericTreeItem).IsLeaf == true)
				return CheckedTemplate;

			return UncheckedTemplate;
		}
	}

	public class BoolToBoldConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null or false yields Normal, so only a true value makes text bold.
			return (value != null && (bool)value) ? FontWeights.Bold : FontWeights.Normal;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
