using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Globalization;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Converter for enum values and cursors.
    /// </summary>
    public class EnumEditorTypeConverter : IValueConverter
    {

        #region IValueConverter Members

        /// <summary>
        /// Takes an enum value or a cursor name and returns the value to display.
        /// </summary>
        /// <param name="value">Enum value or cursor name from the bound property.</param>
        /// <param name="targetType">Type to be convert to.</param>
        /// <param name="parameter">Name of the enum type, or of the cursor type.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //This converter is used for both Enum and cursors
            if (parameter != null)
                if (string.Equals(parameter as string, typeof(SilverlightHtml5CompatibleCursorType).Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A null cursor name gives null, so the binding falls back to its null value.
                    if (value != null)
                    {
                        // IgnoreCase lets "hand" and "Hand" both match the static property
                        // Cursors.Hand.
                        BindingFlags b = BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase;
                        // An unknown name makes p null, and the method then returns null instead
                        // of throwing.
                        PropertyInfo p = typeof(System.Windows.Input.Cursors).GetProperty(value.ToString(), b);
                        if (p != null)
                            return p.GetGetMethod().Invoke(null, null);
                    }

                    return null;
                }

            // With no value, the editor is shown the first enum name so that it has something
            // selected.
            if (value == null)
            {
                if (parameter != null)
                {
                    if (parameter is string)
                    {
                        // Only a string parameter is looked up; a null or unknown type name leads
                        // to null.
                        Type t = EnumHelper.GetTypeFromTypeName((string)parameter);
                        if (t != null)
                        {
                            if (t.IsEnum)
                            {
                                // An enum with no members gives null.
                                if (EnumHelper.GetNames(t).Count > 0)
                                    return EnumHelper.GetNames(t)[0];
                            }
                        }
                    }
                }
                return null;
            }

            // A non-null value that is not a cursor is returned unchanged.
            return value;
        }

        /// <summary>
        /// Converts back by applying the forward conversion.
        /// </summary>
        /// <param name="value">Value from the bound property.</param>
        /// <param name="targetType">Type to be convert to.</param>
        /// <param name="parameter">Name of the enum type, or of the cursor type.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because the back conversion runs the forward one, a cursor name comes back as a
            // Cursor object, not as text.
            return this.Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
