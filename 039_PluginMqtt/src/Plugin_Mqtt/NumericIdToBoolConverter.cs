/*
 * Reports whether a bound value's text is a non-negative whole number or a parseable date; null
 * and any other text give false. Example: "42" gives true. Conversion back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Plugin_Mqtt
{
	public class NumericIdToBoolConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			long num = -1;
			DateTime date;

			if (value != null)
			{
				var text = value.ToString();
				if (Int64.TryParse(text, out num) && num >= 0)
					return true;
				if (DateTime.TryParse(text, out date))
					return true;
			}

			return false;
		}

		public object ConvertBack(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion IValueConverter Members
	}
}
