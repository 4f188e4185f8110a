/*
 * WPF binding helpers: converters that map a bool or a null check onto a pair of output values,
 * combine several bool inputs with AND, OR or a small operator string, and test enum flags, plus
 * validation rules for text typed into bound fields. The generic bases keep their True and False
 * outputs in properties set by their constructors. The derived and sealed classes only choose
 * those outputs. The multi-value converters throw from ConvertBack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Text.RegularExpressions;

namespace RemoteConfig
{
    //------------------------------------------------------------------------------------------
    public class NullToBooleanConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // When given, the parameter must be a boxed bool; true inverts the test, so null is
            // then reported as true.
            bool invert = false;

            if( parameter != null )
                invert = ( bool )parameter;

            return invert == false ? value != null : value == null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            bool invert = false;

            if( parameter != null )
                invert = ( bool )parameter;

            // ConvertBack applies the same null test as Convert to the incoming value.
            return invert == false ? value != null : value == null;
        }
    }

    //------------------------------------------------------------------------------------------
    public class BooleanLogicMultiConverter : IMultiValueConverter
    {
        public object Convert( object[] values, System.Type targetType,
                              object parameter, CultureInfo culture )
        {
            // The parameter is an operator string, read one character for each input after the
            // first: '+' for AND, '|' for OR, '^' for XOR, and '!' before an operator to negate
            // after that step. Missing characters default to '+'.
            string logic = ( parameter as string ) ?? "+";
            char logicOperator;
            bool result = false;

            if( values.Length > 0 )
            {
                int logicPos = 0;
                // Non-bool inputs, including null or UnsetValue, count as false.
                result = values[ 0 ] is bool ? (bool)values[ 0 ] : false;

                for( int index = 1 ; index < values.Length ; ++index )
                {
                    bool bNot = false;
                    logicOperator = ( logic.Length > logicPos ) ? logic[ logicPos++ ] : '+';

                    // Each '!' toggles negation, so "!!" cancels out; the operator character after
                    // the last '!' is the one applied.
                    while( logicOperator == '!' )
                    {
                        bNot = !bNot;
                        logicOperator = ( logic.Length > logicPos ) ? logic[ logicPos++ ] : '+';
                    }

                    bool value = values[ index ] is bool ? (bool)values[ index ] : false;

                    switch( logicOperator )
                    {
                        case '+':
                            result = result && value;
                            break;
                        case '|':
                            result = result || value;
                            break;
                        case '^':
                            result = result ^ value;
                            break;
                        // An unknown character leaves the result unchanged for this input.
                        default:
                            break;
                    }

                    // Negation applies to the accumulated result, not to the single input. With
                    // "|!+" and values true, false, true: true OR false gives true, then AND true
                    // gives true, which is negated to false.
                    if( bNot )
                        result = !result;
                }
            }

            return result;
        }

        public object[] ConvertBack( object value, System.Type[] targetTypes,
                                    object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }

    //------------------------------------------------------------------------------------------
    public class BooleanOrMultiSelector : IMultiValueConverter
    {
        public virtual object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            bool result = false;
            // The parameter is used dynamically and must be indexable at 0 and 1: element 0 is
            // returned when every input is false, element 1 when any input is true.
            dynamic type = parameter;

            if( type == null )
                return null;

            foreach( object value in values )
            {
                bool boolValue = value is bool ? (bool)value : false;
                result = result | boolValue;
            }

            if( result == false )
                return type[ 0 ];

            return type[ 1 ];
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }

    public class BooleanNandMultiConverter : BooleanAndMultiConverter<bool>
    {
        public BooleanNandMultiConverter() : base( true, false ) { }

        public override object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // Negates the AND of all inputs; with no inputs the AND yields true, so the result is
            // false.
            return !(bool)base.Convert( values, targetType, parameter, culture );
        }
    }

    //------------------------------------------------------------------------------------------
    public class NoColonStringRule : ValidationRule
    {
        public override ValidationResult Validate( object value, System.Globalization.CultureInfo cultureInfo )
        {
            // Null is checked as an empty string, which passes because the pattern allows zero
            // characters.
            bool matched = Regex.IsMatch( (string)( value == null ? "" : value ), "^[^:]*$" );

            return new ValidationResult( matched, matched ? null : "String cannot contain a ':' character" );
        }
    }

    //------------------------------------------------------------------------------------------
    public class NoColonNotBlankStringRule : ValidationRule
    {
        public override ValidationResult Validate( object value, System.Globalization.CultureInfo cultureInfo )
        {
            // The '+' requires at least one character, so null or empty text fails along with any
            // text containing a colon.
            bool matched = Regex.IsMatch( (string)( value == null ? "" : value ), "^[^:]+$" );

            return new ValidationResult( matched, matched ? null : "String cannot contain a ':' character and cannot be empty" );
        }
    }
    //------------------------------------------------------------------------------------------
    public class NoSpecialStringRule : ValidationRule
    {
        public override ValidationResult Validate( object value, System.Globalization.CultureInfo cultureInfo )
        {
            // Only ASCII letters, digits, underscore and hyphen are accepted; empty text passes.
            bool matched = Regex.IsMatch( (string)( value == null ? "" : value ), "^[a-zA-Z0-9_-]*$" );

            return new ValidationResult( matched, matched ? null : "String must contain only letters, numbers, _ and - characters" );
        }
    }

    //------------------------------------------------------------------------------------------
    public class NumericStringRule : ValidationRule
    {
        public override ValidationResult Validate( object value, System.Globalization.CultureInfo cultureInfo )
        {
            string text = (string)( value == null ? "" : value );

            double scrap;
            // Empty text passes; other text must parse with double.TryParse under the current
            // culture, so the accepted decimal separator follows that culture.
            bool valid = string.IsNullOrEmpty( text ) || double.TryParse( text, out scrap );

            return new ValidationResult( valid, valid ? null : "Input must be a number or empty" );
        }
    }

    //------------------------------------------------------------------------------------------

    public class BooleanAndMultiConverter<T> : IMultiValueConverter
	{
		public T True { get; set; }

		public T False { get; set; }

		public BooleanAndMultiConverter( T trueValue, T falseValue )
		{
			True = trueValue;
			False = falseValue;
		}

		/// <summary>
		/// A parameter convertible to true negates each input before the AND, making this a NOR.
		/// The loop starts at true, so no inputs give True. For example, with invert on, inputs
		/// true and null become false and true, so the result is False.
		/// </summary>
		public virtual object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{
			bool invert = false;

			if( parameter != null )
				invert = System.Convert.ToBoolean( parameter );

			bool result = true;

			foreach( object value in values )
			{
				bool boolValue = value is bool ? (bool)value : false;

				result = (result && ( invert == false ? boolValue : !boolValue ));
			}

			return result ? True : False;
		}

		public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}

	public class BooleanOrMultiConverter<T> : IMultiValueConverter
	{
		public T True { get; set; }

		public T False { get; set; }

		public BooleanOrMultiConverter( T trueValue, T falseValue )
		{
			True = trueValue;
			False = falseValue;
		}

		public virtual object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{
			bool invert = false;

			if( parameter != null )
				invert = System.Convert.ToBoolean( parameter );

			// Starting at false means no inputs give False; with invert on, each input is negated
			// first, which makes this a NAND.
			bool result = false;

			foreach( object value in values )
			{
				bool boolValue = value is bool ? (bool)value : false;

				result = result | ( invert == false ? boolValue : !boolValue );
			}

			return result ? True : False;
		}

		public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}

	public class VisibilityAndMultiConverter : BooleanAndMultiConverter<Visibility>
	{
		/// <summary>
		/// Visible only when all inputs are true, otherwise Collapsed.
		/// </summary>
		public VisibilityAndMultiConverter()
			: base( Visibility.Visible, Visibility.Collapsed )
		{

		}
	}

	public class VisibilityOrMultiConverter : BooleanOrMultiConverter<Visibility>
	{
		/// <summary>
		/// Visible when any input is true, otherwise Collapsed.
		/// </summary>
		public VisibilityOrMultiConverter()
			: base( Visibility.Visible, Visibility.Collapsed )
		{

		}
	}

	public class BooleanConverter<T> : IValueConverter
	{
		public T True { get; set; }

		public T False { get; set; }

		public BooleanConverter( T trueValue, T falseValue )
		{
			True = trueValue;
			False = falseValue;
		}

		public virtual object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			bool invert = false;
			if( parameter != null )
				invert = System.Convert.ToBoolean( parameter );

			// Convert.ToBoolean maps null to false and parses the strings "True" and "False";
			// other strings throw FormatException.
			value = System.Convert.ToBoolean( value );

			// A true value gives True and a false value gives False; a parameter converting to
			// true swaps them.
			return ( (bool)value ) ? ( invert ? False : True ) : ( invert ? True : False );
		}

		public virtual object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			bool invert = false;
			if( parameter != null )
				invert = System.Convert.ToBoolean( parameter );

			// Only a value of type T equal to True counts as true; anything else maps to the false
			// side. The result is the True or False property itself, not a bool, unless T is bool.
			return ( value is T && EqualityComparer<T>.Default.Equals( (T)value, True ) ) ? ( invert ? False : True ) : ( invert ? True : False );
		}
	}

	public class FlagConverter<T> : IValueConverter
	{
		public FlagConverter( T trueValue, T falseValue )
		{
			True = trueValue;
			False = falseValue;
		}

		public T True { get; set; }

		public T False { get; set; }

		public virtual object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			T result = False;

			// No flags passed, bail early
			if( value != null )
			{
				try
				{
					// parameter should contain something like "ControlzEx.Windows.SystemCommands.MaximizeCommandKey"
					// that is converted to the corresponding Type to get its FullName to create an Enum
					var param = (string)parameter;
					var lastIndexOfDot = param.LastIndexOf( '.' );
					// The text before the last dot is passed to Type.GetType, so it must name the
					// enum type in a form that method can resolve.
					var typeName = param.Substring( 0, lastIndexOfDot );
					var enumName = param.Substring( lastIndexOfDot + 1 );

					// The member and the bound value are ANDed as 64-bit integers. Member value 4
					// with bound value 6 gives 4, which is nonzero, so True; bound value 3 gives
					// 0, so False.
					result = ( System.Convert.ToInt64( Enum.Parse( Type.GetType( typeName ), enumName ) ) & System.Convert.ToInt64( value ) ) != 0 ? True : False;
				}
				catch
				{
				}
			}

			// Any exception above, such as a dotless or non-string parameter, an unresolved type
			// or an unknown member, leaves the result at False.
			return result;
		}

		public virtual object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// ConvertBack returns a bool telling whether the value equals True, not a flag value.
			return value is T && EqualityComparer<T>.Default.Equals( (T)value, True );
		}
	}
	
	public sealed class FlagToVisibilityConverter : FlagConverter<Visibility>
	{
		public FlagToVisibilityConverter()
			: base( Visibility.Visible, Visibility.Collapsed )
		{

		}
	}

	public sealed class BooleanToVisibilityInverseConverter : BooleanConverter<Visibility>
	{
		/// <summary>
		/// The outputs are reversed: true gives Collapsed and false gives Visible.
		/// </summary>
		public BooleanToVisibilityInverseConverter()
			: base( Visibility.Collapsed, Visibility.Visible )
		{

		}
	}

	public sealed class BooleanConverter : BooleanConverter<bool>
	{
		public BooleanConverter()
			: base( true, false )
		{

		}
	}

	public sealed class BooleanToDoubleConverter : BooleanConverter<double>
	{
		/// <summary>
		/// true gives 1.0 and false gives 0.0.
		/// </summary>
		public BooleanToDoubleConverter()
			: base( 1.0, 0.0 )
		{

		}
	}

	
}
