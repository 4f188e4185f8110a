using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.PropertyEditors;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Value converter for boolean values and visibility.
    /// </summary>
    /// <remarks>This value converter allows Boolean as well as Visibility values
    /// to be converted to another type. This is useful for data binding - 
    /// changing boolean values for IsReadOnly, for example to visibility values
    /// for Editabilty or Visible properties. A false value becomes a collapsed state.
    /// This converter also parses the TrueFalseEnum and YesNoEnum values, the texts
    /// true, false, yes, no and the visibility names, and numbers.</remarks>
    public class BooleanEditorTypeConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Taking a Visibility type or a boolean values and returning
        /// a generic value - visiblity.
        /// </summary>
        /// <param name="value">Boolean or Visibility Value from the bound property.</param>
        /// <param name="targetType">Type to be convert to.</param>
        /// <param name="parameter">Passed on when resolving the target type.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Nothing to convert
            if ((value == null) || string.IsNullOrEmpty(value.ToString()))
                return false;

            // A bool goes to Visibility only when that is the target; for any other target it is
            // returned as is.
            if (value is bool)
            {
                if (targetType != typeof(Visibility))
                    return value;
                // False maps to Collapsed, never Hidden.
                return (bool)value ? Visibility.Visible : Visibility.Collapsed;
            }

            // Only Visible counts as true.
            if (value is Visibility)
            {
                if (targetType == typeof(Visibility))
                    return value;
                return (Visibility)value == Visibility.Visible;
            }

            if (culture == null)
                culture = CultureInfo.InvariantCulture;
            // The target type is resolved here and applied to the results of the checks that
            // follow.
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            // The enum cases come before the text matching so they do not depend on how their
            // names happen to read.
            if (value is TrueFalseEnum)
                return this.Convert((TrueFalseEnum)value == TrueFalseEnum.True, targetType, parameter, culture);
            if (value is YesNoEnum)
                return this.Convert((YesNoEnum)value == YesNoEnum.Yes, targetType, parameter, culture);

            // The match ignores case; for example, "Yes", "VISIBLE" and "true" all become true.
            string text = value.ToString().ToLower();
            if ((text == "true") || (text == "yes") || (text == Visibility.Visible.ToString().ToLower()))
                return this.Convert(true, targetType, parameter, culture);
            if ((text == "false") || (text == "no") || (text == Visibility.Collapsed.ToString().ToLower()))
                return this.Convert(false, targetType, parameter, culture);

            //Convert this into a boolean as is appropriate - which it than needs to be again
            //into visibility.
            //Try parsing this for a double - which covers all the ground
            double dbl = 0;
            // The text is parsed with invariant rules, so "0.5" gives true and "0" gives false,
            // whatever the current culture.
            if (double.TryParse(value.ToStringCultureInvariant(), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out dbl))
                return this.Convert(dbl != 0, targetType, parameter, culture);
            else
                Trace.TraceWarning(string.Format("Unable to parse text for Boolean conversion: '{0}'", value.ToString()), true);

            //Return a false if there is a problem
            return this.Convert(false, targetType, parameter, culture);
        }

        /// <summary>
        /// Conversion back from other types.
        /// </summary>
        /// <param name="value">Boolean or Visibility Value from the bound property.</param>
        /// <param name="targetType">Type to be convert to.</param>
        /// <param name="parameter">Passed on when resolving the target type.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Running the back conversion through Convert keeps a bool and Visibility round trip
            // symmetric.
            return this.Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
