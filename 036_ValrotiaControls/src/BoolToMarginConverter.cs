/*
 * Turns a bool binding into a Thickness. True gives the margin written in the string converter
 * parameter. False, a non-bool value or a parameter that is not a string gives zero on every side,
 * and converting back throws NotSupportedException.
 */
using System;
using System.Windows;

namespace Valrotia.Controls
{
    public class BoolToMarginConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is bool)
            {
                bool active = (bool)value;

                double left = 0.0;
                double top = 0.0;
                double right = 0.0;
                double bottom = 0.0;

                // Sides start at zero, so a false value, or a true value with no usable parameter,
                // yields Thickness(0,0,0,0).
                if(active)
                {
                    string[] values = null;

                    if(parameter is string)
                    {
                        // Commas and spaces both split, so "4" sets all four sides to 4 and "1,2
                        // 3,4" gives left 1, top 2, right 3, bottom 4. Two or three values match
                        // neither branch and leave every side zero.
                        values = ((string)parameter).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        if(values.Length==1)
                        {
                            // double.Parse uses the current culture and throws FormatException on
                            // text that is not a number.
                            double val = double.Parse(values[0]);
                            left = top = right = bottom = val;
                        }
                        else if(values.Length==4)
                        {
                            left = double.Parse(values[0]);
                            top = double.Parse(values[1]);
                            right = double.Parse(values[2]);
                            bottom = double.Parse(values[3]);
                        }
                    }
                }

                return new Thickness(left, top, right, bottom);
            }

            return new Thickness(0.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
