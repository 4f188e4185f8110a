/*
 * Lets a bool binding, such as a radio button, stand for one value of an enum-like setting.
 * Convert gives true when the value's text equals the parameter, ignoring case. ConvertBack gives
 * the parameter when checked.
 */
using System;
using System.Windows.Data;
using Valrotia.NancyApi.Model;


namespace RemoteConfig
{
	public class ImportReplaceTypeToBoolConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{

			var model = value.ToString();
			var testvalue = parameter as string;
			return model.Equals(testvalue, StringComparison.InvariantCultureIgnoreCase);
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var mode = (bool)value;
			var testvalue = parameter as string;
			if (mode)
			{				
				return testvalue;
			}
			// Returning UnsetValue on false means unchecking one option writes nothing back, so
			// the option that becomes checked sets the value.
			return System.Windows.DependencyProperty.UnsetValue;
		}
	}
}
