using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Base class for value converters that convert between 
    /// logical values and flagged values.
    /// </summary>
    public class FlagConverter<T> : IValueConverter
    {
        /// <summary>
        /// Sets the objects that will be returned when
        /// the <see cref="Binding"/> sees a <c>true</c> or <c>false</c> value.
        /// </summary>
        public FlagConverter(T trueValue, T falseValue)
        {
            True = trueValue; False = falseValue;
        }
        public T True { get; set; }
        public T False { get; set; }

        /// <summary>
        /// Returns a value indicating whether the flag 
        /// value, converted to its matching type in
        /// the enumeration, has any of the flag
        /// bits set that are set on the given enumeration
        /// value as identified by the <c>parameter</c>.
        /// </summary>
        public virtual object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns False for null input and for any parse or conversion error, for example a
            // parameter that is not a member name of the value's enum.
            T returnValue = this.False;
            if (value != null)
            {
                try
                {
                    Type type = value.GetType();
                    // The parameter must name members of the value's own enum type; a comma list
                    // such as "A, B" parses to their combined flags.
                    object compareValue = Enum.Parse(type, parameter as string);
                    // Any shared bit counts: value 0b0110 with parameter 0b0100 gives 4, so True
                    // is returned.
                    long returnNumeric = System.Convert.ToInt64(compareValue) & System.Convert.ToInt64(value);
                    returnValue = (returnNumeric != 0) ? True : False;
                }
                catch
                {
                    // bad value passed in
                }
            }
            return returnValue;
        }

        public virtual object ConvertBack(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // ConvertBack gives a bool, not the enum, and is true only when the target value
            // equals True.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, this.True);
        }
    }


    public sealed class BooleanConverter : BooleanConverter<bool>
    {
        public BooleanConverter() :
            base(true, false)
        {
        }
    }

    /// <summary>
    /// Converts certain flag combinations <c>false</c> for
    /// <c>Collapsed</c> and <c>true</c> for <c>Visible</c>,
    /// <c>Hidden</c> will not be returned from this version.
    /// </summary>
    public sealed class FlagToVisibilityConverter : FlagConverter<Visibility>
    {
        public FlagToVisibilityConverter() :
            base(Visibility.Visible, Visibility.Collapsed)
        {
        }
    }
}
