/*
 * One-way WPF binding converters, each of whose ConvertBack throws NotImplementedException. Two of
 * them ask the current UiConfig whether the feature or module named by the ConverterParameter is
 * available. One compares a value against the parameter. The rest map a bool to a tooltip, brush
 * or colour, text or image. BoolToColorConverter builds one brush per state lazily and keeps it
 * until a colour or opacity setter clears it, so every binding sharing an instance gets the same
 * brush object.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Valrotia;
using Valrotia.DataHubAPI;

namespace RemoteConfig
{
	public class FeatureIsAvailableToBoolConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Static and initially false. Convert short-circuits to true only when this is true and a
		/// debugger is attached, so as written the UiConfig lookup always runs.
		/// </summary>
		private static bool m_ShowAll = false;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (System.Diagnostics.Debugger.IsAttached && m_ShowAll) { return true; }
			// A non-string or missing ConverterParameter is passed on as null. With no current
			// UiConfig the null-conditional chain falls through to false.
			return UiConfig.Current?.IsFeatureAvailable(parameter is string ? (string)parameter : null) ?? false;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class ModuleIsAvailableToBoolConverter : System.Windows.Data.IValueConverter
	{
		private static bool m_ShowAll = false;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (System.Diagnostics.Debugger.IsAttached && m_ShowAll) { return true; }
			// Same shape as the feature converter: a non-string parameter becomes null, and a
			// missing UiConfig yields false.
			return UiConfig.Current?.IsModuleAvailable(parameter is string ? (string)parameter : null) ?? false;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class IsLessThanConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// When both sides pass IsNumeric they are compared as doubles, so value 3 against
			// parameter 5 gives true regardless of their boxed types.
			if (value.IsNumeric() && parameter.IsNumeric()) { return System.Convert.ToDouble(value) < System.Convert.ToDouble(parameter); }
			// Otherwise a culture-sensitive string comparison is used, and any non-string side
			// becomes null. Null sorts before every string, so a non-string value against a string
			// parameter yields true, while two nulls compare equal and yield false.
			return string.Compare(value is string ? (string)value : null, parameter is string ? (string)parameter : null) < 0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}


	public class BoolToTooltipConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a boxed true shows the tooltip text; false, null or any non-bool gives a null
			// tooltip.
			if (!(value is bool) || !(bool)value) { return null; }
			return parameter is string ? (string)parameter : null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class InverseBoolToTooltipConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The mirror of BoolToTooltipConverter: false, null or a non-bool shows the parameter
			// text, and only true hides it.
			if (!(value is bool) || !(bool)value) { return parameter is string ? (string)parameter : null; }
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class BoolToColorConverter : System.Windows.Data.IValueConverter
	{
		private System.Windows.Media.Color m_FalseColor;
		private System.Windows.Media.Color m_TrueColor;
		/// <summary>
		/// Cached brushes; null means the next Convert for that state builds a fresh brush from the
		/// current colour and Opacity.
		/// </summary>
		private System.Windows.Media.SolidColorBrush m_FalseBrush;
		private System.Windows.Media.SolidColorBrush m_TrueBrush;

		public System.Windows.Media.Color FalseColor
		{
			get { return m_FalseColor; }
			// Dropping the cached brush makes the new colour take effect on the next conversion.
			set { m_FalseColor = value; m_FalseBrush = null; }
		}

		public System.Windows.Media.Color TrueColor
		{
			get { return m_TrueColor; }
			set { m_TrueColor = value; m_TrueBrush = null; }
		}

		private double m_Opacity = 1.0;

		public double Opacity
		{
			get { return m_Opacity; }
			set
			{
				// Opacity is baked into both cached brushes, so both are discarded.
				m_Opacity = value;
				m_FalseBrush = null;
				m_TrueBrush = null;
			}
		}

		/// <summary>
		/// Defaults are red for false and green for true, fully opaque.
		/// </summary>
		public BoolToColorConverter()
		{
			FalseColor = System.Windows.Media.Colors.Red;
			TrueColor = System.Windows.Media.Colors.Green;
			Opacity = 1.0;
		}

		public BoolToColorConverter(System.Windows.Media.Color falseColor, System.Windows.Media.Color trueColor, double opacity)
		{
			FalseColor = falseColor;
			TrueColor = trueColor;
			Opacity = opacity;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool flag = value is bool && (bool)value;
			// Any non-bool value counts as false. The ??= style assignment builds each brush at
			// most once until a setter resets it.
			System.Windows.Media.SolidColorBrush val = (flag ? (m_TrueBrush ?? (m_TrueBrush = new System.Windows.Media.SolidColorBrush(TrueColor) { Opacity = Opacity })) : (m_FalseBrush ?? (m_FalseBrush = new System.Windows.Media.SolidColorBrush(FalseColor) { Opacity = Opacity })));
			// The target type is compared exactly, so only a target declared as Brush gets the
			// brush; a Color target gets the colour, and every other type, including
			// SolidColorBrush itself, gets null.
			if (targetType == typeof(System.Windows.Media.Brush))
			{
				return val;
			}
			if (targetType == typeof(System.Windows.Media.Color))
			{
				// Only the colour is returned here, so the Opacity set on the brush is not carried
				// into a Color target.
				return val.Color;
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class BoolToTextConverter : System.Windows.Data.IValueConverter
	{
		private string m_FalseText;
		private string m_TrueText;

		public string FalseText
		{
			get { return m_FalseText; }
			set { m_FalseText = value; }
		}

		public string TrueText
		{
			get { return m_TrueText; }
			set { m_TrueText = value; }
		}

		public BoolToTextConverter()
		{
			// Defaults render as "True" and "False".
			FalseText = bool.FalseString;
			TrueText = bool.TrueString;
		}

		public BoolToTextConverter(string falseText, string trueText)
		{
			FalseText = falseText;
			TrueText = trueText;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any "{ConverterParameter}" placeholder in the chosen text is replaced with the
			// string parameter. For example, TrueText "Linked to {ConverterParameter}" with
			// parameter "A" gives "Linked to A"; a non-string parameter becomes null, which
			// removes the placeholder.
			return ((value is bool && (bool)value) ? m_TrueText : m_FalseText).Replace("{ConverterParameter}", parameter as string);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class BoolToImageConverter : System.Windows.Data.IValueConverter
	{
		private System.Windows.Media.ImageSource m_FalseImage;
		private System.Windows.Media.ImageSource m_TrueImage;

		public System.Windows.Media.ImageSource FalseImage
		{
			get { return m_FalseImage; }
			set { m_FalseImage = value; }
		}

		public System.Windows.Media.ImageSource TrueImage
		{
			get { return m_TrueImage; }
			set { m_TrueImage = value; }
		}

		public BoolToImageConverter()
		{
			FalseImage = null;
			TrueImage = null;
		}

		public BoolToImageConverter(System.Windows.Media.ImageSource falseImage, System.Windows.Media.ImageSource trueImage)
		{
			FalseImage = falseImage;
			TrueImage = trueImage;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// False, null or a non-bool value all select the false image, which may itself be
			// null.
			if (!(value is bool) || !(bool)value)
			{
				return m_FalseImage;
			}
			return m_TrueImage;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
