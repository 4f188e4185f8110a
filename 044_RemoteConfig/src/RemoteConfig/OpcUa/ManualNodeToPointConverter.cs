/*
 * Displays a manual node as its path element names joined by dots, so elements "Plant", "Line1",
 * "Temp" give "Plant.Line1.Temp"; a null or other value shows as empty text, and converting back
 * is unsupported.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcUa
{
  public class ManualNodeToPointConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      OpcUaManualNode node = value as OpcUaManualNode;
      string valueStr = string.Empty;

      if (node != null)
      {
        valueStr = string.Join(".", node.PathElements.Select(x => x.Name));
      }

      return valueStr;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }      
  }
}
