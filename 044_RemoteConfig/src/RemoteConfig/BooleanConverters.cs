/*
 * Converters that let a bool-valued binding stand for one member of an enum or integer source.
 * Convert compares the bound value with the enum member named in the converter parameter and
 * yields true or false. ConvertBack turns true back into that member and turns false into
 * DependencyProperty.UnsetValue, so the binding leaves the source as it is. The generic converters
 * take the enum type as T, while BroadcastEnumConverter reads it at run time from the bound value
 * or the target type.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RemoteConfig
{
    public class EnumBooleanConverter<T> : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string parameterString = parameter as string;
            if( parameterString == null )
            {
                return DependencyProperty.UnsetValue;
            }

            // The bound value must be a defined member of T; otherwise no value is produced,
            // rather than false.
            if( Enum.IsDefined( typeof( T ), value ) == false )
            {
                return DependencyProperty.UnsetValue;
            }

            // The parsed member is compared with the boxed value: parameter "Two" against a value
            // of T.Two gives true, and against any other member gives false.
            return Enum.Parse( typeof( T ), parameterString ).Equals( value );
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string parameterString = parameter as string;
            if( parameterString == null )
            {
                return DependencyProperty.UnsetValue;
            }

            // Only a true value writes back; a false returns UnsetValue so the source keeps its
            // current member.
            if( (bool)value == true )
                return Enum.Parse( typeof( T ), parameterString );

            return DependencyProperty.UnsetValue;
        }
    }
    
    /// <summary>
    /// EnumBooleanConverter for an enum of any type: the member named in the parameter is looked
    /// up in the bound value's own enum type, and in the target's when converting back.
    /// </summary>
    public class BroadcastEnumConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string parameterString = parameter as string;
            // The enum type comes from the value itself, so one converter instance serves any
            // enum; a null or non-enum value produces no value.
            if( parameterString == null || value == null || !value.GetType().IsEnum )
                return DependencyProperty.UnsetValue;

            return Enum.Parse( value.GetType(), parameterString ).Equals( value );
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string parameterString = parameter as string;
            if( parameterString == null || (bool)value == false )
                return DependencyProperty.UnsetValue;

            // Nullable.GetUnderlyingType lets the member be parsed for a nullable enum target as
            // well as for a plain enum target.
            return Enum.Parse( Nullable.GetUnderlyingType( targetType ) ?? targetType, parameterString );
        }
    }

    /// <summary>
    /// TBool selects the polarity: when it is BoolTrue the comparison is negated, and any other
    /// type gives the plain match.
    /// </summary>
    public class EnumIsValueConverter<T, TBool> : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			T val = ( T )value;
			if( parameter == null )
			{
                return DependencyProperty.UnsetValue;
			}

			T param = default( T );


			try
			{
				param = ( T )Enum.Parse( typeof( T ), parameter as string );
			}
			catch
			{
				// A parameter that is not a string, or that names no member of T, produces no
				// value rather than false.
				return DependencyProperty.UnsetValue;
			}

			bool match = param.Equals( val );

            return typeof( TBool ) == typeof( BoolTrue ) ? ( false == match ) : match;
        }

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if( (bool)value == true )
			{
				try
				{
					// A parameter already of type T is returned as is and a string is parsed; any
					// failure falls through to UnsetValue.
					if( parameter is T )
						return (T)parameter;

					if( parameter is string )
					{
						return Enum.Parse( typeof( T ), (string)parameter );
					}
				}
				catch
				{

				}
			}

            return DependencyProperty.UnsetValue;
        }
	}
	
    /// <summary>
    /// Follows the EnumIsValueConverter scheme for a source stored as an int: the named member of T
    /// is compared by its integer value, and ConvertBack writes that integer back.
    /// </summary>
    public class IntegerEnumIsValueConverter<T, TBool> : IValueConverter
	{
            public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// A null source counts as 0, so it matches a member whose value is 0.
			int val = value == null ? 0 : (int)value;

			if( parameter == null ) 
			{
				return DependencyProperty.UnsetValue;
			}
			
			int param = -1;

			try
			{
				param = (int)Enum.Parse( typeof( T ), parameter as string );
			}
			catch
			{
				return DependencyProperty.UnsetValue;
			}
			
			bool match = System.Convert.ToInt32( param ) == val;

            return typeof( TBool ) == typeof( BoolTrue ) ? ( false == match ) : match;
        }

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if( (bool)value == true )
			{
				try
				{
					if( parameter is T )
						return System.Convert.ToInt32( parameter );

					if( parameter is string )
					{
						return System.Convert.ToInt32( Enum.Parse( typeof( T ), (string)parameter ) );
					}
				}
				catch
				{

				}
			}

            return DependencyProperty.UnsetValue;
        }

    }
	
	/// <summary>
	/// Marker types used only as the TBool argument; only BoolTrue is tested, so BoolFalse or any
	/// other type gives the un-negated result.
	/// </summary>
	public class BoolTrue { }
    public class BoolFalse { }

}
