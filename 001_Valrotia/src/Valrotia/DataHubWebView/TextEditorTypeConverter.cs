using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Converting any items to a string from an object.
    /// </summary>
    public partial class TextEditorTypeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Gives the value as text; text going to a member of another type is converted to that
        /// type (invariant culture), and is kept as text when it does not convert.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);
            if (targetType == null || targetType == typeof(string) || targetType == typeof(object))
                return Valrotia.Helper.Extensions.ToStringCultureInvariant(value);
            if (targetType.IsInstanceOfType(value))
                return value;
            try
            {
                return System.Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Converts back by applying the forward conversion.
        /// </summary>
        /// <param name="value">The value produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is symmetric, so any round trip goes through the same forward logic.
            return this.Convert(value, targetType, parameter, culture);
        }
    }
}
