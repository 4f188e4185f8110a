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
