using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RemoteConfig.Email
{
   /// <summary>
   /// Converts a generic string "type" parameter followed by a bool value
   /// into a string value if that bool matches the parameter
   /// </summary>
   public class EmailTypeToBooleanConverter : IValueConverter
   {
      /// <summary>
      /// True when the bound string equals the parameter, ignoring case. Null or empty on either
      /// side gives false.
      /// </summary>
      public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
      {
         var s = parameter as string;
         var a = value as string;
         if( !string.IsNullOrEmpty( s ) && !string.IsNullOrEmpty( a ) && s.Equals( a, StringComparison.InvariantCultureIgnoreCase ) )
            return true;
         return false;
      }

      /// <summary>
      /// A checked button sends its parameter string back. Unchecking returns UnsetValue, so the
      /// source keeps the value set by the newly checked button.
      /// </summary>
      public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
      {
         var s = parameter as string;
         var b = value is bool && (bool)value;
         if( b )
            return s;
         return DependencyProperty.UnsetValue;
      }
   }
}
