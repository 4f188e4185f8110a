/*
 * These are WPF binding converters that turn editor values into paths, numbers, sizes, points,
 * rectangles, data point names and map locations, and back again. Path, size and point-selector
 * conversion first replace the binding's target type with the one returned by
 * ConverterHelper.GetTrueTargetType, and every later check uses that type. Size, point, rectangle
 * and number conversion share one parsing rule: text is split on commas and spaces, and each piece
 * is read with invariant-culture float parsing. Six of the converters implement ConvertBack by
 * calling Convert again, so the direction depends only on the target type passed in. Location
 * rectangles and collections go through their map converters instead, and data point names can
 * only be converted one way.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls;
using WebView.Stubs.Maps.MapControl;
using WebView.Stubs.Maps.MapControl.Design;

namespace Valrotia.DataHubWebView
{
    public class PathEditorTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        
        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Every check below uses the type returned here rather than the binding's own
            // targetType.
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            // Null, values typed as object, and values already of the target type pass through
            // without conversion.
            if (value == null)
                return value;

            if (targetType == typeof(object))
                return value;

            if (value.GetType() == targetType)
                return value;

            if (culture == null)
                culture = CultureInfo.InvariantCulture;

            object data;
            // If GeneralXAMLConverter cannot convert the value, a warning is traced and the
            // original value is returned unchanged, so the binding still receives its input.
            if (GeneralXAMLConverter.TryConvert(value, targetType, out data ) == true)
            {
                value = data;
            }else
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(
                    string.Format("Unexpected path conversion from ({1})'{0}' to type '{2}')",
                        value.ToString(),
                        value.GetType().Name,
                        targetType.Name ), true );
            }

            return value;
        }

     
        /// <summary>
        /// ConvertBack is the same operation as Convert, because the conversion is driven by
        /// targetType and not by direction.
        /// </summary>
        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Convert ( value, targetType, parameter, culture );
        }

        #endregion
    }

    public class NumericTypeConverter : IValueConverter
    {
        /// <summary>
        /// Splits the text on commas and spaces, dropping empty pieces, and parses each piece as an
        /// invariant-culture float. A piece that fails to parse becomes 0, because TryParse writes
        /// 0 on failure, so "1.5, x 3" gives [1.5, 0, 3]. Empty text gives an empty array.
        /// </summary>
        private double[] tryParse ( string value )
        {
            string[] data = value.ToStringCultureInvariant().Split ( new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries );
            double[] temp = new double[data.Length];

            for ( int i = 0; i < data.Length; i++ )
            {
                double.TryParse(data[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out temp[i] );
            }

            return temp;
        }

        #region IValueConverter Members

        /// <summary>
        /// Numeric values are returned as they are and keep their own type, so an int stays an int.
        /// Any other value yields its first parsed number, so "12.5 7" gives 12.5.
        /// </summary>
        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if ( value != null )
            {
                if ( value.IsNumeric() )
                    return value;
                else
                {
                    if ( culture == null )
                        culture = CultureInfo.InvariantCulture;

                    double[] temp = tryParse ( value.ToStringCultureInvariant() );
                    // If the value is null or its text has no pieces, the method falls through to
                    // 0d. Text such as "abc" returns 0 because its single piece parses to 0.
                    if ( temp.Length >= 1 )
                        return temp[0];
                }
            }

            return 0d;
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Convert ( value, targetType, parameter, culture );
        }

        #endregion
    }

    public class NullStringConverter : IValueConverter
    {
        /// <summary>
        /// This is the replacement returned for null or empty input, fixed when the converter is
        /// constructed.
        /// </summary>
        private object m_ValueIfNullString;

        public NullStringConverter(object valueIfNullString)
        {
            m_ValueIfNullString = valueIfNullString;
        }
      
        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The body returns on the first pass, so the loop works as a single test. Strings made
            // only of whitespace are not empty and pass through.
            while (value == null || (value is string && (string)value == string.Empty))
                return m_ValueIfNullString;

            return value;
        }

    
        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Convert ( value, targetType, parameter, culture );
        }

        #endregion
    }

    public class SizeEditorTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// This parses text the same way as NumericTypeConverter.tryParse, so a piece that cannot
        /// be read becomes 0.
        /// </summary>
        private double[] tryParse ( string value )
        {
            string[] data = value.ToStringCultureInvariant().Split ( new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries );
            double[] temp = new double[data.Length];

            for ( int i = 0; i < data.Length; i++ )
            {
                double.TryParse(data[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out temp[i] );
            }

            return temp;
        }

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            if (value == null)
                return value;

            if (targetType == typeof(object))
            {
                return value;
            }
            else
            {
                if (value.GetType() == targetType)
                    return value;

                if (culture == null)
                    culture = CultureInfo.InvariantCulture;

                double[] temp = tryParse(value.ToStringCultureInvariant());
                int size;
                // A single number fills both dimensions, so "4" gives 4x4, and numbers after the
                // second are ignored, so "4,2,9" gives 4x2. A negative number makes the Size
                // constructor throw.
                if (targetType == typeof(Size))
                {
                    size = temp.Length;

                    switch (size)
                    {
                        case 0: return new Size ();
                        case 1:
                            return new Size ( temp[0], temp[0] );
                        default: return new Size ( temp[0], temp[1] );
                    }

                }
                else if (targetType == typeof(System.Windows.Point))
                {
                    // Points follow the same rule as sizes: "3" gives (3,3) and "3 5" gives (3,5).
                    size = temp.Length;

                    switch (size)
                    {
                        case 0: return new System.Windows.Point();
                        case 1: return new System.Windows.Point(temp[0], temp[0]);
                        default: return new System.Windows.Point(temp[0], temp[1]);
                    }
                    
                }
                else if (targetType == typeof(Rect))
                {
                    size = temp.Length;

                    // The number count decides the layout. Two numbers give a size at the origin,
                    // three give x, width and height with y set to 0 (so "10 20 30" gives
                    // Rect(10,0,20,30)), and four or more give x, y, width and height. A negative
                    // width or height makes the Rect constructor throw.
                    switch (size)
                    {
                        case 0: return new Rect ( );
                        case 1:
                            return new Rect ( temp[0], temp[0], temp[0], temp[0] );
                        case 2:
                            return new Rect ( 0, 0, temp[0], temp[1] );
                        case 3:
                            return new Rect ( temp[0], 0, temp[1], temp[2] );
                        default: return new Rect ( temp[0], temp[1], temp[2], temp[3] );
                    }
                }
                else if (targetType == typeof(string))
                {
                    // A string target receives the invariant-culture text of the original value,
                    // not the parsed numbers.
                    return value.ToStringCultureInvariant();
                }

                // Any other target type is traced as a warning, and the value is returned
                // unconverted.
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(
                    string.Format("Unexpected targetType (value='{0}', targetType='{1}')",
                        value.ToString(),
                        targetType.ToString() ), true );

                return value;
            }
        }

     
        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Convert ( value, targetType, parameter, culture );
        }

        #endregion
    }

    public class DataPointNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            // Null values and values whose text is empty both become an empty string.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return string.Empty;
            
            // With no parameter, or an empty one, the full text is returned.
            if (parameter == null)
                return value.ToStringCultureInvariant();

            if (string.IsNullOrEmpty(parameter.ToString()))
                return value.ToStringCultureInvariant();

            if (culture == null)
                culture = CultureInfo.InvariantCulture;

            int ichar;

            // The parameter is matched case-insensitively against the names of
            // DataHubPointAttributes members, so "header" and "HEADER" both choose this branch.
            if (parameter.ToString().ToLower() == DataHubPointAttributes.Header.ToString().ToLower())
            {
                // Header keeps the text after the first colon, so "Plant:Pump 1" gives "Pump 1".
                // Text with no colon is returned whole.
                ichar = value.ToStringCultureInvariant().IndexOf(':');

                if (ichar >= 0)
                {
                    return value.ToStringCultureInvariant().Substring(ichar + 1);
                }

                return value.ToStringCultureInvariant();
            }

            if (parameter.ToString().ToLower() == DataHubPointAttributes.Path.ToString().ToLower())
            {
                // Path keeps the text after the last dot, so "Area.Line.Valve" gives "Valve". A
                // trailing dot yields an empty string.
                ichar = value.ToStringCultureInvariant().LastIndexOf('.');

                if (ichar >= 0)
                {
                    return value.ToStringCultureInvariant().Substring(ichar + 1);
                }

                return value.ToStringCultureInvariant();
            }

            // SymbolicValue, and any parameter that is not recognised, return the full
            // invariant-culture text.
            if (parameter.ToString().ToLower() == DataHubPointAttributes.SymbolicValue.ToString().ToLower())
            {
                
                return value.ToStringCultureInvariant();
            }

            return value.ToStringCultureInvariant();
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Names cannot be rebuilt from the shortened text, so this converter works in one
            // direction only.
            throw new NotSupportedException ();
        }

        #endregion
    }

    public class LocationEditorTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            LocationConverter locationConverter = new LocationConverter();
            
            // The value stays at Location(0,0,0) when the input is null, an empty string, a type
            // LocationConverter cannot read, or a conversion that throws. Exceptions are swallowed
            // by the catch below.
            Location location = new Location ( 0, 0, 0 );

            if (value != null && (!(value is string) || !string.IsNullOrEmpty((string)value)))
            {
                try
                {
                    if (value is Location)
                    {
                        location = value as Location;
                    }
                    else if (locationConverter.CanConvertFrom(value.GetType()))
                        location = locationConverter.ConvertFrom(value) as Location;
                }
                catch { }
            }

            // Only a string target gets text. Every other target type receives the Location
            // object.
            if (targetType == typeof(string))
            {
                return location.ToString();
            }

            return ( object ) location;
        }

        /// <summary>
        /// Both directions go through Convert, so a string comes back as a Location unless the
        /// target is string.
        /// </summary>
        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Convert ( value, targetType, parameter, culture );
        }

        #endregion
    }

    public class LocationRectEditorTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The binding's targetType is ignored, and the value is always sent to ConvertTo with
            // LocationRect. A new LocationRectConverter is created on each call.
            return ( new LocationRectConverter ( ) ).ConvertTo ( value, typeof(LocationRect) );
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // ConvertFrom parses the value in the reverse direction.
            return (new LocationRectConverter()).ConvertFrom(value);
        }

        #endregion
    }

    public class LocationCollectionEditorTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // As with rectangles, the binding's targetType is ignored and the value is always sent
            // to ConvertTo with LocationCollection.
            return ( new LocationCollectionConverter ( ) ).ConvertTo ( value, typeof(LocationCollection) );
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return (new LocationCollectionConverter()).ConvertFrom(value);
        }

        #endregion
    }



    public class PointSelectorTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The loop body always returns on its first pass.
            while (true)
            {
                targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

                // A string target receives the value's invariant-culture text. For any other
                // target, a string value is turned into null, so free text does not reach a
                // point-typed property.
                if ( targetType == typeof(string) )
                    return value.ToStringCultureInvariant();
                else if ( value is string )
                    return null;

                // Non-string values aimed at non-string targets pass through unchanged.
                return value;
            }
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return Convert ( value, targetType, parameter, culture );
        }

        #endregion
    }
}
