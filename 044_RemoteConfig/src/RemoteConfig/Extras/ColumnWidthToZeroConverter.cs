/*
 * Turns a bool into a column width: true gives the converter parameter as a double, and false
 * gives 0, which collapses the bound column. ConvertBack throws, so the binding must be one-way.
 */
using System;
using System.Globalization;

using System.Windows.Data;

namespace RemoteConfig.Extras
{
  public class ColumnWidthToZeroConverter:IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if ((bool)value)
        return System.Convert.ToDouble(parameter);
      else
        return 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
