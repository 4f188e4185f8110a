using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Valrotia
{
	/// <summary>
	/// This class converts a double value containing an OA date into a string value.
	/// </summary>
	public class TimestampToStringConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value must be a boxed double, or the cast throws. FromOADate yields an
			// Unspecified kind, which ToLocalTime treats as UTC. The HH format is a 24-hour clock.
			DateTime ofInterest = DateTime.FromOADate((double)value);
			ofInterest = ofInterest.ToLocalTime();
			return ofInterest.ToString("MMM-dd HH:mm:ss.fff");
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
	/// <summary>
	/// This converter will convert a boolean value into either 1 or a caller-specified
	/// parameter value.
	/// </summary>
	public class BoolToOneOrNumberConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null parameter gives 0, so false maps to 0.
			int number = System.Convert.ToInt32(parameter);
			bool boolvalue = (bool)value;
			return boolvalue ? 1 : number;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// This control converts a boolean value to a visible value.  A parameter
	/// converts false to visible.
	/// </summary>
	public class BooleanConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public BooleanConverter()
		{
		}

		/// <summary>
		/// IValueConverter convert method
		/// </summary>
		/// <param name="value">Original object value</param>
		/// <param name="targetType">Target value type</param>
		/// <param name="parameter">IValueConverter paramter - use true to convert false to visible.</param>
		/// <param name="culture">Culture patameter</param>
		/// <returns>Converted value.</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool negate = false;
			if (parameter != null)
			{
				negate = System.Convert.ToBoolean(parameter);
			}
			// A value that is not a bool is treated as false, so it collapses unless negated.
			bool show = (value is bool) ? (bool)value : false;
			show = negate ? !show : show;
			return show ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Convert Visibility to boolean
		/// </summary>
		/// <param name="value">Visibility value</param>
		/// <param name="targetType">Boolean</param>
		/// <param name="parameter">Use true to convert visibility collapsed to true</param>
		/// <param name="culture">Culture</param>
		/// <returns>Boolean value based on visibility</returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool negate = false;
			if (parameter != null)
			{
				negate = System.Convert.ToBoolean(parameter);
			}
			bool show = (value is Visibility) ? ((Visibility)value) == Visibility.Visible : false;
			show = negate ? !show : show;
			return show;
		}
	}

	/// <summary>
	/// InverseBooleanConverter inverts a boolean value.  Non-boolean values are parsed
	/// as booleans first; values that cannot be parsed convert to true.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(bool))]
	public class InverseBooleanConverter :
		System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Convert true to false and false to true.
		/// </summary>
		/// <param name="value">Bool to convert</param>
		/// <param name="targetType">Conversion target, must be boolean</param>
		/// <param name="parameter">(not used)</param>
		/// <param name="culture">(not used)</param>
		/// <returns>Converted value</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (targetType != typeof(bool))
				throw new InvalidOperationException("The target must be a boolean");

			bool visible;
			// Null or text that cannot be parsed gives true; for example "False" gives true and
			// "true" gives false.
			return value is bool ? !(bool)value : bool.TryParse(value?.ToString(), out visible) ? !visible : true;
		}

		/// <summary>
		/// (not implemented)
		/// </summary>
		/// <param name="value">(not used)</param>
		/// <param name="targetType">(not used)</param>
		/// <param name="parameter">(not used)</param>
		/// <param name="culture">(not used)</param>
		/// <returns>(not implemented)</returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Used to convert null to a boolean.  A true parameter converts null to true.
	/// </summary>
	public class NullToBooleanConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool negate = false;
			if (parameter != null)
			{
				negate = System.Convert.ToBoolean(parameter);
			}
			// ConvertBack uses the same rule, so a true target (not null) maps back to true.
			return negate ? value == null : value != null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool negate = false;
			if (parameter != null)
			{
				negate = System.Convert.ToBoolean(parameter);
			}
			return negate ? value == null : value != null;
		}
	}

	/// <summary>
	/// Convert boolean to wait cursor.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(Cursor))]
	public class BooleanToWaitCursorConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Returning null leaves the cursor unset, so the inherited cursor is used.
			if (!(value is bool) || !(bool)value)
				return null;

			return Cursors.Wait;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
