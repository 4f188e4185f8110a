/*
 * Casts a boxed int to CameraType and back for bindings; a value of any other boxed type makes the
 * unboxing cast throw.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RemoteConfig.Camera
{
   public class IntToCameraTypeConverter : IValueConverter
   {
      public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
      {
         return (CameraType)((int)value);
      }

      public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
      {
         return (int)((CameraType)value);
      }
   }
}
