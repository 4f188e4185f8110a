/*
 * Binds one radio button to each PointAttribute. The converter parameter names the attribute,
 * Convert reports whether it equals the bound value, and ConvertBack returns that attribute when
 * the button is checked.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RemoteConfig.Email
{
   /// <summary>
   /// Converts between between PointAttribute and its radio group bool
   /// </summary>
   public class PointAttributeConverter : IValueConverter
   {
      public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
      {
         var s = parameter as string;
         if( !string.IsNullOrEmpty( s ) && value is PointAttribute attribute )
         {
            // The parameter is parsed as an enum name such as "Timestamp"; a name that does not
            // parse gives false.
            if( Enum.TryParse( s, out PointAttribute val ) )
               return val == attribute;
         }
         return false;
      }

      public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
      {
         var s = parameter as string;
         var b = value is bool && (bool)value;
         if( b && !string.IsNullOrEmpty( s ) && Enum.TryParse( s, out PointAttribute val ) )
            return val;
         // Returning UnsetValue when a button is unchecked leaves the source alone, so it cannot
         // overwrite the value just set by the newly checked button.
         return DependencyProperty.UnsetValue;
      }
   }
}
